/*
 * Exposes the read-only fields of the nested AbilityPassiveRangeKindData record to Lua scripts
 * through UniLua. OpenLib registers one table that holds a getter per field plus a New
 * constructor, and points that table's __index at itself. New pushes a fresh default instance.
 * Each getter expects that instance as its first argument, reads one property and pushes it as a
 * Lua value. No state is kept on the C# side: every call works only on the Lua stack it is given.
 */
using System;
using UnityEngine;
using UniLua;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.AbilityPassiveRangeKindTable;

public sealed class LuaBind_AbilityPassiveRangeKindData : ICpLuaModule
{
    public LuaBind_AbilityPassiveRangeKindData()
    {
    }

    public string Name
    {
        get {
            return "AbilityPassiveRangeKindData";
        }
    }

    public Type OriginalType
    {
        get {
            return typeof(SELLEVIK.Chopin.AbilityPassiveRangeKindTable.AbilityPassiveRangeKindData);
        }
    }

    /// <summary>
    /// Leaves exactly one value, the library table, on the stack, which the return of 1 reports.
    /// PushValue(-1) copies the table so that SetField(-2) stores the copy under __index of the
    /// original. This makes the table's own entries the fallback for lookups whenever the table
    /// serves as a metatable.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] reg = new NameFuncPair[]
        {
            new NameFuncPair("Get_AbilityPassiveRangeKindId", _Get_AbilityPassiveRangeKindId),
            new NameFuncPair("Get_KindName", _Get_KindName),
            new NameFuncPair("Get_KindId", _Get_KindId),
            new NameFuncPair("Get_CreateTime", _Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", _Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", _Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", _Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", _Get_DeleteFlg),
			new NameFuncPair("New", __New),
        };

        lua.L_NewLib(reg);

        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    [UniLua.MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
    public static int __New(ILuaState lua)
    {
        lua.PushInstance("AbilityPassiveRangeKindData", new SELLEVIK.Chopin.AbilityPassiveRangeKindTable.AbilityPassiveRangeKindData());
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_AbilityPassiveRangeKindId(ILuaState lua)
    {
        // Argument 1 must be the table standing for the instance, which a colon call such as
        // obj:Get_AbilityPassiveRangeKindId() passes. A dot call made with no arguments fails here
        // with a Lua error instead of reaching the cast.
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_AbilityPassiveRangeKindId is function not static.");
        }

        AbilityPassiveRangeKindData self = lua.ToInstance(1) as AbilityPassiveRangeKindData;
        lua.PushInteger(self.AbilityPassiveRangeKindId);
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_KindName(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_KindName is function not static.");
        }

        AbilityPassiveRangeKindData self = lua.ToInstance(1) as AbilityPassiveRangeKindData;
        // A null name becomes Lua nil, so scripts can test the result with a plain if.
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

        AbilityPassiveRangeKindData self = lua.ToInstance(1) as AbilityPassiveRangeKindData;
        lua.PushInteger(self.KindId);
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        AbilityPassiveRangeKindData self = lua.ToInstance(1) as AbilityPassiveRangeKindData;
        // The value is cast to ulong before PushUInt64. UpdateTime below follows the same path.
        lua.PushUInt64((ulong)self.CreateTime);
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        AbilityPassiveRangeKindData self = lua.ToInstance(1) as AbilityPassiveRangeKindData;
        lua.PushInteger(self.CreateUserId);
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        AbilityPassiveRangeKindData self = lua.ToInstance(1) as AbilityPassiveRangeKindData;
        lua.PushUInt64((ulong)self.UpdateTime);
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        AbilityPassiveRangeKindData self = lua.ToInstance(1) as AbilityPassiveRangeKindData;
        lua.PushInteger(self.UpdateUserId);
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        AbilityPassiveRangeKindData self = lua.ToInstance(1) as AbilityPassiveRangeKindData;
        // Pushed as a Lua boolean, so scripts can use it directly in a condition.
        lua.PushBoolean(self.DeleteFlg);
        return 1;
    }
}
