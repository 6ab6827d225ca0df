/*
 * Gives Lua scripts read access to the AbilityRangeKindData record through UniLua. OpenLib builds
 * a single table of getters plus New and sets the table's __index to itself. New pushes a default
 * instance, and each getter takes that instance as argument 1, reads one property and pushes it
 * with the matching Lua type. Nothing is cached between calls.
 */
using System;
using UnityEngine;
using UniLua;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.AbilityRangeKindTable;

public sealed class LuaBind_AbilityRangeKindData : ICpLuaModule
{
    public LuaBind_AbilityRangeKindData()
    {
    }

    public string Name
    {
        get {
            return "AbilityRangeKindData";
        }
    }

    /// <summary>
    /// Reports the C# type these bindings wrap, the record nested inside AbilityRangeKindTable.
    /// </summary>
    public Type OriginalType
    {
        get {
            return typeof(SELLEVIK.Chopin.AbilityRangeKindTable.AbilityRangeKindData);
        }
    }

    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] reg = new NameFuncPair[]
        {
            new NameFuncPair("Get_AbilityRangeKindId", _Get_AbilityRangeKindId),
            new NameFuncPair("Get_KindName", _Get_KindName),
            new NameFuncPair("Get_KindId", _Get_KindId),
            new NameFuncPair("Get_CreateTime", _Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", _Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", _Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", _Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", _Get_DeleteFlg),
			new NameFuncPair("New", __New),
        };

        // L_NewLib creates a table with one entry per pair in reg and leaves it on top of the
        // stack.
        lua.L_NewLib(reg);

        // The table is duplicated first because SetField pops the value it stores. Without the
        // copy, the table itself would be consumed and nothing would be left to return.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    [UniLua.MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
    public static int __New(ILuaState lua)
    {
        // Every call allocates a separate record with default property values, and no arguments
        // are read.
        lua.PushInstance("AbilityRangeKindData", new SELLEVIK.Chopin.AbilityRangeKindTable.AbilityRangeKindData());
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_AbilityRangeKindId(ILuaState lua)
    {
        // Rejects calls whose first argument is not a table, e.g. Data.Get_AbilityRangeKindId()
        // without self, by raising a Lua error through L_Error.
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_AbilityRangeKindId is function not static.");
        }

        AbilityRangeKindData self = lua.ToInstance(1) as AbilityRangeKindData;
        lua.PushInteger(self.AbilityRangeKindId);
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_KindName(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_KindName is function not static.");
        }

        AbilityRangeKindData self = lua.ToInstance(1) as AbilityRangeKindData;
        // Maps a null KindName to nil rather than passing null to PushString.
        if(self.KindName == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(self.KindName);
        }
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_KindId(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_KindId is function not static.");
        }

        AbilityRangeKindData self = lua.ToInstance(1) as AbilityRangeKindData;
        lua.PushInteger(self.KindId);
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        AbilityRangeKindData self = lua.ToInstance(1) as AbilityRangeKindData;
        // CreateTime is converted to ulong for PushUInt64, which is the push used for both time
        // fields here.
        lua.PushUInt64((ulong)self.CreateTime);
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        AbilityRangeKindData self = lua.ToInstance(1) as AbilityRangeKindData;
        // User ids in this record are pushed as Lua integers, unlike the string user ids of
        // AbilityRangeTypeData.
        lua.PushInteger(self.CreateUserId);
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        AbilityRangeKindData self = lua.ToInstance(1) as AbilityRangeKindData;
        lua.PushUInt64((ulong)self.UpdateTime);
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        AbilityRangeKindData self = lua.ToInstance(1) as AbilityRangeKindData;
        lua.PushInteger(self.UpdateUserId);
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        AbilityRangeKindData self = lua.ToInstance(1) as AbilityRangeKindData;
        // DeleteFlg reaches Lua as a boolean.
        lua.PushBoolean(self.DeleteFlg);
        return 1;
    }
}
