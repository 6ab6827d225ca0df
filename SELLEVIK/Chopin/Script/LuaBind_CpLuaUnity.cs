/*
 * Exposes a set of static game-control calls, plus a constructor, to Lua scripts as a library
 * named "Unity". OpenLib registers each wrapper in one table, and every wrapper follows the same
 * path. It reads its arguments from the Lua stack, clears the stack, and calls the matching static
 * member of CpLuaUnity. It then pushes any results and returns how many it pushed.
 */
namespace SELLEVIK.Chopin.Script
{
    using System;
    using UniLua;

    public sealed class LuaBind_CpLuaUnity : ICpLuaModule
    {
        /// <summary>
        /// Same string that __New passes to PushInstance, so the module name and the instance tag
        /// stay in step.
        /// </summary>
        public string Name
        {
            get
            {
                return "Unity";
            }
        }

        public Type OriginalType
        {
            get
            {
                return typeof(CpLuaUnity);
            }
        }

        /// <summary>
        /// Leaves exactly one value, the library table, on the Lua stack, as the return of 1
        /// declares.
        /// </summary>
        public int OpenLib(UniLua.ILuaState lua)
        {
            NameFuncPair[] l = new NameFuncPair[] { new NameFuncPair("GetRunningTime", new CSharpFunctionDelegate(LuaBind_CpLuaUnity.GetRunningTime)), new NameFuncPair("GetFrameTime", new CSharpFunctionDelegate(LuaBind_CpLuaUnity.GetFrameTime)), new NameFuncPair("GetFrameCount", new CSharpFunctionDelegate(LuaBind_CpLuaUnity.GetFrameCount)), new NameFuncPair("GetPhysicsFrameTime", new CSharpFunctionDelegate(LuaBind_CpLuaUnity.GetPhysicsFrameTime)), new NameFuncPair("GameStop", new CSharpFunctionDelegate(LuaBind_CpLuaUnity.GameStop)), new NameFuncPair("ChangeScene", new CSharpFunctionDelegate(LuaBind_CpLuaUnity.ChangeScene)), new NameFuncPair("CleanMemory", new CSharpFunctionDelegate(LuaBind_CpLuaUnity.CleanMemory)), new NameFuncPair("GetScreenSize", new CSharpFunctionDelegate(LuaBind_CpLuaUnity.GetScreenSize)), new NameFuncPair("New", new CSharpFunctionDelegate(LuaBind_CpLuaUnity.__New)) };
            lua.L_NewLib(l);
            // The copy is consumed by SetField, so the original table stays on top for the caller.
            lua.PushValue(-1);
            // Setting the table's __index to itself lets the table also act as a metatable, so
            // field lookups on an object that uses it fall back to these functions.
            lua.SetField(-2, "__index");
            return 1;
        }

        public static int __New(UniLua.ILuaState lua)
        {
            // Creates a fresh CpLuaUnity on every call, so each Lua-side New gives a separate
            // object.
            CpLuaStackControl.PushInstance(lua, "Unity", new CpLuaUnity());
            return 1;
        }

        private static int ChangeScene(UniLua.ILuaState lua)
        {
            string scene = lua.ToString(1);
            // A missing second argument reads as false, so ChangeScene(name) is a non-forced
            // change.
            bool isForce = lua.ToBoolean(2);
            // Arguments are copied out first because clearing the stack discards them; the
            // wrappers that return values clear it before pushing, so only their results remain.
            lua.SetTop(0);
            CpLuaUnity.ChangeScene(scene, isForce);
            return 0;
        }

        private static int CleanMemory(UniLua.ILuaState lua)
        {
            lua.SetTop(0);
            CpLuaUnity.CleanMemory();
            return 0;
        }

        private static int GameStop(UniLua.ILuaState lua)
        {
            lua.SetTop(0);
            CpLuaUnity.GameStop();
            return 0;
        }

        private static int GetFrameCount(UniLua.ILuaState lua)
        {
            lua.SetTop(0);
            int count = CpLuaUnity.GetFrameCount();
            lua.PushInteger(count);
            return 1;
        }

        private static int GetFrameTime(UniLua.ILuaState lua)
        {
            lua.SetTop(0);
            float number = CpLuaUnity.GetFrameTime();
            // The float widens to double because Lua numbers are pushed as doubles.
            lua.PushNumber((double) number);
            return 1;
        }

        private static int GetPhysicsFrameTime(UniLua.ILuaState lua)
        {
            lua.SetTop(0);
            float number = CpLuaUnity.GetPhysicsFrameTime();
            lua.PushNumber((double) number);
            return 1;
        }

        private static int GetRunningTime(UniLua.ILuaState lua)
        {
            lua.SetTop(0);
            float number = CpLuaUnity.GetRunningTime();
            lua.PushNumber((double) number);
            return 1;
        }

        private static int GetScreenSize(UniLua.ILuaState lua)
        {
            lua.SetTop(0);
            int[] iArray = CpLuaUnity.GetScreenSize();
            // A null array becomes a single nil return, so Lua always gets at least one value in
            // that case.
            if (iArray == null)
            {
                lua.PushNil();
                return 1;
            }
            int length = iArray.Length;
            // Each element is a separate Lua return value, so a two-element array makes local w, h
            // = Unity.GetScreenSize() receive both; an empty array returns nothing.
            for (int i = 0; i < length; i++)
            {
                CpLuaStackControl.PushValue(lua, iArray[i]);
            }
            return length;
        }
    }
}
