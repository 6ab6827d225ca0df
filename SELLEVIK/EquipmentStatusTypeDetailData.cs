/*
 * Makes EquipmentStatusTypeDetailData records readable from Lua through a library of getters and a
 * New constructor, built the same way as the other binding modules. OpenLib registers the
 * functions and sets the table as its own __index, __New pushes a default instance, and each
 * getter takes the instance as argument 1. Apart from DeleteFlg and the two times, every field
 * here is pushed as a Lua integer. That includes CreateUserId and UpdateUserId, which are strings
 * in the EquipmentSortData and ErementarKindData bindings.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;

public sealed class
    LuaBind_EquipmentStatusTypeDetailData: ICpLuaModule {
    public string Name {
        get {
            return "EquipmentStatusTypeDetailData";
        }
    }
    /// <summary>
    /// Must name the same type that __New constructs and that each getter casts to.
    /// </summary>
    public Type OriginalType {
        get {
            return typeof(SELLEVIK.Chopin.EquipmentStatusTypeDetailTable.EquipmentStatusTypeDetailData);
        }
    }
    public int OpenLib(ILuaState lua) {
        // Registration order has no effect on lookup; only the name strings matter, since they are
        // the keys Lua code calls.
        NameFuncPair[] reg = {
            new NameFuncPair("Get_EquipmentStatusTypeDetail", Get_EquipmentStatusTypeDetail),
            new NameFuncPair("Get_Level", Get_Level),
            new NameFuncPair("Get_ParameterType", Get_ParameterType),
            new NameFuncPair("Get_GrowthType", Get_GrowthType),
            new NameFuncPair("Get_GrowthValue", Get_GrowthValue),
            new NameFuncPair("Get_CreateTime", Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
        new NameFuncPair("New", __New),
        };
        lua.L_NewLib(reg);
        // Duplicating the table lets SetField store it into itself as __index while one copy still
        // stays on the stack to return.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    public static int __New(ILuaState lua) {

        // The string passed here matches the value of Name.
        CpLuaStackControl.PushInstance(lua, "EquipmentStatusTypeDetailData", new SELLEVIK.Chopin.EquipmentStatusTypeDetailTable.EquipmentStatusTypeDetailData());

        return 1;

    }
    static int

    Get_EquipmentStatusTypeDetail(ILuaState lua){
        // Raises a Lua error when argument 1 is not a table, for example when the function is
        // called without an instance.
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_EquipmentStatusTypeDetail");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentStatusTypeDetailTable.EquipmentStatusTypeDetailData;
        // PushInteger hands the field to Lua as an integer; no range check is done here.
        lua.PushInteger(instance.EquipmentStatusTypeDetail);
        return 1;
    }

    static int

    Get_Level(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_Level");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentStatusTypeDetailTable.EquipmentStatusTypeDetailData;
        lua.PushInteger(instance.Level);
        return 1;
    }

    static int

    Get_ParameterType(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_ParameterType");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentStatusTypeDetailTable.EquipmentStatusTypeDetailData;
        lua.PushInteger(instance.ParameterType);
        return 1;
    }

    static int

    Get_GrowthType(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_GrowthType");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentStatusTypeDetailTable.EquipmentStatusTypeDetailData;
        lua.PushInteger(instance.GrowthType);
        return 1;
    }

    static int

    Get_GrowthValue(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_GrowthValue");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentStatusTypeDetailTable.EquipmentStatusTypeDetailData;
        lua.PushInteger(instance.GrowthValue);
        return 1;
    }

    static int

    Get_CreateTime(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_CreateTime");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentStatusTypeDetailTable.EquipmentStatusTypeDetailData;
        // Cast to ulong before pushing, so a signed field keeps its bit pattern, but a negative
        // value reads as a very large number in Lua.
        lua.PushUInt64((ulong)instance.CreateTime);
        return 1;
    }

    static int

    Get_CreateUserId(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_CreateUserId");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentStatusTypeDetailTable.EquipmentStatusTypeDetailData;
        // User ids are numbers in this record, so in Lua a comparison with a string id from the
        // other modules is false even when the digits match, because Lua does not coerce operands
        // in ==.
        lua.PushInteger(instance.CreateUserId);
        return 1;
    }

    static int

    Get_UpdateTime(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_UpdateTime");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentStatusTypeDetailTable.EquipmentStatusTypeDetailData;
        lua.PushUInt64((ulong)instance.UpdateTime);
        return 1;
    }

    static int

    Get_UpdateUserId(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_UpdateUserId");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentStatusTypeDetailTable.EquipmentStatusTypeDetailData;
        lua.PushInteger(instance.UpdateUserId);
        return 1;
    }

    static int

    Get_DeleteFlg(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_DeleteFlg");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentStatusTypeDetailTable.EquipmentStatusTypeDetailData;
        // Returns 1 because exactly one value, the boolean, was pushed.
        lua.PushBoolean(instance.DeleteFlg);
        return 1;
    }

}
