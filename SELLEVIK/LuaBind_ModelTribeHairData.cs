/*
 * Exposes a ModelTribeHairTable.ModelTribeHairData record to UniLua scripts as read-only getters
 * and a New constructor, following the same pattern as the ModelTribeData binding. It carries one
 * extra field, SetId, and otherwise has the same field set. OpenLib registers everything in one
 * library table whose __index points at itself. Each getter expects the wrapped instance as
 * argument 1, unwraps it with CpLuaStackControl.ToInstance, casts it to the hair record type and
 * pushes one property. Null strings become nil, CreateTime and UpdateTime are widened to unsigned
 * 64-bit, and all other fields, DeleteFlg included, go out as integers.
 */
#pragma warning disable
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using UniLua;

/// <summary>
/// Stateless apart from the ILuaState handed to OpenLib; Name and OriginalType connect the
/// script-side name to the wrapped C# type.
/// </summary>
public sealed class LuaBind_ModelTribeHairData : ICpLuaModule
{
    public LuaBind_ModelTribeHairData()
    {
    }
    public string Name
    {
        get
        {
            // Also passed to PushInstance in __New; a change to one must be made to the other.
            return "ModelTribeHairData";
        }

    }
    public System.Type OriginalType
    {
        get
        {
            return typeof(SELLEVIK.Chopin.ModelTribeHairTable.ModelTribeHairData);
        }

    }
    public int OpenLib(ILuaState lua)
    {
        // Thirteen entries: twelve getters, one per exposed property, and "New" for __New. A
        // getter left out of this array cannot be called from Lua even though its method exists.
        NameFuncPair[] array = new NameFuncPair[]{new NameFuncPair("Get_ModelTribeHairId", Get_ModelTribeHairId),new NameFuncPair("Get_SetId", Get_SetId),new NameFuncPair("Get_AssetBundleName", Get_AssetBundleName),new NameFuncPair("Get_PrefabName", Get_PrefabName),new NameFuncPair("Get_AssetBundleVersion", Get_AssetBundleVersion),new NameFuncPair("Get_TribeId", Get_TribeId),new NameFuncPair("Get_Gender", Get_Gender),new NameFuncPair("Get_DetailType", Get_DetailType),new NameFuncPair("Get_CreateTime", Get_CreateTime),new NameFuncPair("Get_CreateUserId", Get_CreateUserId),new NameFuncPair("Get_UpdateTime", Get_UpdateTime),new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),new NameFuncPair("New", __New)};


        // L_NewLib creates a fresh table holding these functions and leaves it on top of the
        // stack.
        lua.L_NewLib(array);
        /* set module metatable */
        lua.PushValue(-1);
        // PushValue(-1) duplicated the table; SetField(-2, "__index") pops that copy into
        // table.__index, so lookups that miss on a value whose metatable is this table fall
        // through to these functions.
        lua.SetField(-2, "__index");

        // The library table stays on the stack as the single result.
        return 1;

    }
    /// <summary>
    /// Builds a default record without reading the stack and pushes it wrapped under the name
    /// "ModelTribeHairData"; any arguments passed to New are ignored.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        var obj = new SELLEVIK.Chopin.ModelTribeHairTable.ModelTribeHairData();
        CpLuaStackControl.PushInstance(lua, "ModelTribeHairData", obj);
        return 1;
    }
    static int Get_ModelTribeHairId(ILuaState lua)
    {
        // Argument 1 must be a table, the instance passed by a colon call; a dot call with nothing
        // in that slot fails here, and L_Error raises a Lua error instead of returning.
        if (!lua.IsTable(1))
            return lua.L_Error("Get_ModelTribeHairId is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        // The as-cast yields null for an object of another type, and the property read that
        // follows then throws a NullReferenceException instead of raising a Lua error.
        var self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData = self as SELLEVIK.Chopin.ModelTribeHairTable.ModelTribeHairData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData.ModelTribeHairId;

        lua.PushInteger(ref_ret);

        return 1;
    }
    static int Get_SetId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_SetId is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData = self as SELLEVIK.Chopin.ModelTribeHairTable.ModelTribeHairData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData.SetId;

        // SetId is the one field not in the ModelTribeData binding; it is pushed as an integer
        // like the other ids.
        lua.PushInteger(ref_ret);

        return 1;
    }
    static int Get_AssetBundleName(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AssetBundleName is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData = self as SELLEVIK.Chopin.ModelTribeHairTable.ModelTribeHairData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData.AssetBundleName;

        // A null name becomes nil and an empty one stays "", so scripts can tell the two cases
        // apart.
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
        var self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData = self as SELLEVIK.Chopin.ModelTribeHairTable.ModelTribeHairData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData.PrefabName;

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
        var self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData = self as SELLEVIK.Chopin.ModelTribeHairTable.ModelTribeHairData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData.AssetBundleVersion;

        lua.PushInteger(ref_ret);

        return 1;
    }
    static int Get_TribeId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_TribeId is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData = self as SELLEVIK.Chopin.ModelTribeHairTable.ModelTribeHairData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData.TribeId;

        lua.PushInteger(ref_ret);

        return 1;
    }
    static int Get_Gender(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_Gender is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData = self as SELLEVIK.Chopin.ModelTribeHairTable.ModelTribeHairData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData.Gender;

        lua.PushInteger(ref_ret);

        return 1;
    }
    static int Get_DetailType(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_DetailType is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData = self as SELLEVIK.Chopin.ModelTribeHairTable.ModelTribeHairData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData.DetailType;

        lua.PushInteger(ref_ret);

        return 1;
    }
    static int Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_CreateTime is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData = self as SELLEVIK.Chopin.ModelTribeHairTable.ModelTribeHairData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData.CreateTime;

        // The ulong cast lets PushUInt64 accept the field whatever its numeric type; under default
        // unchecked conversion a signed -1 would arrive as 18446744073709551615.
        lua.PushUInt64((ulong)ref_ret);

        return 1;
    }
    static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_CreateUserId is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData = self as SELLEVIK.Chopin.ModelTribeHairTable.ModelTribeHairData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData.CreateUserId;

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
        var self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData = self as SELLEVIK.Chopin.ModelTribeHairTable.ModelTribeHairData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData.UpdateTime;

        // Widened the same way as CreateTime, so both time getters return unsigned 64-bit values.
        lua.PushUInt64((ulong)ref_ret);

        return 1;
    }
    static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_UpdateUserId is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData = self as SELLEVIK.Chopin.ModelTribeHairTable.ModelTribeHairData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData.UpdateUserId;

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
        var self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData = self as SELLEVIK.Chopin.ModelTribeHairTable.ModelTribeHairData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeHairTable_ModelTribeHairData.DeleteFlg;

        // Pushed as an integer, and Lua treats 0 as true, so scripts must compare the flag with a
        // number instead of testing it as a condition; the detail-type binding pushes its flag as
        // a boolean.
        lua.PushInteger(ref_ret);

        return 1;
    }
}

#pragma warning restore
