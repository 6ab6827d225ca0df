/*
 * Exposes AllSeTable.AllSeData records to Lua as a module named AllSeData, built exactly like the
 * AllBgmData binding. OpenLib returns one table that holds the getters and a New constructor, and
 * that table is its own __index. Each getter reads its receiver from argument 1, converts one
 * field and returns a single value. Lua can only read fields here, because no setter is
 * registered.
 */
using UnityEngine;
using System;
using UnityEngine.Profiling;

using UniLua;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_AllBgmData : ICpLuaModule
{
	/// <summary>
	/// The same literal is passed to PushInstance in __New when a new record is wrapped.
	/// </summary>
	public string Name
	{
		get
		{
			return "AllBgmData";
		}
	}

	/// <summary>
	/// Every getter casts the object taken from argument 1 to this type.
	/// </summary>
	public System.Type OriginalType
	{
		get
		{
			return typeof(SELLEVIK.Chopin.AllBgmTable.AllBgmData);
		}
	}

	/// <summary>
	/// Lua reaches each function only through the string paired with it below, so renaming a C#
	/// method does not change what scripts call.
	/// </summary>
	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] define_funcs = 
		{
			new NameFuncPair("Get_BgmId", Get_BgmId),
			new NameFuncPair("Get_BgmPath", Get_BgmPath),
			new NameFuncPair("Get_BgmKey", Get_BgmKey),
			new NameFuncPair("Get_Filename", Get_Filename),
			new NameFuncPair("Get_CreateTime", Get_CreateTime),
			new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
			new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
			new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
			new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
			new NameFuncPair("New", __New),
		};

		// L_NewLib leaves the function table on top of the stack. The duplicate pushed next is
		// popped by SetField, which stores the table as its own __index, so lookups on it resolve
		// to these functions.
		lua.L_NewLib(define_funcs);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");

		// The one returned value is the module table that remains on the stack.
		return 1;
	}

	/// <summary>
	/// New reads no Lua arguments. It pushes a default-constructed record under the module name and
	/// returns it.
	/// </summary>
	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "AllBgmData", new SELLEVIK.Chopin.AllBgmTable.AllBgmData());
		return 1;
	}

	private static int Get_BgmId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_BgmId is function not static.");
		}

		SELLEVIK.Chopin.AllBgmTable.AllBgmData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AllBgmTable.AllBgmData;

		lua.PushInteger(instance.BgmId);
		return 1;
	}
	private static int Get_BgmPath(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_BgmPath is function not static.");
		}

		SELLEVIK.Chopin.AllBgmTable.AllBgmData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AllBgmTable.AllBgmData;

		if (instance.BgmPath == null)
		{
			lua.PushNil();
		}
		else
		{
		lua.PushString(instance.BgmPath);
		}
		return 1;
	}
	private static int Get_BgmKey(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_BgmKey is function not static.");
		}

		SELLEVIK.Chopin.AllBgmTable.AllBgmData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AllBgmTable.AllBgmData;

		if (instance.BgmKey == null)
		{
			lua.PushNil();
		}
		else
		{
		lua.PushString(instance.BgmKey);
		}
		return 1;
	}
	private static int Get_Filename(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Filename is function not static.");
		}

		SELLEVIK.Chopin.AllBgmTable.AllBgmData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AllBgmTable.AllBgmData;

		if (instance.Filename == null)
		{
			lua.PushNil();
		}
		else
		{
		lua.PushString(instance.Filename);
		}
		return 1;
	}
	private static int Get_CreateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateTime is function not static.");
		}

		SELLEVIK.Chopin.AllBgmTable.AllBgmData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AllBgmTable.AllBgmData;

		lua.PushUInt64((ulong)instance.CreateTime);
		return 1;
	}
	private static int Get_CreateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateUserId is function not static.");
		}

		SELLEVIK.Chopin.AllBgmTable.AllBgmData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AllBgmTable.AllBgmData;

		lua.PushInteger(instance.CreateUserId);
		return 1;
	}
	private static int Get_UpdateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateTime is function not static.");
		}

		SELLEVIK.Chopin.AllBgmTable.AllBgmData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AllBgmTable.AllBgmData;

		lua.PushUInt64((ulong)instance.UpdateTime);
		return 1;
	}
	private static int Get_UpdateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateUserId is function not static.");
		}

		SELLEVIK.Chopin.AllBgmTable.AllBgmData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AllBgmTable.AllBgmData;

		lua.PushInteger(instance.UpdateUserId);
		return 1;
	}
	private static int Get_DeleteFlg(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteFlg is function not static.");
		}

		SELLEVIK.Chopin.AllBgmTable.AllBgmData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AllBgmTable.AllBgmData;

		lua.PushBoolean(instance.DeleteFlg);
		return 1;
	}
}
