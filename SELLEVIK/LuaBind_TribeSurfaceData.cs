/*
 * Exposes TribeSurfaceData objects to Lua scripts through UniLua with the same layout as the
 * preset binding: a library table of getters, a New constructor, and the table set as its own
 * __index. A script calls New to get a default-constructed object, then reads fields one at a time
 * with colon calls, each getter checking that argument 1 is a table before recovering the C#
 * object through CpLuaStackControl.ToInstance. Twelve integer fields are pushed as Lua integers,
 * including the MainR, MainG, MainB, SubR, SubG and SubB values, one per call. The four time
 * fields go out as unsigned 64-bit values and the two user ids as a string or nil.
 */
using System;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.TribeSurfaceTable;
using UniLua;

public sealed class LuaBind_TribeSurfaceData : ICpLuaModule
{
    public LuaBind_TribeSurfaceData(){}

    /// <summary>
    /// Same string __New passes to PushInstance; keep the two equal when renaming.
    /// </summary>
    public string Name
    {
        get
        {
            return "TribeSurfaceData";
        }
    }

    /// <summary>
    /// Reports the C# type whose fields this module reads.
    /// </summary>
    public Type OriginalType
    {
        get
        {
            return typeof( TribeSurfaceData );
        }
    }

    public int OpenLib( ILuaState lua )
    {
        // Lua sees every getter under its C# name, except "New", which is bound to __New; adding a
        // field getter needs both a method and a pair here.
        var reg = new NameFuncPair[]
        {
            new NameFuncPair( "Get_SurfaceId", Get_SurfaceId ),
            new NameFuncPair( "Get_PaletteId", Get_PaletteId ),
            new NameFuncPair( "Get_MainR", Get_MainR ),
            new NameFuncPair( "Get_MainG", Get_MainG ),
            new NameFuncPair( "Get_MainB", Get_MainB ),
            new NameFuncPair( "Get_SubR", Get_SubR ),
            new NameFuncPair( "Get_SubG", Get_SubG ),
            new NameFuncPair( "Get_SubB", Get_SubB ),
            new NameFuncPair( "Get_TargetTribe", Get_TargetTribe ),
            new NameFuncPair( "Get_Gender", Get_Gender ),
            new NameFuncPair( "Get_TargetSurf", Get_TargetSurf ),
            new NameFuncPair( "Get_OpenTime", Get_OpenTime ),
            new NameFuncPair( "Get_CloseTime", Get_CloseTime ),
            new NameFuncPair( "Get_CreateTime", Get_CreateTime ),
            new NameFuncPair( "Get_CreateUserId", Get_CreateUserId ),
            new NameFuncPair( "Get_UpdateTime", Get_UpdateTime ),
            new NameFuncPair( "Get_UpdateUserId", Get_UpdateUserId ),
            new NameFuncPair( "Get_DeleteFlg", Get_DeleteFlg ),
            new NameFuncPair( "New", __New ),
        };

        // Builds a new table with one entry per pair and leaves it on the stack top.
        lua.L_NewLib( reg );

        // Duplicating first matters: SetField pops the value it stores, so without the copy the
        // library table itself would be consumed and the return would hand back the wrong slot.
        lua.PushValue( -1 );
        lua.SetField( -2, "__index" );

        // One result, the library table, which is now its own __index.
        return 1;
    }

    /// <summary>
    /// Any arguments a script passes are ignored; the object comes from the parameterless
    /// constructor.
    /// </summary>
    public static int __New( ILuaState lua )
    {
        CpLuaStackControl.PushInstance( lua, "TribeSurfaceData", new TribeSurfaceData() );
        return 1;
    }

    static int Get_SurfaceId( ILuaState lua )
    {
        // A call written as obj.Get_SurfaceId() leaves argument 1 empty, so this check fails and a
        // Lua error with the message is raised before any field is touched.
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_SurfaceId is function not static." );
        }

        // If the wrapped object is not a TribeSurfaceData, the as cast gives null.
        TribeSurfaceData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribeSurfaceData;

