/*
 * Exposes rows of the tutorial popup table to Lua in the same way. OpenLib registers eight field
 * getters and New in one self-indexed library table, and New wraps a fresh TutorialPopupData. Each
 * getter unwraps its first argument with CpLuaStackControl.ToInstance and pushes one field. The
 * five text fields turn null into nil, and the id, value and delete flag are pushed as integers.
 */
using System;
using UniLua;

using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.TutorialPopupTable;

public sealed class LuaBind_TutorialPopupData : ICpLuaModule
{
    public LuaBind_TutorialPopupData()
    {
    }

    /// <summary>
    /// Matches the type tag "TutorialPopupData" that __New passes to PushInstance.
    /// </summary>
    public string Name
    {
        get { return "TutorialPopupData"; }
    }

    public Type OriginalType
    {
        get { return typeof(TutorialPopupData); }
    }

    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] reg = {
            new NameFuncPair("Get_TutorialPopupId", Get_TutorialPopupId),
            new NameFuncPair("Get_IconSpriteName", Get_IconSpriteName),
            new NameFuncPair("Get_TutorialPopupTitle", Get_TutorialPopupTitle),
            new NameFuncPair("Get_TutorialPopupImgPath", Get_TutorialPopupImgPath),
            new NameFuncPair("Get_TutorialPopupDescription", Get_TutorialPopupDescription),
            new NameFuncPair("Get_EventFlagSearchKey", Get_EventFlagSearchKey),
            new NameFuncPair("Get_TutorialPopupValue", Get_TutorialPopupValue),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New)
        };

        lua.L_NewLib(reg);

        // Duplicates the library and sets lib.__index = lib, which leaves only the library on the
        // stack as the single returned result. Method calls on instances look up the getters
        // through this field.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        return 1;
    }

    /// <summary>
    /// Reads no arguments, pushes one wrapped TutorialPopupData built with its parameterless
    /// constructor, and returns 1.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "TutorialPopupData", new TutorialPopupData());
        return 1;
    }

    static int Get_TutorialPopupId(ILuaState lua)
    {
        // Argument 1 must be the instance table, as in obj:Get_TutorialPopupId(). A call on the
        // library without one raises the Lua error below.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_TutorialPopupId is function not static.");
        }

        // If the table wraps another type, the as cast yields null and the field read throws a
        // NullReferenceException.
        TutorialPopupData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialPopupData;

        lua.PushInteger(data.TutorialPopupId);

        return 1;
    }

    static int Get_IconSpriteName(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_IconSpriteName is function not static.");
        }

        TutorialPopupData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialPopupData;

        // A null sprite name reaches Lua as nil, so the getter always returns exactly one value.
        if (data.IconSpriteName == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(data.IconSpriteName);
        }

        return 1;
    }

    static int Get_TutorialPopupTitle(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_TutorialPopupTitle is function not static.");
        }

        TutorialPopupData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialPopupData;

        if (data.TutorialPopupTitle == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(data.TutorialPopupTitle);
        }

        return 1;
    }

    static int Get_TutorialPopupImgPath(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_TutorialPopupImgPath is function not static.");
        }

        TutorialPopupData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialPopupData;

        if (data.TutorialPopupImgPath == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(data.TutorialPopupImgPath);
        }

        return 1;
    }

    static int Get_TutorialPopupDescription(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_TutorialPopupDescription is function not static.");
        }

        TutorialPopupData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialPopupData;

        if (data.TutorialPopupDescription == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(data.TutorialPopupDescription);
        }

        return 1;
    }

    static int Get_EventFlagSearchKey(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EventFlagSearchKey is function not static.");
        }

        TutorialPopupData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialPopupData;

        // EventFlagSearchKey gets the same null-to-nil handling as the other text fields.
        if (data.EventFlagSearchKey == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(data.EventFlagSearchKey);
        }

        return 1;
    }

    static int Get_TutorialPopupValue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_TutorialPopupValue is function not static.");
        }

        TutorialPopupData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialPopupData;

        // Numeric fields from here on use PushInteger with no null check.
        lua.PushInteger(data.TutorialPopupValue);

        return 1;
    }

    static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        TutorialPopupData data = CpLuaStackControl.ToInstance(lua, 1) as TutorialPopupData;

        // DeleteFlg is pushed as a number, not a Lua boolean, so scripts must compare it
        // numerically.
        lua.PushInteger(data.DeleteFlg);

        return 1;
    }
}
