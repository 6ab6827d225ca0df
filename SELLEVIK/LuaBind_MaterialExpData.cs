/*
 * Exposes MaterialExpData objects to UniLua scripts as a library of read-only getters plus a New
 * constructor. OpenLib builds the library table, and __New wraps a fresh C# object for Lua through
 * CpLuaStackControl. Each getter checks that its first argument is the instance table, maps it
 * back to the C# object, and pushes one property as a single Lua value. The getters keep no state
 * of their own, and the class offers no setters.
 */
using static SELLEVIK.Chopin.MaterialExpTable;
using SELLEVIK.Chopin.Script;
using System;
using UniLua;
using UnityEngine;

public sealed class LuaBind_MaterialExpData : ICpLuaModule {
	public LuaBind_MaterialExpData() {
	}

	/// <summary>
	/// This is the same string that __New passes to PushInstance.
	/// </summary>
	public string Name {
		get { return "MaterialExpData"; }
	}

	public Type OriginalType {
		get { return typeof(MaterialExpData); }
	}

	/// <summary>
	/// Registers the eleven getters and New in one new table, makes that table its own __index, and
	/// leaves it on the stack as the single return value.
	/// </summary>
	public int OpenLib(ILuaState lua) {
		NameFuncPair[] NameFuncs = {
new NameFuncPair("Get_MaterialExpId", Get_MaterialExpId),
new NameFuncPair("Get_MaterialExpName", Get_MaterialExpName),
new NameFuncPair("Get_ErementarKindId", Get_ErementarKindId),
new NameFuncPair("Get_Value", Get_Value),
new NameFuncPair("Get_OpenTime", Get_OpenTime),
new NameFuncPair("Get_CloseTime", Get_CloseTime),
new NameFuncPair("Get_CreateTime", Get_CreateTime),
new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
new NameFuncPair("New", __New),
};

		lua.L_NewLib(NameFuncs);
		// The table is copied and stored under its own __index key, so when it serves as a
		// metatable, keys missing on an instance resolve to these functions; the original stays on
		// top for return 1.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	public static int __New(ILuaState lua) {
		// Lua calls this as MaterialExpData.New() and receives one wrapped, default-constructed
		// object; no arguments are read.
		CpLuaStackControl.PushInstance(lua, "MaterialExpData", new MaterialExpData());
		return 1;
	}

	private static int Get_MaterialExpId(ILuaState lua) {
		// Argument 1 must be the instance table, as passed by colon syntax
		// obj:Get_MaterialExpId(); a dot call without the object fails this test and raises a Lua
		// error with the message below.
		if (!lua.IsTable(1))
			return lua.L_Error("Get_MaterialExpId is function not static.");
		// The table must wrap a MaterialExpData, because the as cast gives null for any other
		// object before the property is read.
		var self = CpLuaStackControl.ToInstance(lua, 1) as MaterialExpData;
		lua.PushInteger(self.MaterialExpId);
		return 1;
	}

	private static int Get_MaterialExpName(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_MaterialExpName is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as MaterialExpData;
		if (self.MaterialExpName == null)
			{ lua.PushNil(); }
		else
			{ lua.PushString(self.MaterialExpName); }
		return 1;
	}

	private static int Get_ErementarKindId(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_ErementarKindId is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as MaterialExpData;
		lua.PushInteger(self.ErementarKindId);
		return 1;
	}

	private static int Get_Value(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_Value is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as MaterialExpData;
		lua.PushInteger(self.Value);
		return 1;
	}

	private static int Get_OpenTime(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_OpenTime is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as MaterialExpData;
		// The time is cast to ulong to match PushUInt64's parameter; the same cast is used for the
		// other time getters.
		lua.PushUInt64((ulong)self.OpenTime);
		return 1;
	}

	private static int Get_CloseTime(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_CloseTime is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as MaterialExpData;
		lua.PushUInt64((ulong)self.CloseTime);
		return 1;
	}

	private static int Get_CreateTime(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_CreateTime is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as MaterialExpData;
		lua.PushUInt64((ulong)self.CreateTime);
		return 1;
	}

	private static int Get_CreateUserId(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_CreateUserId is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as MaterialExpData;
		lua.PushInteger(self.CreateUserId);
		return 1;
	}

	private static int Get_UpdateTime(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_UpdateTime is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as MaterialExpData;
		lua.PushUInt64((ulong)self.UpdateTime);
		return 1;
	}

	private static int Get_UpdateUserId(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_UpdateUserId is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as MaterialExpData;
		lua.PushInteger(self.UpdateUserId);
		return 1;
	}

	private static int Get_DeleteFlg(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_DeleteFlg is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as MaterialExpData;
		// DeleteFlg reaches Lua as a real boolean, so a script can test it directly in an if.
		lua.PushBoolean(self.DeleteFlg);
		return 1;
	}

}
