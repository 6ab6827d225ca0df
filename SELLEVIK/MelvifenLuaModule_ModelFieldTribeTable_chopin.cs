/*
 * Exposes three record types to Lua scripts run through UniLua, with one binding class per type.
 * Each class builds a library table of read-only getters plus a New constructor, and OpenLib makes
 * that table its own __index. New wraps a freshly constructed record through CpLuaStackControl
 * under the same string the module's Name property returns. Each getter takes the record as its
 * first argument, maps it back with ToInstance, pushes one field and returns 1. Null strings reach
 * Lua as nil, times go out as unsigned 64-bit numbers, and the other fields go out as integers,
 * except one boolean flag.
 */
using UnityEngine;
using UniLua;
using System;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin;
using static SELLEVIK.Chopin.ModelFieldTribeTable;

/// <summary>
/// Binding for ModelFieldTribeTable.ModelFieldTribeData. Name returns the same literal that __New
/// passes to PushInstance, but the two are written separately, so renaming one leaves the other as
/// it was.
/// </summary>
public sealed class LuaBind_ModelFieldTribeData : ICpLuaModule
{
    public string Name
    {
        get { return "ModelFieldTribeData"; }
    }

    public Type OriginalType
    {
        get { return typeof(SELLEVIK.Chopin.ModelFieldTribeTable.ModelFieldTribeData); }
    }

    /// <summary>
    /// Builds the library table from the name/function pairs. Getters are exposed under their Get_
    /// names, and the constructor is exposed as New, not under its C# name __New.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] methods = new NameFuncPair[] 
        {
                new NameFuncPair("Get_ModelTribeId", Get_ModelTribeId),
                new NameFuncPair("Get_AssetBundleName", Get_AssetBundleName),
                new NameFuncPair("Get_PrefabName", Get_PrefabName),
                new NameFuncPair("Get_AssetBundleVersion", Get_AssetBundleVersion),
                new NameFuncPair("Get_TribeId", Get_TribeId),
                new NameFuncPair("Get_Gender", Get_Gender),
                new NameFuncPair("Get_DetailType", Get_DetailType),
                new NameFuncPair("Get_CreateTime", Get_CreateTime),
                new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
                new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
                new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
                new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
                new NameFuncPair("New", __New),
        };

