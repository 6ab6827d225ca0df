/*
 * Exposes WorldDungeonRewardData records to Lua as a read-only module. It uses the same scheme as
 * the WorldDungeonData binding: OpenLib registers a getter per field plus New, sets the table's
 * __index to itself, and returns the table. Each getter requires the object as argument 1, reads
 * one field from the C# object that CpLuaStackControl.ToInstance returns, and pushes it. Nulls in
 * the string fields become nil, and the time fields are cast to ulong before being pushed.
 */
using System;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_WorldDungeonRewardData : ICpLuaModule
{
    /// <summary>
    /// The same literal is passed to CpLuaStackControl.PushInstance in __New.
    /// </summary>
    public string Name       { get { return "WorldDungeonRewardData"; } }
    /// <summary>
    /// Every getter below casts argument 1 to exactly this type.
    /// </summary>
    public Type   OriginalType { get { return typeof(SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData); } }

    public int OpenLib( ILuaState lua )
    {
        // Only the methods listed here are reachable from Lua. A new getter needs both a method
        // and an entry in this array.
        NameFuncPair[] l_funcs = new NameFuncPair[]
        {
            new NameFuncPair( "Get_WorldDungeonRewardId", Get_WorldDungeonRewardId ),
            new NameFuncPair( "Get_WorldDungeonId", Get_WorldDungeonId ),
            new NameFuncPair( "Get_WorldDungeonRewardType", Get_WorldDungeonRewardType ),
            new NameFuncPair( "Get_AssetCategoryId", Get_AssetCategoryId ),
            new NameFuncPair( "Get_AssetId", Get_AssetId ),
            new NameFuncPair( "Get_AssetNumber", Get_AssetNumber ),
            new NameFuncPair( "Get_EquipmentGrantAbilityId", Get_EquipmentGrantAbilityId ),
            new NameFuncPair( "Get_CreateTime", Get_CreateTime ),
            new NameFuncPair( "Get_CreateUserId", Get_CreateUserId ),
            new NameFuncPair( "Get_UpdateTime", Get_UpdateTime ),
            new NameFuncPair( "Get_UpdateUserId", Get_UpdateUserId ),
            new NameFuncPair( "Get_DeleteFlg", Get_DeleteFlg ),
            new NameFuncPair( "New", __New ),
        };
        // The new table is pushed, duplicated, and stored as its own __index. The library table is
        // left on the stack as the one result.
        lua.L_NewLib( l_funcs );
        lua.PushValue( -1 );
        lua.SetField( -2, "__index" );

        return 1;
    }

    /// <summary>
    /// Registered under "New". It ignores any Lua arguments and pushes a default-constructed
    /// record.
    /// </summary>
    public static int __New( ILuaState lua )
    {
        CpLuaStackControl.PushInstance( lua, "WorldDungeonRewardData", new SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData() );
        return 1;
    }

    /// <summary>
    /// Calling this without an object at argument 1, for example with a dot instead of a colon,
    /// raises the error below. Otherwise the method pushes one integer and returns 1.
    /// </summary>
    static int Get_WorldDungeonRewardId( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_WorldDungeonRewardId is function not static." );
        }

        // The as cast gives null when ToInstance returns an object of some other type.
        SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData;

                lua.PushInteger( m_self.WorldDungeonRewardId );

        return 1;
    }

    static int Get_WorldDungeonId( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_WorldDungeonId is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData;

                lua.PushInteger( m_self.WorldDungeonId );

        return 1;
    }

    static int Get_WorldDungeonRewardType( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_WorldDungeonRewardType is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData;

                lua.PushInteger( m_self.WorldDungeonRewardType );

        return 1;
    }

    static int Get_AssetCategoryId( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_AssetCategoryId is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData;

                lua.PushInteger( m_self.AssetCategoryId );

        return 1;
    }

    static int Get_AssetId( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_AssetId is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData;

                lua.PushInteger( m_self.AssetId );

        return 1;
    }

    static int Get_AssetNumber( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_AssetNumber is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData;

                // Like every integer getter here, this pushes the field as a Lua integer and
                // changes nothing on the object.
                lua.PushInteger( m_self.AssetNumber );

        return 1;
    }

    static int Get_EquipmentGrantAbilityId( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_EquipmentGrantAbilityId is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData;

                lua.PushInteger( m_self.EquipmentGrantAbilityId );

        return 1;
    }

    static int Get_CreateTime( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_CreateTime is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData;

                // The explicit ulong cast makes the value reach Lua as an unsigned 64-bit number.
                // For a signed source, -1 would arrive as 18446744073709551615.
                lua.PushUInt64( ( ulong )m_self.CreateTime );

        return 1;
    }

    static int Get_CreateUserId( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_CreateUserId is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData;

                // A null C# string becomes Lua nil rather than a string.
                if( m_self.CreateUserId == null ) { lua.PushNil(); }
                else { lua.PushString( m_self.CreateUserId ); }

        return 1;
    }

    static int Get_UpdateTime( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_UpdateTime is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData;

                // Uses the same unsigned cast and push as Get_CreateTime.
                lua.PushUInt64( ( ulong )m_self.UpdateTime );

        return 1;
    }

    static int Get_UpdateUserId( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_UpdateUserId is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData;

                // Applies the same null-to-nil rule as Get_CreateUserId.
                if( m_self.UpdateUserId == null ) { lua.PushNil(); }
                else { lua.PushString( m_self.UpdateUserId ); }

        return 1;
    }

    static int Get_DeleteFlg( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_DeleteFlg is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonRewardTable.WorldDungeonRewardData;

                // The flag arrives as a number, and Lua treats 0 as true. Scripts must compare the
                // result with a number instead of testing it directly with if.
                lua.PushInteger( m_self.DeleteFlg );

        return 1;
    }
}
