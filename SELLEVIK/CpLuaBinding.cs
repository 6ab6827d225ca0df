/*
 * Binds three table row classes into UniLua so Lua scripts can create rows and read their fields.
 * Each binding class implements ICpLuaModule. Name and OriginalType identify the module and the C#
 * type it wraps. OpenLib registers a library table of getter functions plus a New constructor,
 * then points that table's __index at itself. Scripts call each getter with the instance as the
 * first argument, normally with colon syntax, and the getter unwraps the C# object from that table
 * and pushes one field value. No setters are registered, so fields are read-only from Lua.
 */
using System;
using UnityEngine;
using UniLua;
using SELLEVIK.Chopin.Script;
using Chopin = SELLEVIK.Chopin;

/// <Summary>
/// Data
/// </Summary>

public sealed class LuaBind_WorldDungeonWinningData : ICpLuaModule
{
	public LuaBind_WorldDungeonWinningData() {}

    /// <summary>
    /// Module name. __New pushes instances under this same string, so the two must stay equal if
    /// either is renamed.
    /// </summary>
    public string Name{get{return "WorldDungeonWinningData";}}
	/// <summary>
	/// Returns the row type that __New constructs and that every getter below casts argument 1 to.
	/// </summary>
	public Type OriginalType{get{return typeof(Chopin.WorldDungeonWinningTable.WorldDungeonWinningData);}}

