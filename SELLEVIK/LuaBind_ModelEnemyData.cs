/*
 * Exposes ModelEnemyData objects to UniLua scripts as nine read-only getters plus a New
 * constructor. OpenLib builds one library table that serves as its own __index. Each getter checks
 * that argument 1 is the instance table, maps it back to the C# object through CpLuaStackControl,
 * and pushes one property. Strings, including the user ids, map null to nil, times are pushed as
 * unsigned 64-bit values, and DeleteFlg is pushed as an integer.
 */
using static SELLEVIK.Chopin.ModelEnemyTable;
using SELLEVIK.Chopin.Script;
using System;
using UniLua;
using UnityEngine;

public sealed class LuaBind_ModelEnemyData : ICpLuaModule {
	public LuaBind_ModelEnemyData() {
	}

	public string Name {
		get { return "ModelEnemyData"; }
	}

	public Type OriginalType {
		get { return typeof(ModelEnemyData); }
	}

	/// <summary>
	/// Registers the getters and New in a new table and returns that table as the one value on the
	/// stack.
	/// </summary>
	public int OpenLib(ILuaState lua) {
		NameFuncPair[] NameFuncs = {
new NameFuncPair("Get_ModelId", Get_ModelId),
new NameFuncPair("Get_AssetBundleName", Get_AssetBundleName),
new NameFuncPair("Get_PrefabName", Get_PrefabName),
new NameFuncPair("Get_ModelEnemyThumbPath", Get_ModelEnemyThumbPath),
new NameFuncPair("Get_CreateTime", Get_CreateTime),
new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
new NameFuncPair("New", __New),
};

		lua.L_NewLib(NameFuncs);
		// The table is copied and set as its own __index, so it can act as a metatable that
		// resolves method names; the remaining copy is what return 1 hands back.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	public static int __New(ILuaState lua) {
		// Lua calls ModelEnemyData.New() with no arguments and gets one wrapped default object,
		// registered under the same string as Name.
		CpLuaStackControl.PushInstance(lua, "ModelEnemyData", new ModelEnemyData());
		return 1;
	}

	private static int Get_ModelId(ILuaState lua) {
		// Only colon calls such as obj:Get_ModelId() pass the table this check needs; anything
		// else raises a Lua error. The wrapped object must be a ModelEnemyData, or the as cast
		// gives null.
		if (!lua.IsTable(1))
			return lua.L_Error("Get_ModelId is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelEnemyData;
		lua.PushInteger(self.ModelId);
		return 1;
	}

	private static int Get_AssetBundleName(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_AssetBundleName is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelEnemyData;
		// A null is pushed as nil, which lets scripts test AssetBundleName with a plain if.
		if (self.AssetBundleName == null)
			{ lua.PushNil(); }
		else
			{ lua.PushString(self.AssetBundleName); }
		return 1;
	}

	private static int Get_PrefabName(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_PrefabName is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelEnemyData;
		if (self.PrefabName == null)
			{ lua.PushNil(); }
		else
			{ lua.PushString(self.PrefabName); }
		return 1;
	}

	private static int Get_ModelEnemyThumbPath(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_ModelEnemyThumbPath is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelEnemyData;
		if (self.ModelEnemyThumbPath == null)
			{ lua.PushNil(); }
		else
			{ lua.PushString(self.ModelEnemyThumbPath); }
		return 1;
	}

	private static int Get_CreateTime(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_CreateTime is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelEnemyData;
		// The cast to ulong matches PushUInt64; UpdateTime is handled the same way.
		lua.PushUInt64((ulong)self.CreateTime);
		return 1;
	}

	private static int Get_CreateUserId(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_CreateUserId is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelEnemyData;
		// Here CreateUserId, and UpdateUserId below, are strings with the same null-to-nil rule.
		if (self.CreateUserId == null)
			{ lua.PushNil(); }
		else
			{ lua.PushString(self.CreateUserId); }
		return 1;
	}

	private static int Get_UpdateTime(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_UpdateTime is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelEnemyData;
		lua.PushUInt64((ulong)self.UpdateTime);
		return 1;
	}

	private static int Get_UpdateUserId(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_UpdateUserId is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelEnemyData;
		if (self.UpdateUserId == null)
			{ lua.PushNil(); }
		else
			{ lua.PushString(self.UpdateUserId); }
		return 1;
	}

	private static int Get_DeleteFlg(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_DeleteFlg is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelEnemyData;
		// DeleteFlg reaches Lua as an integer, and every number, even 0, counts as true in Lua, so
		// a script must compare it with a number rather than test it directly.
		lua.PushInteger(self.DeleteFlg);
		return 1;
	}

}
