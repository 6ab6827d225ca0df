/*
 * Binds EquipmentKindData to Lua through a UniLua library table of eleven read-only getters plus a
 * New constructor. OpenLib makes the table its own __index. The getters share one pattern: reject
 * a call whose first argument is not a table, unwrap that table to the C# object, push one field
 * and return 1. Three fields take distinct paths. Integer fields use PushInteger, string fields
 * turn null into nil, and the two time fields are converted to ulong and pushed with PushUInt64.
 */
using UniLua;
using System;
using SELLEVIK.Chopin;
using static SELLEVIK.Chopin.EquipmentKindTable;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_EquipmentKindData : ICpLuaModule
{
    #region property

    public string Name { get { return "EquipmentKindData"; } }

    /// <summary>
    /// Pairs the Lua-facing Name with the C# type this module wraps.
    /// </summary>
    public Type OriginalType { get { return typeof( SELLEVIK.Chopin.EquipmentKindTable.EquipmentKindData ); } }

    #endregion // property
    #region Public method

    /// <summary>
    /// Builds the library table from the pairs below, makes it its own __index, and leaves it as
    /// the one value returned to the Lua runtime.
    /// </summary>
    public int OpenLib( ILuaState lua )
    {
        // Each entry maps a Lua-visible key to a static handler; the key "New" maps to __New, and
        // the table offers no setters.
        NameFuncPair[] nameFuncPair =
        {
            new NameFuncPair("Get_EquipmentKindId", Get_EquipmentKindId),
            new NameFuncPair("Get_EquipmentKindName", Get_EquipmentKindName),
            new NameFuncPair("Get_EquipmentKind", Get_EquipmentKind),
            new NameFuncPair("Get_EquipmentKindPosition", Get_EquipmentKindPosition),
            new NameFuncPair("Get_EquipmentKindJob", Get_EquipmentKindJob),
            new NameFuncPair("Get_EquipmentKindModel", Get_EquipmentKindModel),
            new NameFuncPair("Get_CreateTime", Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New),
        };

        lua.L_NewLib(nameFuncPair);

        // Stack trace: L_NewLib leaves [T]; PushValue(-1) gives [T, T]; SetField(-2, "__index")
        // writes T.__index = T and pops the copy, leaving [T].
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        return 1;
    }

    /// <summary>
    /// Ignores its arguments and pushes a new default-constructed EquipmentKindData under the
    /// string "EquipmentKindData", the same text Name returns.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "EquipmentKindData", new SELLEVIK.Chopin.EquipmentKindTable.EquipmentKindData());
        return 1;
    }

    static int Get_EquipmentKindId(ILuaState lua)
    {
        // A dot call with no receiver leaves slot 1 as a non-table; the guard turns that into a
        // Lua error carrying this message instead of reading a field.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EquipmentKindId is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentKindTable.EquipmentKindData;
        lua.PushInteger(cs_self.EquipmentKindId);
        return 1;
    }

    static int Get_EquipmentKindName(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EquipmentKindName is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentKindTable.EquipmentKindData;
        // Null names are pushed as nil, so Lua scripts see an absent value rather than a string.
        if( cs_self.EquipmentKindName == null )
            lua.PushNil();
        else
            lua.PushString(cs_self.EquipmentKindName);
        return 1;
    }

    static int Get_EquipmentKind(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EquipmentKind is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentKindTable.EquipmentKindData;
        // EquipmentKind, Position, Job and Model all follow this path and are pushed as plain Lua
        // integers.
        lua.PushInteger(cs_self.EquipmentKind);
        return 1;
    }

    static int Get_EquipmentKindPosition(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EquipmentKindPosition is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentKindTable.EquipmentKindData;
        lua.PushInteger(cs_self.EquipmentKindPosition);
        return 1;
    }

    static int Get_EquipmentKindJob(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EquipmentKindJob is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentKindTable.EquipmentKindData;
        lua.PushInteger(cs_self.EquipmentKindJob);
        return 1;
    }

    static int Get_EquipmentKindModel(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EquipmentKindModel is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentKindTable.EquipmentKindData;
        lua.PushInteger(cs_self.EquipmentKindModel);
        return 1;
    }

    static int Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentKindTable.EquipmentKindData;
        // Unlike the integer fields, CreateTime is explicitly converted to ulong and pushed with
        // PushUInt64.
        lua.PushUInt64((ulong)cs_self.CreateTime);
        return 1;
    }

    static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentKindTable.EquipmentKindData;
        // The null check applies to both user id getters, so either id can come back to Lua as
        // nil.
        if( cs_self.CreateUserId == null )
            lua.PushNil();
        else
            lua.PushString(cs_self.CreateUserId);
        return 1;
    }

    static int Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentKindTable.EquipmentKindData;
        // UpdateTime takes the same ulong conversion and PushUInt64 path as CreateTime, so scripts
        // get both times in the same form.
        lua.PushUInt64((ulong)cs_self.UpdateTime);
        return 1;
    }

    static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentKindTable.EquipmentKindData;
        if( cs_self.UpdateUserId == null )
            lua.PushNil();
        else
            lua.PushString(cs_self.UpdateUserId);
        return 1;
    }

    static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentKindTable.EquipmentKindData;
        // DeleteFlg is pushed as an integer rather than a Lua boolean, so scripts compare it
        // numerically.
        lua.PushInteger(cs_self.DeleteFlg);
        return 1;
    }
    

    #endregion // method property
}
