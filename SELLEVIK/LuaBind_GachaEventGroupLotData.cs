/*
 * Exposes GachaEventGroupLotData rows to UniLua scripts as a library table of getters plus New.
 * OpenLib registers the functions and points the table's __index at itself, letting it work as a
 * metatable for instances. __New pushes a fresh C# object tagged with the module name, and each
 * getter reads argument 1 back with CpLuaStackControl.ToInstance. It then pushes one field, so a
 * script call such as row:Get_LotRatio() returns a single value. Nothing here writes fields back.
 */
using System;
using static SELLEVIK.Chopin.GachaEventGroupLotTable;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_GachaEventGroupLotData : ICpLuaModule
{
    /// <summary>
    /// Module name, repeated as the tag in __New; keep both strings identical.
    /// </summary>
    public string Name { get { return "GachaEventGroupLotData"; } }

    /// <summary>
    /// Bound C# type; it matches the cast used in every getter.
    /// </summary>
    public Type OriginalType { get { return typeof(GachaEventGroupLotData); } }

    public int OpenLib(ILuaState lua)
    {
        // Lua names are the left-hand strings, so this array alone decides what scripts can call.
        var reg = new NameFuncPair[]
        {
            new NameFuncPair("Get_GachaEventGroupLotId", Get_GachaEventGroupLotId),
            new NameFuncPair("Get_GachaEventId", Get_GachaEventId),
            new NameFuncPair("Get_GachaId", Get_GachaId),
            new NameFuncPair("Get_RarityId", Get_RarityId),
            new NameFuncPair("Get_ValuableDegree", Get_ValuableDegree),
            new NameFuncPair("Get_Description", Get_Description),
            new NameFuncPair("Get_LotRatio", Get_LotRatio),
            new NameFuncPair("Get_CreateTime", Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New),
        };


        // Builds the library table from reg and leaves it on the stack top.
        lua.L_NewLib(reg);
        // Pushes a second reference so that SetField can pop it while the table itself remains as
        // the return value.
        lua.PushValue(-1);
        // Table.__index = table: a field missing on an instance is then resolved against these
        // functions.
        lua.SetField(-2, "__index");

        // Returns the single library table.
        return 1;
    }

    /// <summary>
    /// Takes no arguments; the new object comes from the parameterless constructor and is the
    /// single result.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "GachaEventGroupLotData", new GachaEventGroupLotData());
        return 1;
    }

    static int Get_GachaEventGroupLotId(ILuaState lua)
    {
        // Only a table at argument 1 is accepted; calling with a dot and no instance ends in a Lua
        // error raised by L_Error.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_GachaEventGroupLotId is function not static.");
        }

        // Unwraps the C# row held by the instance table.
        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupLotData;
        lua.PushInteger(self.GachaEventGroupLotId);

        return 1;
    }

    static int Get_GachaEventId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_GachaEventId is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupLotData;
        lua.PushInteger(self.GachaEventId);

        return 1;
    }

    static int Get_GachaId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_GachaId is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupLotData;
        lua.PushInteger(self.GachaId);

        return 1;
    }

    static int Get_RarityId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_RarityId is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupLotData;
        lua.PushInteger(self.RarityId);

        return 1;
    }

    static int Get_ValuableDegree(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ValuableDegree is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupLotData;
        lua.PushInteger(self.ValuableDegree);

        return 1;
    }

    static int Get_Description(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Description is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupLotData;
        // A null description becomes nil on the Lua side instead of being passed to PushString.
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

    static int Get_LotRatio(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_LotRatio is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupLotData;
        // LotRatio goes out as a plain Lua integer with no scaling applied here.
        lua.PushInteger(self.LotRatio);

        return 1;
    }

    static int Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupLotData;
        // Timestamp converted to ulong and pushed through PushUInt64, the only path here that is
        // not PushInteger.
        lua.PushUInt64((ulong)self.CreateTime);

        return 1;
    }

    static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupLotData;
        lua.PushInteger(self.CreateUserId);

        return 1;
    }

    static int Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupLotData;
        // Uses the same ulong conversion as CreateTime so both times arrive in one form.
        lua.PushUInt64((ulong)self.UpdateTime);

        return 1;
    }

    static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupLotData;
        lua.PushInteger(self.UpdateUserId);

        return 1;
    }

    static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaEventGroupLotData;
        // Pushed as an integer, so Lua code tests it by number, not as true or false.
        lua.PushInteger(self.DeleteFlg);

        return 1;
    }
}
