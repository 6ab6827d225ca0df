/*
 * Lets UniLua scripts read GachaGroupLotData rows through a library table of Get_* functions and a
 * New constructor. OpenLib registers them and sets the table as its own __index, so it can act as
 * the metatable that instances look methods up in. Every getter checks that argument 1 is a table
 * and unwraps it with CpLuaStackControl.ToInstance. It then pushes one value and returns 1. Fields
 * are read-only from Lua because no setter is registered.
 */
using System;
using static SELLEVIK.Chopin.GachaGroupLotTable;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_GachaGroupLotData : ICpLuaModule
{
    /// <summary>
    /// Name used for registration and as the tag __New gives new instances; change both together.
    /// </summary>
    public string Name { get { return "GachaGroupLotData"; } }

    /// <summary>
    /// The C# type behind this module, matching the getters' casts.
    /// </summary>
    public Type OriginalType { get { return typeof(GachaGroupLotData); } }

    public int OpenLib(ILuaState lua)
    {
        // Each string is the name Lua code calls; the handler on the right can be renamed freely.
        var reg = new NameFuncPair[]
        {
            new NameFuncPair("Get_GachaGroupLotId", Get_GachaGroupLotId),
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


        // Creates the library table containing every entry of reg.
        lua.L_NewLib(reg);
        // Copies the table reference; SetField pops the copy, keeping the original for the return.
        lua.PushValue(-1);
        // Self-referencing __index, so instances that use this table as a metatable find the
        // getters.
        lua.SetField(-2, "__index");

        // Exactly one value, the library table, is returned to Lua.
        return 1;
    }

    /// <summary>
    /// Needs no arguments; returns one new object built with the parameterless constructor.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "GachaGroupLotData", new GachaGroupLotData());
        return 1;
    }

    static int Get_GachaGroupLotId(ILuaState lua)
    {
        // Rejects calls whose first argument is not an instance table, as happens when a script
        // uses a dot instead of a colon.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_GachaGroupLotId is function not static.");
        }

        // Gets back the C# row behind argument 1.
        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaGroupLotData;
        lua.PushInteger(self.GachaGroupLotId);

        return 1;
    }

    static int Get_GachaId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_GachaId is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaGroupLotData;
        lua.PushInteger(self.GachaId);

        return 1;
    }

    static int Get_RarityId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_RarityId is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaGroupLotData;
        lua.PushInteger(self.RarityId);

        return 1;
    }

    static int Get_ValuableDegree(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ValuableDegree is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaGroupLotData;
        lua.PushInteger(self.ValuableDegree);

        return 1;
    }

    static int Get_Description(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Description is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaGroupLotData;
        // Null is mapped to nil rather than being passed to PushString.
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

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaGroupLotData;
        // Ratio is pushed unchanged as a Lua integer.
        lua.PushInteger(self.LotRatio);

        return 1;
    }

    static int Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaGroupLotData;
        // Times use a ulong conversion and PushUInt64 instead of PushInteger.
        lua.PushUInt64((ulong)self.CreateTime);

        return 1;
    }

    static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaGroupLotData;
        lua.PushInteger(self.CreateUserId);

        return 1;
    }

    static int Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaGroupLotData;
        // Same conversion as CreateTime, keeping both timestamps in one form.
        lua.PushUInt64((ulong)self.UpdateTime);

        return 1;
    }

    static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaGroupLotData;
        lua.PushInteger(self.UpdateUserId);

        return 1;
    }

    static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        var self = CpLuaStackControl.ToInstance(lua, 1) as GachaGroupLotData;
        // The flag arrives in Lua as a number, not a boolean.
        lua.PushInteger(self.DeleteFlg);

        return 1;
    }
}