    /// <summary>
    /// Builds the library table and leaves it on the Lua stack. The return value 1 tells UniLua
    /// that exactly one result, that table, is being returned.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        var __lib = new NameFuncPair[]
        {
    		new NameFuncPair("Get_WorldDungeonWinningId", Get_WorldDungeonWinningId),
    		new NameFuncPair("Get_WorldDungeonId", Get_WorldDungeonId),
    		new NameFuncPair("Get_WorldDungeonWinningDescription", Get_WorldDungeonWinningDescription),
    		new NameFuncPair("Get_WorldDungeonWinningType", Get_WorldDungeonWinningType),
    		new NameFuncPair("Get_WorldDungeonWinningTypeTarget", Get_WorldDungeonWinningTypeTarget),
    		new NameFuncPair("Get_WorldDungeonWinningTypeNum", Get_WorldDungeonWinningTypeNum),
    		new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
    		new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
    		new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
    		new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New),
        };

        // Creates a new table holding every name/function pair from __lib and pushes it on top of
        // the stack.
        lua.L_NewLib(__lib);

        // Stack trace: after L_NewLib the stack ends with [lib]. PushValue(-1) gives [lib, lib].
        // SetField(-2, "__index") pops the top copy and stores it as lib.__index, leaving [lib].
        // With __index pointing at itself, a table that uses lib as its metatable finds Get_* and
        // New through it.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }


    /// <summary>
    /// Ignores any Lua arguments and pushes a freshly constructed row with default field values,
    /// tagged with the module name. Returns 1 for that single result.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        lua.PushInstance("WorldDungeonWinningData", new Chopin.WorldDungeonWinningTable.WorldDungeonWinningData());
        return 1;
    }

	/// <summary>
	/// Each getter follows one pattern: check argument 1, unwrap the row, push one field, and
	/// return 1 because exactly one value was left on the stack.
	/// </summary>
	private static int Get_WorldDungeonWinningId(ILuaState lua)
	{
		// Argument 1 must be the instance table, as it is with colon syntax. A dot call with no
		// instance fails here and raises a Lua error with this message instead of reading a field.
		if (!lua.IsTable(1)) return lua.L_Error("Get_WorldDungeonWinningId is function not static.");
		// ToInstance fetches the C# object bound to the table. The as-cast yields null when that
		// object is of another type, so the table must come from this module's New or an
		// equivalent push of this row type.
		Chopin.WorldDungeonWinningTable.WorldDungeonWinningData _self = lua.ToInstance(1) as Chopin.WorldDungeonWinningTable.WorldDungeonWinningData;
		lua.PushInteger(_self.WorldDungeonWinningId);
		return 1;
	}

	private static int Get_WorldDungeonId(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_WorldDungeonId is function not static.");
		Chopin.WorldDungeonWinningTable.WorldDungeonWinningData _self = lua.ToInstance(1) as Chopin.WorldDungeonWinningTable.WorldDungeonWinningData;
		lua.PushInteger(_self.WorldDungeonId);
		return 1;
	}

	private static int Get_WorldDungeonWinningDescription(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_WorldDungeonWinningDescription is function not static.");
		Chopin.WorldDungeonWinningTable.WorldDungeonWinningData _self = lua.ToInstance(1) as Chopin.WorldDungeonWinningTable.WorldDungeonWinningData;
		// A null description is pushed as nil, so scripts see nil rather than an empty string and
		// must test for it before applying string operations.
		if (_self.WorldDungeonWinningDescription == null)
			lua.PushNil();
		else
			lua.PushString(_self.WorldDungeonWinningDescription);
		return 1;
	}

	private static int Get_WorldDungeonWinningType(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_WorldDungeonWinningType is function not static.");
		Chopin.WorldDungeonWinningTable.WorldDungeonWinningData _self = lua.ToInstance(1) as Chopin.WorldDungeonWinningTable.WorldDungeonWinningData;
		lua.PushInteger(_self.WorldDungeonWinningType);
		return 1;
	}

	private static int Get_WorldDungeonWinningTypeTarget(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_WorldDungeonWinningTypeTarget is function not static.");
		Chopin.WorldDungeonWinningTable.WorldDungeonWinningData _self = lua.ToInstance(1) as Chopin.WorldDungeonWinningTable.WorldDungeonWinningData;
		lua.PushInteger(_self.WorldDungeonWinningTypeTarget);
		return 1;
	}

	private static int Get_WorldDungeonWinningTypeNum(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_WorldDungeonWinningTypeNum is function not static.");
		Chopin.WorldDungeonWinningTable.WorldDungeonWinningData _self = lua.ToInstance(1) as Chopin.WorldDungeonWinningTable.WorldDungeonWinningData;
		lua.PushInteger(_self.WorldDungeonWinningTypeNum);
		return 1;
	}

	private static int Get_CreateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_CreateUserId is function not static.");
		Chopin.WorldDungeonWinningTable.WorldDungeonWinningData _self = lua.ToInstance(1) as Chopin.WorldDungeonWinningTable.WorldDungeonWinningData;
		lua.PushInteger(_self.CreateUserId);
		return 1;
	}

	private static int Get_UpdateTime(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_UpdateTime is function not static.");
		Chopin.WorldDungeonWinningTable.WorldDungeonWinningData _self = lua.ToInstance(1) as Chopin.WorldDungeonWinningTable.WorldDungeonWinningData;
		// The time field goes through PushUInt64 with an explicit UInt64 cast, unlike the id and
		// type fields, which use PushInteger.
		lua.PushUInt64((UInt64)_self.UpdateTime);
		return 1;
	}

	private static int Get_UpdateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_UpdateUserId is function not static.");
		Chopin.WorldDungeonWinningTable.WorldDungeonWinningData _self = lua.ToInstance(1) as Chopin.WorldDungeonWinningTable.WorldDungeonWinningData;
		lua.PushInteger(_self.UpdateUserId);
		return 1;
	}

	private static int Get_DeleteFlg(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_DeleteFlg is function not static.");
		Chopin.WorldDungeonWinningTable.WorldDungeonWinningData _self = lua.ToInstance(1) as Chopin.WorldDungeonWinningTable.WorldDungeonWinningData;
		// The flag reaches Lua as a number, not a boolean. Because 0 is truthy in Lua, scripts
		// must compare it with a value rather than test it directly in a condition.
		lua.PushInteger(_self.DeleteFlg);
		return 1;
	}
};

/// <Summary>
/// Data
/// </Summary>

public sealed class LuaBind_WorldEnemyEncountData : ICpLuaModule
{
	public LuaBind_WorldEnemyEncountData() {}

    /// <summary>
    /// Must match the tag string passed to PushInstance in __New below.
    /// </summary>
    public string Name{get{return "WorldEnemyEncountData";}}
	public Type OriginalType{get{return typeof(Chopin.WorldEnemyEncountTable.WorldEnemyEncountData);}}

