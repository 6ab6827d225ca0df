/*
 * Lets Lua scripts read the fields of a CampaignRewardData record. OpenLib registers one table
 * holding New and eleven getters and makes it its own __index, so instances that use it as a
 * metatable reach the getters by key. New wraps a default-constructed CampaignRewardData through
 * CpLuaStackControl.PushInstance. Every getter then takes that wrapped object as argument 1,
 * unwraps it with ToInstance and pushes one field, so scripts create an object with New and then
 * call r:Get_AssetId().
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_CampaignRewardData : ICpLuaModule
{
    public LuaBind_CampaignRewardData()
    {
    }

    //モジュール
    public string Name
    {
        // Also the name __New hands to PushInstance.
        get { return "CampaignRewardData"; }
    }

    //名前空間
    public Type OriginalType
    {
        get { return typeof( SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData ); }
    }

    //ルアオブジェクト読み込み
    public int OpenLib( ILuaState lua )
    {
        // Each string is the key Lua code uses; all getters keep their handler's name and New maps
        // to __New.
        NameFuncPair[] NameFuncArray = new NameFuncPair[]
        {
            new NameFuncPair( "Get_CampaignRewardId", Get_CampaignRewardId )
            ,new NameFuncPair( "Get_CampaignId", Get_CampaignId )
            ,new NameFuncPair( "Get_AssetCategoryId", Get_AssetCategoryId )
            ,new NameFuncPair( "Get_AssetId", Get_AssetId )
            ,new NameFuncPair( "Get_AssetNumber", Get_AssetNumber )
            ,new NameFuncPair( "Get_EquipmentGrantAbilityId", Get_EquipmentGrantAbilityId )
            ,new NameFuncPair( "Get_CreateTime", Get_CreateTime )
            ,new NameFuncPair( "Get_CreateUserId", Get_CreateUserId )
            ,new NameFuncPair( "Get_UpdateTime", Get_UpdateTime )
            ,new NameFuncPair( "Get_UpdateUserId", Get_UpdateUserId )
            ,new NameFuncPair( "Get_DeleteFlg", Get_DeleteFlg )
            ,new NameFuncPair( "New", __New )
        };

        // Creates the library table from the pairs and leaves it on the stack top.
        lua.L_NewLib( NameFuncArray );
        // The copy pushed here is popped by SetField(-2), which stores it as __index on the
        // original one slot below, so the table becomes its own __index and r:Get_AssetNumber()
        // resolves through it.
        lua.PushValue( -1 );
        lua.SetField( -2, "__index" );
        // One value, the library table, goes back to the caller.
        return 1;
    }

    //ルアオブジェクト生成
    public static int __New( ILuaState lua )
    {
        // Lua arguments are ignored; the new object is default-constructed and wrapped under the
        // module name.
        CpLuaStackControl.PushInstance( lua, "CampaignRewardData", new SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData() );
        return 1;
    }

    private static int Get_CampaignRewardId( ILuaState lua )
    {
        // Argument 1 must be a table; a dot call without an object, such as Get_CampaignRewardId()
        // with nothing passed, raises a Lua error here.
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_CampaignRewardId is function not static." );

        SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData;

        lua.PushInteger( instance_t_in.CampaignRewardId );

        return 1;
    }
    private static int Get_CampaignId( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_CampaignId is function not static." );

        SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData;

        // Pushed as a plain integer; no lookup of the campaign itself happens here.
        lua.PushInteger( instance_t_in.CampaignId );

        return 1;
    }
    private static int Get_AssetCategoryId( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_AssetCategoryId is function not static." );

        SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData;

        lua.PushInteger( instance_t_in.AssetCategoryId );

        return 1;
    }
    private static int Get_AssetId( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_AssetId is function not static." );

        SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData;

        lua.PushInteger( instance_t_in.AssetId );

        return 1;
    }
    private static int Get_AssetNumber( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_AssetNumber is function not static." );

        SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData;

        // AssetNumber is pushed as is; the getter does not check its range or sign.
        lua.PushInteger( instance_t_in.AssetNumber );

        return 1;
    }
    private static int Get_EquipmentGrantAbilityId( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_EquipmentGrantAbilityId is function not static." );

        SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData;

        // No getter in this record pushes nil, since every field here goes out through PushInteger
        // or PushUInt64.
        lua.PushInteger( instance_t_in.EquipmentGrantAbilityId );

        return 1;
    }
    private static int Get_CreateTime( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_CreateTime is function not static." );

        SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData;

        // Cast to ulong before PushUInt64; if CreateTime is signed, -1 would arrive as
        // 18446744073709551615.
        lua.PushUInt64( (ulong)instance_t_in.CreateTime );

        return 1;
    }
    private static int Get_CreateUserId( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_CreateUserId is function not static." );

        SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData;

        lua.PushInteger( instance_t_in.CreateUserId );

        return 1;
    }
    private static int Get_UpdateTime( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_UpdateTime is function not static." );

        SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData;

        // Uses the same unsigned conversion as CreateTime.
        lua.PushUInt64( (ulong)instance_t_in.UpdateTime );

        return 1;
    }
    private static int Get_UpdateUserId( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_UpdateUserId is function not static." );

        SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData;

        lua.PushInteger( instance_t_in.UpdateUserId );

        return 1;
    }
    private static int Get_DeleteFlg( ILuaState lua )
    {
        if( !lua.IsTable( 1 ) )
            return lua.L_Error( "Get_DeleteFlg is function not static." );

        SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData instance_t_in =  CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.CampaignRewardTable.CampaignRewardData;

        // Arrives as a number; because 0 is true in Lua, scripts must compare it explicitly rather
        // than use it as a condition.
        lua.PushInteger( instance_t_in.DeleteFlg );

        return 1;
    }
}
