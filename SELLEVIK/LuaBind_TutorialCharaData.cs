/*
 * Exposes rows of the tutorial character table to Lua scripts as a library of read-only getters
 * plus a constructor. OpenLib puts every getter and New into one table and makes that table its
 * own __index, so an object whose metatable is that table finds the getters through method syntax.
 * Each getter expects the object as its first argument. It unwraps the TutorialCharaData with
 * CpLuaStackControl.ToInstance, pushes one field and reports one result. Numeric fields go through
 * PushInteger, and the two text fields turn null into nil.
 */
using System;
using UniLua;

using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.TutorialCharaTable;

/// <summary>
/// Keeps no fields, so each call to OpenLib builds a fresh library table on whatever Lua state it
/// is given.
/// </summary>
public sealed class LuaBind_TutorialCharaData : ICpLuaModule
{
    public LuaBind_TutorialCharaData()
    {
    }

    /// <summary>
    /// __New passes the same literal text "TutorialCharaData" to PushInstance as the tag for new
    /// instances.
    /// </summary>
    public string Name
    {
        get { return "TutorialCharaData"; }
    }

    /// <summary>
    /// The row type this binding wraps: the nested TutorialCharaData, which the using static import
    /// of TutorialCharaTable lets the file name without qualification.
    /// </summary>
    public Type OriginalType
    {
        get { return typeof(TutorialCharaData); }
    }

