/*
 * Makes a battle event component callable from Lua scripts. OpenLib builds a table of bound C
 * functions and stores that table as its own __index field, so the table can act as a metatable
 * whose lookups fall back to these functions. New and GetComponent take a GameObject and return
 * the component wrapped by CpLuaStackControl.PushInstance. Every other binding expects that
 * wrapped instance as its first argument. Each of those reads its arguments from fixed stack
 * slots, empties the stack, calls the matching C# method and pushes zero or one result.
 */
using System;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// The class has no fields and every binding is static, so one instance only describes the
    /// library and carries no per-call state.
    /// </summary>
    public sealed class LuaBind_CpBattleLuaEventManager : ICpLuaModule
    {
        //================================================================================
        // ctors
        //================================================================================

        public LuaBind_CpBattleLuaEventManager() {}

        //================================================================================
        // properties
        //================================================================================

        public string Name          { get { return "CpBattleLuaEventManager"; } }
        /// <summary>
        /// OriginalType ties this module to the C# component it wraps. The Name string is also the
        /// type name that New and GetComponent pass to PushInstance.
        /// </summary>
        public Type   OriginalType  { get { return typeof( CpBattleLuaEventManager ); } }

        //================================================================================
        // functions
        //================================================================================

        //--------------------------------------------------------------------------------
        // ネイティブライブラリ
        //--------------------------------------------------------------------------------
        public int OpenLib( UniLua.ILuaState lua )
        {
            // ライブラリの生成
            var immethod = new UniLua.NameFuncPair[]
            {
                new UniLua.NameFuncPair( "Load"                       , BindFunction_Load                        ),
                new UniLua.NameFuncPair( "CreateObject"               , BindFunction_CreateObject                ),
                new UniLua.NameFuncPair( "IsActive"                   , BindFunction_IsActive                    ),
                new UniLua.NameFuncPair( "ShowTutorialPopUp"          , BindFunction_ShowTutorialPopUp           ),
                new UniLua.NameFuncPair( "IsShowTutorialPopUp"        , BindFunction_IsShowTutorialPopUp         ),
                new UniLua.NameFuncPair( "TutorialProgressRequest"    , BindFunction_TutorialProgressRequest     ),
                new UniLua.NameFuncPair( "ClearCommandBtnEnableSetting",BindFunction_ClearCommandBtnEnableSetting ),
                new UniLua.NameFuncPair( "AddCommandBtnEnable"        , BindFunction_AddCommandBtnEnable         ),
                new UniLua.NameFuncPair( "SetHate"                    , BindFunction_SetHate                     ),
                new UniLua.NameFuncPair( "SetEventFlg"                , BindFunction_SetEventFlg                 ),
                new UniLua.NameFuncPair( "StartCheckCommandIdleFinish", BindFunction_StartCheckCommandIdleFinish ),
                new UniLua.NameFuncPair( "IsCommandIdleFinishWait"    , BindFunction_IsCommandIdleFinishWait     ),
                new UniLua.NameFuncPair( "StartCheckCommandButtonPush", BindFunction_StartCheckCommandButtonPush ),
                new UniLua.NameFuncPair( "IsCommanButtonPushWait"     , BindFunction_IsCommanButtonPushWait      ),
                new UniLua.NameFuncPair( "CreateDropData"             , BindFunction_CreateDropData              ),
                new UniLua.NameFuncPair( "ConvertNumberToLong"        , BindFunction_ConvertNumberToLong         ),
                new UniLua.NameFuncPair( "New"                        , BindFunction___New                       ),
                new UniLua.NameFuncPair( "GetComponent"               , __GetComponent                           ),
            };
            // L_NewLib leaves a new table holding the pairs above on top of the stack. PushValue
            // copies it, and SetField on -2 stores the copy as the table's __index and pops it, so
            // one table remains.
            lua.L_NewLib( immethod );
            lua.PushValue( -1 );
            lua.SetField( -2, "__index" );

            // The one value left on the stack, the library table, is what the loader receives.
            return 1;
        }

        //--------------------------------------------------------------------------------
        // 静的関数
        //--------------------------------------------------------------------------------
        private static int BindFunction___New( UniLua.ILuaState lua )
        {
            // ローカル変数の作成
            var              currentObject = lua.ToObject( 1 ) as UnityEngine.GameObject;
            // No IsTable guard here, because argument 1 is a GameObject rather than the instance
            // table, so this is called with dot syntax. Unity's AddComponent attaches a fresh
            // component on every call, so calling New twice on one GameObject leaves two of them.
            CpBattleLuaEventManager __return_value;

            // C#用コードの呼出し
            __return_value = currentObject.AddComponent<CpBattleLuaEventManager>();

            // C#->Luaの復帰
            CpLuaStackControl.PushInstance( lua, "CpBattleLuaEventManager", __return_value );

            // C#->Luaの復帰値の数
            return 1;
        }

        public static int __GetComponent( UniLua.ILuaState lua )
        {
            // ローカル変数の作成
            var              currentObject = lua.ToObject( 1 ) as UnityEngine.GameObject;
            // Unlike New, this looks up an existing component and adds nothing. Unity's
            // GetComponent gives back the first component of that type found on the GameObject.
            CpBattleLuaEventManager __return_value;

            // C#用コードの呼出し
            __return_value = currentObject.GetComponent<CpBattleLuaEventManager>();

            // C#->Luaの復帰
            CpLuaStackControl.PushInstance( lua, "CpBattleLuaEventManager", __return_value );

            // C#->Luaの復帰値の数
            return 1;
        }

        //--------------------------------------------------------------------------------
        // メソッド
        //--------------------------------------------------------------------------------
        private static int BindFunction_Load( UniLua.ILuaState lua )
        {
            // Argument 1 must be the instance table that colon syntax supplies as self. A
            // dot-syntax call without it raises a Lua error with this message before the C# method
            // is reached. Every method binding below opens with the same guard.
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "Load is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaEventManager;
            // All arguments are copied into locals before SetTop(0) below empties the stack.
            // Reading them after that step would find nothing at indexes 2 and 3.
            string eventId = lua.ToString( 2 );
            int extendFlg = lua.ToInteger( 3 );

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            self.Load( eventId, extendFlg );

            // C#->Luaの復帰値の数
            return 0;
        }

        private static int BindFunction_CreateObject( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "CreateObject is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaEventManager;
            string bundelPath = lua.ToString( 2 );
            string prefabname = lua.ToString( 3 );
            // The third value stays a plain int and is not turned into a bool here. Any meaning of
            // nonzero is decided by the C# method.
            int isResource = lua.ToInteger( 4 );

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            var __return_value = self.CreateObject( bundelPath, prefabname, isResource );
            // A null result becomes Lua nil, so a script can test the return value with a plain
            // if.
            if( __return_value == null )
            {
                lua.PushNil();
            }
            else
            {
                // Any other result is pushed as light userdata, not through PushInstance. It
                // therefore is not wrapped under a registered type name the way New and
                // GetComponent results are.
                lua.PushLightUserData( __return_value );
            }

            // C#->Luaの復帰値の数
            return 1;
         }

        private static int BindFunction_IsActive( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "IsActive is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaEventManager;
            string scriptName = lua.ToString( 2 );
            int no = lua.ToInteger( 3 );

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            var __return_value = self.IsActive( scriptName, no );
            // PushBoolean hands the script a real Lua boolean, so the result reads as true or
            // false rather than 1 or 0.
            lua.PushBoolean( __return_value );

            // C#->Luaの復帰値の数
            return 1;
        }

        private static int BindFunction_ShowTutorialPopUp( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "ShowTutorialPopUp is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaEventManager;
            // The popup text is the only argument besides self.
            string text = lua.ToString( 2 );

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            self.ShowTutorialPopUp( text );

            // C#->Luaの復帰値の数
            return 0;
        }

        private static int BindFunction_IsShowTutorialPopUp( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "IsShowTutorialPopUp is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaEventManager;

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            var __return_value = self.IsShowTutorialPopUp();
            // The stack was emptied before the call, so the boolean pushed here is the single
            // value returned.
            lua.PushBoolean( __return_value );

            // C#->Luaの復帰値の数
            return 1;
        }

        private static int BindFunction_TutorialProgressRequest( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "TutorialProgressRequest is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaEventManager;
            // The index is taken with ToInteger and passed on unchanged. Any range check happens
            // in the C# method, not here.
            int index = lua.ToInteger( 2 );

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            self.TutorialProgressRequest( index );

            // C#->Luaの復帰値の数
            return 0;
        }

        private static int BindFunction_ClearCommandBtnEnableSetting( UniLua.ILuaState lua )
        {
            // This binding takes only self and returns nothing. It still keeps the guard and the
            // stack clear so it matches the pattern of the others.
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "ClearCommandBtnEnableSetting is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaEventManager;

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            self.ClearCommandBtnEnableSetting();

            // C#->Luaの復帰値の数
            return 0;
        }

        private static int BindFunction_AddCommandBtnEnable( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "AddCommandBtnEnable is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaEventManager;
            // Both values are passed as raw ints. Any mapping of isEnable to on or off happens
            // inside the C# method.
            int index = lua.ToInteger( 2 );
            int isEnable = lua.ToInteger( 3 );

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            self.AddCommandBtnEnable( index, isEnable );

            // C#->Luaの復帰値の数
            return 0;
        }

        private static int BindFunction_SetHate( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "SetHate is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaEventManager;
            // Unlike self, which uses as and yields null on a type mismatch, this argument uses a
            // direct cast. A wrapped object of another type therefore throws InvalidCastException.
            // The party container bindings push characters under the CpBattleCharaAccessor type
            // name, so a character fetched there can be passed here.
            var param = (CpBattleCharaAccessor)CpLuaStackControl.ToInstance( lua, 2 );

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            self.SetHate( param );

            // C#->Luaの復帰値の数
            return 0;
        }

        private static int BindFunction_SetEventFlg( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "SetEventFlg is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaEventManager;
            // The flag number and the on value both arrive as ints. Neither is checked against a
            // range in the binding.
            int flgNo = lua.ToInteger( 2 );
            int isOn = lua.ToInteger( 3 );

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            self.SetEventFlg( flgNo, isOn );

            // C#->Luaの復帰値の数
            return 0;
        }

        private static int BindFunction_StartCheckCommandIdleFinish( UniLua.ILuaState lua )
        {
            // This binding takes no arguments beyond self and returns nothing to Lua.
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "StartCheckCommandIdleFinish is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaEventManager;

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            self.StartCheckCommandIdleFinish();

            // C#->Luaの復帰値の数
            return 0;
        }

        private static int BindFunction_IsCommandIdleFinishWait( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "IsCommandIdleFinishWait is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaEventManager;

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            var __return_value = self.IsCommandIdleFinishWait();
            // The C# bool is pushed as the single Lua result, after the stack was emptied.
            lua.PushBoolean( __return_value );

            // C#->Luaの復帰値の数
            return 1;
        }

        private static int BindFunction_StartCheckCommandButtonPush( UniLua.ILuaState lua )
        {
            // Same guard as above. A call without self raises a Lua error instead of reaching the
            // C# method.
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "StartCheckCommandButtonPush is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaEventManager;

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            self.StartCheckCommandButtonPush();

            // C#->Luaの復帰値の数
            return 0;
        }

        private static int BindFunction_IsCommanButtonPushWait( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "IsCommanButtonPushWait is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaEventManager;

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            var __return_value = self.IsCommanButtonPushWait();
            // The result becomes a Lua boolean, the only value on the stack when the binding
            // returns 1.
            lua.PushBoolean( __return_value );

            // C#->Luaの復帰値の数
            return 1;
        }

        private static int BindFunction_CreateDropData( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "CreateDropData is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaEventManager;
            // Seven arguments fill slots 2 to 8 in this fixed order. A script that leaves out a
            // middle argument shifts every later value into the wrong parameter.
            int type = lua.ToInteger( 2 );
            int baseId = lua.ToInteger( 3 );
            int variableId = lua.ToInteger( 4 );
            int amount = lua.ToInteger( 5 );
            // The value is read as ulong and cast to long. In the default unchecked context the
            // bit pattern is kept, so 18446744073709551615 arrives as -1. This is the reverse of
            // the cast that ConvertNumberToLong uses when pushing.
            long imageId = (long)lua.ToUInt64( 6 );
            int rank = lua.ToInteger( 7 );
            int detailId = lua.ToInteger( 8 );

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            self.CreateDropData( type, baseId, variableId, amount, imageId, rank, detailId );

            // C#->Luaの復帰値の数
            return 0;
        }

        private static int BindFunction_ConvertNumberToLong( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "ConvertNumberToLong is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaEventManager;
            // ToNumber returns a double. The whole conversion to an integer value is left to the
            // C# method.
            double value = lua.ToNumber( 2 );

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            var __return_value = self.ConvertNumberToLong( value );
            // The result is cast to ulong for PushUInt64. If it is a negative long, the bits are
            // kept: -5 is pushed as 18446744073709551611. It comes back as -5 when a binding such
            // as CreateDropData reads it with ToUInt64 and casts to long.
            lua.PushUInt64( (ulong)__return_value );

            // C#->Luaの復帰値の数
            return 1;
        }

    }
}
