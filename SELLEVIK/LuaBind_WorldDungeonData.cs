/*
 * Exposes WorldDungeonData records to Lua scripts as a read-only module. OpenLib builds one
 * library table holding a getter per field plus a New constructor, makes the table its own
 * __index, and leaves it on the Lua stack as the module value. Each getter expects the script to
 * pass the object as argument 1, usually with colon syntax such as obj:Get_WorldId(). It obtains
 * the C# object through CpLuaStackControl.ToInstance and pushes exactly one field value. String
 * fields turn a C# null into Lua nil, and the two time fields go out through PushUInt64 after an
 * unsigned cast. No function here writes a field, so scripts can only read values through this
 * module.
 */
using System;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_WorldDungeonData : ICpLuaModule
{
    /// <summary>
    /// The same literal is passed to CpLuaStackControl.PushInstance in __New.
    /// </summary>
    public string Name       { get { return "WorldDungeonData"; } }
    /// <summary>
    /// Every getter below casts argument 1 to exactly this type, so this value and those casts must
    /// name the same class.
    /// </summary>
    public Type   OriginalType { get { return typeof(SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData); } }

    public int OpenLib( ILuaState lua )
    {
        // The strings are the keys scripts call, and each is paired with the static method that
        // runs. The getters are private and referenced only here, so a new field needs both a
        // getter method and an entry in this array before Lua can reach it.
        NameFuncPair[] l_funcs = new NameFuncPair[]
        {
            new NameFuncPair( "Get_WorldDungeonId", Get_WorldDungeonId ),
            new NameFuncPair( "Get_WorldId", Get_WorldId ),
            new NameFuncPair( "Get_AreaId", Get_AreaId ),
            new NameFuncPair( "Get_CategoryType", Get_CategoryType ),
            new NameFuncPair( "Get_WorldDungeonName", Get_WorldDungeonName ),
            new NameFuncPair( "Get_Description", Get_Description ),
            new NameFuncPair( "Get_TimeLimit", Get_TimeLimit ),
            new NameFuncPair( "Get_LoseLimit", Get_LoseLimit ),
            new NameFuncPair( "Get_Type", Get_Type ),
            new NameFuncPair( "Get_Element", Get_Element ),
            new NameFuncPair( "Get_QuestConditions", Get_QuestConditions ),
            new NameFuncPair( "Get_Numerics", Get_Numerics ),
            new NameFuncPair( "Get_AdvLuaFilename", Get_AdvLuaFilename ),
            new NameFuncPair( "Get_FirstOnlyEventFlagId", Get_FirstOnlyEventFlagId ),
            new NameFuncPair( "Get_PrerequisiteWorldDungeonId", Get_PrerequisiteWorldDungeonId ),
            new NameFuncPair( "Get_EventFlagId", Get_EventFlagId ),
            new NameFuncPair( "Get_FieldMapAssetId", Get_FieldMapAssetId ),
            new NameFuncPair( "Get_MapAssetId", Get_MapAssetId ),
            new NameFuncPair( "Get_BannerName", Get_BannerName ),
            new NameFuncPair( "Get_BgmId", Get_BgmId ),
            new NameFuncPair( "Get_CreateTime", Get_CreateTime ),
            new NameFuncPair( "Get_CreateUserId", Get_CreateUserId ),
            new NameFuncPair( "Get_UpdateTime", Get_UpdateTime ),
            new NameFuncPair( "Get_UpdateUserId", Get_UpdateUserId ),
            new NameFuncPair( "Get_DeleteFlg", Get_DeleteFlg ),
            new NameFuncPair( "New", __New ),
        };
        // Creates a new table holding every name/function pair and pushes it onto the stack.
        lua.L_NewLib( l_funcs );
        // The copy on top lets the next call store the table into itself. After SetField pops the
        // copy, index -2 still refers to the original library table.
        lua.PushValue( -1 );
        // Sets table.__index = table. If the library table serves as a metatable, lookups of
        // missing keys on an instance then fall through to these functions.
        lua.SetField( -2, "__index" );

        // One result, the library table still on the stack, is returned to the loader.
        return 1;
    }

    /// <summary>
    /// Registered under "New". It reads no Lua arguments, so every field starts with whatever the
    /// parameterless constructor sets, and the new object is pushed as the single result.
    /// </summary>
    public static int __New( ILuaState lua )
    {
        CpLuaStackControl.PushInstance( lua, "WorldDungeonData", new SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData() );
        return 1;
    }

    /// <summary>
    /// Every getter follows the same steps: require a table at argument 1, take the C# object for
    /// it, push one field, and return 1.
    /// </summary>
    static int Get_WorldDungeonId( ILuaState lua )
    {
        // Calling Get_WorldDungeonId with a dot and no object leaves argument 1 as none rather
        // than a table, so the call stops here.
        if( lua.IsTable( 1 ) == false )
        {
            // Raises a Lua error whose message says the function must be called on an instance
            // rather than as a static function.
            return lua.L_Error( "Get_WorldDungeonId is function not static." );
        }

        // The as cast gives null when ToInstance returns an object of some other type.
        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                // Leaves exactly one value on the stack, which matches the return 1 below.
                lua.PushInteger( m_self.WorldDungeonId );

        return 1;
    }

    static int Get_WorldId( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_WorldId is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                lua.PushInteger( m_self.WorldId );

        return 1;
    }

    static int Get_AreaId( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_AreaId is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                lua.PushInteger( m_self.AreaId );

        return 1;
    }

    static int Get_CategoryType( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_CategoryType is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                lua.PushInteger( m_self.CategoryType );

        return 1;
    }

    static int Get_WorldDungeonName( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_WorldDungeonName is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                // A null C# string becomes Lua nil, so scripts can test the result with == nil.
                if( m_self.WorldDungeonName == null ) { lua.PushNil(); }
                else { lua.PushString( m_self.WorldDungeonName ); }

        return 1;
    }

    static int Get_Description( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_Description is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                // Applies the same null-to-nil rule as Get_WorldDungeonName.
                if( m_self.Description == null ) { lua.PushNil(); }
                else { lua.PushString( m_self.Description ); }

        return 1;
    }

    static int Get_TimeLimit( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_TimeLimit is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                // The integer getters from here on differ only in the field they read.
                lua.PushInteger( m_self.TimeLimit );

        return 1;
    }

    static int Get_LoseLimit( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_LoseLimit is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                lua.PushInteger( m_self.LoseLimit );

        return 1;
    }

    static int Get_Type( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_Type is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                lua.PushInteger( m_self.Type );

        return 1;
    }

    static int Get_Element( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_Element is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                lua.PushInteger( m_self.Element );

        return 1;
    }

    static int Get_QuestConditions( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_QuestConditions is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                lua.PushInteger( m_self.QuestConditions );

        return 1;
    }

    static int Get_Numerics( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_Numerics is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                lua.PushInteger( m_self.Numerics );

        return 1;
    }

    static int Get_AdvLuaFilename( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_AdvLuaFilename is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                // Applies the same null-to-nil rule as the other string getters.
                if( m_self.AdvLuaFilename == null ) { lua.PushNil(); }
                else { lua.PushString( m_self.AdvLuaFilename ); }

        return 1;
    }

    static int Get_FirstOnlyEventFlagId( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_FirstOnlyEventFlagId is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                lua.PushInteger( m_self.FirstOnlyEventFlagId );

        return 1;
    }

    static int Get_PrerequisiteWorldDungeonId( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_PrerequisiteWorldDungeonId is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                lua.PushInteger( m_self.PrerequisiteWorldDungeonId );

        return 1;
    }

    static int Get_EventFlagId( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_EventFlagId is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                lua.PushInteger( m_self.EventFlagId );

        return 1;
    }

    static int Get_FieldMapAssetId( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_FieldMapAssetId is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                lua.PushInteger( m_self.FieldMapAssetId );

        return 1;
    }

    static int Get_MapAssetId( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_MapAssetId is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                lua.PushInteger( m_self.MapAssetId );

        return 1;
    }

    static int Get_BannerName( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_BannerName is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                // Applies the same null-to-nil rule as the other string getters.
                if( m_self.BannerName == null ) { lua.PushNil(); }
                else { lua.PushString( m_self.BannerName ); }

        return 1;
    }

    static int Get_BgmId( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_BgmId is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                lua.PushInteger( m_self.BgmId );

        return 1;
    }

    static int Get_CreateTime( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_CreateTime is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                // The explicit ulong cast makes the value reach Lua as an unsigned 64-bit number.
                // If the field is a signed integer, a negative value wraps; for example, -1
                // becomes 18446744073709551615.
                lua.PushUInt64( ( ulong )m_self.CreateTime );

        return 1;
    }

    static int Get_CreateUserId( ILuaState lua )
    {
        if( lua.IsTable( 1 ) == false )
        {
            return lua.L_Error( "Get_CreateUserId is function not static." );
        }

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                // Applies the same null-to-nil rule as the other string getters.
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

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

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

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                // Applies the same null-to-nil rule as the other string getters.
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

        SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData m_self = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.WorldDungeonTable.WorldDungeonData;

                // The flag reaches Lua as a number, not a boolean, and in Lua 0 counts as true. A
                // script must compare the result with a number, as in obj:Get_DeleteFlg() == 0,
                // rather than test it directly with if.
                lua.PushInteger( m_self.DeleteFlg );

        return 1;
    }
}
