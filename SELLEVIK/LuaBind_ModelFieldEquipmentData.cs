/*
 * Exposes the C# ModelFieldEquipmentData record to Lua as a library table of read-only getters and
 * a "New" constructor, with the same layout as LuaBind_ModelEquipmentData plus an EquipmentId
 * getter. OpenLib registers the functions in one table and sets that table as its own __index.
 * Every getter takes the wrapped instance as argument 1, converts it back to the C# record with
 * CpLuaStackControl.ToInstance, and pushes exactly one value: integers as Lua integers, strings as
 * strings or nil when null, and time fields as 64-bit unsigned values. No setter is registered, so
 * these fields are read-only from Lua.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using Chopin = SELLEVIK.Chopin;

public sealed class LuaBind_ModelFieldEquipmentData : ICpLuaModule
{
    #region ICpLuaModule
    /// <summary>
    /// Must equal the name passed to PushInstance in __New so instances and module agree.
    /// </summary>
    public string Name { get { return "ModelFieldEquipmentData"; } }
    /// <summary>
    /// Ties this module to the wrapped C# record type.
    /// </summary>
    public Type OriginalType { get { return typeof(Chopin.ModelFieldEquipmentTable.ModelFieldEquipmentData); } }
    /// <summary>
    /// Leaves the finished library table on the stack and reports one result.
    /// </summary>
    public int OpenLib(ILuaState lua)  {
    	// Registration list; a getter only becomes callable from Lua once it is listed here, and
    	// "New" maps to __New.
    	NameFuncPair[] define = new NameFuncPair[] {
    		new NameFuncPair("Get_ModelFieldEquipmentId", Get_ModelFieldEquipmentId),
    		new NameFuncPair("Get_EquipmentPrefabId", Get_EquipmentPrefabId),
    		new NameFuncPair("Get_AssetBundleName", Get_AssetBundleName),
    		new NameFuncPair("Get_PrefabName", Get_PrefabName),
    		new NameFuncPair("Get_AssetBundleVersion", Get_AssetBundleVersion),
    		new NameFuncPair("Get_EquipmentId", Get_EquipmentId),
    		new NameFuncPair("Get_TargetTribe", Get_TargetTribe),
    		new NameFuncPair("Get_TargetGender", Get_TargetGender),
    		new NameFuncPair("Get_TargetPoint", Get_TargetPoint),
    		new NameFuncPair("Get_CreateTime", Get_CreateTime),
    		new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
    		new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
    		new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
    		new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
    		new NameFuncPair("New", __New),
    	};
    	// Pushes a new table containing every function from define.
    	lua.L_NewLib(define);
    	// The copy is consumed by SetField, which sets lib.__index = lib and leaves one table on
    	// the stack for the return.
    	lua.PushValue(-1);
    	lua.SetField(-2, "__index");
    	return 1;
    }
    
    /// <summary>
    /// Builds a default record, wraps it under the module name and pushes it as the single return
    /// value.
    /// </summary>
    public  static int __New(ILuaState lua) {
        CpLuaStackControl.PushInstance(lua, "ModelFieldEquipmentData", new Chopin.ModelFieldEquipmentTable.ModelFieldEquipmentData());
    	return 1;
    }
    #endregion
    
    private static int Get_ModelFieldEquipmentId(ILuaState lua) {
        // Method-call guard: argument 1 must be the instance table, as supplied by
        // obj:Get_ModelFieldEquipmentId().
        if (!lua.IsTable(1)) {
    		// Raises a Lua error; the return keeps the C# signature satisfied.
    		return lua.L_Error("Get_ModelFieldEquipmentId is function not static.", new object[0]);
    	}
    	// Converts the Lua instance back to the C# record via an as cast.
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelFieldEquipmentTable.ModelFieldEquipmentData;
    	{
    		// The id is pushed unchanged as a Lua integer.
    		lua.PushInteger(self.ModelFieldEquipmentId);
    	}
    	
    	return 1;
    }
    private static int Get_EquipmentPrefabId(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_EquipmentPrefabId is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelFieldEquipmentTable.ModelFieldEquipmentData;
    	{
    		lua.PushInteger(self.EquipmentPrefabId);
    	}
    	
    	return 1;
    }
    private static int Get_AssetBundleName(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_AssetBundleName is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelFieldEquipmentTable.ModelFieldEquipmentData;
    	{
    		// Null maps to nil so Lua can test the field with a plain nil check; an empty string
    		// is still pushed as "".
    		if (self.AssetBundleName == null) {
    			lua.PushNil();
    		}
    		else  {
    			lua.PushString(self.AssetBundleName);
    		}
    	}
    	
    	return 1;
    }
    private static int Get_PrefabName(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_PrefabName is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelFieldEquipmentTable.ModelFieldEquipmentData;
    	{
    		// Same null-to-nil handling as the bundle name.
    		if (self.PrefabName == null) {
    			lua.PushNil();
    		}
    		else  {
    			lua.PushString(self.PrefabName);
    		}
    	}
    	
    	return 1;
    }
    private static int Get_AssetBundleVersion(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_AssetBundleVersion is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelFieldEquipmentTable.ModelFieldEquipmentData;
    	{
    		// Pushed as an integer like the id fields.
    		lua.PushInteger(self.AssetBundleVersion);
    	}
    	
    	return 1;
    }
    private static int Get_EquipmentId(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_EquipmentId is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelFieldEquipmentTable.ModelFieldEquipmentData;
    	{
    		// EquipmentId is returned as an integer.
    		lua.PushInteger(self.EquipmentId);
    	}
    	
    	return 1;
    }
    private static int Get_TargetTribe(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_TargetTribe is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelFieldEquipmentTable.ModelFieldEquipmentData;
    	{
    		// Pushed unchanged as an integer.
    		lua.PushInteger(self.TargetTribe);
    	}
    	
    	return 1;
    }
    private static int Get_TargetGender(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_TargetGender is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelFieldEquipmentTable.ModelFieldEquipmentData;
    	{
    		lua.PushInteger(self.TargetGender);
    	}
    	
    	return 1;
    }
    private static int Get_TargetPoint(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_TargetPoint is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelFieldEquipmentTable.ModelFieldEquipmentData;
    	{
    		lua.PushInteger(self.TargetPoint);
    	}
    	
    	return 1;
    }
    private static int Get_CreateTime(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_CreateTime is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelFieldEquipmentTable.ModelFieldEquipmentData;
    	{
    		// The time value is cast to ulong and pushed through PushUInt64 rather than
    		// PushInteger.
    		lua.PushUInt64((ulong)self.CreateTime);
    	}
    	
    	return 1;
    }
    private static int Get_CreateUserId(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_CreateUserId is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelFieldEquipmentTable.ModelFieldEquipmentData;
    	{
    		// A null creator id yields nil rather than an empty string.
    		if (self.CreateUserId == null) {
    			lua.PushNil();
    		}
    		else  {
    			lua.PushString(self.CreateUserId);
    		}
    	}
    	
    	return 1;
    }
    private static int Get_UpdateTime(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_UpdateTime is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelFieldEquipmentTable.ModelFieldEquipmentData;
    	{
    		// Same ulong conversion as Get_CreateTime, so both time fields reach Lua in one
    		// numeric form.
    		lua.PushUInt64((ulong)self.UpdateTime);
    	}
    	
    	return 1;
    }
    private static int Get_UpdateUserId(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_UpdateUserId is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelFieldEquipmentTable.ModelFieldEquipmentData;
    	{
    		// Null updater id yields nil, consistent with the other string getters.
    		if (self.UpdateUserId == null) {
    			lua.PushNil();
    		}
    		else  {
    			lua.PushString(self.UpdateUserId);
    		}
    	}
    	
    	return 1;
    }
    private static int Get_DeleteFlg(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_DeleteFlg is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelFieldEquipmentTable.ModelFieldEquipmentData;
    	{
    		// The flag is passed through as an integer; Lua code must compare it numerically
    		// rather than treat it as a boolean.
    		lua.PushInteger(self.DeleteFlg);
    	}
    	
    	return 1;
    }
}
