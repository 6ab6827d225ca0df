/*
 * Exposes AdvMotionTable.AdvMotionData records to Lua as read-only getters plus a constructor.
 * OpenLib registers each getter and New in one library table and makes that table its own __index,
 * so it can act as the method table for instances. New creates a default record and pushes it
 * through CpLuaStackControl.PushInstance under the module name. Each getter takes that instance as
 * argument 1, recovers it with ToInstance and returns one field as a single Lua value.
 */
using UnityEngine;
using System;
using UniLua;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_AdvMotionData : global::SELLEVIK.Chopin.Script.ICpLuaModule
{
	public LuaBind_AdvMotionData()
	{
	}

	/// <summary>
	/// __New passes this same literal to PushInstance, so the two strings must change together.
	/// </summary>
	public string Name
	{
		get
		{
			return "AdvMotionData";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		// Each Lua-visible name maps to one static handler. "New" is the only entry that takes no
		// instance argument.
		NameFuncPair[] l = new NameFuncPair[]
		{
			new NameFuncPair("Get_AdvMotionId", Get_AdvMotionId),
			new NameFuncPair("Get_AdvMotionName", Get_AdvMotionName),
			new NameFuncPair("Get_AssetbundlePath", Get_AssetbundlePath),
			new NameFuncPair("Get_CreateTime", Get_CreateTime),
			new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
			new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
			new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
			new NameFuncPair("Get_DeleteTime", Get_DeleteTime),
			new NameFuncPair("Get_DeleteUserId", Get_DeleteUserId),
			new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
			new NameFuncPair("New", __New)
		};
		// L_NewLib creates a fresh table holding these functions and leaves it on top of the
		// stack.
		lua.L_NewLib(l);
		// The table is duplicated, and SetField pops the copy into the table's own __index field.
		// A value using this table as its metatable then finds the getters by method lookup.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		// There is one result: the library table, still on the stack.
		return 1;
	}

	/// <summary>
	/// This takes no arguments. The record gets whatever defaults its parameterless constructor
	/// sets, and the one return value is the pushed instance.
	/// </summary>
	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "AdvMotionData", new global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData());
		return 1;
	}

	private static int Get_AdvMotionId(ILuaState lua)
	{
		// A method-style call such as obj:Get_AdvMotionId() passes the instance as argument 1. A
		// dot call without a table there fails here. L_Error raises a Lua error and does not
		// return normally.
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AdvMotionId is function not static.");
		}
		global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData advMotionData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData;
		lua.PushInteger(advMotionData.AdvMotionId);
		return 1;
	}

	private static int Get_AdvMotionName(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AdvMotionName is function not static.");
		}
		global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData advMotionData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData;
		// A null C# string reaches Lua as nil rather than being passed to PushString.
		if (advMotionData.AdvMotionName == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(advMotionData.AdvMotionName);
		}
		return 1;
	}

	private static int Get_AssetbundlePath(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AssetbundlePath is function not static.");
		}
		global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData advMotionData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData;
		if (advMotionData.AssetbundlePath == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(advMotionData.AssetbundlePath);
		}
		return 1;
	}

	private static int Get_CreateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateTime is function not static.");
		}
		global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData advMotionData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData;
		// The timestamp is converted to ulong for PushUInt64, as are UpdateTime and DeleteTime
		// below.
		lua.PushUInt64((ulong)advMotionData.CreateTime);
		return 1;
	}

	private static int Get_CreateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateUserId is function not static.");
		}
		global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData advMotionData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData;
		// User ids in this record are strings, so null maps to nil as with the name fields.
		if (advMotionData.CreateUserId == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(advMotionData.CreateUserId);
		}
		return 1;
	}

	private static int Get_UpdateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateTime is function not static.");
		}
		global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData advMotionData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData;
		lua.PushUInt64((ulong)advMotionData.UpdateTime);
		return 1;
	}

	private static int Get_UpdateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateUserId is function not static.");
		}
		global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData advMotionData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData;
		if (advMotionData.UpdateUserId == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(advMotionData.UpdateUserId);
		}
		return 1;
	}

	private static int Get_DeleteTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteTime is function not static.");
		}
		global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData advMotionData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData;
		lua.PushUInt64((ulong)advMotionData.DeleteTime);
		return 1;
	}

	private static int Get_DeleteUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteUserId is function not static.");
		}
		global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData advMotionData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData;
		if (advMotionData.DeleteUserId == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(advMotionData.DeleteUserId);
		}
		return 1;
	}

	private static int Get_DeleteFlg(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteFlg is function not static.");
		}
		global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData advMotionData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AdvMotionTable.AdvMotionData;
		// The flag goes out as a plain integer, not a Lua boolean, so scripts compare it
		// numerically.
		lua.PushInteger(advMotionData.DeleteFlg);
		return 1;
	}
}
