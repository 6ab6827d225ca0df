/*
 * Gives Lua scripts running on UniLua read-only access to a skydome data record. OpenLib builds a
 * library table that holds one getter per field plus a New constructor, and it makes that table
 * its own __index. A value that uses the table as its metatable therefore finds getter names
 * through it. Each getter expects the record as argument 1 and unwraps it through
 * CpLuaStackControl.ToInstance, then pushes one field as its single Lua result; New pushes a
 * freshly constructed default record.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.SkydomeTable;
using UniLua;

public sealed class LuaBind_SkydomeData : SELLEVIK.Chopin.Script.ICpLuaModule
{
    public LuaBind_SkydomeData()
    {
    }

    /// <summary>
    /// The module name is the same string that __New passes to CpLuaStackControl.PushInstance when
    /// it wraps a new record.
    /// </summary>
    public string Name
    {
        get
        {
            return "SkydomeData";
        }
    }

    /// <summary>
    /// Reports the CLR record type that every getter casts argument 1 to and that __New constructs.
    /// </summary>
    public Type OriginalType
    {
        get
        {
            return typeof(SELLEVIK.Chopin.SkydomeTable.SkydomeData);
        }
    }

    /// <summary>
    /// Builds the library table and returns it to Lua as one value; the order of the stack
    /// operations below is what produces the self-referencing __index.
    /// </summary>
    public int OpenLib(UniLua.ILuaState lua)
    {
        var lib_tbl = new[]{
            new NameFuncPair("Get_AssetId", Get_AssetId),
            new NameFuncPair("Get_AssetBundleName", Get_AssetBundleName),
            new NameFuncPair("Get_PrefabName", Get_PrefabName),
            new NameFuncPair("Get_AssetBundleVersion", Get_AssetBundleVersion),
            new NameFuncPair("Get_CreateTime", Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New)
        };

        // Creates a table from the name/function pairs in lib_tbl and leaves it on top of the
        // stack.
        lua.L_NewLib(lib_tbl);
        // Pushes a copy of the table so that SetField can consume the copy while the original
        // stays on the stack as the returned value.
        lua.PushValue(-1);
        // Stores the table under its own "__index" key and pops the copy, so afterwards
        // table.__index == table and the table is again at index -1.
        lua.SetField(-2, "__index");
        return 1;
    }

    /// <summary>
    /// Ignores any Lua arguments and pushes a default-constructed record wrapped under the module
    /// name; the 1 returned tells Lua there is one result.
    /// </summary>
    public static int __New(UniLua.ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "SkydomeData", new SELLEVIK.Chopin.SkydomeTable.SkydomeData());
        return 1;
    }

    static int Get_AssetId(UniLua.ILuaState lua)
    {

        // Argument 1 must be a table holding the wrapped record. A call with dot syntax and no
        // argument, such as Get_AssetId(), fails this test and raises the Lua error below instead
        // of reading a field.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_AssetId is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SkydomeTable.SkydomeData;
        // The integer field becomes a Lua integer; the 1 returned below counts this single pushed
        // value.
        lua.PushInteger(instance.AssetId);

        return 1;
    }
    static int Get_AssetBundleName(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_AssetBundleName is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SkydomeTable.SkydomeData;
        // A null string is pushed as nil, because null is not handed to PushString.
        if (instance.AssetBundleName == null) { lua.PushNil(); }
        else { lua.PushString(instance.AssetBundleName); }

        return 1;
    }
    static int Get_PrefabName(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_PrefabName is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SkydomeTable.SkydomeData;
        if (instance.PrefabName == null) { lua.PushNil(); }
        else { lua.PushString(instance.PrefabName); }

        return 1;
    }
    static int Get_AssetBundleVersion(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_AssetBundleVersion is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SkydomeTable.SkydomeData;
        lua.PushInteger(instance.AssetBundleVersion);

        return 1;
    }
    static int Get_CreateTime(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SkydomeTable.SkydomeData;
        // PushUInt64 takes a ulong, so the timestamp goes through an explicit cast before it is
        // pushed.
        lua.PushUInt64((ulong)instance.CreateTime);

        return 1;
    }
    static int Get_CreateUserId(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SkydomeTable.SkydomeData;
        // CreateUserId is handled as a string in this record, so it gets the same null-to-nil
        // treatment as the name fields.
        if (instance.CreateUserId == null) { lua.PushNil(); }
        else { lua.PushString(instance.CreateUserId); }

        return 1;
    }
    static int Get_UpdateTime(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SkydomeTable.SkydomeData;
        lua.PushUInt64((ulong)instance.UpdateTime);

        return 1;
    }
    static int Get_UpdateUserId(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SkydomeTable.SkydomeData;
        if (instance.UpdateUserId == null) { lua.PushNil(); }
        else { lua.PushString(instance.UpdateUserId); }

        return 1;
    }
    static int Get_DeleteFlg(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SkydomeTable.SkydomeData;
        // DeleteFlg reaches Lua as a plain integer, not as a Lua boolean.
        lua.PushInteger(instance.DeleteFlg);

        return 1;
    }
}
