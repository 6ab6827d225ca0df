/*
 * Binds GachaAssetLotData to Lua with the same pattern as the other bindings. OpenLib returns a
 * table of getters plus New that doubles as its own __index, and __New wraps a fresh object under
 * the GachaAssetLotData name. Each getter reads one property from the object passed as argument 1
 * and pushes it as its single result. Description is the only string field and the only getter
 * that can return nil.
 */
using UniLua;
using System;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.GachaAssetLotTable;

public sealed class LuaBind_GachaAssetLotData : ICpLuaModule
{
	/// <summary>
	/// Name and OriginalType give the Lua table name and the C# type that the getters cast their
	/// argument to.
	/// </summary>
	public string Name { get { return "GachaAssetLotData"; } }
	public Type OriginalType { get { return typeof(GachaAssetLotData); } }

	public int OpenLib(ILuaState lua)
	{
		// Twelve getters, one per property read below, plus New; a getter method is reachable
		// through this table only once it is listed in this array.
		var l = new NameFuncPair[]
		{
			new NameFuncPair("Get_GachaAssetLotId", Get_GachaAssetLotId),
			new NameFuncPair("Get_GachaId", Get_GachaId),
			new NameFuncPair("Get_Description", Get_Description),
			new NameFuncPair("Get_AssetCategoryId", Get_AssetCategoryId),
			new NameFuncPair("Get_AssetId", Get_AssetId),
			new NameFuncPair("Get_AssetNumber", Get_AssetNumber),
			new NameFuncPair("Get_LotRatio", Get_LotRatio),
			new NameFuncPair("Get_CreateTime", Get_CreateTime),
			new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
			new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
			new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
			new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
			new NameFuncPair("New", __New)
		};

		lua.L_NewLib(l);

		// Setting table.__index = table makes a lookup that misses on a wrapped object fall
		// through to these functions, so obj:Get_LotRatio() finds Get_LotRatio here.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");

		return 1;
	}

	/// <summary>
	/// Returns 1 because exactly one value, the wrapped object, is left for the caller.
	/// </summary>
	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "GachaAssetLotData", new GachaAssetLotData());
		return 1;
	}

	private static int Get_GachaAssetLotId(ILuaState lua)
	{
		// A non-table first argument means the getter was called without an object, for example
		// GachaAssetLotData.Get_GachaId() with no argument, and it ends in a Lua error.
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_GachaAssetLotId is function not static.");
		}

		// The as cast recovers the record from argument 1; none of these getters writes to it, so
		// reads through Lua leave the object unchanged.
		var instance = CpLuaStackControl.ToInstance(lua, 1) as GachaAssetLotData;
		lua.PushInteger(instance.GachaAssetLotId);
		return 1;
	}

	private static int Get_GachaId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_GachaId is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as GachaAssetLotData;
		lua.PushInteger(instance.GachaId);
		return 1;
	}

	private static int Get_Description(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Description is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as GachaAssetLotData;
		// Description maps null to nil instead of handing null to PushString.
		if (instance.Description != null)
		{
			lua.PushString(instance.Description);
		}
		else
		{
			lua.PushNil();
		}
		return 1;
	}

	private static int Get_AssetCategoryId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AssetCategoryId is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as GachaAssetLotData;
		lua.PushInteger(instance.AssetCategoryId);
		return 1;
	}

	private static int Get_AssetId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AssetId is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as GachaAssetLotData;
		lua.PushInteger(instance.AssetId);
		return 1;
	}

	private static int Get_AssetNumber(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AssetNumber is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as GachaAssetLotData;
		lua.PushInteger(instance.AssetNumber);
		return 1;
	}

	private static int Get_LotRatio(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_LotRatio is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as GachaAssetLotData;
		// LotRatio is pushed as an integer exactly as stored; the binding does no scaling or
		// normalisation.
		lua.PushInteger(instance.LotRatio);
		return 1;
	}

	private static int Get_CreateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateTime is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as GachaAssetLotData;
		// Timestamps take the ulong path: the cast happens before PushUInt64, so a negative value,
		// if the type allows one, arrives as a huge number (-1 becomes 18446744073709551615).
		lua.PushUInt64((ulong)instance.CreateTime);
		return 1;
	}

	private static int Get_CreateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateUserId is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as GachaAssetLotData;
		lua.PushInteger(instance.CreateUserId);
		return 1;
	}

	private static int Get_UpdateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateTime is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as GachaAssetLotData;
		lua.PushUInt64((ulong)instance.UpdateTime);
		return 1;
	}

	private static int Get_UpdateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateUserId is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as GachaAssetLotData;
		lua.PushInteger(instance.UpdateUserId);
		return 1;
	}

	private static int Get_DeleteFlg(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteFlg is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as GachaAssetLotData;
		// DeleteFlg is pushed as an integer here, matching the funds settlement binding but not
		// the friend-invite reward one, which pushes a boolean.
		lua.PushInteger(instance.DeleteFlg);
		return 1;
	}
}
