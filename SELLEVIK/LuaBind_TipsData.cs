/*
 * Exposes TipsData records to Lua scripts as a library table of read-only getters plus a New
 * constructor. OpenLib builds that table and sets it as its own __index, so any table using it as
 * a metatable finds the getters by name. Each getter expects the object as argument 1, which a
 * call written obj:Get_TipsId() supplies. It turns that argument back into a TipsData through
 * CpLuaStackControl.ToInstance and pushes exactly one Lua value. Null strings come back as nil,
 * the two times as unsigned 64-bit integers, and the other fields as integers.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.TipsTable;

public sealed class LuaBind_TipsData : SELLEVIK.Chopin.Script.ICpLuaModule
{
	public LuaBind_TipsData()
	{
	}

	/// <summary>
	/// __New passes this same literal to CpLuaStackControl.PushInstance, so renaming the module
	/// means changing both strings.
	/// </summary>
	public string Name
	{
		get
		{
			return "TipsData";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(TipsData);
		}
	}

	public int OpenLib(UniLua.ILuaState lua)
	{
		// Each entry maps a name visible from Lua to a static handler; the constructor is exposed
		// as New although the C# method is __New.
		NameFuncPair[] nameFuncPairs = new NameFuncPair[]
		{
			new NameFuncPair("Get_TipsId", new CSharpFunctionDelegate(LuaBind_TipsData.Get_TipsId)),
			new NameFuncPair("Get_TipsTitle", new CSharpFunctionDelegate(LuaBind_TipsData.Get_TipsTitle)),
			new NameFuncPair("Get_TipsDescription", new CSharpFunctionDelegate(LuaBind_TipsData.Get_TipsDescription)),
			new NameFuncPair("Get_TipsImgPath", new CSharpFunctionDelegate(LuaBind_TipsData.Get_TipsImgPath)),
			new NameFuncPair("Get_CreateTime", new CSharpFunctionDelegate(LuaBind_TipsData.Get_CreateTime)),
			new NameFuncPair("Get_CreateUserId", new CSharpFunctionDelegate(LuaBind_TipsData.Get_CreateUserId)),
			new NameFuncPair("Get_UpdateTime", new CSharpFunctionDelegate(LuaBind_TipsData.Get_UpdateTime)),
			new NameFuncPair("Get_UpdateUserId", new CSharpFunctionDelegate(LuaBind_TipsData.Get_UpdateUserId)),
			new NameFuncPair("Get_DeleteFlg", new CSharpFunctionDelegate(LuaBind_TipsData.Get_DeleteFlg)),
			new NameFuncPair("New", new CSharpFunctionDelegate(LuaBind_TipsData.__New))
		};
		lua.L_NewLib(nameFuncPairs);
		// L_NewLib leaves the new table on top of the stack. PushValue(-1) duplicates it so that
		// SetField(-2, "__index") pops the copy into the original, leaving table.__index == table.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		// One result is returned: the library table, still on the stack.
		return 1;
	}

	public static int __New(UniLua.ILuaState lua)
	{
		// Builds a TipsData with its parameterless constructor; any Lua arguments passed to New
		// are not read. The pushed instance is the single return value.
		CpLuaStackControl.PushInstance(lua, "TipsData", new TipsData());
		return 1;
	}

	private static int Get_TipsId(UniLua.ILuaState lua)
	{
		// Argument 1 must be a table. A dot call such as x.Get_TipsId() puts no object there, and
		// the error text points at that mistake. L_Error raises a Lua error instead of producing a
		// value.
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_TipsId is function not static.", new object[0]);
		}
		TipsData tipsData = CpLuaStackControl.ToInstance(lua, 1) as TipsData;
		lua.PushInteger(tipsData.TipsId);
		return 1;
	}

	private static int Get_TipsTitle(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_TipsTitle is function not static.", new object[0]);
		}
		TipsData tipsData = CpLuaStackControl.ToInstance(lua, 1) as TipsData;
		// A null title is pushed as nil, while an empty string is still pushed as a string.
		if (tipsData.TipsTitle == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(tipsData.TipsTitle);
		}
		return 1;
	}

	private static int Get_TipsDescription(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_TipsDescription is function not static.", new object[0]);
		}
		TipsData tipsData = CpLuaStackControl.ToInstance(lua, 1) as TipsData;
		if (tipsData.TipsDescription == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(tipsData.TipsDescription);
		}
		return 1;
	}

	private static int Get_TipsImgPath(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_TipsImgPath is function not static.", new object[0]);
		}
		TipsData tipsData = CpLuaStackControl.ToInstance(lua, 1) as TipsData;
		if (tipsData.TipsImgPath == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(tipsData.TipsImgPath);
		}
		return 1;
	}

	private static int Get_CreateTime(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateTime is function not static.", new object[0]);
		}
		TipsData tipsData = CpLuaStackControl.ToInstance(lua, 1) as TipsData;
		// The value is cast to ulong before the push; in the default unchecked context a negative
		// value such as -1 would arrive as 18446744073709551615.
		lua.PushUInt64((ulong)tipsData.CreateTime);
		return 1;
	}

	private static int Get_CreateUserId(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateUserId is function not static.", new object[0]);
		}
		TipsData tipsData = CpLuaStackControl.ToInstance(lua, 1) as TipsData;
		// User ids in this type are pushed as integers, not strings.
		lua.PushInteger(tipsData.CreateUserId);
		return 1;
	}

	private static int Get_UpdateTime(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateTime is function not static.", new object[0]);
		}
		TipsData tipsData = CpLuaStackControl.ToInstance(lua, 1) as TipsData;
		lua.PushUInt64((ulong)tipsData.UpdateTime);
		return 1;
	}

	private static int Get_UpdateUserId(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateUserId is function not static.", new object[0]);
		}
		TipsData tipsData = CpLuaStackControl.ToInstance(lua, 1) as TipsData;
		lua.PushInteger(tipsData.UpdateUserId);
		return 1;
	}

	private static int Get_DeleteFlg(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteFlg is function not static.", new object[0]);
		}
		TipsData tipsData = CpLuaStackControl.ToInstance(lua, 1) as TipsData;
		lua.PushInteger(tipsData.DeleteFlg);
		return 1;
	}
}
