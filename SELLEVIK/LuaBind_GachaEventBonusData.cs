/*
 * Exposes GachaEventBonusData objects to Lua scripts as a library table of functions. OpenLib
 * registers one getter per data property plus a New constructor, and makes the table its own
 * __index. __New creates a default C# instance and pushes it as a Lua table through
 * CpLuaStackControl. Each getter takes that table as its first argument, recovers the C# object
 * with ToInstance, pushes one property value and returns 1. The getters only read, so the C#
 * object is changed only by code outside this class.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.GachaEventBonusTable;

public sealed class LuaBind_GachaEventBonusData :  ICpLuaModule
{
    public LuaBind_GachaEventBonusData()
    {
    }

    /// <summary>
    /// Module name string; it matches the type name that __New passes to PushInstance.
    /// </summary>
    public string Name {
        get { return "GachaEventBonusData"; }
    }

    /// <summary>
    /// Reports the C# type these Lua functions wrap.
    /// </summary>
    public System.Type OriginalType {
        get { return typeof(GachaEventBonusData); }
    }

    /// <summary>
    /// Builds the library table and leaves it on the Lua stack as the single result.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        // The first string in each pair is the key Lua code uses to call the function; "New" maps
        // to __New, and every other key reads one property.
        NameFuncPair[] reg = new NameFuncPair[] {
            new NameFuncPair("Get_GachaEventBonusId", Get_GachaEventBonusId),
            new NameFuncPair("Get_GachaEventId", Get_GachaEventId),
            new NameFuncPair("Get_GachaId", Get_GachaId),
            new NameFuncPair("Get_GachaThemeId", Get_GachaThemeId),
            new NameFuncPair("Get_Description", Get_Description),
            new NameFuncPair("Get_AssetCategoryId", Get_AssetCategoryId),
            new NameFuncPair("Get_AssetId", Get_AssetId),
            new NameFuncPair("Get_AssetNumber", Get_AssetNumber),
            new NameFuncPair("Get_EquipmentGrantAbilityId", Get_EquipmentGrantAbilityId),
            new NameFuncPair("Get_CreateTime", Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New),
        };

        // L_NewLib creates a table holding every function in reg and pushes it on the stack.
        lua.L_NewLib(reg);
        // The table is duplicated so that SetField can consume the copy while the original stays
        // on the stack as the return value.
        lua.PushValue(-1);
        // This sets table.__index = table, so any value that has this table as its metatable looks
        // up the Get_ functions here.
        lua.SetField(-2, "__index");
        // Returning 1 tells Lua that one value, the library table, was left on the stack.
        return 1;
    }

    // __New
    public static int __New(ILuaState lua) {

        // Reads no arguments from the stack, so every property starts at its C# default; the name
        // passed must match Name for the instance to be tied to this module.
        CpLuaStackControl.PushInstance(lua, "GachaEventBonusData", new GachaEventBonusData());

        // One result: the new instance table.
        return 1;
    }
    // GachaEventBonusData<get Get_GachaEventBonusId>
    static int Get_GachaEventBonusId (ILuaState lua) {
        // Argument 1 must be the instance table, as in obj:Get_GachaEventBonusId(). A dot call
        // without self, or any non-table first argument, raises a Lua error with this message.
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_GachaEventBonusId is function not static.");
        }

        // ToInstance recovers the C# object that PushInstance associated with the table at stack
        // index 1.
        GachaEventBonusData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventBonusData;

        // Integer-valued properties are pushed with PushInteger; the getters that follow use the
        // same check, fetch, push and return steps.
        lua.PushInteger(obj.GachaEventBonusId);


        return 1;
    }

    // GachaEventBonusData<get Get_GachaEventId>
    static int Get_GachaEventId (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_GachaEventId is function not static.");
        }

        GachaEventBonusData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventBonusData;

        lua.PushInteger(obj.GachaEventId);


        return 1;
    }

    // GachaEventBonusData<get Get_GachaId>
    static int Get_GachaId (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_GachaId is function not static.");
        }

        GachaEventBonusData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventBonusData;

        lua.PushInteger(obj.GachaId);


        return 1;
    }

    // GachaEventBonusData<get Get_GachaThemeId>
    static int Get_GachaThemeId (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_GachaThemeId is function not static.");
        }

        GachaEventBonusData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventBonusData;

        lua.PushInteger(obj.GachaThemeId);


        return 1;
    }

    // GachaEventBonusData<get Get_Description>
    static int Get_Description (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_Description is function not static.");
        }

        GachaEventBonusData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventBonusData;

        // A null string is pushed as Lua nil rather than handed to PushString, so scripts test for
        // nil instead of an empty string.
        if (obj.Description == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(obj.Description);
        }


        // Exactly one value is pushed on either branch, so the result count stays 1.
        return 1;
    }

    // GachaEventBonusData<get Get_AssetCategoryId>
    static int Get_AssetCategoryId (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_AssetCategoryId is function not static.");
        }

        GachaEventBonusData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventBonusData;

        lua.PushInteger(obj.AssetCategoryId);


        return 1;
    }

    // GachaEventBonusData<get Get_AssetId>
    static int Get_AssetId (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_AssetId is function not static.");
        }

        GachaEventBonusData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventBonusData;

        lua.PushInteger(obj.AssetId);


        return 1;
    }

    // GachaEventBonusData<get Get_AssetNumber>
    static int Get_AssetNumber (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_AssetNumber is function not static.");
        }

        GachaEventBonusData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventBonusData;

        lua.PushInteger(obj.AssetNumber);


        return 1;
    }

    // GachaEventBonusData<get Get_EquipmentGrantAbilityId>
    static int Get_EquipmentGrantAbilityId (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_EquipmentGrantAbilityId is function not static.");
        }

        GachaEventBonusData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventBonusData;

        lua.PushInteger(obj.EquipmentGrantAbilityId);


        return 1;
    }

    // GachaEventBonusData<get Get_CreateTime>
    static int Get_CreateTime (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        GachaEventBonusData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventBonusData;

        // The timestamp is cast to ulong because PushUInt64 takes that type; UpdateTime below is
        // handled the same way.
        lua.PushUInt64((ulong)obj.CreateTime);


        return 1;
    }

    // GachaEventBonusData<get Get_CreateUserId>
    static int Get_CreateUserId (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        GachaEventBonusData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventBonusData;

        lua.PushInteger(obj.CreateUserId);


        return 1;
    }

    // GachaEventBonusData<get Get_UpdateTime>
    static int Get_UpdateTime (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        GachaEventBonusData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventBonusData;

        lua.PushUInt64((ulong)obj.UpdateTime);


        return 1;
    }

    // GachaEventBonusData<get Get_UpdateUserId>
    static int Get_UpdateUserId (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        GachaEventBonusData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventBonusData;

        lua.PushInteger(obj.UpdateUserId);


        return 1;
    }

    // GachaEventBonusData<get Get_DeleteFlg>
    static int Get_DeleteFlg (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        GachaEventBonusData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventBonusData;

        // The flag is pushed as a number, not a boolean, so Lua code has to compare it with a
        // number.
        lua.PushInteger(obj.DeleteFlg);


        return 1;
    }
}
