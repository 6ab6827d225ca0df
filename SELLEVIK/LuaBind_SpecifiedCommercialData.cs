/*
 * Gives Lua scripts running on UniLua read-only access to a specified-commercial record: its id,
 * its title, its detail text, its device type and its audit fields. OpenLib registers nine getters
 * and a New constructor in a library table that serves as its own __index. Each getter validates
 * that argument 1 is a table and unwraps the record via CpLuaStackControl.ToInstance, then pushes
 * a single result. Integer fields go out as integers, timestamps go out through a ulong cast, and
 * the two text fields become nil when they are null.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.SpecifiedCommercialTable;
using UniLua;

public sealed class LuaBind_SpecifiedCommercialData : SELLEVIK.Chopin.Script.ICpLuaModule
{
    public LuaBind_SpecifiedCommercialData()
    {
    }

    /// <summary>
    /// The module name is the same string that __New uses when it wraps a new record with
    /// PushInstance.
    /// </summary>
    public string Name
    {
        get
        {
            return "SpecifiedCommercialData";
        }
    }

    /// <summary>
    /// Reports the CLR record type that the getters cast to and that __New instantiates.
    /// </summary>
    public Type OriginalType
    {
        get
        {
            return typeof(SELLEVIK.Chopin.SpecifiedCommercialTable.SpecifiedCommercialData);
        }
    }

    public int OpenLib(UniLua.ILuaState lua)
    {
        var lib_tbl = new[]{
            new NameFuncPair("Get_SpecifiedCommercialId", Get_SpecifiedCommercialId),
            new NameFuncPair("Get_SpecifiedCommercialTitle", Get_SpecifiedCommercialTitle),
            new NameFuncPair("Get_SpecifiedCommercialDetail", Get_SpecifiedCommercialDetail),
            new NameFuncPair("Get_DeviceType", Get_DeviceType),
            new NameFuncPair("Get_CreateTime", Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New)
        };

        // Creates the library table from the pairs in lib_tbl and leaves it on top of the stack.
        lua.L_NewLib(lib_tbl);
        // Pushes a copy of the table so that SetField consumes the copy and the original stays on
        // the stack to be returned.
        lua.PushValue(-1);
        // Makes the table its own __index, so that for a value using it as metatable, a lookup
        // like rec:Get_DeviceType() resolves to the function registered above.
        lua.SetField(-2, "__index");
        return 1;
    }

    /// <summary>
    /// Pushes a default-constructed record wrapped under the module name, ignores any arguments,
    /// and returns one result.
    /// </summary>
    public static int __New(UniLua.ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "SpecifiedCommercialData", new SELLEVIK.Chopin.SpecifiedCommercialTable.SpecifiedCommercialData());
        return 1;
    }

    static int Get_SpecifiedCommercialId(UniLua.ILuaState lua)
    {

        // Argument 1 must be a table holding the record. Without it, for example when the getter
        // is called with dot syntax and no argument, this raises a Lua error.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SpecifiedCommercialId is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SpecifiedCommercialTable.SpecifiedCommercialData;
        // The id is pushed as a Lua integer, which is the single result.
        lua.PushInteger(instance.SpecifiedCommercialId);

        return 1;
    }
    static int Get_SpecifiedCommercialTitle(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SpecifiedCommercialTitle is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SpecifiedCommercialTable.SpecifiedCommercialData;
        // A null title is pushed as nil rather than being passed to PushString.
        if (instance.SpecifiedCommercialTitle == null) { lua.PushNil(); }
        else { lua.PushString(instance.SpecifiedCommercialTitle); }

        return 1;
    }
    static int Get_SpecifiedCommercialDetail(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SpecifiedCommercialDetail is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SpecifiedCommercialTable.SpecifiedCommercialData;
        // The detail text follows the same rule: null becomes nil, and any other value is pushed
        // as a string.
        if (instance.SpecifiedCommercialDetail == null) { lua.PushNil(); }
        else { lua.PushString(instance.SpecifiedCommercialDetail); }

        return 1;
    }
    static int Get_DeviceType(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeviceType is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SpecifiedCommercialTable.SpecifiedCommercialData;
        // DeviceType is passed to Lua as a raw integer code.
        lua.PushInteger(instance.DeviceType);

        return 1;
    }
    static int Get_CreateTime(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SpecifiedCommercialTable.SpecifiedCommercialData;
        // PushUInt64 takes a ulong, so the timestamp is cast before it is pushed.
        lua.PushUInt64((ulong)instance.CreateTime);

        return 1;
    }
    static int Get_CreateUserId(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SpecifiedCommercialTable.SpecifiedCommercialData;
        // CreateUserId is an integer in this record and is pushed as a number with no null check.
        lua.PushInteger(instance.CreateUserId);

        return 1;
    }
    static int Get_UpdateTime(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SpecifiedCommercialTable.SpecifiedCommercialData;
        // UpdateTime is pushed the same way as CreateTime, through a ulong cast.
        lua.PushUInt64((ulong)instance.UpdateTime);

        return 1;
    }
    static int Get_UpdateUserId(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SpecifiedCommercialTable.SpecifiedCommercialData;
        // UpdateUserId is pushed as a number, matching CreateUserId here.
        lua.PushInteger(instance.UpdateUserId);

        return 1;
    }
    static int Get_DeleteFlg(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SpecifiedCommercialTable.SpecifiedCommercialData;
        // DeleteFlg reaches Lua as an integer, not as a boolean.
        lua.PushInteger(instance.DeleteFlg);

        return 1;
    }
}