    /// <summary>
    /// Uses the same construction as the other modules. A library of twelve getters plus New
    /// becomes its own __index and is returned as the single result.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        var __lib = new NameFuncPair[]
        {
    		new NameFuncPair("Get_WorldEnemyEncountId", Get_WorldEnemyEncountId),
    		new NameFuncPair("Get_Type", Get_Type),
    		new NameFuncPair("Get_WorldEnemyPartyGroup", Get_WorldEnemyPartyGroup),
    		new NameFuncPair("Get_SpawnPoint", Get_SpawnPoint),
    		new NameFuncPair("Get_ActionType", Get_ActionType),
    		new NameFuncPair("Get_Lot", Get_Lot),
    		new NameFuncPair("Get_MapAssetId", Get_MapAssetId),
    		new NameFuncPair("Get_CreateTime", Get_CreateTime),
    		new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
    		new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
    		new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
    		new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New),
        };

        lua.L_NewLib(__lib);

        // Duplicates the table so SetField can consume the copy, leaving the library itself on the
        // stack as the returned value.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }


    /// <summary>
    /// Creates a default row. Scripts cannot fill in its fields through this binding, because only
    /// getters are registered.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        lua.PushInstance("WorldEnemyEncountData", new Chopin.WorldEnemyEncountTable.WorldEnemyEncountData());
        return 1;
    }

	private static int Get_WorldEnemyEncountId(ILuaState lua)
	{
		// Rejects calls that lack an instance table as argument 1, such as a dot call, by raising
		// a Lua error.
		if (!lua.IsTable(1)) return lua.L_Error("Get_WorldEnemyEncountId is function not static.");
		Chopin.WorldEnemyEncountTable.WorldEnemyEncountData _self = lua.ToInstance(1) as Chopin.WorldEnemyEncountTable.WorldEnemyEncountData;
		lua.PushInteger(_self.WorldEnemyEncountId);
		return 1;
	}

	private static int Get_Type(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_Type is function not static.");
		Chopin.WorldEnemyEncountTable.WorldEnemyEncountData _self = lua.ToInstance(1) as Chopin.WorldEnemyEncountTable.WorldEnemyEncountData;
		// Type is pushed as a plain integer. Scripts receive the raw number with no mapping to
		// names.
		lua.PushInteger(_self.Type);
		return 1;
	}

	private static int Get_WorldEnemyPartyGroup(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_WorldEnemyPartyGroup is function not static.");
		Chopin.WorldEnemyEncountTable.WorldEnemyEncountData _self = lua.ToInstance(1) as Chopin.WorldEnemyEncountTable.WorldEnemyEncountData;
		lua.PushInteger(_self.WorldEnemyPartyGroup);
		return 1;
	}

	private static int Get_SpawnPoint(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_SpawnPoint is function not static.");
		Chopin.WorldEnemyEncountTable.WorldEnemyEncountData _self = lua.ToInstance(1) as Chopin.WorldEnemyEncountTable.WorldEnemyEncountData;
		lua.PushInteger(_self.SpawnPoint);
		return 1;
	}

	private static int Get_ActionType(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_ActionType is function not static.");
		Chopin.WorldEnemyEncountTable.WorldEnemyEncountData _self = lua.ToInstance(1) as Chopin.WorldEnemyEncountTable.WorldEnemyEncountData;
		lua.PushInteger(_self.ActionType);
		return 1;
	}

	private static int Get_Lot(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_Lot is function not static.");
		Chopin.WorldEnemyEncountTable.WorldEnemyEncountData _self = lua.ToInstance(1) as Chopin.WorldEnemyEncountTable.WorldEnemyEncountData;
		lua.PushInteger(_self.Lot);
		return 1;
	}

	private static int Get_MapAssetId(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_MapAssetId is function not static.");
		Chopin.WorldEnemyEncountTable.WorldEnemyEncountData _self = lua.ToInstance(1) as Chopin.WorldEnemyEncountTable.WorldEnemyEncountData;
		lua.PushInteger(_self.MapAssetId);
		return 1;
	}

	private static int Get_CreateTime(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_CreateTime is function not static.");
		Chopin.WorldEnemyEncountTable.WorldEnemyEncountData _self = lua.ToInstance(1) as Chopin.WorldEnemyEncountTable.WorldEnemyEncountData;
		// CreateTime, like UpdateTime, is pushed through the UInt64 path. Every other numeric
		// field in this module goes through PushInteger.
		lua.PushUInt64((UInt64)_self.CreateTime);
		return 1;
	}

	private static int Get_CreateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_CreateUserId is function not static.");
		Chopin.WorldEnemyEncountTable.WorldEnemyEncountData _self = lua.ToInstance(1) as Chopin.WorldEnemyEncountTable.WorldEnemyEncountData;
		lua.PushInteger(_self.CreateUserId);
		return 1;
	}

	private static int Get_UpdateTime(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_UpdateTime is function not static.");
		Chopin.WorldEnemyEncountTable.WorldEnemyEncountData _self = lua.ToInstance(1) as Chopin.WorldEnemyEncountTable.WorldEnemyEncountData;
		lua.PushUInt64((UInt64)_self.UpdateTime);
		return 1;
	}

	private static int Get_UpdateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_UpdateUserId is function not static.");
		Chopin.WorldEnemyEncountTable.WorldEnemyEncountData _self = lua.ToInstance(1) as Chopin.WorldEnemyEncountTable.WorldEnemyEncountData;
		lua.PushInteger(_self.UpdateUserId);
		return 1;
	}

	private static int Get_DeleteFlg(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_DeleteFlg is function not static.");
		Chopin.WorldEnemyEncountTable.WorldEnemyEncountData _self = lua.ToInstance(1) as Chopin.WorldEnemyEncountTable.WorldEnemyEncountData;
		// Same number-not-boolean rule as the other DeleteFlg getters: compare against a value in
		// Lua.
		lua.PushInteger(_self.DeleteFlg);
		return 1;
	}
};

