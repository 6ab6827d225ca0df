/*
 * Exposes TribeData records to Lua as a library table of read-only getters and a New constructor.
 * OpenLib fills the table, sets its __index to itself and returns it, so tables that use it as a
 * metatable find the getters by name. Each getter takes the object as argument 1, as a colon call
 * supplies, and recovers the C# object through CpLuaStackControl.ToInstance. It then pushes one
 * value: strings or nil for the name and root bone, unsigned 64-bit integers for the four times,
 * and integers for ids and the flag.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.TribeTable;

public sealed class LuaBind_TribeData : SELLEVIK.Chopin.Script.ICpLuaModule
{
	public LuaBind_TribeData()
	{
	}

	/// <summary>
	/// __New passes this same literal to CpLuaStackControl.PushInstance, so both must change
	/// together.
	/// </summary>
	public string Name
	{
		get
		{
			return "TribeData";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(TribeData);
		}
	}

	public int OpenLib(UniLua.ILuaState lua)
	{
		// Eleven entries in all: ten getters plus New, which maps to __New.
		NameFuncPair[] nameFuncPairs = new NameFuncPair[]
		{
			new NameFuncPair("Get_TribeId", new CSharpFunctionDelegate(LuaBind_TribeData.Get_TribeId)),
			new NameFuncPair("Get_TribeName", new CSharpFunctionDelegate(LuaBind_TribeData.Get_TribeName)),
			new NameFuncPair("Get_RootBone", new CSharpFunctionDelegate(LuaBind_TribeData.Get_RootBone)),
			new NameFuncPair("Get_OpenTime", new CSharpFunctionDelegate(LuaBind_TribeData.Get_OpenTime)),
			new NameFuncPair("Get_CloseTime", new CSharpFunctionDelegate(LuaBind_TribeData.Get_CloseTime)),
			new NameFuncPair("Get_CreateTime", new CSharpFunctionDelegate(LuaBind_TribeData.Get_CreateTime)),
			new NameFuncPair("Get_CreateUserId", new CSharpFunctionDelegate(LuaBind_TribeData.Get_CreateUserId)),
			new NameFuncPair("Get_UpdateTime", new CSharpFunctionDelegate(LuaBind_TribeData.Get_UpdateTime)),
			new NameFuncPair("Get_UpdateUserId", new CSharpFunctionDelegate(LuaBind_TribeData.Get_UpdateUserId)),
			new NameFuncPair("Get_DeleteFlg", new CSharpFunctionDelegate(LuaBind_TribeData.Get_DeleteFlg)),
			new NameFuncPair("New", new CSharpFunctionDelegate(LuaBind_TribeData.__New))
		};
		lua.L_NewLib(nameFuncPairs);
		// The duplicate lets SetField(-2, "__index") store the table in its own __index field
		// while the original stays on the stack as the single result.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	public static int __New(UniLua.ILuaState lua)
	{
		// Lua arguments are ignored; a fresh TribeData is built with its parameterless constructor
		// and pushed as the only return value.
		CpLuaStackControl.PushInstance(lua, "TribeData", new TribeData());
		return 1;
	}

	private static int Get_TribeId(UniLua.ILuaState lua)
	{
		// A dot call leaves argument 1 without a table, and L_Error raises this message before
		// ToInstance runs; each getter repeats this guard.
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_TribeId is function not static.", new object[0]);
		}
		TribeData tribeData = CpLuaStackControl.ToInstance(lua, 1) as TribeData;
		lua.PushInteger(tribeData.TribeId);
		return 1;
	}

	private static int Get_TribeName(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_TribeName is function not static.", new object[0]);
		}
		TribeData tribeData = CpLuaStackControl.ToInstance(lua, 1) as TribeData;
		// A null name is pushed as nil; an empty name is still pushed as a string.
		if (tribeData.TribeName == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(tribeData.TribeName);
		}
		return 1;
	}

	private static int Get_RootBone(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_RootBone is function not static.", new object[0]);
		}
		TribeData tribeData = CpLuaStackControl.ToInstance(lua, 1) as TribeData;
		// RootBone is handled as text with the same null-to-nil rule.
		if (tribeData.RootBone == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(tribeData.RootBone);
		}
		return 1;
	}

	private static int Get_OpenTime(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_OpenTime is function not static.", new object[0]);
		}
		TribeData tribeData = CpLuaStackControl.ToInstance(lua, 1) as TribeData;
		// OpenTime is cast to ulong before the push, so in the default unchecked context a
		// negative value such as -1 would arrive as 18446744073709551615.
		lua.PushUInt64((ulong)tribeData.OpenTime);
		return 1;
	}

	private static int Get_CloseTime(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CloseTime is function not static.", new object[0]);
		}
		TribeData tribeData = CpLuaStackControl.ToInstance(lua, 1) as TribeData;
		// CloseTime is pushed the same way as OpenTime.
		lua.PushUInt64((ulong)tribeData.CloseTime);
		return 1;
	}

	private static int Get_CreateTime(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateTime is function not static.", new object[0]);
		}
		TribeData tribeData = CpLuaStackControl.ToInstance(lua, 1) as TribeData;
		lua.PushUInt64((ulong)tribeData.CreateTime);
		return 1;
	}

	private static int Get_CreateUserId(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateUserId is function not static.", new object[0]);
		}
		TribeData tribeData = CpLuaStackControl.ToInstance(lua, 1) as TribeData;
		// User ids in this type are pushed as integers, so Lua receives numbers here.
		lua.PushInteger(tribeData.CreateUserId);
		return 1;
	}

	private static int Get_UpdateTime(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateTime is function not static.", new object[0]);
		}
		TribeData tribeData = CpLuaStackControl.ToInstance(lua, 1) as TribeData;
		lua.PushUInt64((ulong)tribeData.UpdateTime);
		return 1;
	}

	private static int Get_UpdateUserId(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateUserId is function not static.", new object[0]);
		}
		TribeData tribeData = CpLuaStackControl.ToInstance(lua, 1) as TribeData;
		lua.PushInteger(tribeData.UpdateUserId);
		return 1;
	}

	private static int Get_DeleteFlg(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteFlg is function not static.", new object[0]);
		}
		TribeData tribeData = CpLuaStackControl.ToInstance(lua, 1) as TribeData;
		// DeleteFlg is pushed as a plain integer.
		lua.PushInteger(tribeData.DeleteFlg);
		return 1;
	}
}