        lua.PushInteger( _csObj_.SurfaceId );
        return 1;
    }

    static int Get_PaletteId( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_PaletteId is function not static." );
        }

        TribeSurfaceData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribeSurfaceData;

        lua.PushInteger( _csObj_.PaletteId );
        return 1;
    }

    static int Get_MainR( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_MainR is function not static." );
        }

        TribeSurfaceData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribeSurfaceData;

        // The six channel getters each return one integer, so a script needs three calls,
        // Get_MainR, Get_MainG and Get_MainB, to gather one group of three.
        lua.PushInteger( _csObj_.MainR );
        return 1;
    }

    static int Get_MainG( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_MainG is function not static." );
        }

        TribeSurfaceData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribeSurfaceData;

        lua.PushInteger( _csObj_.MainG );
        return 1;
    }

    static int Get_MainB( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_MainB is function not static." );
        }

        TribeSurfaceData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribeSurfaceData;

        lua.PushInteger( _csObj_.MainB );
        return 1;
    }

    static int Get_SubR( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_SubR is function not static." );
        }

        TribeSurfaceData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribeSurfaceData;

        lua.PushInteger( _csObj_.SubR );
        return 1;
    }

    static int Get_SubG( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_SubG is function not static." );
        }

        TribeSurfaceData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribeSurfaceData;

        lua.PushInteger( _csObj_.SubG );
        return 1;
    }

    static int Get_SubB( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_SubB is function not static." );
        }

        TribeSurfaceData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribeSurfaceData;

        lua.PushInteger( _csObj_.SubB );
        return 1;
    }

    static int Get_TargetTribe( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_TargetTribe is function not static." );
        }

        TribeSurfaceData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribeSurfaceData;

        // TargetTribe, Gender and TargetSurf are pushed as plain integers; no range or lookup is
        // applied here.
        lua.PushInteger( _csObj_.TargetTribe );
        return 1;
    }

    static int Get_Gender( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_Gender is function not static." );
        }

        TribeSurfaceData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribeSurfaceData;

        lua.PushInteger( _csObj_.Gender );
        return 1;
    }

    static int Get_TargetSurf( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_TargetSurf is function not static." );
        }

        TribeSurfaceData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribeSurfaceData;

        lua.PushInteger( _csObj_.TargetSurf );
        return 1;
    }

    static int Get_OpenTime( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_OpenTime is function not static." );
        }

        TribeSurfaceData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribeSurfaceData;

        // The explicit ulong cast lets the value go through PushUInt64, the unsigned 64-bit push,
        // rather than PushInteger.
        lua.PushUInt64( (ulong)_csObj_.OpenTime );
        return 1;
    }

    static int Get_CloseTime( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_CloseTime is function not static." );
        }

        TribeSurfaceData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribeSurfaceData;

        lua.PushUInt64( (ulong)_csObj_.CloseTime );
        return 1;
    }

    static int Get_CreateTime( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_CreateTime is function not static." );
        }

        TribeSurfaceData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribeSurfaceData;

        lua.PushUInt64( (ulong)_csObj_.CreateTime );
        return 1;
    }

    static int Get_CreateUserId( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_CreateUserId is function not static." );
        }

        TribeSurfaceData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribeSurfaceData;

        // Null ids are turned into Lua nil instead of a string, so a script check of == nil tells
        // an unset id apart.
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

        TribeSurfaceData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribeSurfaceData;

        lua.PushUInt64( (ulong)_csObj_.UpdateTime );
        return 1;
    }

    static int Get_UpdateUserId( ILuaState lua )
    {
        if ( !lua.IsTable( 1 ) )
        {
            return lua.L_Error( "Get_UpdateUserId is function not static." );
        }

        TribeSurfaceData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribeSurfaceData;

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

        TribeSurfaceData _csObj_ = CpLuaStackControl.ToInstance( lua, 1 ) as TribeSurfaceData;

        // Pushed as a number; since Lua treats 0 as true, a script must compare the value, for
        // example with == 1, rather than test it bare.
        lua.PushInteger( _csObj_.DeleteFlg );
        return 1;
    }

}
