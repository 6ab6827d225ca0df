/*
 * Makes a battle party container component callable from Lua, using the same layout as the other
 * binding modules. OpenLib publishes a self-indexed library table. New and GetComponent take a
 * GameObject and return the wrapped component. The two lookup bindings take that wrapped container
 * as self, plus an id and a flag, and return the found object wrapped under the Lua type name
 * BattleParty or CpBattleCharaAccessor.
 */
using System;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
    public sealed class LuaBind_CpBattleLuaPartyContainer : ICpLuaModule
    {
        //================================================================================
        // ctors
        //================================================================================

        public LuaBind_CpBattleLuaPartyContainer() {}

        //================================================================================
        // properties
        //================================================================================

        public string Name          { get { return "CpBattleLuaPartyContainer"; } }
        /// <summary>
        /// Name is also the type string that New and GetComponent pass to PushInstance when
        /// wrapping the component.
        /// </summary>
        public Type   OriginalType  { get { return typeof( CpBattleLuaPartyContainer ); } }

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
                new UniLua.NameFuncPair( "GetPartyByID"             , BindFunction_GetPartyByID              ),
                new UniLua.NameFuncPair( "GetCharacterByID"         , BindFunction_GetCharacterByID          ),
                new UniLua.NameFuncPair( "New"                      , BindFunction___New                     ),
                new UniLua.NameFuncPair( "GetComponent"             , __GetComponent                         ),
            };
            // After L_NewLib the library table is on top. Its copy is stored as its own __index
            // and popped, leaving the single table that is returned.
            lua.L_NewLib( immethod );
            lua.PushValue( -1 );
            lua.SetField( -2, "__index" );

            return 1;
        }

        //--------------------------------------------------------------------------------
        // 静的関数
        //--------------------------------------------------------------------------------
        private static int BindFunction___New( UniLua.ILuaState lua )
        {
            // ローカル変数の作成
            var              currentObject = lua.ToObject( 1 ) as UnityEngine.GameObject;
            // New attaches another component each time it is called. GetComponent below returns
            // one that already exists.
            CpBattleLuaPartyContainer __return_value;

            // C#用コードの呼出し
            __return_value = currentObject.AddComponent<CpBattleLuaPartyContainer>();

            // C#->Luaの復帰
            CpLuaStackControl.PushInstance( lua, "CpBattleLuaPartyContainer", __return_value );

            // C#->Luaの復帰値の数
            return 1;
        }

        public static int __GetComponent( UniLua.ILuaState lua )
        {
            // ローカル変数の作成
            var              currentObject = lua.ToObject( 1 ) as UnityEngine.GameObject;
            CpBattleLuaPartyContainer __return_value;

            // C#用コードの呼出し
            __return_value = currentObject.GetComponent<CpBattleLuaPartyContainer>();

            // C#->Luaの復帰
            CpLuaStackControl.PushInstance( lua, "CpBattleLuaPartyContainer", __return_value );

            // C#->Luaの復帰値の数
            return 1;
        }

        //--------------------------------------------------------------------------------
        // メソッド
        //--------------------------------------------------------------------------------
        private static int BindFunction_GetPartyByID( UniLua.ILuaState lua )
        {
            // Argument 1 must be the wrapped container table passed by colon syntax. Otherwise a
            // Lua error is raised and the lookup never runs.
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "GetPartyByID is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaPartyContainer;
            // The id travels as an unsigned 64-bit value and is cast to long with its bits kept.
            // An id above long.MaxValue therefore arrives negative rather than failing.
            long id = (long)lua.ToUInt64( 2 );
            // ToBoolean follows Lua truth rules: only nil and false give false. A 0 passed here
            // counts as true, and a missing third argument gives false.
            bool isMap = lua.ToBoolean( 3 );

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            var __return_value = self.GetPartyByID( id, isMap );
            CpLuaStackControl.PushInstance( lua, "BattleParty", __return_value );

            // C#->Luaの復帰値の数
            return 1;
        }

        private static int BindFunction_GetCharacterByID( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "GetCharacterByID is function not static." );
            }

            // ローカル変数
            var  self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleLuaPartyContainer;
            long id = (long)lua.ToUInt64( 2 );
            bool isMap = lua.ToBoolean( 3 );

            // 配列のクリア
            lua.SetTop( 0 );

            // C#用コードの呼出し
            var __return_value = self.GetCharacterByID( id, isMap );
            // The character is wrapped under CpBattleCharaAccessor, the type the event manager's
            // SetHate binding casts its second argument to. A value fetched here can therefore be
            // handed straight to SetHate.
            CpLuaStackControl.PushInstance( lua, "CpBattleCharaAccessor", __return_value );

            // C#->Luaの復帰値の数
            return 1;
        }

    }
}
