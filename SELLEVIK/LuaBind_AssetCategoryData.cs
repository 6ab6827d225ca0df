/*
 * Makes AssetCategoryTable.AssetCategoryData records readable from Lua under the module name
 * AssetCategoryData. OpenLib builds one table of getters plus New and sets the table as its own
 * __index, so a wrapped record can call data:Get_X(). Each getter checks that argument 1 is a
 * table, unwraps it, pushes one converted field and returns one result. The Lua types differ from
 * the BGM and SE bindings: the create, update and delete user ids come through as strings or nil,
 * and DeleteFlg comes through as an integer.
 */
using UnityEngine;
using System;
using UnityEngine.Profiling;

using UniLua;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_AssetCategoryData : ICpLuaModule
{
	/// <summary>
	/// The same literal is used by __New when it wraps a record for Lua.
	/// </summary>
	public string Name
	{
		get
		{
			return "AssetCategoryData";
		}
	}

	/// <summary>
	/// The getters cast the unwrapped argument 1 to this type before reading fields.
	/// </summary>
	public System.Type OriginalType
	{
		get
		{
			return typeof(SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData);
		}
	}

	/// <summary>
	/// This table registers eleven getters and New. The name strings are the only names Lua code
	/// can use.
	/// </summary>
	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] define_funcs = 
		{
			new NameFuncPair("Get_AssetCategoryId", Get_AssetCategoryId),
			new NameFuncPair("Get_AssetCategoryName", Get_AssetCategoryName),
			new NameFuncPair("Get_AssetType", Get_AssetType),
			new NameFuncPair("Get_InUserBox", Get_InUserBox),
			new NameFuncPair("Get_CreateTime", Get_CreateTime),
			new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
			new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
			new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
			new NameFuncPair("Get_DeleteTime", Get_DeleteTime),
			new NameFuncPair("Get_DeleteUserId", Get_DeleteUserId),
			new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
			new NameFuncPair("New", __New),
		};

		// The new table is copied and then stored into itself under __index. SetField pops the
		// copy, so only the module table remains for the return.
		lua.L_NewLib(define_funcs);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");

		return 1;
	}

	/// <summary>
	/// New ignores any Lua arguments. It returns a single freshly constructed record pushed under
	/// the module name.
	/// </summary>
	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "AssetCategoryData", new SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData());
		return 1;
	}

	private static int Get_AssetCategoryId(ILuaState lua)
	{
		// A missing or non-table receiver, as with a dot call that has no arguments, raises a Lua
		// error. The return statement is never meaningfully used.
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AssetCategoryId is function not static.");
		}

		SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData;

		lua.PushInteger(instance.AssetCategoryId);
		return 1;
	}
	private static int Get_AssetCategoryName(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AssetCategoryName is function not static.");
		}

		SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData;

		// A null name becomes nil, so scripts can write if name then ... to detect a missing
		// value.
		if (instance.AssetCategoryName == null)
		{
			lua.PushNil();
		}
		else
		{
		lua.PushString(instance.AssetCategoryName);
		}
		return 1;
	}
	private static int Get_AssetType(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AssetType is function not static.");
		}

		SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData;

		// AssetType is pushed as a plain integer with no mapping to names.
		lua.PushInteger(instance.AssetType);
		return 1;
	}
	private static int Get_InUserBox(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_InUserBox is function not static.");
		}

		SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData;

		// InUserBox is pushed as an integer rather than a boolean, so Lua must compare it against
		// numbers.
		lua.PushInteger(instance.InUserBox);
		return 1;
	}
	private static int Get_CreateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateTime is function not static.");
		}

		SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData;

		// The cast to ulong selects PushUInt64. If CreateTime is a signed type, a value of -1
		// would arrive in Lua as 18446744073709551615.
		lua.PushUInt64((ulong)instance.CreateTime);
		return 1;
	}
	private static int Get_CreateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateUserId is function not static.");
		}

		SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData;

		// CreateUserId is a string in this record, unlike the numeric ids in the BGM and SE
		// bindings, and a null value is mapped to nil.
		if (instance.CreateUserId == null)
		{
			lua.PushNil();
		}
		else
		{
		lua.PushString(instance.CreateUserId);
		}
		return 1;
	}
	private static int Get_UpdateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateTime is function not static.");
		}

		SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData;

		lua.PushUInt64((ulong)instance.UpdateTime);
		return 1;
	}
	private static int Get_UpdateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateUserId is function not static.");
		}

		SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData;

		// Null becomes nil here as well, the same as for CreateUserId.
		if (instance.UpdateUserId == null)
		{
			lua.PushNil();
		}
		else
		{
		lua.PushString(instance.UpdateUserId);
		}
		return 1;
	}
	private static int Get_DeleteTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteTime is function not static.");
		}

		SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData;

		// DeleteTime follows the same ulong conversion as the other time fields.
		lua.PushUInt64((ulong)instance.DeleteTime);
		return 1;
	}
	private static int Get_DeleteUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteUserId is function not static.");
		}

		SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData;

		// DeleteUserId may be null, and in that case Lua receives nil.
		if (instance.DeleteUserId == null)
		{
			lua.PushNil();
		}
		else
		{
		lua.PushString(instance.DeleteUserId);
		}
		return 1;
	}
	private static int Get_DeleteFlg(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteFlg is function not static.");
		}

		SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AssetCategoryTable.AssetCategoryData;

		// DeleteFlg is pushed as an integer. Lua treats 0 as true, so scripts must compare it, for
		// example with == 1, rather than test it directly in an if.
		lua.PushInteger(instance.DeleteFlg);
		return 1;
	}
}
