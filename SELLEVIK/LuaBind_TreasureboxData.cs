/*
 * Exposes TreasureboxData records to Lua as a library table of read-only getters plus New. OpenLib
 * registers the handlers and makes the table its own __index, so tables using it as a metatable
 * resolve the getter names through it. Each getter reads the object from argument 1, as
 * obj:Get_Rarity() supplies, and recovers the C# object with CpLuaStackControl.ToInstance. It then
 * pushes one value: numbers for ids, rarity, group and flag, unsigned 64-bit integers for the
 * three times, and strings or nil for the name and the three user ids. The record can only be read
 * from Lua; no setter is registered.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.TreasureboxTable;

public sealed class LuaBind_TreasureboxData : SELLEVIK.Chopin.Script.ICpLuaModule
{
	public LuaBind_TreasureboxData()
	{
	}

	/// <summary>
	/// This is the module name; the same literal goes to CpLuaStackControl.PushInstance in __New.
	/// It is unrelated to the Lua-side Get_Name, which returns the record's own Name field.
	/// </summary>
	public string Name
	{
		get
		{
			return "TreasureboxData";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(TreasureboxData);
		}
	}

	public int OpenLib(UniLua.ILuaState lua)
	{
		// There are twelve entries in all: eleven getters and New, which maps to __New.
		NameFuncPair[] nameFuncPairs = new NameFuncPair[]
		{
			new NameFuncPair("Get_TreasureboxId", new CSharpFunctionDelegate(LuaBind_TreasureboxData.Get_TreasureboxId)),
			new NameFuncPair("Get_Name", new CSharpFunctionDelegate(LuaBind_TreasureboxData.Get_Name)),
			new NameFuncPair("Get_Rarity", new CSharpFunctionDelegate(LuaBind_TreasureboxData.Get_Rarity)),
			new NameFuncPair("Get_EquipmentGroupId", new CSharpFunctionDelegate(LuaBind_TreasureboxData.Get_EquipmentGroupId)),
			new NameFuncPair("Get_CreateTime", new CSharpFunctionDelegate(LuaBind_TreasureboxData.Get_CreateTime)),
			new NameFuncPair("Get_CreateUserId", new CSharpFunctionDelegate(LuaBind_TreasureboxData.Get_CreateUserId)),
			new NameFuncPair("Get_UpdateTime", new CSharpFunctionDelegate(LuaBind_TreasureboxData.Get_UpdateTime)),
			new NameFuncPair("Get_UpdateUserId", new CSharpFunctionDelegate(LuaBind_TreasureboxData.Get_UpdateUserId)),
			new NameFuncPair("Get_DeleteTime", new CSharpFunctionDelegate(LuaBind_TreasureboxData.Get_DeleteTime)),
			new NameFuncPair("Get_DeleteUserId", new CSharpFunctionDelegate(LuaBind_TreasureboxData.Get_DeleteUserId)),
			new NameFuncPair("Get_DeleteFlg", new CSharpFunctionDelegate(LuaBind_TreasureboxData.Get_DeleteFlg)),
			new NameFuncPair("New", new CSharpFunctionDelegate(LuaBind_TreasureboxData.__New))
		};
		lua.L_NewLib(nameFuncPairs);
		// The copy pushed here is popped by SetField(-2, "__index"), so the table becomes its own
		// __index and stays on the stack alone.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		// One result is returned: the library table.
		return 1;
	}

	public static int __New(UniLua.ILuaState lua)
	{
		// Lua arguments to New are ignored; the record starts with whatever the TreasureboxData
		// parameterless constructor sets.
		CpLuaStackControl.PushInstance(lua, "TreasureboxData", new TreasureboxData());
		return 1;
	}

	private static int Get_TreasureboxId(UniLua.ILuaState lua)
	{
		// A dot call leaves argument 1 without a table, and the check rejects it with this message
		// before ToInstance is reached. The same guard opens every getter below.
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_TreasureboxId is function not static.", new object[0]);
		}
		TreasureboxData treasureboxData = CpLuaStackControl.ToInstance(lua, 1) as TreasureboxData;
		lua.PushInteger(treasureboxData.TreasureboxId);
		return 1;
	}

	private static int Get_Name(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Name is function not static.", new object[0]);
		}
		TreasureboxData treasureboxData = CpLuaStackControl.ToInstance(lua, 1) as TreasureboxData;
		// A null Name becomes nil, and an empty one stays an empty string.
		if (treasureboxData.Name == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(treasureboxData.Name);
		}
		return 1;
	}

	private static int Get_Rarity(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Rarity is function not static.", new object[0]);
		}
		TreasureboxData treasureboxData = CpLuaStackControl.ToInstance(lua, 1) as TreasureboxData;
		lua.PushInteger(treasureboxData.Rarity);
		return 1;
	}

	private static int Get_EquipmentGroupId(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_EquipmentGroupId is function not static.", new object[0]);
		}
		TreasureboxData treasureboxData = CpLuaStackControl.ToInstance(lua, 1) as TreasureboxData;
		lua.PushInteger(treasureboxData.EquipmentGroupId);
		return 1;
	}

	private static int Get_CreateTime(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateTime is function not static.", new object[0]);
		}
		TreasureboxData treasureboxData = CpLuaStackControl.ToInstance(lua, 1) as TreasureboxData;
		// The cast to ulong runs before the push; under the default unchecked context a negative
		// time such as -1 would be seen as 18446744073709551615.
		lua.PushUInt64((ulong)treasureboxData.CreateTime);
		return 1;
	}

	private static int Get_CreateUserId(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateUserId is function not static.", new object[0]);
		}
		TreasureboxData treasureboxData = CpLuaStackControl.ToInstance(lua, 1) as TreasureboxData;
		// Here the user id is a string, or nil when null. Lua treats the string "5" and the number
		// 5 as unequal, so scripts must compare it as text.
		if (treasureboxData.CreateUserId == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(treasureboxData.CreateUserId);
		}
		return 1;
	}

	private static int Get_UpdateTime(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateTime is function not static.", new object[0]);
		}
		TreasureboxData treasureboxData = CpLuaStackControl.ToInstance(lua, 1) as TreasureboxData;
		lua.PushUInt64((ulong)treasureboxData.UpdateTime);
		return 1;
	}

	private static int Get_UpdateUserId(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateUserId is function not static.", new object[0]);
		}
		TreasureboxData treasureboxData = CpLuaStackControl.ToInstance(lua, 1) as TreasureboxData;
		// Same string-or-nil handling as CreateUserId.
		if (treasureboxData.UpdateUserId == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(treasureboxData.UpdateUserId);
		}
		return 1;
	}

	private static int Get_DeleteTime(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteTime is function not static.", new object[0]);
		}
		TreasureboxData treasureboxData = CpLuaStackControl.ToInstance(lua, 1) as TreasureboxData;
		// DeleteTime goes through the same ulong cast as the other two times.
		lua.PushUInt64((ulong)treasureboxData.DeleteTime);
		return 1;
	}

	private static int Get_DeleteUserId(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteUserId is function not static.", new object[0]);
		}
		TreasureboxData treasureboxData = CpLuaStackControl.ToInstance(lua, 1) as TreasureboxData;
		// DeleteUserId is pushed as a string, or as nil when it is null.
		if (treasureboxData.DeleteUserId == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(treasureboxData.DeleteUserId);
		}
		return 1;
	}

	private static int Get_DeleteFlg(UniLua.ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteFlg is function not static.", new object[0]);
		}
		TreasureboxData treasureboxData = CpLuaStackControl.ToInstance(lua, 1) as TreasureboxData;
		// DeleteFlg is pushed as an integer, unlike the three user-id fields.
		lua.PushInteger(treasureboxData.DeleteFlg);
		return 1;
	}
}
