/*
 * Makes the CpLuaGameObject wrapper around a Unity GameObject usable from UniLua scripts as a
 * library table. Each function in that table reads its arguments off the Lua stack, calls the
 * wrapper and pushes the results back. OpenLib builds the table once: it registers every function,
 * sets the table's __index to the table itself so it can serve as a method table, and adds a
 * PrimitiveType table of integer constants. Static-style functions such as Create and Find take
 * plain values starting at index 1. Instance-style functions require the object table at index 1,
 * as Lua's colon syntax supplies, and unwrap it through CpLuaStackControl.ToInstance. Most
 * functions copy their arguments into locals, clear the stack with SetTop(0), then push zero, one
 * or several results and return that count; objects going back to the script are wrapped by
 * CpLuaStackControl.PushInstance under the name "UnityGameObject".
 */
using System;
using UnityEngine;
using UniLua;

namespace SELLEVIK.Chopin.Script
{
    /// <summary>
    /// The class has no fields. Every Lua-callable function is static and takes all its input from
    /// the ILuaState stack, so calls share no state through this class.
    /// </summary>
    public sealed class LuaBind_CpLuaGameObject : ICpLuaModule
    {
        #region ICpLuaModule用
        /// <summary>
        /// Every CpLuaStackControl.PushInstance call in this file passes this same literal, so a
        /// rename must update all of them together.
        /// </summary>
        public string Name { get { return "UnityGameObject"; } }
        /// <summary>
        /// Reports CpLuaGameObject, the wrapper class, as the bound type, not the
        /// UnityEngine.GameObject it wraps.
        /// </summary>
        public Type OriginalType { get { return typeof(CpLuaGameObject); } }

