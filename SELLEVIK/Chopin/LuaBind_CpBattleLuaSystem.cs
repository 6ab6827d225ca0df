/*
 * Makes a battle system component callable from Lua, with two instance functions and an enum
 * table. OpenLib builds the self-indexed library of bindings as the other modules do. It also
 * nests a SystemPathType table that maps three enum member names to their integer values, so
 * scripts can pass those names instead of bare numbers. New and GetComponent take a GameObject.
 * GetSelfID and SetTutorialTP take the wrapped component as self.
 */
using System;
using SELLEVIK.Chopin.Script;
namespace SELLEVIK.Chopin
{
    public sealed class LuaBind_CpBattleLuaSystem : ICpLuaModule
    {
        //================================================================================
        // ctors
        //================================================================================

        public LuaBind_CpBattleLuaSystem() {}

        //================================================================================
        // properties
        //================================================================================

        public string Name          { get { return "CpBattleLuaSystem"; } }
        /// <summary>
        /// Name is also the type string that New and GetComponent hand to PushInstance.
        /// </summary>
        public Type   OriginalType  { get { return typeof( CpBattleLuaSystem ); } }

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
                new UniLua.NameFuncPair( "GetSelfID"        , BindFunction_GetSelfID         ),
                new UniLua.NameFuncPair( "SetTutorialTP"    , BindFunction_SetTutorialTP     ),
                new UniLua.NameFuncPair( "New"              , BindFunction___New             ),
                new UniLua.NameFuncPair( "GetComponent"     , __GetComponent                 ),
            };
            // The library table goes on top and receives itself as __index. It stays on the stack
            // so the enum table can be attached to it below.
            lua.L_NewLib( immethod );
            lua.PushValue( -1 );
            lua.SetField( -2, "__index" );

            // 列挙型
            lua.NewTable();

            // NewTable put an empty table above the library, at -1. Each PushInteger and
            // SetField(-2) pair writes one field into that enum table and pops the integer. The
            // values come from casting the C# enum, so they follow any change to it.
            lua.PushInteger( (int)CpBattleLuaSystem.SystemPathType.ANIMATION );
            lua.SetField( -2, "ANIMATION" );

            lua.PushInteger( (int)CpBattleLuaSystem.SystemPathType.PLACEDATA );
            lua.SetField( -2, "PLACEDATA" );

            lua.PushInteger( (int)CpBattleLuaSystem.SystemPathType.TUTORIALABILITY );
            lua.SetField( -2, "TUTORIALABILITY" );

            // The finished enum table, now at -1, is stored into the library table at -2 under
            // SystemPathType and popped. This leaves the library table alone on top.
            lua.SetField( -2, "SystemPathType" );

            // Only the library table is returned. The enum table reaches Lua as its SystemPathType
            // field.
            return 1;
        }

        //--------------------------------------------------------------------------------
        // 静的関数
        //--------------------------------------------------------------------------------
        private static int BindFunction___New( UniLua.ILuaState lua )
        {
            // ローカル変数の作成
            var              currentObject = lua.ToObject( 1 ) as UnityEngine.GameObject;
            // AddComponent attaches a new component on every call. GetComponent below fetches an
            // existing one instead.
            CpBattleLuaSystem __return_value;

            // C#用コードの呼出し
            __return_value = currentObject.AddComponent<CpBattleLuaSystem>();

            // C#->Luaの復帰
            CpLuaStackControl.PushInstance( lua, "CpBattleLuaSystem", __return_value );

            // C#->Luaの復帰値の数
            return 1;
        }

        public static int __GetComponent( UniLua.ILuaState lua )
        {
            // ローカル変数の作成
            var              currentObject = lua.ToObject( 1 ) as UnityEngine.GameObject;
            CpBattleLuaSystem __return_value;

            // C#用コードの呼出し
            __return_value = currentObject.GetComponent<CpBattleLuaSystem>();

            // C#->Luaの復帰
            CpLuaStackControl.PushInstance( lua, "CpBattleLuaSystem", __return_value );

            // C#->Luaの復帰値の数
            return 1;
        }

        //--------------------------------------------------------------------------------
        // メソッド
        //--------------------------------------------------------------------------------
        private static int BindFunction_GetSelfID( UniLua.ILuaState lua )
        {
            // The wrapped component must be passed as self through colon syntax. Otherwise a Lua
            // error is raised.
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "GetSelfID is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaSystem;

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            var __return_value = self.GetSelfID();
            // The id is cast to ulong for PushUInt64. A negative long keeps its bits, so reading
            // it back with ToUInt64 plus a cast to long, as the party container bindings do,
            // restores the same value.
            lua.PushUInt64( (ulong)__return_value );

            // C#->Luaの復帰値の数
            return 1;
        }

        private static int BindFunction_SetTutorialTP( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "SetTutorialTP is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaSystem;
            // The Lua number is narrowed from double to float, so a value such as 0.1 is stored as
            // about 0.100000001.
            float tp = (float)lua.ToNumber( 2 );

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            self.SetTutorialTP( tp );

            // C#->Luaの復帰値の数
            return 0;
        }

    }
}
