/*
 * Exposes the fields of a ModelTribeTable.ModelTribeData record to UniLua scripts as read-only
 * getter functions, plus a New constructor. OpenLib puts every function into one library table
 * whose __index points back at itself. Each getter takes the wrapped instance as its first
 * argument, unwraps it through CpLuaStackControl.ToInstance, reads one property and pushes it as a
 * single Lua value. Null strings come back as nil, the two time fields are widened to unsigned
 * 64-bit, and every other field, DeleteFlg included, is pushed as an integer.
 */
#pragma warning disable
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using UniLua;

/// <summary>
/// Holds no state of its own: OpenLib works only on the ILuaState it is given. Name and
/// OriginalType tie the script-side name to the C# type that is wrapped.
/// </summary>
public sealed class LuaBind_ModelTribeData : ICpLuaModule
{
    public LuaBind_ModelTribeData()
    {
    }
    public string Name
    {
        get
        {
            // __New passes this same string to PushInstance, so the two must be changed together.
            return "ModelTribeData";
        }

    }
    public System.Type OriginalType
    {
        get
        {
            return typeof(SELLEVIK.Chopin.ModelTribeTable.ModelTribeData);
        }

    }
    /// <summary>
    /// Leaves one value, the library table, on the stack and returns 1 to report it as the single
    /// result.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        // Each pair maps a Lua-visible key to a static C# function; the key "New" maps to __New,
        // and every other key names a getter with the same name.
        NameFuncPair[] array = new NameFuncPair[]{new NameFuncPair("Get_ModelTribeId", Get_ModelTribeId),new NameFuncPair("Get_AssetBundleName", Get_AssetBundleName),new NameFuncPair("Get_PrefabName", Get_PrefabName),new NameFuncPair("Get_AssetBundleVersion", Get_AssetBundleVersion),new NameFuncPair("Get_TribeId", Get_TribeId),new NameFuncPair("Get_Gender", Get_Gender),new NameFuncPair("Get_DetailType", Get_DetailType),new NameFuncPair("Get_CreateTime", Get_CreateTime),new NameFuncPair("Get_CreateUserId", Get_CreateUserId),new NameFuncPair("Get_UpdateTime", Get_UpdateTime),new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),new NameFuncPair("New", __New)};


        lua.L_NewLib(array);
        /* set module metatable */
        lua.PushValue(-1);
        // After PushValue(-1) the stack holds the table twice; SetField(-2, "__index") pops the
        // copy and stores it as table.__index, so the table refers to itself, and when it serves
        // as a metatable, keys missing from a value resolve to these functions.
        lua.SetField(-2, "__index");

        return 1;

    }
    /// <summary>
    /// Reads nothing from the stack, so any arguments given to New are ignored and the record keeps
    /// its default field values.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        var obj = new SELLEVIK.Chopin.ModelTribeTable.ModelTribeData();
        CpLuaStackControl.PushInstance(lua, "ModelTribeData", obj);
        return 1;
    }
    /// <summary>
    /// Every getter follows this pattern: argument 1 must be a table, the wrapped instance that a
    /// colon call passes as self, and a dot call with no arguments leaves index 1 empty and fails
    /// the check.
    /// </summary>
    static int Get_ModelTribeId(ILuaState lua)
    {
        // L_Error raises a Lua error and does not return normally; the return statement only
        // satisfies the C# signature.
        if (!lua.IsTable(1))
            return lua.L_Error("Get_ModelTribeId is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        // The as-cast yields null when the unwrapped object is of another type, and the property
        // read that follows then throws a NullReferenceException instead of raising a Lua error.
        var self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData = self as SELLEVIK.Chopin.ModelTribeTable.ModelTribeData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData.ModelTribeId;

        lua.PushInteger(ref_ret);

        return 1;
    }
    static int Get_AssetBundleName(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AssetBundleName is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData = self as SELLEVIK.Chopin.ModelTribeTable.ModelTribeData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData.AssetBundleName;

        // A null C# string becomes Lua nil while an empty string stays "", so scripts can tell an
        // unset value from a blank one.
        if (ref_ret == null)
            lua.PushNil();
        else
        lua.PushString(ref_ret);

        return 1;
    }
    static int Get_PrefabName(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_PrefabName is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData = self as SELLEVIK.Chopin.ModelTribeTable.ModelTribeData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData.PrefabName;

        if (ref_ret == null)
            lua.PushNil();
        else
        lua.PushString(ref_ret);

        return 1;
    }
    static int Get_AssetBundleVersion(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AssetBundleVersion is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData = self as SELLEVIK.Chopin.ModelTribeTable.ModelTribeData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData.AssetBundleVersion;

        lua.PushInteger(ref_ret);

        return 1;
    }
    static int Get_TribeId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_TribeId is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData = self as SELLEVIK.Chopin.ModelTribeTable.ModelTribeData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData.TribeId;

        lua.PushInteger(ref_ret);

        return 1;
    }
    static int Get_Gender(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_Gender is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData = self as SELLEVIK.Chopin.ModelTribeTable.ModelTribeData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData.Gender;

        lua.PushInteger(ref_ret);

        return 1;
    }
    static int Get_DetailType(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_DetailType is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData = self as SELLEVIK.Chopin.ModelTribeTable.ModelTribeData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData.DetailType;

        lua.PushInteger(ref_ret);

        return 1;
    }
    static int Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_CreateTime is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData = self as SELLEVIK.Chopin.ModelTribeTable.ModelTribeData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData.CreateTime;

        // The explicit ulong cast lets the field reach PushUInt64 whatever its numeric type; in
        // C#'s default unchecked context a signed value of -1 would arrive as
        // 18446744073709551615.
        lua.PushUInt64((ulong)ref_ret);

        return 1;
    }
    static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_CreateUserId is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData = self as SELLEVIK.Chopin.ModelTribeTable.ModelTribeData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData.CreateUserId;

        if (ref_ret == null)
            lua.PushNil();
        else
        lua.PushString(ref_ret);

        return 1;
    }
    static int Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_UpdateTime is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData = self as SELLEVIK.Chopin.ModelTribeTable.ModelTribeData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData.UpdateTime;

        lua.PushUInt64((ulong)ref_ret);

        return 1;
    }
    static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_UpdateUserId is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData = self as SELLEVIK.Chopin.ModelTribeTable.ModelTribeData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData.UpdateUserId;

        if (ref_ret == null)
            lua.PushNil();
        else
        lua.PushString(ref_ret);

        return 1;
    }
    static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_DeleteFlg is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData = self as SELLEVIK.Chopin.ModelTribeTable.ModelTribeData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeTable_ModelTribeData.DeleteFlg;

        // In Lua the integer 0 counts as true, so scripts must compare this flag with a number
        // rather than test it directly; the detail-type binding pushes its DeleteFlg as a boolean
        // instead.
        lua.PushInteger(ref_ret);

        return 1;
    }
}

#pragma warning restore
