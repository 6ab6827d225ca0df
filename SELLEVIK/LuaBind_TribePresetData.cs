/*
 * Exposes TribePresetData objects to Lua scripts through UniLua as a table of read-only getters
 * plus a New constructor. OpenLib builds the library table from a name-to-function list and makes
 * the table its own __index, so any value whose metatable is this table finds the getters through
 * it. Each getter requires argument 1 to be a table and recovers the C# object from it with
 * CpLuaStackControl.ToInstance. It then pushes one field as a single return value: nine integer
 * fields as Lua integers, the four time fields as unsigned 64-bit values, and the two user ids as
 * strings or nil. No function here writes back to the object.
 */
using System;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.TribePresetTable;
using UniLua;

public sealed class LuaBind_TribePresetData : ICpLuaModule
{
    public LuaBind_TribePresetData(){}

    /// <summary>
    /// Same string that __New passes to PushInstance, so renaming one without the other splits the
    /// module name from the instance tag.
    /// </summary>
    public string Name
    {
        get
        {
            return "TribePresetData";
        }
    }

    /// <summary>
    /// Reports the C# type whose fields this module exposes.
    /// </summary>
    public Type OriginalType
    {
        get
        {
            return typeof( TribePresetData );
        }
    }

    public int OpenLib( ILuaState lua )
    {
        // Each pair binds a Lua-visible name to a static C# function; the Lua name "New" maps to
        // the C# method __New, so the two naming schemes differ for that entry.
        var reg = new NameFuncPair[]
        {
            new NameFuncPair( "Get_TribePresetId", Get_TribePresetId ),
            new NameFuncPair( "Get_HairType", Get_HairType ),
            new NameFuncPair( "Get_EyeType", Get_EyeType ),
            new NameFuncPair( "Get_SurfPalette", Get_SurfPalette ),
            new NameFuncPair( "Get_HairPalette", Get_HairPalette ),
            new NameFuncPair( "Get_EyePalette", Get_EyePalette ),
            new NameFuncPair( "Get_TribeId", Get_TribeId ),
            new NameFuncPair( "Get_SexType", Get_SexType ),
            new NameFuncPair( "Get_OpenTime", Get_OpenTime ),
            new NameFuncPair( "Get_CloseTime", Get_CloseTime ),
            new NameFuncPair( "Get_CreateTime", Get_CreateTime ),
            new NameFuncPair( "Get_CreateUserId", Get_CreateUserId ),
            new NameFuncPair( "Get_UpdateTime", Get_UpdateTime ),
            new NameFuncPair( "Get_UpdateUserId", Get_UpdateUserId ),
            new NameFuncPair( "Get_DeleteFlg", Get_DeleteFlg ),
            new NameFuncPair( "New", __New ),
        };

        // Creates a fresh table holding every pair's function under its name and leaves that table
        // on top of the stack.
        lua.L_NewLib( reg );

        // Stack trace: after L_NewLib it is [lib]; PushValue makes it [lib, lib]; SetField pops
        // the copy and stores it as lib.__index, leaving [lib] again for the return.
        lua.PushValue( -1 );
        lua.SetField( -2, "__index" );

        // The library table is the one value handed back to the loader.
        return 1;
    }

    /// <summary>
    /// Ignores any arguments on the stack and wraps a default-constructed object, so every field
    /// starts at its default until other code fills it.
    /// </summary>
    public static int __New( ILuaState lua )
    {
        CpLuaStackControl.PushInstance( lua, "TribePresetData", new TribePresetData() );
        return 1;
    }

    static int Get_TribePresetId( ILuaState lua )
    {
        // Guards against dot-call syntax: obj.Get_TribePresetId() passes no self, so argument 1 is
        // nil and this raises a Lua error with the message instead of reading a field.
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_TribePresetId is function not static." );
        }

        // The as cast yields null when the wrapped object is of some other type.
        TribePresetData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribePresetData;

        lua.PushInteger( _csObj_.TribePresetId );
        return 1;
    }

    static int Get_HairType( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_HairType is function not static." );
        }

        TribePresetData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribePresetData;

        lua.PushInteger( _csObj_.HairType );
        return 1;
    }

    static int Get_EyeType( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_EyeType is function not static." );
        }

        TribePresetData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribePresetData;

        lua.PushInteger( _csObj_.EyeType );
        return 1;
    }

    static int Get_SurfPalette( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_SurfPalette is function not static." );
        }

        TribePresetData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribePresetData;

        lua.PushInteger( _csObj_.SurfPalette );
        return 1;
    }

    static int Get_HairPalette( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_HairPalette is function not static." );
        }

        TribePresetData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribePresetData;

        lua.PushInteger( _csObj_.HairPalette );
        return 1;
    }

    static int Get_EyePalette( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_EyePalette is function not static." );
        }

        TribePresetData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribePresetData;

        lua.PushInteger( _csObj_.EyePalette );
        return 1;
    }

    static int Get_TribeId( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_TribeId is function not static." );
        }

        TribePresetData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribePresetData;

        lua.PushInteger( _csObj_.TribeId );
        return 1;
    }

    static int Get_SexType( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_SexType is function not static." );
        }

        TribePresetData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribePresetData;

        lua.PushInteger( _csObj_.SexType );
        return 1;
    }

    static int Get_OpenTime( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_OpenTime is function not static." );
        }

        TribePresetData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribePresetData;

        // Time fields go through an explicit ulong cast so they can use PushUInt64 rather than
        // PushInteger.
        lua.PushUInt64( (ulong)_csObj_.OpenTime );
        return 1;
    }

    static int Get_CloseTime( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_CloseTime is function not static." );
        }

        TribePresetData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribePresetData;

        lua.PushUInt64( (ulong)_csObj_.CloseTime );
        return 1;
    }

    static int Get_CreateTime( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_CreateTime is function not static." );
        }

        TribePresetData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribePresetData;

        lua.PushUInt64( (ulong)_csObj_.CreateTime );
        return 1;
    }

    static int Get_CreateUserId( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_CreateUserId is function not static." );
        }

        TribePresetData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribePresetData;

        // A null id becomes Lua nil, so scripts can test it with == nil rather than getting a
        // string.
        if ( _csObj_.CreateUserId == null )
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString( _csObj_.CreateUserId );
        }
        return 1;
    }

    static int Get_UpdateTime( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_UpdateTime is function not static." );
        }

        TribePresetData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribePresetData;

        lua.PushUInt64( (ulong)_csObj_.UpdateTime );
        return 1;
    }

    static int Get_UpdateUserId( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_UpdateUserId is function not static." );
        }

        TribePresetData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribePresetData;

        if ( _csObj_.UpdateUserId == null )
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString( _csObj_.UpdateUserId );
        }
        return 1;
    }

    static int Get_DeleteFlg( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_DeleteFlg is function not static." );
        }

        TribePresetData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribePresetData;

        // Pushed as a number, not a boolean; in Lua 0 is truthy, so scripts must compare it with a
        // value rather than test it directly in an if.
        lua.PushInteger( _csObj_.DeleteFlg );
        return 1;
    }

}
