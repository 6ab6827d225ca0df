/*
 * Exposes WorldEventData records to Lua as a library named WorldEventData, with read-only getters
 * and a New constructor. OpenLib registers the functions in a new library table and makes that
 * table its own __index, so a value whose metatable is this table finds the functions by name.
 * Each getter expects the instance as argument 1, so it is called with colon syntax. It unwraps
 * the instance with CpLuaStackControl.ToInstance, pushes one field and returns 1. Null strings
 * become nil, the two times are pushed as unsigned 64-bit integers, Rate as a Lua number and
 * DeleteFlg as a boolean.
 */
using System;
using UnityEngine;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_WorldEventData : ICpLuaModule
{
    public LuaBind_WorldEventData()
    {
    }
    
    /// <summary>
    /// The same string that __New passes to PushInstance.
    /// </summary>
    public string Name { get { return "WorldEventData"; } }

    public Type OriginalType
    {
        get { return typeof(SELLEVIK.Chopin.WorldEventTable.WorldEventData); }
    }

    public int OpenLib(ILuaState lua)
    {
        var NameFuncs = new NameFuncPair[]
        {
            new NameFuncPair("Get_EventId", Get_EventId),
            new NameFuncPair("Get_EventName", Get_EventName),
            new NameFuncPair("Get_RateTarget", Get_RateTarget),
            new NameFuncPair("Get_Rate", Get_Rate),
            new NameFuncPair("Get_CreateTime", Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New),
        };
     
        lua.L_NewLib(NameFuncs);
        
        // PushValue copies the library table; SetField then pops that copy into the table's
        // __index field, leaving the one table on the stack for the return of 1.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");        
        
        return 1;
    }    
    
	public static int __New(ILuaState lua)
	{
	    // Takes no arguments and pushes a default-constructed WorldEventData as a single result.
	    CpLuaStackControl.PushInstance(lua, "WorldEventData", new SELLEVIK.Chopin.WorldEventTable.WorldEventData());
		return 1;
	}

    private static int Get_EventId(ILuaState lua)
    {
        // A dot-syntax call with no instance, or with a non-table first argument, raises a Lua
        // error naming the getter.
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_EventId is function not static.");
        }

        var val_Self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldEventTable.WorldEventData;
        lua.PushInteger(val_Self.EventId);
        return 1;
    }
    private static int Get_EventName(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_EventName is function not static.");
        }

        var val_Self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldEventTable.WorldEventData;
        // Pushing nil rather than an empty string lets Lua scripts tell a missing name apart.
        if (val_Self.EventName == null) lua.PushNil();
        else lua.PushString(val_Self.EventName);
        return 1;
    }
    private static int Get_RateTarget(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_RateTarget is function not static.");
        }

        var val_Self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldEventTable.WorldEventData;
        lua.PushInteger(val_Self.RateTarget);
        return 1;
    }
    private static int Get_Rate(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_Rate is function not static.");
        }

        var val_Self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldEventTable.WorldEventData;
        // Rate is pushed as a float number, while the ID getters use PushInteger.
        lua.PushNumber(val_Self.Rate);
        return 1;
    }
    private static int Get_CreateTime(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        var val_Self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldEventTable.WorldEventData;
        // The explicit ulong cast wraps a negative value under C#'s default unchecked conversion,
        // e.g. -1 becomes 18446744073709551615.
        lua.PushUInt64((ulong)val_Self.CreateTime);
        return 1;
    }
    private static int Get_CreateUserId(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        var val_Self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldEventTable.WorldEventData;
        if (val_Self.CreateUserId == null) lua.PushNil();
        else lua.PushString(val_Self.CreateUserId);
        return 1;
    }
    private static int Get_UpdateTime(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        var val_Self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldEventTable.WorldEventData;
        lua.PushUInt64((ulong)val_Self.UpdateTime);
        return 1;
    }
    private static int Get_UpdateUserId(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        var val_Self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldEventTable.WorldEventData;
        if (val_Self.UpdateUserId == null) lua.PushNil();
        else lua.PushString(val_Self.UpdateUserId);
        return 1;
    }
    private static int Get_DeleteFlg(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        var val_Self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldEventTable.WorldEventData;
        lua.PushBoolean(val_Self.DeleteFlg);
        return 1;
    }
}
