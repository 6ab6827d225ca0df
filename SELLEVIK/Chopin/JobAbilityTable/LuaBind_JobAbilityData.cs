#region Header

/**
 * LuaBind_JobAbilityData.cs
 *   CPLuaモジュールクラス
 *
 * @file LuaBind_JobAbilityData.cs
 * @brief CPLuaモジュールクラス (LuaBind_JobAbilityData.cs)
 */

#endregion Header

#region Define

#endregion Define
#region using

using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using UniLua;

#endregion using

#pragma warning disable 1591
#pragma warning disable 1572
#pragma warning disable 1573

namespace SELLEVIK.Chopin { public partial class JobAbilityTable
{
    #region CPLuaWrapper

    /// <summary>
    /// JobAbilityData Wrapperクラス
    /// </summary>
    public sealed class LuaBind_JobAbilityData : ICpLuaModule
    {
        /// <CPLuaモジュール との制御メソッド>

        /// <summary>
        /// CP名取得
        /// </summary>
        public string Name
        {
           // The same literal "JobAbilityData" is passed to CpLuaStackControl.PushInstance in
           // __New, so the two strings are kept identical.
           get { return "JobAbilityData"; }
        }

        /// <summary>
        /// ConvertTable の型を取得する
        /// </summary>
        public global::System.Type OriginalType
        {
            // Reports the data class this module wraps, which is the nested
            // JobAbilityTable.JobAbilityData type whose fields the getters below read.
            get { return typeof( global::SELLEVIK.Chopin.JobAbilityTable.JobAbilityData ); }
        }

        /// <summary>
        /// An open library for CP
        /// LuaLoadCP から呼ばれるインスタンス化メソッド
        /// </summary>
        public int OpenLib( UniLua.ILuaState lua )
        {
            // Each entry maps a Lua-visible name to a static getter that reads one field from the
            // instance passed as the first argument, and "New" maps to __New, which creates a
            // default instance.
            NameFuncPair[] lib =
            {
                    new NameFuncPair( "Get_JobAbilityId", Get_JobAbilityId ),
                    new NameFuncPair( "Get_JobId", Get_JobId ),
                    new NameFuncPair( "Get_Level", Get_Level ),
                    new NameFuncPair( "Get_MasterFlg", Get_MasterFlg ),
                    new NameFuncPair( "Get_AbilityStatusId", Get_AbilityStatusId ),
                    new NameFuncPair( "Get_CreateTime", Get_CreateTime ),
                    new NameFuncPair( "Get_CreateUserId", Get_CreateUserId ),
                    new NameFuncPair( "Get_UpdateTime", Get_UpdateTime ),
                    new NameFuncPair( "Get_UpdateUserId", Get_UpdateUserId ),
                    new NameFuncPair( "Get_DeleteFlg", Get_DeleteFlg ),
                    new NameFuncPair( "New", __New ),
            };
            // Creates a fresh Lua table holding every function in lib and leaves it on top of the
            // stack.
            lua.L_NewLib( lib );

            // Pushes a second reference to the library table, because SetField pops the value it
            // stores and the original must stay on the stack to be returned.
            lua.PushValue( -1 );
            // With the copy on top, index -2 is the library table itself, so this sets
            // table.__index = table; when the table serves as a metatable, field lookups on
            // instances then fall through to these functions.
            lua.SetField( -2, "__index" );

            // One result is returned: the library table left on the stack after SetField consumed
            // the copy.
            return 1;
        }
        /// <CPLuaモジュール の制御メソッドここまで>

        /// <summary>
        /// スクリプトからのNew呼出により初期化を行う
        /// </summary>
        public static int __New( UniLua.ILuaState lua )
        {
            // Builds a JobAbilityData with its default field values and passes it with the module
            // name to PushInstance; returning 1 makes Lua take the top stack value as the result
            // of New.
            CpLuaStackControl.PushInstance(lua, "JobAbilityData", new global::SELLEVIK.Chopin.JobAbilityTable.JobAbilityData());
            return 1;
        }


