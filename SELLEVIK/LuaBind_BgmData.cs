/*
 * Gives Lua scripts read access to a BgmData record. OpenLib registers one table holding the
 * getters and a New constructor, and makes that table its own __index so it can act as a metatable
 * for instances. New wraps a default-constructed BgmData through CpLuaStackControl.PushInstance.
 * Each getter takes that wrapped object as its first argument, unwraps it with
 * CpLuaStackControl.ToInstance and pushes one field back, so scripts call New first and then use
 * colon calls such as obj:Get_BgmId().
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_BgmData : ICpLuaModule
{
    public LuaBind_BgmData()
    {
    }

    //モジュール
    public string Name
    {
        // Key under which the module is known; __New passes the same string to PushInstance when
        // it wraps a new instance.
        get { return "BgmData"; }
    }

    //名前空間
    public Type OriginalType
    {
        get { return typeof( SELLEVIK.Chopin.BgmTable.BgmData ); }
    }

    //ルアオブジェクト読み込み
    public int OpenLib( ILuaState lua )
    {
        // Keys are the names Lua code indexes on the table; every getter key equals its handler's
        // name, and only New differs by mapping to __New.
        NameFuncPair[] NameFuncArray = new NameFuncPair[]
        {
            new NameFuncPair( "Get_BgmId", Get_BgmId )
            ,new NameFuncPair( "Get_FieldBgm", Get_FieldBgm )
            ,new NameFuncPair( "Get_BattleBgm", Get_BattleBgm )
            ,new NameFuncPair( "Get_NmBgm", Get_NmBgm )
            ,new NameFuncPair( "Get_BossBgm", Get_BossBgm )
            ,new NameFuncPair( "Get_CreateTime", Get_CreateTime )
            ,new NameFuncPair( "Get_CreateUserId", Get_CreateUserId )
            ,new NameFuncPair( "Get_UpdateTime", Get_UpdateTime )
            ,new NameFuncPair( "Get_UpdateUserId", Get_UpdateUserId )
            ,new NameFuncPair( "Get_DeleteFlg", Get_DeleteFlg )
            ,new NameFuncPair( "New", __New )
        };

        // Builds a fresh table from the pairs and leaves it on top of the stack.
        lua.L_NewLib( NameFuncArray );
        // Pushing a copy and letting SetField(-2) store it under __index on the original makes the
        // table its own __index, so a key missing on an object whose metatable is this table is
        // looked up here, which is how obj:Get_BgmId() finds its function.
        lua.PushValue( -1 );
        lua.SetField( -2, "__index" );
        return 1;
    }

    //ルアオブジェクト生成
    public static int __New( ILuaState lua )
    {
        // No Lua arguments are read, so anything passed to New is ignored; the result is a
        // default-constructed BgmData wrapped under the module name.
        CpLuaStackControl.PushInstance( lua, "BgmData", new SELLEVIK.Chopin.BgmTable.BgmData() );
        return 1;
    }

    private static int Get_BgmId( ILuaState lua )
    {
        // Index 1 must be a table, which colon calls supply; BgmData.Get_BgmId() with no object
        // raises a Lua error here before ToInstance runs.
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_BgmId is function not static." );

        SELLEVIK.Chopin.BgmTable.BgmData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.BgmTable.BgmData;

        lua.PushInteger( instance_t_in.BgmId );

        return 1;
    }
    private static int Get_FieldBgm( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_FieldBgm is function not static." );

        SELLEVIK.Chopin.BgmTable.BgmData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.BgmTable.BgmData;
        // A null string reaches Lua as nil, so scripts test it with a nil check; any other string,
        // including an empty one, is pushed as is.
        if( instance_t_in.FieldBgm == null )
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString( instance_t_in.FieldBgm );
        }

        return 1;
    }
    private static int Get_BattleBgm( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_BattleBgm is function not static." );

        SELLEVIK.Chopin.BgmTable.BgmData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.BgmTable.BgmData;
        if( instance_t_in.BattleBgm == null )
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString( instance_t_in.BattleBgm );
        }

        return 1;
    }
    private static int Get_NmBgm( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_NmBgm is function not static." );

        SELLEVIK.Chopin.BgmTable.BgmData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.BgmTable.BgmData;
        if( instance_t_in.NmBgm == null )
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString( instance_t_in.NmBgm );
        }

        return 1;
    }
    private static int Get_BossBgm( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_BossBgm is function not static." );

        SELLEVIK.Chopin.BgmTable.BgmData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.BgmTable.BgmData;
        if( instance_t_in.BossBgm == null )
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString( instance_t_in.BossBgm );
        }

        return 1;
    }
    private static int Get_CreateTime( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_CreateTime is function not static." );

        SELLEVIK.Chopin.BgmTable.BgmData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.BgmTable.BgmData;

        // Converted to ulong before PushUInt64; if the field is signed, a negative value such as
        // -1 arrives as 18446744073709551615 in the default unchecked context.
        lua.PushUInt64( (ulong)instance_t_in.CreateTime );

        return 1;
    }
    private static int Get_CreateUserId( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_CreateUserId is function not static." );

        SELLEVIK.Chopin.BgmTable.BgmData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.BgmTable.BgmData;

        lua.PushInteger( instance_t_in.CreateUserId );

        return 1;
    }
    private static int Get_UpdateTime( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_UpdateTime is function not static." );

        SELLEVIK.Chopin.BgmTable.BgmData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.BgmTable.BgmData;

        // The same unsigned conversion as CreateTime applies to UpdateTime.
        lua.PushUInt64( (ulong)instance_t_in.UpdateTime );

        return 1;
    }
    private static int Get_UpdateUserId( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_UpdateUserId is function not static." );

        SELLEVIK.Chopin.BgmTable.BgmData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.BgmTable.BgmData;

        lua.PushInteger( instance_t_in.UpdateUserId );

        return 1;
    }
    private static int Get_DeleteFlg( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_DeleteFlg is function not static." );

        SELLEVIK.Chopin.BgmTable.BgmData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.BgmTable.BgmData;

        // Pushed as a number, not a boolean; since 0 counts as true in Lua, scripts should compare
        // it with == rather than use it directly as a condition.
        lua.PushInteger( instance_t_in.DeleteFlg );

        return 1;
    }
}
