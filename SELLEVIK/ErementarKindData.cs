/*
 * Binds ErementarKindData records to Lua as a table of getters plus a New constructor; it has
 * eight field getters, the fewest of the modules here. OpenLib registers the functions and makes
 * the table its own __index, and __New pushes a default record. Each getter checks that argument 1
 * is a table, recovers the record from it with ToInstance and pushes one value. KindName and the
 * two user ids can be null and then arrive in Lua as nil.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;

public sealed class
    LuaBind_ErementarKindData: ICpLuaModule {
    /// <summary>
    /// The returned string is the same one __New passes to PushInstance.
    /// </summary>
    public string Name {
        get {
            return "ErementarKindData";
        }
    }
    public Type OriginalType {
        get {
            return typeof(SELLEVIK.Chopin.ErementarKindTable.ErementarKindData);
        }
    }
    public int OpenLib(ILuaState lua) {
        // Two identifiers are exposed, ErementarKindId and KindId, each with its own getter, and
        // both are read as integers.
        NameFuncPair[] reg = {
            new NameFuncPair("Get_ErementarKindId", Get_ErementarKindId),
            new NameFuncPair("Get_KindName", Get_KindName),
            new NameFuncPair("Get_KindId", Get_KindId),
            new NameFuncPair("Get_CreateTime", Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
        new NameFuncPair("New", __New),
        };
        lua.L_NewLib(reg);
        lua.PushValue(-1);
        // Sets lib.__index = lib, popping the duplicate table pushed just before.
        lua.SetField(-2, "__index");
        return 1;
    }

    public static int __New(ILuaState lua) {

        // Each call creates a new record, so two New() calls give two separate instances whose
        // fields start at the record's defaults.
        CpLuaStackControl.PushInstance(lua, "ErementarKindData", new SELLEVIK.Chopin.ErementarKindTable.ErementarKindData());

        return 1;

    }
    static int

    Get_ErementarKindId(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_ErementarKindId");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ErementarKindTable.ErementarKindData;
        lua.PushInteger(instance.ErementarKindId);
        return 1;
    }

    static int

    Get_KindName(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_KindName");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ErementarKindTable.ErementarKindData;
        // Checking for null first means PushString never receives null; Lua sees nil instead.
        if(instance.KindName == null){
            lua.PushNil();
        }else{
            lua.PushString(instance.KindName);
        }
        return 1;
    }

    static int

    Get_KindId(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_KindId");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ErementarKindTable.ErementarKindData;
        lua.PushInteger(instance.KindId);
        return 1;
    }

    static int

    Get_CreateTime(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_CreateTime");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ErementarKindTable.ErementarKindData;
        // Time values reach Lua as unsigned 64-bit numbers, the same as in the other binding
        // modules.
        lua.PushUInt64((ulong)instance.CreateTime);
        return 1;
    }

    static int

    Get_CreateUserId(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_CreateUserId");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ErementarKindTable.ErementarKindData;
        // As in the other string getters, null maps to nil, and any other value, including an
        // empty string, is pushed as is.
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

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ErementarKindTable.ErementarKindData;
        lua.PushUInt64((ulong)instance.UpdateTime);
        return 1;
    }

    static int

    Get_UpdateUserId(ILuaState lua){
        if(!lua.IsTable(1)){
            return lua.L_Error("{0} is function not static.", "Get_UpdateUserId");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ErementarKindTable.ErementarKindData;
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

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ErementarKindTable.ErementarKindData;
        // Pushes DeleteFlg unchanged as true or false.
        lua.PushBoolean(instance.DeleteFlg);
        return 1;
    }

}