        /// <summary>
        /// スクリプト側へ公開する関数,定数を定義
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数 たぶんいつでも 1</returns>
        public int OpenLib(ILuaState lua)
        {
            // Lua-visible names match the C# handler names, except the constructor: scripts call
            // it as New and __New implements it. Static and instance functions share this one
            // table. A dot call with no object, such as UnityGameObject.MoveWorld(1, 2, 3), puts a
            // number at index 1, so it fails the IsTable check and raises an error.
            var reg = new[]
            {
                new NameFuncPair("Create", Create),
                new NameFuncPair("CreatePrimitive", CreatePrimitive),
                new NameFuncPair("CreateFromResources", CreateFromResources),
                new NameFuncPair("Find", Find),
                new NameFuncPair("FindWithTag", FindWithTag),
                new NameFuncPair("FindWithTagAll", FindWithTagAll),
                new NameFuncPair("Destroy", Destroy),
                new NameFuncPair("DestroyImmediate", DestroyImmediate),
                new NameFuncPair("SendMessage", SendMessage),
                new NameFuncPair("GetChild", GetChild),
                new NameFuncPair("GetChildAll", GetChildAll),

                new NameFuncPair("MoveWorld", MoveWorld),
                new NameFuncPair("MoveLocal", MoveLocal),
                new NameFuncPair("MoveTarget", MoveTarget),
                new NameFuncPair("SetPositionWorld", SetPositionWorld),
                new NameFuncPair("SetPositionLocal", SetPositionLocal),
                new NameFuncPair("GetPositionWorld", GetPositionWorld),
                new NameFuncPair("GetPositionLocal", GetPositionLocal),
                new NameFuncPair("RotateWorld", RotateWorld),
                new NameFuncPair("RotateLocal", RotateLocal),
                new NameFuncPair("RotateAxisWorld", RotateAxisWorld),
                new NameFuncPair("RotateAxisLocal", RotateAxisLocal),
                new NameFuncPair("SetAngleWorld", SetAngleWorld),
                new NameFuncPair("SetAngleLocal", SetAngleLocal),
                new NameFuncPair("SetAngleAxisWorld", SetAngleAxisWorld),
                new NameFuncPair("SetAngleAxisLocal", SetAngleAxisLocal),
                new NameFuncPair("GetAngleWorld", GetAngleWorld),
                new NameFuncPair("GetAngleLocal", GetAngleLocal),
                new NameFuncPair("Scaling", Scaling),
                new NameFuncPair("SetScale", SetScale),
                new NameFuncPair("GetScaleWorld", GetScaleWorld),
                new NameFuncPair("GetScaleLocal", GetScaleLocal),
                new NameFuncPair("ResetTransformWorld", ResetTransformWorld),
                new NameFuncPair("ResetPositionWorld", ResetPositionWorld),
                new NameFuncPair("ResetAngleWorld", ResetAngleWorld),
                new NameFuncPair("ResetScaleWorld", ResetScaleWorld),
                new NameFuncPair("ResetTransformLocal", ResetTransformLocal),
                new NameFuncPair("ResetPositionLocal", ResetPositionLocal),
                new NameFuncPair("ResetAngleLocal", ResetAngleLocal),
                new NameFuncPair("ResetScaleLocal", ResetScaleLocal),

                new NameFuncPair("Get_OriginalGameObject", Get_OriginalGameObject),
                new NameFuncPair("Set_OriginalGameObject", Set_OriginalGameObject),
                new NameFuncPair("Get_OriginalTransform", Get_OriginalTransform),
                new NameFuncPair("Set_OriginalTransform", Set_OriginalTransform),
                new NameFuncPair("Get_Tag", Get_Tag),
                new NameFuncPair("Set_Tag", Set_Tag),
                new NameFuncPair("Get_Name", Get_Name),
                new NameFuncPair("Set_Name", Set_Name),
                new NameFuncPair("Get_Active", Get_Active),
                new NameFuncPair("Set_Active", Set_Active),
                new NameFuncPair("Get_Parent", Get_Parent),
                new NameFuncPair("Set_Parent", Set_Parent),

                // コンストラクタ
                new NameFuncPair("New", __New),
            };
            // Creates a table that holds every pair in reg and leaves it on top of the stack. The
            // following steps add fields to it, and it is the single value this method returns.
            lua.L_NewLib(reg);

            //メタテーブル内の、__indexのための設定
            lua.PushValue(-1);//メタテーブルをコピー
            // With the copy pushed on the line before, this stores the library table as its own
            // __index field and pops the copy, so the stack again holds only the library table.
            // When the table serves as an object's metatable, keys the object lacks, such as
            // MoveWorld in obj:MoveWorld(1, 0, 0), are looked up here.
            lua.SetField(-2, "__index");//メタテーブルの__index＝メタテーブルにする

            // Pushes an empty table above the library table. After each PushInteger the new table
            // sits at index -2, so each SetField(-2, ...) pops the integer into the new table and
            // not into the library table.
            lua.NewTable();
            // PrimitiveType
            lua.PushInteger((int)CpLuaGameObject.PrimitiveType.Sphere);
            // The constants are stored as the enum's integer values. Scripts pass, for example,
            // UnityGameObject.PrimitiveType.Sphere to CreatePrimitive, which reads the number back
            // with ToInteger and casts it to the enum.
            lua.SetField(-2, "Sphere");
            lua.PushInteger((int)CpLuaGameObject.PrimitiveType.Capsule);
            lua.SetField(-2, "Capsule");
            lua.PushInteger((int)CpLuaGameObject.PrimitiveType.Cylinder);
            lua.SetField(-2, "Cylinder");
            lua.PushInteger((int)CpLuaGameObject.PrimitiveType.Cube);
            lua.SetField(-2, "Cube");
            lua.PushInteger((int)CpLuaGameObject.PrimitiveType.Plane);
            lua.SetField(-2, "Plane");
            lua.PushInteger((int)CpLuaGameObject.PrimitiveType.Quad);
            lua.SetField(-2, "Quad");
           
            // Pops the constant table into the library table under the key PrimitiveType, which
            // leaves only the library table on the stack.
            lua.SetField(-2, "PrimitiveType");
            // The count 1 hands the library table, still on top of the stack, back to the caller
            // of OpenLib as the module's one value.
            return 1;
        }

        #endregion ICpLuaModule用

        #region コンストラクタ

        /// <summary>
        /// Lua側のコンストラクタ
        /// ※生成した暗黙テーブルをスタックに積んで返してあげる→戻り値が1である！
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数 たぶんいつでも 1</returns>
        public static int __New(ILuaState lua)
        {
            //オリジナルのGameObjectをここに持っている
            UnityEngine.GameObject original = (UnityEngine.GameObject)lua.ToObject(1);
            // Called with dot syntax as UnityGameObject.New(go), so index 1 holds the GameObject,
            // and there is no IsTable check. The value is hard-cast, so an argument that is not a
            // GameObject throws InvalidCastException. Unlike most other functions, this one does
            // not clear the stack. The count of 1 still returns the new wrapper, because Lua takes
            // the top value.
            CpLuaStackControl.PushInstance(lua, "UnityGameObject", new CpLuaGameObject(original));
                                                                
            return 1;
        }

