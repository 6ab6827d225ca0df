/*
 * Makes an object callable from Lua that scripts give a signal string and named parameters, then
 * read back. Unlike the component modules, New here creates the object with new and reads no
 * arguments, so no GameObject is needed. Scripts set or read the signal, add parameters as raw Lua
 * values or as numbers, and fetch them as one table through CpLuaStackControl.PushTable. They can
 * also hand a Lua table to LogList. Every method binding requires the wrapped request as self and
 * rejects calls without it.
 */
using System;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
    public sealed class LuaBind_CpBattleLuaRequest : ICpLuaModule
    {
        //================================================================================
        // ctors
        //================================================================================

        public LuaBind_CpBattleLuaRequest() {}

        //================================================================================
        // properties
        //================================================================================

        public string Name          { get { return "CpBattleLuaRequest"; } }
        /// <summary>
        /// Name is the same string that __New passes to PushInstance as the Lua-side type name.
        /// </summary>
        public Type   OriginalType  { get { return typeof( CpBattleLuaRequest ); } }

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
                new UniLua.NameFuncPair( "SetSignal"        , BindFunction_SetSignal         ),
                new UniLua.NameFuncPair( "GetSignal"        , BindFunction_GetSignal         ),
                new UniLua.NameFuncPair( "AddParam"         , BindFunction_AddParam          ),
                new UniLua.NameFuncPair( "GetParam"         , BindFunction_GetParam          ),
                new UniLua.NameFuncPair( "AddParamNumber"   , BindFunction_AddParamNumber    ),
                new UniLua.NameFuncPair( "ParamLog"         , BindFunction_ParamLog          ),
                new UniLua.NameFuncPair( "LogList"          , BindFunction_LogList           ),
                new UniLua.NameFuncPair( "New"              , __New                          ),
            };
            // The new library table is copied and stored as its own __index. The copy is popped by
            // SetField, so one table is left for the return.
            lua.L_NewLib( immethod );
            lua.PushValue( -1 );
            lua.SetField( -2, "__index" );

            // Only the library table is returned. This module has no GetComponent entry because
            // the request is not taken from a GameObject.
            return 1;
        }

        //--------------------------------------------------------------------------------
        // 静的関数
        //--------------------------------------------------------------------------------
        public static int __New( UniLua.ILuaState lua )
        {
            // ローカル変数の作成
            CpBattleLuaRequest __return_value;

            // C#用コードの呼出し
            __return_value = new CpBattleLuaRequest();

            // C#->Luaの復帰
            CpLuaStackControl.PushInstance( lua, "CpBattleLuaRequest", __return_value );

            // C#->Luaの復帰値の数
            return 1;
        }

        //--------------------------------------------------------------------------------
        // メソッド
        //--------------------------------------------------------------------------------
        private static int BindFunction_SetSignal( UniLua.ILuaState lua )
        {
            // Colon syntax puts the request table at index 1. Without it the call stops with a Lua
            // error naming the function.
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "SetSignal is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaRequest;
            // The signal string is copied into a local before SetTop(0) discards the stack it was
            // read from.
            string signalName = lua.ToString( 2 );

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            self.SetSignal( signalName );

            // C#->Luaの復帰値の数
            return 0;
        }

        private static int BindFunction_GetSignal( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "GetSignal is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaRequest;

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            var __return_value = self.GetSignal();
            // A null signal is returned as nil, not as an empty string, so scripts can tell the
            // two apart.
            if( __return_value == null )
            {
                lua.PushNil();
            }
            else
            {
                // A non-null signal goes back as a Lua string, the single result.
                lua.PushString( __return_value );
            }

            // C#->Luaの復帰値の数
            return 1;
        }

        private static int BindFunction_AddParam( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "AddParam is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaRequest;
            string name = lua.ToString( 2 );
            // ToObject takes the third argument with no type conversion. The C# method must cope
            // with whatever kind of value the script passed.
            object prim = lua.ToObject( 3 );

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            self.AddParam( name, prim );

            // C#->Luaの復帰値の数
            return 0;
        }

        private static int BindFunction_GetParam( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "GetParam is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaRequest;

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            var __return_value = self.GetParam();
            // All parameters come back through PushTable as one table, the only result left on the
            // stack.
            CpLuaStackControl.PushTable( lua, __return_value );

            // C#->Luaの復帰値の数
            return 1;
        }

        private static int BindFunction_AddParamNumber( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "AddParamNumber is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaRequest;
            string name = lua.ToString( 2 );
            // Lua numbers arrive as double and are narrowed to float, so precision drops. For
            // example, 16777217 becomes 16777216, and 0.1 becomes the nearest float, about
            // 0.100000001.
            float value = (float)lua.ToNumber( 3 );

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            self.AddParamNumber( name, value );

            // C#->Luaの復帰値の数
            return 0;
        }

        private static int BindFunction_ParamLog( UniLua.ILuaState lua )
        {
            // This binding takes only self and pushes nothing back, so the script gets no return
            // value.
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "ParamLog is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaRequest;

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            self.ParamLog();

            // C#->Luaの復帰値の数
            return 0;
        }

        private static int BindFunction_LogList( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "LogList is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaRequest;
            // ToTable converts slot 2 while it is still on the stack. After SetTop(0) the table
            // could no longer be read from there.
            var logList = CpLuaStackControl.ToTable( lua, 2 );

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            self.LogList( logList );

            // C#->Luaの復帰値の数
            return 0;
        }

    }
}