    /// <CPLua private Method>
        private static int Get_JobAbilityId( UniLua.ILuaState lua )
        {
            // Argument 1 must be the instance table, as in obj:Get_JobAbilityId(); a call through
            // the library without an instance fails this check and raises a Lua error.
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "Get_JobAbilityId is function not static." );
            }

            // Recovers the C# object behind the Lua instance in slot 1, which must be a
            // JobAbilityData for the field read below.
            JobAbilityData core = CpLuaStackControl.ToInstance(lua, 1) as JobAbilityData;
            // The field is pushed as a Lua integer, and the single return value tells Lua to take
            // that one value.
            lua.PushInteger( core.JobAbilityId );

            return 1;
        }

        private static int Get_JobId( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "Get_JobId is function not static." );
            }

            JobAbilityData core = CpLuaStackControl.ToInstance(lua, 1) as JobAbilityData;
            lua.PushInteger( core.JobId );

            return 1;
        }

        private static int Get_Level( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "Get_Level is function not static." );
            }

            JobAbilityData core = CpLuaStackControl.ToInstance(lua, 1) as JobAbilityData;
            lua.PushInteger( core.Level );

            return 1;
        }

        private static int Get_MasterFlg( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "Get_MasterFlg is function not static." );
            }

            JobAbilityData core = CpLuaStackControl.ToInstance(lua, 1) as JobAbilityData;
            // The flag goes to Lua as an integer, not a boolean, so scripts must compare it with a
            // number rather than test its truthiness.
            lua.PushInteger( core.MasterFlg );

            return 1;
        }

        private static int Get_AbilityStatusId( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "Get_AbilityStatusId is function not static." );
            }

            JobAbilityData core = CpLuaStackControl.ToInstance(lua, 1) as JobAbilityData;
            // Same pattern as the other getters: check for an instance, unwrap it, push one
            // integer field.
            lua.PushInteger( core.AbilityStatusId );

            return 1;
        }

        private static int Get_CreateTime( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "Get_CreateTime is function not static." );
            }

            JobAbilityData core = CpLuaStackControl.ToInstance(lua, 1) as JobAbilityData;
            // Unlike the integer fields, the time is cast to ulong and pushed with PushUInt64.
            lua.PushUInt64( (ulong)core.CreateTime );

            return 1;
        }

        private static int Get_CreateUserId( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "Get_CreateUserId is function not static." );
            }

            JobAbilityData core = CpLuaStackControl.ToInstance(lua, 1) as JobAbilityData;
            // The user id is pushed as an integer, like the id fields above.
            lua.PushInteger( core.CreateUserId );

            return 1;
        }

        private static int Get_UpdateTime( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "Get_UpdateTime is function not static." );
            }

            JobAbilityData core = CpLuaStackControl.ToInstance(lua, 1) as JobAbilityData;
            // Handled the same way as CreateTime: cast to ulong, then pushed with PushUInt64.
            lua.PushUInt64( (ulong)core.UpdateTime );

            return 1;
        }

        private static int Get_UpdateUserId( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "Get_UpdateUserId is function not static." );
            }

            JobAbilityData core = CpLuaStackControl.ToInstance(lua, 1) as JobAbilityData;
            // Mirrors Get_CreateUserId, reading the updater's id instead.
            lua.PushInteger( core.UpdateUserId );

            return 1;
        }

        private static int Get_DeleteFlg( UniLua.ILuaState lua )
        {
            if( !lua.IsTable( 1 ) )
            {
                return lua.L_Error( "Get_DeleteFlg is function not static." );
            }

            JobAbilityData core = CpLuaStackControl.ToInstance(lua, 1) as JobAbilityData;
            // The delete flag is also exposed as an integer, so Lua code reads it numerically like
            // MasterFlg.
            lua.PushInteger( core.DeleteFlg );

            return 1;
        }

    /// </CPLua private Method>
    } // LuaBind_JobAbilityData
    #endregion CPLuaWrapper
} } // SELLEVIK.Chopin.JobAbilityTable
