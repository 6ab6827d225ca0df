/*
 * Binds the AbilityRangeTypeData record into Lua via UniLua, with one getter per field plus New.
 * OpenLib registers those functions in one table whose __index refers back to the table itself,
 * and returns that table as its single result. Scripts create a record with New, then call getters
 * with the record as the first argument. Each getter checks that argument, fetches one property
 * and converts it: ids become integers, names and user ids become strings or nil, times become
 * unsigned 64-bit values, and the delete flag becomes an integer.
 */
using System;
using UnityEngine;
using UniLua;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.AbilityRangeTypeTable;

public sealed class LuaBind_AbilityRangeTypeData : ICpLuaModule
{
    public LuaBind_AbilityRangeTypeData()
    {
    }

    public string Name
    {
        get {
            // This is the module name, and __New passes the same string to PushInstance.
            return "AbilityRangeTypeData";
        }
    }

    public Type OriginalType
    {
        get {
            return typeof(SELLEVIK.Chopin.AbilityRangeTypeTable.AbilityRangeTypeData);
        }
    }

    /// <summary>
    /// The net effect on the stack is one new table whose __index field refers to that same table.
    /// The return value 1 tells UniLua to hand that table back to the caller.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] reg = new NameFuncPair[]
        {
            new NameFuncPair("Get_RangeTypeId", _Get_RangeTypeId),
            new NameFuncPair("Get_Name", _Get_Name),
            new NameFuncPair("Get_CreateTime", _Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", _Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", _Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", _Get_UpdateUserId),
            new NameFuncPair("Get_DeleteTime", _Get_DeleteTime),
            new NameFuncPair("Get_DeleteUserId", _Get_DeleteUserId),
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
        // Creates a default record regardless of arguments and pushes it as the single result.
        lua.PushInstance("AbilityRangeTypeData", new SELLEVIK.Chopin.AbilityRangeTypeTable.AbilityRangeTypeData());
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_RangeTypeId(ILuaState lua)
    {
        // A call made with a dot and no self argument fails here with a Lua error naming the
        // getter.
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_RangeTypeId is function not static.");
        }

        AbilityRangeTypeData self = lua.ToInstance(1) as AbilityRangeTypeData;
        lua.PushInteger(self.RangeTypeId);
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_Name(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_Name is function not static.");
        }

        AbilityRangeTypeData self = lua.ToInstance(1) as AbilityRangeTypeData;
        // Name may be null, and it is returned as nil so scripts never receive a null string.
        if(self.Name == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(self.Name);
        }
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        AbilityRangeTypeData self = lua.ToInstance(1) as AbilityRangeTypeData;
        lua.PushUInt64((ulong)self.CreateTime);
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        AbilityRangeTypeData self = lua.ToInstance(1) as AbilityRangeTypeData;
        // Unlike the user ids in the two range-kind records, the user ids here are strings, so
        // each one gets the same null-to-nil check as Name.
        if(self.CreateUserId == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(self.CreateUserId);
        }
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        AbilityRangeTypeData self = lua.ToInstance(1) as AbilityRangeTypeData;
        lua.PushUInt64((ulong)self.UpdateTime);
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        AbilityRangeTypeData self = lua.ToInstance(1) as AbilityRangeTypeData;
        if(self.UpdateUserId == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(self.UpdateUserId);
        }
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_DeleteTime(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_DeleteTime is function not static.");
        }

        AbilityRangeTypeData self = lua.ToInstance(1) as AbilityRangeTypeData;
        // DeleteTime is handled like CreateTime and UpdateTime: cast to ulong and pushed with
        // PushUInt64.
        lua.PushUInt64((ulong)self.DeleteTime);
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_DeleteUserId(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_DeleteUserId is function not static.");
        }

        AbilityRangeTypeData self = lua.ToInstance(1) as AbilityRangeTypeData;
        // A null DeleteUserId yields nil, matching the other string getters.
        if(self.DeleteUserId == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(self.DeleteUserId);
        }
        return 1;
    }

    [UniLua.MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
    private static int _Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        AbilityRangeTypeData self = lua.ToInstance(1) as AbilityRangeTypeData;
        // DeleteFlg arrives as a Lua number, not a boolean. Every number, 0 included, is true in a
        // Lua condition, so scripts must compare the result of obj:Get_DeleteFlg() with a value
        // such as 0 rather than test it bare.
        lua.PushInteger(self.DeleteFlg);
        return 1;
    }
}