        // L_NewLib creates a table holding these functions and leaves it on top of the stack.
        // PushValue(-1) pushes a second reference to that table, and SetField(-2, "__index") pops
        // the copy and stores it as the table's own __index field. When the table serves as a
        // metatable, a lookup such as obj:Get_Gender() that misses on the object then resolves
        // through the library itself.
        lua.L_NewLib(methods);
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        // Returns 1 because exactly one value, the library table, is left on the stack for whoever
        // called OpenLib.
        return 1;
    }

    /// <summary>
    /// Reads no arguments from Lua. The record comes from its parameterless constructor, so every
    /// field holds its default until other code fills it. It returns 1 for the single wrapped
    /// instance pushed.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "ModelFieldTribeData", new SELLEVIK.Chopin.ModelFieldTribeTable.ModelFieldTribeData());
        return 1;
    }

    static int Get_ModelTribeId(ILuaState lua)
    {
        // Slot 1 must be a table, so the getter has to be called with colon syntax, as in
        // obj:Get_ModelTribeId(). A dot call with no arguments leaves slot 1 empty and lands here.
        // L_Error raises a Lua error, so the lines below it are not reached in that case.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ModelTribeId is function not static.");
        }

        // ToInstance maps the table in slot 1 back to the C# record it wraps. The field is read on
        // every call, so Lua sees the record's current value rather than one captured when the
        // instance was pushed.
        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeTable.ModelFieldTribeData;
        lua.PushInteger(instance.ModelTribeId);
        return 1;
    }

    static int Get_AssetBundleName(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_AssetBundleName is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeTable.ModelFieldTribeData;
        // A null string is pushed as nil rather than as an empty string, so Lua code can tell an
        // absent name from an empty one. Either branch pushes exactly one value, which is what the
        // return of 1 promises.
        if (instance.AssetBundleName != null)
        {
            lua.PushString(instance.AssetBundleName);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }

    static int Get_PrefabName(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_PrefabName is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeTable.ModelFieldTribeData;
        if (instance.PrefabName != null)
        {
            lua.PushString(instance.PrefabName);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }

    static int Get_AssetBundleVersion(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_AssetBundleVersion is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeTable.ModelFieldTribeData;
        // The version is pushed as a plain Lua integer, like the ids above. No range or sign check
        // is made on this side.
        lua.PushInteger(instance.AssetBundleVersion);
        return 1;
    }

    static int Get_TribeId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_TribeId is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeTable.ModelFieldTribeData;
        lua.PushInteger(instance.TribeId);
        return 1;
    }

    static int Get_Gender(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Gender is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeTable.ModelFieldTribeData;
        lua.PushInteger(instance.Gender);
        return 1;
    }

    static int Get_DetailType(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DetailType is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeTable.ModelFieldTribeData;
        lua.PushInteger(instance.DetailType);
        return 1;
    }

    static int Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeTable.ModelFieldTribeData;
        // The value is cast to UInt64 before PushUInt64. If the field is a signed type, C#'s
        // default unchecked conversion wraps negative values, so -1 would arrive in Lua as
        // 18446744073709551615.
        lua.PushUInt64((UInt64)instance.CreateTime);
        return 1;
    }

    static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeTable.ModelFieldTribeData;
        // A null user id becomes nil, following the same rule as the other string getters.
        if (instance.CreateUserId != null)
        {
            lua.PushString(instance.CreateUserId);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }

    static int Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeTable.ModelFieldTribeData;
        // The update time gets the same unsigned conversion as CreateTime, and Lua receives the
        // raw number with no date formatting.
        lua.PushUInt64((UInt64)instance.UpdateTime);
        return 1;
    }

    static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeTable.ModelFieldTribeData;
        // A null update user id reaches Lua as nil.
        if (instance.UpdateUserId != null)
        {
            lua.PushString(instance.UpdateUserId);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }

    static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeTable.ModelFieldTribeData;
        // This DeleteFlg goes out through PushInteger, so Lua receives a number. The
        // ModelSymbolData binding below pushes its DeleteFlg as a boolean, so scripts see a
        // different kind of value for the same getter name.
        lua.PushInteger(instance.DeleteFlg);
        return 1;
    }
}

/// <summary>
/// Same layout as the ModelFieldTribeData binding, but it wraps
/// ModelFieldTribeHairTable.ModelFieldTribeHairData and adds Get_SetId, for thirteen getters in
/// all.
/// </summary>
public sealed class LuaBind_ModelFieldTribeHairData : ICpLuaModule
{
    public string Name
    {
        get { return "ModelFieldTribeHairData"; }
    }

    public Type OriginalType
    {
        get { return typeof(SELLEVIK.Chopin.ModelFieldTribeHairTable.ModelFieldTribeHairData); }
    }

    public int OpenLib(ILuaState lua)
    {
        // Lua looks functions up by name, so the order of these pairs does not matter. If two
        // pairs shared a name, the later one would overwrite the earlier in the table.
        NameFuncPair[] methods = new NameFuncPair[] 
        {
                new NameFuncPair("Get_ModelTribeHairId", Get_ModelTribeHairId),
                new NameFuncPair("Get_SetId", Get_SetId),
                new NameFuncPair("Get_AssetBundleName", Get_AssetBundleName),
                new NameFuncPair("Get_PrefabName", Get_PrefabName),
                new NameFuncPair("Get_AssetBundleVersion", Get_AssetBundleVersion),
                new NameFuncPair("Get_TribeId", Get_TribeId),
                new NameFuncPair("Get_Gender", Get_Gender),
                new NameFuncPair("Get_DetailType", Get_DetailType),
                new NameFuncPair("Get_CreateTime", Get_CreateTime),
                new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
                new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
                new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
                new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
                new NameFuncPair("New", __New),
        };

        // Gives the table the same self-referencing __index as the other bindings, and the table
        // stays on the stack as the single return value.
        lua.L_NewLib(methods);
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        return 1;
    }

