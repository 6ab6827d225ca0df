/*
 * Exposes the C# ModelEquipmentData record to Lua scripts as a library table of read-only getters
 * plus a "New" constructor. OpenLib registers every getter in one table and makes that table its
 * own __index, so the table can also serve as a lookup source for instances. Each getter expects
 * the instance as argument 1, recovers the wrapped C# object through CpLuaStackControl.ToInstance,
 * and pushes one field value. No setters are registered, so scripts can read these fields but have
 * no way here to change them.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using Chopin = SELLEVIK.Chopin;

public sealed class LuaBind_ModelEquipmentData : ICpLuaModule
{
    #region ICpLuaModule
    /// <summary>
    /// Same string that __New passes to PushInstance; the two must stay identical so created
    /// instances carry the name this module is registered under.
    /// </summary>
    public string Name { get { return "ModelEquipmentData"; } }
    /// <summary>
    /// Links the Lua module to the C# type it wraps.
    /// </summary>
    public Type OriginalType { get { return typeof(Chopin.ModelEquipmentTable.ModelEquipmentData); } }
    /// <summary>
    /// Builds the library table and leaves it on the Lua stack; the return value 1 tells the caller
    /// one result is on the stack.
    /// </summary>
    public int OpenLib(ILuaState lua)  {
    	// Maps each Lua-visible name to a C# function; a name added here without a matching
    	// method, or vice versa, leaves that getter unreachable from Lua.
    	NameFuncPair[] define = new NameFuncPair[] {
    		new NameFuncPair("Get_ModelEquipmentId", Get_ModelEquipmentId),
    		new NameFuncPair("Get_EquipmentPrefabId", Get_EquipmentPrefabId),
    		new NameFuncPair("Get_AssetBundleName", Get_AssetBundleName),
    		new NameFuncPair("Get_PrefabName", Get_PrefabName),
    		new NameFuncPair("Get_AssetBundleVersion", Get_AssetBundleVersion),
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
    	// Creates a fresh table holding all pairs from define and pushes it on top of the stack.
    	lua.L_NewLib(define);
    	// Duplicates the table so the stack is [lib, lib]; SetField then pops the copy and stores
    	// it in lib.__index, leaving the single lib table as the result.
    	lua.PushValue(-1);
    	lua.SetField(-2, "__index");
    	return 1;
    }
    
    /// <summary>
    /// Takes no arguments and pushes a default-constructed record wrapped as a Lua value, returning
    /// 1 result.
    /// </summary>
    public  static int __New(ILuaState lua) {
        CpLuaStackControl.PushInstance(lua, "ModelEquipmentData", new Chopin.ModelEquipmentTable.ModelEquipmentData());
    	return 1;
    }
    #endregion
    
    private static int Get_ModelEquipmentId(ILuaState lua) {
        // Guards the method-call form obj:Get_ModelEquipmentId(), where argument 1 is the wrapped
        // instance table; a call with no table as argument 1 fails here.
        if (!lua.IsTable(1)) {
    		// L_Error raises a Lua error with this message; returning its value is the usual idiom
    		// so the C# method still compiles with a result.
    		return lua.L_Error("Get_ModelEquipmentId is function not static.", new object[0]);
    	}
    	// Recovers the C# object behind the Lua table and casts it to the record type with as.
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelEquipmentTable.ModelEquipmentData;
    	{
    		// Integer fields are pushed directly as Lua integers.
    		lua.PushInteger(self.ModelEquipmentId);
    	}
    	
    	return 1;
    }
    private static int Get_EquipmentPrefabId(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_EquipmentPrefabId is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelEquipmentTable.ModelEquipmentData;
    	{
    		lua.PushInteger(self.EquipmentPrefabId);
    	}
    	
    	return 1;
    }
    private static int Get_AssetBundleName(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_AssetBundleName is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelEquipmentTable.ModelEquipmentData;
    	{
    		// A null C# string becomes Lua nil; an empty string is still pushed as "".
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
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelEquipmentTable.ModelEquipmentData;
    	{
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
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelEquipmentTable.ModelEquipmentData;
    	{
    		// Same integer push as the other id fields.
    		lua.PushInteger(self.AssetBundleVersion);
    	}
    	
    	return 1;
    }
    private static int Get_TargetTribe(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_TargetTribe is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelEquipmentTable.ModelEquipmentData;
    	{
    		lua.PushInteger(self.TargetTribe);
    	}
    	
    	return 1;
    }
    private static int Get_TargetGender(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_TargetGender is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelEquipmentTable.ModelEquipmentData;
    	{
    		lua.PushInteger(self.TargetGender);
    	}
    	
    	return 1;
    }
    private static int Get_TargetPoint(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_TargetPoint is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelEquipmentTable.ModelEquipmentData;
    	{
    		lua.PushInteger(self.TargetPoint);
    	}
    	
    	return 1;
    }
    private static int Get_CreateTime(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_CreateTime is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelEquipmentTable.ModelEquipmentData;
    	{
    		// Time values go through a ulong cast and are pushed as a 64-bit unsigned value
    		// instead of through PushInteger.
    		lua.PushUInt64((ulong)self.CreateTime);
    	}
    	
    	return 1;
    }
    private static int Get_CreateUserId(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_CreateUserId is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelEquipmentTable.ModelEquipmentData;
    	{
    		// Null user ids map to nil, matching the other string getters.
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
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelEquipmentTable.ModelEquipmentData;
    	{
    		// Same ulong conversion as Get_CreateTime.
    		lua.PushUInt64((ulong)self.UpdateTime);
    	}
    	
    	return 1;
    }
    private static int Get_UpdateUserId(ILuaState lua) {
        if (!lua.IsTable(1)) {
    		return lua.L_Error("Get_UpdateUserId is function not static.", new object[0]);
    	}
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelEquipmentTable.ModelEquipmentData;
    	{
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
    	var self = CpLuaStackControl.ToInstance(lua, 1) as Chopin.ModelEquipmentTable.ModelEquipmentData;
    	{
    		// The flag is returned as a raw integer, so Lua code compares numbers rather than
    		// receiving a boolean.
    		lua.PushInteger(self.DeleteFlg);
    	}
    	
    	return 1;
    }
}