    /// <summary>
    /// Builds the library and leaves it on the stack. The returned 1 tells the Lua runtime that the
    /// single result is that library table.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        // Each Lua name maps to the static method of the same name below, except "New", which maps
        // to __New.
        NameFuncPair[] reg = {
            new NameFuncPair("Get_TutorialCharaId", Get_TutorialCharaId),
            new NameFuncPair("Get_TribeId", Get_TribeId),
            new NameFuncPair("Get_GenderId", Get_GenderId),
            new NameFuncPair("Get_SurfacePalette", Get_SurfacePalette),
            new NameFuncPair("Get_HairType", Get_HairType),
            new NameFuncPair("Get_HairPalette", Get_HairPalette),
            new NameFuncPair("Get_EyeType", Get_EyeType),
            new NameFuncPair("Get_EyePalette", Get_EyePalette),
            new NameFuncPair("Get_Helmet", Get_Helmet),
            new NameFuncPair("Get_Armor", Get_Armor),
            new NameFuncPair("Get_Gauntlet", Get_Gauntlet),
            new NameFuncPair("Get_Boots", Get_Boots),
            new NameFuncPair("Get_RightWeapon", Get_RightWeapon),
            new NameFuncPair("Get_LeftWeapon", Get_LeftWeapon),
            new NameFuncPair("Get_SubWeapon1", Get_SubWeapon1),
            new NameFuncPair("Get_SubWeapon2", Get_SubWeapon2),
            new NameFuncPair("Get_SubWeapon3", Get_SubWeapon3),
            new NameFuncPair("Get_SubWeapon4", Get_SubWeapon4),
            new NameFuncPair("Get_TutorialCharaName", Get_TutorialCharaName),
            new NameFuncPair("Get_TutorialCharaDescription", Get_TutorialCharaDescription),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New)
        };

        lua.L_NewLib(reg);

        // Stack trace: after L_NewLib the stack is [lib]. PushValue(-1) makes it [lib, lib], and
        // SetField(-2, "__index") pops the copy and stores lib.__index = lib, leaving [lib].
        // Without this step, obj:Get_HairType() on an object whose metatable is lib would find no
        // method.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        return 1;
    }

    /// <summary>
    /// Lua-side New(): it reads no arguments, so anything passed to New is ignored. It pushes a
    /// wrapper around a TutorialCharaData built with its parameterless constructor and returns 1
    /// for that one value.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "TutorialCharaData", new TutorialCharaData());
        return 1;
    }

    /// <summary>
    /// Called as obj:Get_TutorialCharaId(), which puts obj at stack index 1. A dot call with no
    /// argument, or with a non-table first argument, fails the check below.
    /// </summary>
    static int Get_TutorialCharaId(ILuaState lua)
    {
        // This is the case the error text calls static: a call made on the library without an
        // instance. IsTable only checks the Lua type and does not check that the table wraps this
        // row type.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_TutorialCharaId is function not static.");
        }

        // The as cast yields null when the table holds an object of another type, and reading
        // data.TutorialCharaId then throws a NullReferenceException.
        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        lua.PushInteger(data.TutorialCharaId);

        return 1;
    }

    /// <summary>
    /// Follows the Get_TutorialCharaId pattern: check for an instance, unwrap it, push one integer
    /// field and return 1. Every getter through Get_SubWeapon4 differs only in the field it reads
    /// and its error text.
    /// </summary>
    static int Get_TribeId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_TribeId is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        lua.PushInteger(data.TribeId);

        return 1;
    }

    static int Get_GenderId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_GenderId is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        lua.PushInteger(data.GenderId);

        return 1;
    }

    static int Get_SurfacePalette(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SurfacePalette is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        lua.PushInteger(data.SurfacePalette);

        return 1;
    }

    static int Get_HairType(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_HairType is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        lua.PushInteger(data.HairType);

        return 1;
    }

    static int Get_HairPalette(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_HairPalette is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        lua.PushInteger(data.HairPalette);

        return 1;
    }

    static int Get_EyeType(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EyeType is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        lua.PushInteger(data.EyeType);

        return 1;
    }

    static int Get_EyePalette(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EyePalette is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        lua.PushInteger(data.EyePalette);

        return 1;
    }

    static int Get_Helmet(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Helmet is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        lua.PushInteger(data.Helmet);

        return 1;
    }

    static int Get_Armor(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Armor is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        lua.PushInteger(data.Armor);

        return 1;
    }

    static int Get_Gauntlet(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Gauntlet is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        lua.PushInteger(data.Gauntlet);

        return 1;
    }

    static int Get_Boots(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Boots is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        lua.PushInteger(data.Boots);

        return 1;
    }

    static int Get_RightWeapon(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_RightWeapon is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        lua.PushInteger(data.RightWeapon);

        return 1;
    }

    static int Get_LeftWeapon(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_LeftWeapon is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        lua.PushInteger(data.LeftWeapon);

        return 1;
    }

    static int Get_SubWeapon1(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SubWeapon1 is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        lua.PushInteger(data.SubWeapon1);

        return 1;
    }

    static int Get_SubWeapon2(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SubWeapon2 is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        lua.PushInteger(data.SubWeapon2);

        return 1;
    }

    static int Get_SubWeapon3(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SubWeapon3 is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        lua.PushInteger(data.SubWeapon3);

        return 1;
    }

    static int Get_SubWeapon4(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SubWeapon4 is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        lua.PushInteger(data.SubWeapon4);

        return 1;
    }

    /// <summary>
    /// A null TutorialCharaName is pushed as nil, so Lua always receives exactly one value, either
    /// a string or nil.
    /// </summary>
    static int Get_TutorialCharaName(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_TutorialCharaName is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        if (data.TutorialCharaName == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(data.TutorialCharaName);
        }

        return 1;
    }

    static int Get_TutorialCharaDescription(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_TutorialCharaDescription is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        // Uses the same null-to-nil mapping as Get_TutorialCharaName, applied to the description.
        if (data.TutorialCharaDescription == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(data.TutorialCharaDescription);
        }

        return 1;
    }

    /// <summary>
    /// DeleteFlg goes through PushInteger like the other numeric getters, so scripts receive a
    /// number rather than a Lua boolean.
    /// </summary>
    static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        TutorialCharaData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialCharaData;

        lua.PushInteger(data.DeleteFlg);

        return 1;
    }
}
