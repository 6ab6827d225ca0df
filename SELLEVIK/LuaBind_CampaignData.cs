/*
 * Gives Lua scripts read access to a CampaignData record. OpenLib publishes a table of thirteen
 * getters plus New, and sets that table as its own __index so that instances using it as a
 * metatable resolve these functions. New creates a default-constructed CampaignData and wraps it
 * with CpLuaStackControl.PushInstance. Each getter expects that wrapped object at stack index 1,
 * unwraps it with ToInstance and returns one field, so the flow is New once, then calls such as
 * c:Get_CampaignName().
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_CampaignData : ICpLuaModule
{
    public LuaBind_CampaignData()
    {
    }

    //モジュール
    public string Name
    {
        // __New uses this same string when it wraps a new CampaignData.
        get { return "CampaignData"; }
    }

    //名前空間
    public Type OriginalType
    {
        get { return typeof( SELLEVIK.Chopin.CampaignTable.CampaignData ); }
    }

    //ルアオブジェクト読み込み
    public int OpenLib( ILuaState lua )
    {
        // Each name becomes a key in the one library table; New is the only key that differs from
        // its handler's name.
        NameFuncPair[] NameFuncArray = new NameFuncPair[]
        {
            new NameFuncPair( "Get_CampaignId", Get_CampaignId )
            ,new NameFuncPair( "Get_PlatformCampaignId", Get_PlatformCampaignId )
            ,new NameFuncPair( "Get_CampaignName", Get_CampaignName )
            ,new NameFuncPair( "Get_SerialcodeType", Get_SerialcodeType )
            ,new NameFuncPair( "Get_Priority", Get_Priority )
            ,new NameFuncPair( "Get_OpenDateTime", Get_OpenDateTime )
            ,new NameFuncPair( "Get_CloseDateTime", Get_CloseDateTime )
            ,new NameFuncPair( "Get_ImgPath", Get_ImgPath )
            ,new NameFuncPair( "Get_CreateTime", Get_CreateTime )
            ,new NameFuncPair( "Get_CreateUserId", Get_CreateUserId )
            ,new NameFuncPair( "Get_UpdateTime", Get_UpdateTime )
            ,new NameFuncPair( "Get_UpdateUserId", Get_UpdateUserId )
            ,new NameFuncPair( "Get_DeleteFlg", Get_DeleteFlg )
            ,new NameFuncPair( "New", __New )
        };

        // The new table is left at the top of the stack for the next two steps.
        lua.L_NewLib( NameFuncArray );
        // Duplicating the table and storing the copy as field __index of the original, which sits
        // at -2 after this push, turns the table into its own __index, so an object whose
        // metatable is this table finds c:Get_Priority() and the rest here.
        lua.PushValue( -1 );
        lua.SetField( -2, "__index" );
        // Reports one result: the library table left on the stack.
        return 1;
    }

    //ルアオブジェクト生成
    public static int __New( ILuaState lua )
    {
        // Arguments to New are not read; the object starts default-constructed and is wrapped
        // under the name CampaignData.
        CpLuaStackControl.PushInstance( lua, "CampaignData", new SELLEVIK.Chopin.CampaignTable.CampaignData() );
        return 1;
    }

    private static int Get_CampaignId( ILuaState lua )
    {
        // Guards against dot calls with no object: CampaignData.Get_CampaignId() has no table at
        // index 1 and ends in a Lua error raised by L_Error.
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_CampaignId is function not static." );

        SELLEVIK.Chopin.CampaignTable.CampaignData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignTable.CampaignData;

        lua.PushInteger( instance_t_in.CampaignId );

        return 1;
    }
    private static int Get_PlatformCampaignId( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_PlatformCampaignId is function not static." );

        SELLEVIK.Chopin.CampaignTable.CampaignData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignTable.CampaignData;

        // Pushed with PushInteger like the other id fields; the getter returns this one value.
        lua.PushInteger( instance_t_in.PlatformCampaignId );

        return 1;
    }
    private static int Get_CampaignName( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_CampaignName is function not static." );

        SELLEVIK.Chopin.CampaignTable.CampaignData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignTable.CampaignData;
        // Null maps to Lua nil, so a missing name can be told apart from an empty string, which is
        // pushed as an ordinary string.
        if( instance_t_in.CampaignName == null )
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString( instance_t_in.CampaignName );
        }

        return 1;
    }
    private static int Get_SerialcodeType( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_SerialcodeType is function not static." );

        SELLEVIK.Chopin.CampaignTable.CampaignData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignTable.CampaignData;

        // Passed to Lua as a plain number; no mapping to names is done here.
        lua.PushInteger( instance_t_in.SerialcodeType );

        return 1;
    }
    private static int Get_Priority( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_Priority is function not static." );

        SELLEVIK.Chopin.CampaignTable.CampaignData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignTable.CampaignData;

        // Priority is pushed as a number; this getter does no ordering or comparison of its own.
        lua.PushInteger( instance_t_in.Priority );

        return 1;
    }
    private static int Get_OpenDateTime( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_OpenDateTime is function not static." );

        SELLEVIK.Chopin.CampaignTable.CampaignData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignTable.CampaignData;

        // OpenDateTime is cast to ulong before being pushed; if the field is signed, a negative
        // value such as -1 would arrive as 18446744073709551615.
        lua.PushUInt64( (ulong)instance_t_in.OpenDateTime );

        return 1;
    }
    private static int Get_CloseDateTime( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_CloseDateTime is function not static." );

        SELLEVIK.Chopin.CampaignTable.CampaignData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignTable.CampaignData;

        // Uses the same ulong conversion as OpenDateTime, so scripts comparing the two receive
        // values of one kind.
        lua.PushUInt64( (ulong)instance_t_in.CloseDateTime );

        return 1;
    }
    private static int Get_ImgPath( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_ImgPath is function not static." );

        SELLEVIK.Chopin.CampaignTable.CampaignData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignTable.CampaignData;
        // Like CampaignName, a null path becomes nil, so callers should check for nil before using
        // the result.
        if( instance_t_in.ImgPath == null )
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString( instance_t_in.ImgPath );
        }

        return 1;
    }
    private static int Get_CreateTime( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_CreateTime is function not static." );

        SELLEVIK.Chopin.CampaignTable.CampaignData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignTable.CampaignData;

        // Same unsigned conversion as the date fields above.
        lua.PushUInt64( (ulong)instance_t_in.CreateTime );

        return 1;
    }
    private static int Get_CreateUserId( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_CreateUserId is function not static." );

        SELLEVIK.Chopin.CampaignTable.CampaignData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignTable.CampaignData;

        lua.PushInteger( instance_t_in.CreateUserId );

        return 1;
    }
    private static int Get_UpdateTime( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_UpdateTime is function not static." );

        SELLEVIK.Chopin.CampaignTable.CampaignData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignTable.CampaignData;

        lua.PushUInt64( (ulong)instance_t_in.UpdateTime );

        return 1;
    }
    private static int Get_UpdateUserId( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_UpdateUserId is function not static." );

        SELLEVIK.Chopin.CampaignTable.CampaignData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignTable.CampaignData;

        lua.PushInteger( instance_t_in.UpdateUserId );

        return 1;
    }
    private static int Get_DeleteFlg( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_DeleteFlg is function not static." );

        SELLEVIK.Chopin.CampaignTable.CampaignData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignTable.CampaignData;

        // A number, not a boolean: 0 counts as true in Lua, so test it with a comparison such as
        // == 0 rather than as a bare condition.
        lua.PushInteger( instance_t_in.DeleteFlg );

        return 1;
    }
}