        #endregion


        #region 静的関数

        /// <summary>
        /// Create
        /// static で呼ぶ場合には第一引数にテーブルが入っていない？
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int Create(ILuaState lua)
        {
            // Static function called with dot syntax, so index 1 holds the name string and not an
            // object table, as in UnityGameObject.Create("Enemy").
            string name = lua.ToString(1);
            // The name must be read before this line, because SetTop(0) discards every argument.
            // The empty stack then leaves the pushed wrapper as the only value, which matches the
            // return of 1.
            lua.SetTop(0);
            var ret = CpLuaGameObject.Create(name);
            // The returned CpLuaGameObject goes back to the script as a wrapped instance, so
            // instance functions like obj:MoveWorld can be called on it.
            CpLuaStackControl.PushInstance(lua, "UnityGameObject", ret);

            return 1;
        }

        /// <summary>
        /// CreatePrimitive
        /// static で呼ぶ場合には第一引数にテーブルが入っていない？
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int CreatePrimitive(ILuaState lua)
        {
            // Expects (name, PrimitiveType constant), for example
            // UnityGameObject.CreatePrimitive("Box", UnityGameObject.PrimitiveType.Cube).
            string name = lua.ToString(1);
            // ToInteger gives 0 for a missing or non-numeric argument, and the enum cast has no
            // range check, so the integer reaches CpLuaGameObject.CreatePrimitive exactly as the
            // script passed it.
            var type = (CpLuaGameObject.PrimitiveType)lua.ToInteger(2);
            lua.SetTop(0);
            var ret = CpLuaGameObject.CreatePrimitive(name, type);
            // Same wrap-and-return step as Create, so the script receives one instance value.
            CpLuaStackControl.PushInstance(lua, "UnityGameObject", ret);

            return 1;
        }

        /// <summary>
        /// CreateFromResources
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int CreateFromResources(ILuaState lua)
        {
            // The path string is passed to CpLuaGameObject.CreateFromResources unchanged.
            string path = lua.ToString(1);
            lua.SetTop(0);
            var ret = CpLuaGameObject.CreateFromResources(path);
            // The result goes straight to PushInstance; this method has no null branch of its own.
            CpLuaStackControl.PushInstance(lua, "UnityGameObject", ret);

            return 1;
        }

        /// <summary>
        /// Find
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int Find(ILuaState lua)
        {
            // The name from index 1 is passed to CpLuaGameObject.Find. Unlike FindWithTagAll, this
            // method has no null check, so whatever the lookup returns is handed to PushInstance.
            string instanceName = lua.ToString(1);
            lua.SetTop(0);
            var ret = CpLuaGameObject.Find(instanceName);
            CpLuaStackControl.PushInstance(lua, "UnityGameObject", ret);

            return 1;
        }

        /// <summary>
        /// FindWithTag
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int FindWithTag(ILuaState lua)
        {
            // Single-object counterpart of FindWithTagAll: the one result is wrapped with
            // PushInstance, with no null branch here.
            string tag = lua.ToString(1);
            lua.SetTop(0);
            var ret = CpLuaGameObject.FindWithTag(tag);
            CpLuaStackControl.PushInstance(lua, "UnityGameObject", ret);

            return 1;
        }

        /// <summary>
        /// FindWithTagAll
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int FindWithTagAll(ILuaState lua)
        {
            string tag = lua.ToString(1);
            lua.SetTop(0);
            var ret = CpLuaGameObject.FindWithTagAll(tag);

            // A null result becomes a single nil, so the script receives exactly one value in that
            // case as well.
            if (ret == null)
            {
                lua.PushNil();
                return 1;
            }

            //リストをプッシュ
            CpLuaStackControl.PushArray(lua, ret);

            // PushArray leaves one value for the whole collection, so this returns 1. The
            // position, angle and scale getters instead push each element separately and return
            // the element count.
            return 1;
        }
        #endregion


        #region 動的関数