    public static int __New(ILuaState lua)
    {
        // Any arguments passed from Lua are ignored. The name string handed to PushInstance
        // matches the one returned by Name above.
        CpLuaStackControl.PushInstance(lua, "ModelFieldTribeHairData", new SELLEVIK.Chopin.ModelFieldTribeHairTable.ModelFieldTribeHairData());
        return 1;
    }

    static int Get_ModelTribeHairId(ILuaState lua)
    {
        // The error text names the getter, so a Lua error report shows which call was made without
        // an instance in slot 1.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ModelTribeHairId is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeHairTable.ModelFieldTribeHairData;
        lua.PushInteger(instance.ModelTribeHairId);
        return 1;
    }

    static int Get_SetId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SetId is function not static.");
        }

        // SetId is read from the wrapped hair record and pushed as an integer. Like every getter
        // in this binding, it leaves the record unchanged, since only getters and New are
        // registered.
        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeHairTable.ModelFieldTribeHairData;
        lua.PushInteger(instance.SetId);
        return 1;
    }

    static int Get_AssetBundleName(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_AssetBundleName is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeHairTable.ModelFieldTribeHairData;
        // A null asset bundle name on the hair record becomes nil in Lua.
        if (instance.AssetBundleName != null)
        {
            lua.PushString(instance.AssetBundleName);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }

    static int Get_PrefabName(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_PrefabName is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeHairTable.ModelFieldTribeHairData;
        // A null prefab name becomes nil in Lua.
        if (instance.PrefabName != null)
        {
            lua.PushString(instance.PrefabName);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }

    static int Get_AssetBundleVersion(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_AssetBundleVersion is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeHairTable.ModelFieldTribeHairData;
        lua.PushInteger(instance.AssetBundleVersion);
        return 1;
    }

    static int Get_TribeId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_TribeId is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeHairTable.ModelFieldTribeHairData;
        lua.PushInteger(instance.TribeId);
        return 1;
    }

    static int Get_Gender(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Gender is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeHairTable.ModelFieldTribeHairData;
        lua.PushInteger(instance.Gender);
        return 1;
    }

    static int Get_DetailType(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DetailType is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeHairTable.ModelFieldTribeHairData;
        lua.PushInteger(instance.DetailType);
        return 1;
    }

    static int Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeHairTable.ModelFieldTribeHairData;
        // CreateTime is cast to UInt64 and pushed as an unsigned number, with no conversion to a
        // date or string here.
        lua.PushUInt64((UInt64)instance.CreateTime);
        return 1;
    }

    static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeHairTable.ModelFieldTribeHairData;
        // A null creator id becomes nil.
        if (instance.CreateUserId != null)
        {
            lua.PushString(instance.CreateUserId);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }

    static int Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeHairTable.ModelFieldTribeHairData;
        // UpdateTime is pushed through the same unsigned cast as CreateTime.
        lua.PushUInt64((UInt64)instance.UpdateTime);
        return 1;
    }

    static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeHairTable.ModelFieldTribeHairData;
        // A null updater id becomes nil.
        if (instance.UpdateUserId != null)
        {
            lua.PushString(instance.UpdateUserId);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }

    static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelFieldTribeHairTable.ModelFieldTribeHairData;
        // The hair binding also pushes DeleteFlg as an integer, matching the tribe binding.
        lua.PushInteger(instance.DeleteFlg);
        return 1;
    }
}

/// <summary>
/// Binding for ModelSymbolTable.ModelSymbolData, with ten getters. It carries no tribe, gender,
/// detail or version getters, and instead exposes ModelId, ModelName and AnimationControlerName
/// alongside the shared asset, time and user fields.
/// </summary>
public sealed class LuaBind_ModelSymbolData : ICpLuaModule
{
    public string Name
    {
        get { return "ModelSymbolData"; }
    }

