/*
 * Exposes GachaEventGroupForceData rows to UniLua scripts as a library table of read-only getters
 * plus a New constructor. OpenLib registers the functions and makes the table its own __index, so
 * when the table serves as a metatable, lookups missing on an instance fall back to these
 * functions. Each getter expects the instance as argument 1, as a Lua colon call supplies it. It
 * converts that argument back to the C# object with CpLuaStackControl.ToInstance and pushes
 * exactly one field value. No setter is registered, so scripts can read fields through this
 * binding but cannot change them.
 */
using System;
using static SELLEVIK.Chopin.GachaEventGroupForceTable;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_GachaEventGroupForceData : ICpLuaModule
{
    /// <summary>
    /// Module name; __New passes the same string to PushInstance, so the two must be changed
    /// together.
    /// </summary>
    public string Name { get { return "GachaEventGroupForceData"; } }

    /// <summary>
    /// C# type this module binds; every getter casts argument 1 to this same type.
    /// </summary>
    public Type OriginalType { get { return typeof(GachaEventGroupForceData); } }

    public int OpenLib(ILuaState lua)
    {
        // Maps script-visible names to handlers. Scripts call the string on the left, so renaming
        // a C# method leaves the Lua API unchanged, but editing a string breaks any script that
        // uses the old name.
        var reg = new NameFuncPair[]
        {
            new NameFuncPair("Get_GachaEventGroupForceId", Get_GachaEventGroupForceId),
            new NameFuncPair("Get_GachaEventId", Get_GachaEventId),
            new NameFuncPair("Get_GachaId", Get_GachaId),
            new NameFuncPair("Get_GachaThemeId", Get_GachaThemeId),
            new NameFuncPair("Get_RarityId", Get_RarityId),
            new NameFuncPair("Get_ValuableDegree", Get_ValuableDegree),
            new NameFuncPair("Get_Description", Get_Description),
            new NameFuncPair("Get_LotTimes", Get_LotTimes),
            new NameFuncPair("Get_CreateTime", Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New),
        };


        // Creates a new table holding every pair in reg and leaves it on top of the stack.
        lua.L_NewLib(reg);
        // Duplicates the table reference so that SetField consumes the copy while the original
        // stays on the stack to be returned.
        lua.PushValue(-1);
        // Sets table.__index to the table itself; without this, instances using it as a metatable
        // could not find Get_* functions.
        lua.SetField(-2, "__index");

        // One result: the library table left on the stack.
        return 1;
    }

    /// <summary>
    /// Lua-side constructor taking no arguments: builds the object with its parameterless
    /// constructor and pushes it wrapped under the module name as the single result.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "GachaEventGroupForceData", new GachaEventGroupForceData());
        return 1;
    }

    static int Get_GachaEventGroupForceId(ILuaState lua)
    {
        // Argument 1 must be the instance table; a call written with a dot instead of a colon
        // leaves it absent or a non-table, and L_Error raises a Lua error.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_GachaEventGroupForceId is function not static.");
        }

        // Recovers the C# object wrapped by the table at argument 1.
        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupForceData;
        lua.PushInteger(self.GachaEventGroupForceId);

        return 1;
    }

    static int Get_GachaEventId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_GachaEventId is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupForceData;
        lua.PushInteger(self.GachaEventId);

        return 1;
    }

    static int Get_GachaId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_GachaId is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupForceData;
        lua.PushInteger(self.GachaId);

        return 1;
    }

    static int Get_GachaThemeId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_GachaThemeId is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupForceData;
        lua.PushInteger(self.GachaThemeId);

        return 1;
    }

    static int Get_RarityId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_RarityId is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupForceData;
        lua.PushInteger(self.RarityId);

        return 1;
    }

    static int Get_ValuableDegree(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ValuableDegree is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupForceData;
        lua.PushInteger(self.ValuableDegree);

        return 1;
    }

    static int Get_Description(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Description is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupForceData;
        // A null C# string is pushed as nil instead of being handed to PushString, so scripts get
        // nil for a missing description.
        if (self.Description == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(self.Description);
        }

        return 1;
    }

    static int Get_LotTimes(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_LotTimes is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupForceData;
        lua.PushInteger(self.LotTimes);

        return 1;
    }

    static int Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupForceData;
        // The timestamp is converted to ulong and pushed with PushUInt64, unlike the other numeric
        // fields, which go through PushInteger.
        lua.PushUInt64((ulong)self.CreateTime);

        return 1;
    }

    static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupForceData;
        lua.PushInteger(self.CreateUserId);

        return 1;
    }

    static int Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupForceData;
        // Same ulong conversion as Get_CreateTime, so both timestamps reach Lua in one
        // representation.
        lua.PushUInt64((ulong)self.UpdateTime);

        return 1;
    }

    static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupForceData;
        lua.PushInteger(self.UpdateUserId);

        return 1;
    }

    static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupForceData;
        // The flag is pushed as a Lua integer, not a boolean, so scripts must compare it
        // numerically.
        lua.PushInteger(self.DeleteFlg);

        return 1;
    }
}