        /// <summary>
        /// Destroy
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int Destroy(ILuaState lua)
        {
            // Instance functions require the object table at index 1, which obj:Destroy()
            // supplies. A dot call such as UnityGameObject.Destroy() leaves index 1 empty, and
            // this check then raises a Lua error.
            if (!lua.IsTable(1))
            {
                // L_Error raises a Lua error with this message. The return is only there to
                // satisfy the int signature.
                return lua.L_Error("Destroy is function not static.");
            }
            // Unwraps the script table into its CpLuaGameObject. The as-cast yields null when
            // ToInstance returns an object of another type.
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // Clearing the stack before the call, together with the return of 0, gives the script
            // no results.
            lua.SetTop(0);
            nativeObject.Destroy();

            return 0;
        }

        /// <summary>
        /// DestroyImmediate
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int DestroyImmediate(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("DestroyImmediate is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            lua.SetTop(0);
            // Same steps as Destroy; only the wrapper method that is called differs.
            nativeObject.DestroyImmediate();

            return 0;
        }

        /// <summary>
        /// SendMessage
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int SendMessage(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SendMessage is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // Arguments after the object are (methodName, value). For example,
            // obj:SendMessage("OnHit", 10) gives methodName "OnHit" and places 10 at index 3.
            string methodName = lua.ToString(2);
            // ToObject passes index 3 on as a plain object, so the Lua type of the value decides
            // what the wrapper receives.
            object value = lua.ToObject(3);
            // Both arguments are already held in locals at this point, because clearing the stack
            // discards them.
            lua.SetTop(0);
            nativeObject.SendMessage(methodName, value);

            return 0;
        }

        /// <summary>
        /// GetChild
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int GetChild(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetChild is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // The child's name is at index 2, directly after the object at index 1.
            string childName = lua.ToString(2);
            lua.SetTop(0);
            var ret = nativeObject.GetChild(childName);
            // The found child goes back as its own wrapped instance; there is no null check before
            // PushInstance.
            CpLuaStackControl.PushInstance(lua, "UnityGameObject", ret);

            return 1;
        }

        /// <summary>
        /// GetChildAll
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int GetChildAll(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetChildAll is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            lua.SetTop(0);
            var ret = nativeObject.GetChildAll();

            // As in FindWithTagAll, a null result becomes one nil and any collection becomes one
            // value through PushArray.
            if (ret == null)
            {
                lua.PushNil();
                return 1;
            }
            
            //リストをプッシュ
            CpLuaStackControl.PushArray(lua, ret);

            return 1;
        }

        /// <summary>
        /// MoveWorld
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int MoveWorld(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("MoveWorld is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // Coordinates come from indices 2 to 4. Lua numbers are doubles and are cast to float
            // here. ToNumber gives 0 for a missing or non-numeric argument, so obj:MoveWorld(1)
            // passes (1, 0, 0).
            float x = (float)lua.ToNumber(2);
            float y = (float)lua.ToNumber(3);
            float z = (float)lua.ToNumber(4);
            lua.SetTop(0);
            nativeObject.MoveWorld(x, y, z);

            return 0;
        }

        /// <summary>
        /// MoveLocal
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int MoveLocal(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("MoveLocal is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // Same argument layout as MoveWorld. Only the wrapper method differs, so the choice
            // between local and world space is made inside CpLuaGameObject.
            float x = (float)lua.ToNumber(2);
            float y = (float)lua.ToNumber(3);
            float z = (float)lua.ToNumber(4);
            lua.SetTop(0);
            nativeObject.MoveLocal(x, y, z);

            return 0;
        }

        /// <summary>
        /// MoveTarget
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int MoveTarget(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("MoveTarget is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // The target is another wrapped object at index 2. It is unwrapped with a hard cast,
            // so a ToInstance result of another type throws InvalidCastException, while a null
            // result passes on to MoveTarget.
            var targetInstance = (CpLuaGameObject)CpLuaStackControl.ToInstance(lua, 2);
            // Speed is at index 3. For example, obj:MoveTarget(target, 0.5) passes 0.5f; a missing
            // speed reads as 0.
            float speed = (float)lua.ToNumber(3);
            lua.SetTop(0);
            nativeObject.MoveTarget(targetInstance, speed);

            return 0;
        }

        /// <summary>
        /// SetPositionWorld
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int SetPositionWorld(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SetPositionWorld is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // x, y and z come from indices 2 to 4, each read as 0 when absent, so
            // obj:SetPositionWorld() passes (0, 0, 0).
            float x = (float)lua.ToNumber(2);
            float y = (float)lua.ToNumber(3);
            float z = (float)lua.ToNumber(4);
            lua.SetTop(0);
            nativeObject.SetPositionWorld(x, y, z);

            return 0;
        }

        /// <summary>
        /// SetPositionLocal
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int SetPositionLocal(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SetPositionLocal is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // Same reading as SetPositionWorld; only the wrapper call differs.
            float x = (float)lua.ToNumber(2);
            float y = (float)lua.ToNumber(3);
            float z = (float)lua.ToNumber(4);
            lua.SetTop(0);
            nativeObject.SetPositionLocal(x, y, z);

            return 0;
        }

        /// <summary>
        /// GetPositionWorld
        /// ※戻り値がリストなので、直接スタックに積み込む
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int GetPositionWorld(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetPositionWorld is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // The stack is cleared before pushing, so only the results remain on it and the
            // returned count covers exactly those values.
            lua.SetTop(0);
            var value = nativeObject.GetPositionWorld();

            // A null array still yields one result, nil. In that case, local x, y, z =
            // obj:GetPositionWorld() leaves y and z as nil as well.
            if (value == null)
            {
                lua.PushNil();
                return 1;
            }

            //可変の数だけスタックに積み込む
            int length = value.Length;
            // Each element becomes its own return value rather than a table: a three-element array
            // gives the script three values, and the method returns 3.
            for (int i = 0; i < length; i++)
            {
                CpLuaStackControl.PushValue(lua, value[i]);
            }

            //可変個数
            return length;
        }

        /// <summary>
        /// GetPositionLocal
        /// ※戻り値がリストなので、直接スタックに積み込む
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int GetPositionLocal(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetPositionLocal is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            lua.SetTop(0);
            // Identical to GetPositionWorld except for the wrapper method called.
            var value = nativeObject.GetPositionLocal();

            if (value == null)
            {
                lua.PushNil();
                return 1;
            }

            //可変の数だけスタックに積み込む
            int length = value.Length;
            // A zero-length array pushes nothing and returns 0, so the script gets no values,
            // which is different from the single nil for a null array.
            for (int i = 0; i < length; i++)
            {
                CpLuaStackControl.PushValue(lua, value[i]);
            }

            //可変個数
            return length;
        }
       
        /// <summary>
        /// RotateWorld
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int RotateWorld(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("RotateWorld is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // Three angles come from indices 2 to 4 in x, y, z order. How they are applied is
            // decided by CpLuaGameObject.RotateWorld.
            float angleX = (float)lua.ToNumber(2);
            float angleY = (float)lua.ToNumber(3);
            float angleZ = (float)lua.ToNumber(4);
            lua.SetTop(0);
            nativeObject.RotateWorld(angleX, angleY, angleZ);

            return 0;
        }

        /// <summary>
        /// RotateLocal
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int RotateLocal(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("RotateLocal is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // Same layout as RotateWorld; a missing angle reads as 0.
            float angleX = (float)lua.ToNumber(2);
            float angleY = (float)lua.ToNumber(3);
            float angleZ = (float)lua.ToNumber(4);
            lua.SetTop(0);
            nativeObject.RotateLocal(angleX, angleY, angleZ);

            return 0;
        }

        /// <summary>
        /// RotateAxisWorld
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int RotateAxisWorld(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("RotateAxisWorld is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // The axis forms take the angle first and the axis after it. obj:RotateAxisWorld(90,
            // 0, 1, 0) reads the angle 90 from index 2 and the axis (0, 1, 0) from indices 3 to 5.
            float angle = (float)lua.ToNumber(2);
            float x = (float)lua.ToNumber(3);
            float y = (float)lua.ToNumber(4);
            // An omitted axis component reads as 0, so passing only the angle gives the axis (0,
            // 0, 0).
            float z = (float)lua.ToNumber(5);
            lua.SetTop(0);
            nativeObject.RotateAxisWorld(angle, x, y, z);

            return 0;
        }

        /// <summary>
        /// RotateAxisLocal
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int RotateAxisLocal(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("RotateAxisLocal is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // Same argument order as RotateAxisWorld: angle, then x, y and z of the axis.
            float angle = (float)lua.ToNumber(2);
            float x = (float)lua.ToNumber(3);
            float y = (float)lua.ToNumber(4);
            float z = (float)lua.ToNumber(5);
            lua.SetTop(0);
            nativeObject.RotateAxisLocal(angle, x, y, z);

            return 0;
        }

        /// <summary>
        /// SetAngleWorld
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int SetAngleWorld(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SetAngleWorld is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // Reads three angles the same way as RotateWorld but calls SetAngleWorld, so the
            // values go to a different wrapper method.
            float angleX = (float)lua.ToNumber(2);
            float angleY = (float)lua.ToNumber(3);
            float angleZ = (float)lua.ToNumber(4);
            lua.SetTop(0);
            nativeObject.SetAngleWorld(angleX, angleY, angleZ);

            return 0;
        }

        /// <summary>
        /// SetAngleLocal
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int SetAngleLocal(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SetAngleLocal is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // Same layout as SetAngleWorld, passed to the local variant.
            float angleX = (float)lua.ToNumber(2);
            float angleY = (float)lua.ToNumber(3);
            float angleZ = (float)lua.ToNumber(4);
            lua.SetTop(0);
            nativeObject.SetAngleLocal(angleX, angleY, angleZ);

            return 0;
        }

        /// <summary>
        /// SetAngleAxisWorld
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int SetAngleAxisWorld(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SetAngleAxisWorld is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // Angle at index 2, axis at indices 3 to 5, in the same order as RotateAxisWorld.
            float angle = (float)lua.ToNumber(2);
            float x = (float)lua.ToNumber(3);
            float y = (float)lua.ToNumber(4);
            float z = (float)lua.ToNumber(5);
            lua.SetTop(0);
            nativeObject.SetAngleAxisWorld(angle, x, y, z);

            return 0;
        }

        /// <summary>
        /// SetAngleAxisLocal
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int SetAngleAxisLocal(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SetAngleAxisLocal is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // Same layout as SetAngleAxisWorld, passed to the local variant.
            float angle = (float)lua.ToNumber(2);
            float x = (float)lua.ToNumber(3);
            float y = (float)lua.ToNumber(4);
            float z = (float)lua.ToNumber(5);
            lua.SetTop(0);
            nativeObject.SetAngleAxisLocal(angle, x, y, z);

            return 0;
        }

        /// <summary>
        /// GetAngleWorld
        /// ※戻り値がリストなので、直接スタックに積み込む
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int GetAngleWorld(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetAngleWorld is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            lua.SetTop(0);
            // Returns angles in the same way as GetPositionWorld returns positions: nil for a null
            // array, otherwise one value per element.
            var value = nativeObject.GetAngleWorld();

            if (value == null)
            {
                lua.PushNil();
                return 1;
            }

            //可変の数だけスタックに積み込む
            int length = value.Length;
            // The loop bound comes from the array itself, so the count returned to Lua always
            // equals the number of pushes.
            for (int i = 0; i < length; i++)
            {
                CpLuaStackControl.PushValue(lua, value[i]);
            }

            //可変個数
            return length;
        }

        /// <summary>
        /// GetAngleLocal
        /// ※戻り値がリストなので、直接スタックに積み込む
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int GetAngleLocal(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetAngleLocal is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            lua.SetTop(0);
            // Same multi-value return as GetAngleWorld, read from the wrapper's local variant.
            var value = nativeObject.GetAngleLocal();

            if (value == null)
            {
                lua.PushNil();
                return 1;
            }

            //可変の数だけスタックに積み込む
            int length = value.Length;
            for (int i = 0; i < length; i++)
            {
                CpLuaStackControl.PushValue(lua, value[i]);
            }

            //可変個数
            return length;
        }

        /// <summary>
        /// Scaling
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int Scaling(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Scaling is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // Scaling and SetScale read the same three factors from indices 2 to 4 and differ only
            // in the wrapper method they call. A missing factor reads as 0, so obj:Scaling(2)
            // passes (2, 0, 0).
            float scaleX = (float)lua.ToNumber(2);
            float scaleY = (float)lua.ToNumber(3);
            float scaleZ = (float)lua.ToNumber(4);
            lua.SetTop(0);
            nativeObject.Scaling(scaleX, scaleY, scaleZ);

            return 0;
        }

        /// <summary>
        /// SetScale
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int SetScale(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SetScale is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            float scaleX = (float)lua.ToNumber(2);
            float scaleY = (float)lua.ToNumber(3);
            float scaleZ = (float)lua.ToNumber(4);
            lua.SetTop(0);
            // The factors go to SetScale instead of Scaling; the argument handling is the same.
            nativeObject.SetScale(scaleX, scaleY, scaleZ);

            return 0;
        }

        /// <summary>
        /// GetScaleWorld
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int GetScaleWorld(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetScaleWorld is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            lua.SetTop(0);
            // Scale comes back as multiple values, like position and angle: nil for a null array,
            // otherwise one value per element.
            var value = nativeObject.GetScaleWorld();

            if (value == null)
            {
                lua.PushNil();
                return 1;
            }

            //可変の数だけスタックに積み込む
            int length = value.Length;
            // Each element is pushed separately, and the element count becomes the number of
            // results.
            for (int i = 0; i < length; i++)
            {
                CpLuaStackControl.PushValue(lua, value[i]);
            }

            //可変個数
            return length;
        }

        /// <summary>
        /// GetScaleLocal
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int GetScaleLocal(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetScaleLocal is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            lua.SetTop(0);
            // Same multi-value return as GetScaleWorld, using the wrapper's local variant.
            var value = nativeObject.GetScaleLocal();

            if (value == null)
            {
                lua.PushNil();
                return 1;
            }

            //可変の数だけスタックに積み込む
            int length = value.Length;
            for (int i = 0; i < length; i++)
            {
                CpLuaStackControl.PushValue(lua, value[i]);
            }

            //可変個数
            return length;
        }

        /// <summary>
        /// ResetTransformWorld
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int ResetTransformWorld(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("ResetTransformWorld is function not static.");
            }
            // Takes only the object. Any extra arguments are discarded unread by SetTop(0), and
            // nothing is returned.
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            lua.SetTop(0);
            nativeObject.ResetTransformWorld();

            return 0;
        }

        /// <summary>
        /// ResetPositionWorld
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int ResetPositionWorld(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("ResetPositionWorld is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            lua.SetTop(0);
            // Same shape as ResetTransformWorld, calling the position-only reset.
            nativeObject.ResetPositionWorld();

            return 0;
        }

        /// <summary>
        /// ResetAngleWorld
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int ResetAngleWorld(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("ResetAngleWorld is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            lua.SetTop(0);
            // Same shape as ResetTransformWorld, calling the angle-only reset.
            nativeObject.ResetAngleWorld();

            return 0;
        }

        /// <summary>
        /// ResetScaleWorld
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int ResetScaleWorld(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("ResetScaleWorld is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            lua.SetTop(0);
            // Same shape as ResetTransformWorld, calling the scale-only reset.
            nativeObject.ResetScaleWorld();

            return 0;
        }

        /// <summary>
        /// ResetTransformLocal
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int ResetTransformLocal(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("ResetTransformLocal is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            lua.SetTop(0);
            // Local counterpart of ResetTransformWorld; only the object is read.
            nativeObject.ResetTransformLocal();

            return 0;
        }

        /// <summary>
        /// ResetPositionLocal
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int ResetPositionLocal(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("ResetPositionLocal is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            lua.SetTop(0);
            // Local counterpart of ResetPositionWorld.
            nativeObject.ResetPositionLocal();

            return 0;
        }

        /// <summary>
        /// ResetAngleLocal
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int ResetAngleLocal(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("ResetAngleLocal is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            lua.SetTop(0);
            // Local counterpart of ResetAngleWorld.
            nativeObject.ResetAngleLocal();

            return 0;
        }

        /// <summary>
        /// ResetScaleLocal
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int ResetScaleLocal(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("ResetScaleLocal is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            lua.SetTop(0);
            // Local counterpart of ResetScaleWorld.
            nativeObject.ResetScaleLocal();

            return 0;
        }


        #endregion
        //==============================================


        #region プロパティに対するgetとsetとにゃーん♪
        #region OriginalGameObject

        /// <summary>
        /// プロパティ OriginalGameObjectを取得
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int Get_OriginalGameObject(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Get_OriginalGameObject is function not static.");
            }
            // The property getters do not clear the stack. Lua takes the top value as the single
            // result, so the object table left at index 1 is not returned.
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // A null GameObject reaches the script as nil, so the getter always yields exactly one
            // value.
            if (nativeObject.OriginalGameObject == null)
            {
                lua.PushNil();
            }
            else
            {
                // The raw GameObject is pushed as light userdata, not through PushInstance, so the
                // script receives the Unity object itself rather than a wrapper.
                lua.PushLightUserData(nativeObject.OriginalGameObject);
            }

            return 1;
        }

       /// <summary>
        /// プロパティ OriginalGameObjectを書き込み
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int Set_OriginalGameObject(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Set_OriginalGameObject is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // Index 2 is cast with as, so any value that is not a GameObject, nil included, sets
            // the property to null without raising an error. Returning 0 gives no results; Lua
            // drops the arguments left on the stack when the call ends.
            nativeObject.OriginalGameObject = lua.ToObject(2) as UnityEngine.GameObject;

            return 0;
        }
        #endregion

        #region OriginalTransform

        /// <summary>
        /// プロパティ OriginalTransformを取得
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int Get_OriginalTransform(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Get_OriginalTransform is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // Same nil-or-light-userdata handling as Get_OriginalGameObject, applied to the
            // Transform.
            if (nativeObject.OriginalTransform == null)
            {
                lua.PushNil();
            }
            else
            {
                // The Transform goes out unwrapped, as light userdata.
                lua.PushLightUserData(nativeObject.OriginalTransform);
            }

            return 1;
        }

       /// <summary>
        /// プロパティ OriginalTransformを書き込み
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int Set_OriginalTransform(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Set_OriginalTransform is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // Any value that is not a Transform becomes null through the as-cast before it is
            // assigned.
            nativeObject.OriginalTransform = lua.ToObject(2) as UnityEngine.Transform;

            return 0;
        }
        #endregion

        #region Tag

        /// <summary>
        /// プロパティ Tagを取得
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int Get_Tag(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Get_Tag is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // A null tag is sent as nil; otherwise the tag goes out as a Lua string.
            if (nativeObject.Tag == null)
            {
                lua.PushNil();
            }
            else
            {
                lua.PushString(nativeObject.Tag);
            }

            return 1;
        }

       /// <summary>
        /// プロパティ Tagを書き込み
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int Set_Tag(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Set_Tag is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // Index 2 goes through ToString and is assigned without any type check of its own.
            nativeObject.Tag = lua.ToString(2);

            return 0;
        }
        #endregion

        #region Name

        /// <summary>
        /// プロパティ Nameを取得
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int Get_Name(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Get_Name is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // Same nil-or-string handling as Get_Tag, applied to the name.
            if (nativeObject.Name == null)
            {
                lua.PushNil();
            }
            else
            {
                lua.PushString(nativeObject.Name);
            }

            return 1;
        }

       /// <summary>
        /// プロパティ Nameを書き込み
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int Set_Name(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Set_Name is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // The name at index 2 is assigned directly from ToString, as in Set_Tag.
            nativeObject.Name = lua.ToString(2);

            return 0;
        }
        #endregion

        #region Active

        /// <summary>
        /// プロパティ Activeを取得
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int Get_Active(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Get_Active is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // PushBoolean takes a bool, so unlike the string and object getters this method has no
            // nil branch.
            lua.PushBoolean(nativeObject.Active);

            return 1;
        }

       /// <summary>
        /// プロパティ Activeを書き込み
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int Set_Active(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Set_Active is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // ToBoolean follows Lua's truth rules, where only nil and false count as false.
            // obj:Set_Active(0) therefore sets Active to true, because 0 is true in Lua.
            nativeObject.Active = lua.ToBoolean(2);

            return 0;
        }
        #endregion

        #region Parent
        /// <summary>
        /// プロパティ Parentを取得
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int Get_Parent(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Get_Parent is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // The parent goes back through PushInstance like other objects returned by this
            // module; this method has no nil branch of its own.
            CpLuaStackControl.PushInstance(lua, "UnityGameObject", nativeObject.Parent);

            return 1;
        }

       /// <summary>
        /// プロパティ Parentを書き込み
        /// </summary>
        /// <param name="lua">スクリプト側のstate(Lua)</param>
        /// <returns>戻り値の数</returns>
        private static int Set_Parent(ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("Set_Parent is function not static.");
            }
            var nativeObject = CpLuaStackControl.ToInstance(lua, 1) as CpLuaGameObject;
            // The as-cast turns any ToInstance result that is not a CpLuaGameObject into null, and
            // that null is what Parent receives.
            nativeObject.Parent = CpLuaStackControl.ToInstance(lua, 2) as CpLuaGameObject;

            return 0;
        }
        #endregion
        #endregion プロパティに対するgetとsetとにゃーん♪
    }
}