    public Type OriginalType
    {
        get { return typeof(SELLEVIK.Chopin.ModelSymbolTable.ModelSymbolData); }
    }

    public int OpenLib(ILuaState lua)
    {
        // Eleven pairs in all: ten getters and the New constructor.
        NameFuncPair[] methods = new NameFuncPair[] 
        {
                new NameFuncPair("Get_ModelId", Get_ModelId),
                new NameFuncPair("Get_ModelName", Get_ModelName),
                new NameFuncPair("Get_AssetBundleName", Get_AssetBundleName),
                new NameFuncPair("Get_PrefabName", Get_PrefabName),
                new NameFuncPair("Get_AnimationControlerName", Get_AnimationControlerName),
                new NameFuncPair("Get_CreateTime", Get_CreateTime),
                new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
                new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
                new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
                new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
                new NameFuncPair("New", __New),
        };

        // Leaves the library table on the stack with __index pointing back to itself, as OpenLib's
        // return value of 1 expects.
        lua.L_NewLib(methods);
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        return 1;
    }

    public static int __New(ILuaState lua)
    {
        // Wraps a default-constructed ModelSymbolData under the "ModelSymbolData" name and ignores
        // any Lua arguments.
        CpLuaStackControl.PushInstance(lua, "ModelSymbolData", new SELLEVIK.Chopin.ModelSymbolTable.ModelSymbolData());
        return 1;
    }

    static int Get_ModelId(ILuaState lua)
    {
        // Only a table in slot 1 gets past this check. Numbers, strings or nil raise the Lua error
        // instead.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ModelId is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelSymbolTable.ModelSymbolData;
        lua.PushInteger(instance.ModelId);
        return 1;
    }

    static int Get_ModelName(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ModelName is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelSymbolTable.ModelSymbolData;
        // A null model name is pushed as nil, so a script testing the result against nil catches a
        // missing name.
        if (instance.ModelName != null)
        {
            lua.PushString(instance.ModelName);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }

    static int Get_AssetBundleName(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_AssetBundleName is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelSymbolTable.ModelSymbolData;
        if (instance.AssetBundleName != null)
        {
            lua.PushString(instance.AssetBundleName);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }

    static int Get_PrefabName(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_PrefabName is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelSymbolTable.ModelSymbolData;
        if (instance.PrefabName != null)
        {
            lua.PushString(instance.PrefabName);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }

    static int Get_AnimationControlerName(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_AnimationControlerName is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelSymbolTable.ModelSymbolData;
        // AnimationControlerName follows the same null-to-nil rule. A non-null value is handed to
        // Lua unchanged.
        if (instance.AnimationControlerName != null)
        {
            lua.PushString(instance.AnimationControlerName);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }

    static int Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelSymbolTable.ModelSymbolData;
        // The creation time is cast to UInt64 before it is pushed, as in the two tribe bindings.
        lua.PushUInt64((UInt64)instance.CreateTime);
        return 1;
    }

    static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelSymbolTable.ModelSymbolData;
        // A null creator id becomes nil.
        if (instance.CreateUserId != null)
        {
            lua.PushString(instance.CreateUserId);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }

    static int Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelSymbolTable.ModelSymbolData;
        // The update time is pushed as an unsigned 64-bit value.
        lua.PushUInt64((UInt64)instance.UpdateTime);
        return 1;
    }

    static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelSymbolTable.ModelSymbolData;
        // A null updater id becomes nil.
        if (instance.UpdateUserId != null)
        {
            lua.PushString(instance.UpdateUserId);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }

    static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ModelSymbolTable.ModelSymbolData;
        // PushBoolean means Lua sees true or false here. A test such as obj:Get_DeleteFlg() == 1,
        // which can hold for the tribe bindings, always yields false for this type, because Lua
        // never treats a boolean as equal to a number.
        lua.PushBoolean(instance.DeleteFlg);
        return 1;
    }
}