/// <Summary>
/// Data
/// </Summary>

public sealed class LuaBind_WorldEnemyPartyData : ICpLuaModule
{
	public LuaBind_WorldEnemyPartyData() {}

    /// <summary>
    /// Module name, repeated as the tag in __New, so renaming one requires renaming the other.
    /// </summary>
    public string Name{get{return "WorldEnemyPartyData";}}
	public Type OriginalType{get{return typeof(Chopin.WorldEnemyPartyTable.WorldEnemyPartyData);}}

    /// <summary>
    /// Registers twelve getters and New, sets __index to the table itself, and returns that table
    /// as the single result.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        var __lib = new NameFuncPair[]
        {
    		new NameFuncPair("Get_WorldEnemyPartyId", Get_WorldEnemyPartyId),
    		new NameFuncPair("Get_WorldEnemyPartyGroup", Get_WorldEnemyPartyGroup),
    		new NameFuncPair("Get_EnemyCharacterId", Get_EnemyCharacterId),
    		new NameFuncPair("Get_Level", Get_Level),
    		new NameFuncPair("Get_Symbol", Get_Symbol),
    		new NameFuncPair("Get_OpenTime", Get_OpenTime),
    		new NameFuncPair("Get_CloseTime", Get_CloseTime),
    		new NameFuncPair("Get_CreateTime", Get_CreateTime),
    		new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
    		new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
    		new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
    		new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New),
        };

        lua.L_NewLib(__lib);

        // Stack goes from [lib] to [lib, lib]. The SetField below pops the copy into lib.__index.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }


    public static int __New(ILuaState lua)
    {
        // Pushes a new default row under the same name that Name returns.
        lua.PushInstance("WorldEnemyPartyData", new Chopin.WorldEnemyPartyTable.WorldEnemyPartyData());
        return 1;
    }

	private static int Get_WorldEnemyPartyId(ILuaState lua)
	{
		// A missing instance table raises a Lua error here before any cast or field access.
		if (!lua.IsTable(1)) return lua.L_Error("Get_WorldEnemyPartyId is function not static.");
		Chopin.WorldEnemyPartyTable.WorldEnemyPartyData _self = lua.ToInstance(1) as Chopin.WorldEnemyPartyTable.WorldEnemyPartyData;
		lua.PushInteger(_self.WorldEnemyPartyId);
		return 1;
	}

	private static int Get_WorldEnemyPartyGroup(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_WorldEnemyPartyGroup is function not static.");
		Chopin.WorldEnemyPartyTable.WorldEnemyPartyData _self = lua.ToInstance(1) as Chopin.WorldEnemyPartyTable.WorldEnemyPartyData;
		lua.PushInteger(_self.WorldEnemyPartyGroup);
		return 1;
	}

	private static int Get_EnemyCharacterId(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_EnemyCharacterId is function not static.");
		Chopin.WorldEnemyPartyTable.WorldEnemyPartyData _self = lua.ToInstance(1) as Chopin.WorldEnemyPartyTable.WorldEnemyPartyData;
		lua.PushInteger(_self.EnemyCharacterId);
		return 1;
	}

	private static int Get_Level(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_Level is function not static.");
		Chopin.WorldEnemyPartyTable.WorldEnemyPartyData _self = lua.ToInstance(1) as Chopin.WorldEnemyPartyTable.WorldEnemyPartyData;
		lua.PushInteger(_self.Level);
		return 1;
	}

	private static int Get_Symbol(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_Symbol is function not static.");
		Chopin.WorldEnemyPartyTable.WorldEnemyPartyData _self = lua.ToInstance(1) as Chopin.WorldEnemyPartyTable.WorldEnemyPartyData;
		lua.PushInteger(_self.Symbol);
		return 1;
	}

	private static int Get_OpenTime(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_OpenTime is function not static.");
		Chopin.WorldEnemyPartyTable.WorldEnemyPartyData _self = lua.ToInstance(1) as Chopin.WorldEnemyPartyTable.WorldEnemyPartyData;
		// OpenTime and CloseTime are pushed as UInt64, like the create and update times, so
		// scripts receive plain numbers for all four time fields.
		lua.PushUInt64((UInt64)_self.OpenTime);
		return 1;
	}

	private static int Get_CloseTime(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_CloseTime is function not static.");
		Chopin.WorldEnemyPartyTable.WorldEnemyPartyData _self = lua.ToInstance(1) as Chopin.WorldEnemyPartyTable.WorldEnemyPartyData;
		lua.PushUInt64((UInt64)_self.CloseTime);
		return 1;
	}

	private static int Get_CreateTime(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_CreateTime is function not static.");
		Chopin.WorldEnemyPartyTable.WorldEnemyPartyData _self = lua.ToInstance(1) as Chopin.WorldEnemyPartyTable.WorldEnemyPartyData;
		lua.PushUInt64((UInt64)_self.CreateTime);
		return 1;
	}

	private static int Get_CreateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_CreateUserId is function not static.");
		Chopin.WorldEnemyPartyTable.WorldEnemyPartyData _self = lua.ToInstance(1) as Chopin.WorldEnemyPartyTable.WorldEnemyPartyData;
		lua.PushInteger(_self.CreateUserId);
		return 1;
	}

	private static int Get_UpdateTime(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_UpdateTime is function not static.");
		Chopin.WorldEnemyPartyTable.WorldEnemyPartyData _self = lua.ToInstance(1) as Chopin.WorldEnemyPartyTable.WorldEnemyPartyData;
		lua.PushUInt64((UInt64)_self.UpdateTime);
		return 1;
	}

	private static int Get_UpdateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1)) return lua.L_Error("Get_UpdateUserId is function not static.");
		Chopin.WorldEnemyPartyTable.WorldEnemyPartyData _self = lua.ToInstance(1) as Chopin.WorldEnemyPartyTable.WorldEnemyPartyData;
		lua.PushInteger(_self.UpdateUserId);
		return 1;
	}

	private static int Get_DeleteFlg(ILuaState lua)
	{
		// The guard and cast rules are the same as in every other getter in this module.
		if (!lua.IsTable(1)) return lua.L_Error("Get_DeleteFlg is function not static.");
		Chopin.WorldEnemyPartyTable.WorldEnemyPartyData _self = lua.ToInstance(1) as Chopin.WorldEnemyPartyTable.WorldEnemyPartyData;
		// Same number-not-boolean rule as the other DeleteFlg getters. A value of 0 still counts
		// as true in a Lua condition.
		lua.PushInteger(_self.DeleteFlg);
		return 1;
	}
};
