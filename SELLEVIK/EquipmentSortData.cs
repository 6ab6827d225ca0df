/*
 * Exposes the fields of an EquipmentSortData record to Lua scripts as a library of read-only
 * getters plus a New constructor. OpenLib registers the functions in one table and makes that
 * table its own __index. __New pushes a fresh default instance under the same string that Name
 * returns. Each getter expects the instance as argument 1, as Lua colon syntax supplies it,
 * unwraps it through CpLuaStackControl.ToInstance and pushes exactly one value: an integer, a
 * string or nil, a boolean, or an unsigned 64-bit number for the two time fields.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;

public sealed class
    LuaBind_EquipmentSortData: ICpLuaModule {
    public string Name {
        get {
            return "EquipmentSortData";
        }
    }
    /// <summary>
    /// Reports the C# record type that __New creates and that every getter casts to, so it must
    /// stay in step with those casts.
    /// </summary>
    public Type OriginalType {
        get {
            return typeof(SELLEVIK.Chopin.EquipmentSortTable.EquipmentSortData);
        }
    }
    public int OpenLib(ILuaState lua) {
        // Each Lua-visible name maps to a static method, and New maps to __New; there are no
        // setters, so scripts can read fields through this table but not change them.
        NameFuncPair[] reg = {
            new NameFuncPair("Get_EquipmentSortId", Get_EquipmentSortId),
            new NameFuncPair("Get_SortTypeId", Get_SortTypeId),
            new NameFuncPair("Get_Priority", Get_Priority),
            new NameFuncPair("Get_SortName", Get_SortName),
            new NameFuncPair("Get_CollectionName", Get_CollectionName),
            new NameFuncPair("Get_SpriteName", Get_SpriteName),
            new NameFuncPair("Get_CreateTime", Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
        new NameFuncPair("New", __New),
        };
        lua.L_NewLib(reg);
        // L_NewLib leaves the new table at index -1. Pushing a copy puts the same table at -1 and
        // -2, and SetField pops the copy into field __index of the table below. The result is
        // lib.__index = lib, so the table can act as a metatable whose methods instances find by
        // lookup.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    /// <summary>
    /// Reads no arguments from the stack: it builds a default-constructed record, pushes it with
    /// the type name and returns 1 for that single value.
    /// </summary>
    public static int __New(ILuaState lua) {

        CpLuaStackControl.PushInstance(lua, "EquipmentSortData", new SELLEVIK.Chopin.EquipmentSortTable.EquipmentSortData());

        return 1;

    }
    static int

    Get_EquipmentSortId(ILuaState lua){
        // Argument 1 must be the instance table; calling with a dot, as in
        // obj.Get_EquipmentSortId(), leaves slot 1 empty and raises a Lua error naming the
        // function.
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_EquipmentSortId");
        }

        // ToInstance recovers the C# object behind the table, and the as-cast narrows it to this
        // record type.
        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentSortTable.EquipmentSortData;
        lua.PushInteger(instance.EquipmentSortId);
        return 1;
    }

    static int

    Get_SortTypeId(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_SortTypeId");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentSortTable.EquipmentSortData;
        lua.PushInteger(instance.SortTypeId);
        return 1;
    }

    static int

    Get_Priority(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_Priority");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentSortTable.EquipmentSortData;
        lua.PushInteger(instance.Priority);
        return 1;
    }

    static int

    Get_SortName(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_SortName");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentSortTable.EquipmentSortData;
        // A null C# string becomes Lua nil rather than an empty string, so scripts can tell a
        // missing name from a blank one.
        if(instance.SortName == null){
            lua.PushNil();
        }else{
            lua.PushString(instance.SortName);
        }
        return 1;
    }

    static int

    Get_CollectionName(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_CollectionName");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentSortTable.EquipmentSortData;
        if(instance.CollectionName == null){
            lua.PushNil();
        }else{
            lua.PushString(instance.CollectionName);
        }
        return 1;
    }

    static int

    Get_SpriteName(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_SpriteName");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentSortTable.EquipmentSortData;
        if(instance.SpriteName == null){
            lua.PushNil();
        }else{
            lua.PushString(instance.SpriteName);
        }
        return 1;
    }

    static int

    Get_CreateTime(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_CreateTime");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentSortTable.EquipmentSortData;
        // If the field is signed, the unchecked cast to ulong wraps negatives, so -1 would arrive
        // in Lua as 18446744073709551615.
        lua.PushUInt64((ulong)instance.CreateTime);
        return 1;
    }

    static int

    Get_CreateUserId(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_CreateUserId");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentSortTable.EquipmentSortData;
        // CreateUserId is a string in this record, so it follows the same null-to-nil rule as the
        // name fields.
        if(instance.CreateUserId == null){
            lua.PushNil();
        }else{
            lua.PushString(instance.CreateUserId);
        }
        return 1;
    }

    static int

    Get_UpdateTime(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_UpdateTime");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentSortTable.EquipmentSortData;
        lua.PushUInt64((ulong)instance.UpdateTime);
        return 1;
    }

    static int

    Get_UpdateUserId(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_UpdateUserId");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentSortTable.EquipmentSortData;
        if(instance.UpdateUserId == null){
            lua.PushNil();
        }else{
            lua.PushString(instance.UpdateUserId);
        }
        return 1;
    }

    static int

    Get_DeleteFlg(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_DeleteFlg");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentSortTable.EquipmentSortData;
        // Pushed as a Lua boolean, so scripts test it directly rather than comparing it with 0 or
        // 1.
        lua.PushBoolean(instance.DeleteFlg);
        return 1;
    }

}
