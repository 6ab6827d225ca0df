/*
 * Exposes CpBattleCharaParameter objects to Lua. OpenLib registers callbacks that take the object
 * as their first argument, check that it is a table, and then call into or read from the wrapped
 * C# instance. Callbacks that take an index read it from slot 2 before clearing the stack, then
 * push one result. PersonalData, ElementResist and weapon data are wrapped with PushInstance under
 * a type name. The status-resist and ID list members are pushed as light userdata, or as nil when
 * unset.
 */
using System;

using UniLua;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;

/// <summary>
/// バトルキャラクターのパラメーター情報.
/// </summary>
public sealed class LuaBind_CpBattleCharaParameter : ICpLuaModule
{
    public LuaBind_CpBattleCharaParameter()
        : base()
    {
    }

    /// <summary>
    /// Name must match the string used in __New, and GetParameter in the enemy module tags its
    /// result with this same string.
    /// </summary>
    public string      Name         { get { return "CpBattleCharaParameter"; } }
    public System.Type OriginalType { get { return typeof(CpBattleCharaParameter); } }

    public int OpenLib(ILuaState lua)
    {
        // The array has fourteen entries including New, and its declared length must match the
        // initializer count. No setters are registered, so scripts cannot replace any member
        // through this module.
        NameFuncPair[] reg = new NameFuncPair[14] {
          new NameFuncPair("Get_Weapon", Get_Weapon) 
        , new NameFuncPair("MaxAbilitySlot", MaxAbilitySlot) 
        , new NameFuncPair("MaxWeaponSlot", MaxWeaponSlot) 
        , new NameFuncPair("MaxBattlePassive", MaxBattlePassive) 
        , new NameFuncPair("GetAbilityNum", GetAbilityNum) 
        , new NameFuncPair("GetAbilityID", GetAbilityID) 
        , new NameFuncPair("GetBattlePassiveNum", GetBattlePassiveNum) 
        , new NameFuncPair("GetBattlePassiveID", GetBattlePassiveID) 
        , new NameFuncPair("Get_PersonalData", Get_PersonalData) 
        , new NameFuncPair("Get_ElementResist", Get_ElementResist) 
        , new NameFuncPair("Get_StatusStateResist", Get_StatusStateResist) 
        , new NameFuncPair("Get_AbilityIDList", Get_AbilityIDList) 
        , new NameFuncPair("Get_BattlePassiveList", Get_BattlePassiveList) 
        , new NameFuncPair("New", __New) 
        };
        lua.L_NewLib(reg);

        // Pointing __index back at the table lets objects that use it as a metatable find these
        // functions by name.
        lua.PushValue(-1);              /* push metatable */
        lua.SetField(-2, "__index");    /* metatable.__index = metatable */

        return 1;
    }

    /// <summary>
    /// New takes no instance and ignores any arguments; it pushes a fresh default object under the
    /// module name.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "CpBattleCharaParameter", new CpBattleCharaParameter());
        return 1;
    }

    private static int Get_Weapon(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Weapon is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaParameter;

        int index;

        // The index is read before SetTop(0), which would discard slot 2. With no index given,
        // ToInteger yields 0, so p:Get_Weapon() calls Get_Weapon(0).
        index = lua.ToInteger(2);

        lua.SetTop(0);

        CpBattleCharaParameter.WEAPON_DATA retbuf = scriptOwner.Get_Weapon(index);
        // The weapon data is tagged "WeaponData". No bounds check happens here, so out-of-range
        // handling is left to the C# Get_Weapon.
        CpLuaStackControl.PushInstance(lua, "WeaponData", retbuf);

        return 1;
    }

    private static int MaxAbilitySlot(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("MaxAbilitySlot is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaParameter;

        lua.SetTop(0);

        // Only the object is needed, so the stack is cleared first and the int result becomes the
        // sole return value.
        int retbuf = scriptOwner.MaxAbilitySlot();
        lua.PushInteger(retbuf);

        return 1;
    }

    private static int MaxWeaponSlot(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("MaxWeaponSlot is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaParameter;

        lua.SetTop(0);

        int retbuf = scriptOwner.MaxWeaponSlot();
        lua.PushInteger(retbuf);

        return 1;
    }

    private static int MaxBattlePassive(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("MaxBattlePassive is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaParameter;

        lua.SetTop(0);

        int retbuf = scriptOwner.MaxBattlePassive();
        lua.PushInteger(retbuf);

        return 1;
    }

    private static int GetAbilityNum(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GetAbilityNum is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaParameter;

        lua.SetTop(0);

        // Only the count is returned here. Individual entries are reached through GetAbilityID
        // with an index, since Get_AbilityIDList hands Lua only an opaque light userdata.
        int retbuf = scriptOwner.GetAbilityNum();
        lua.PushInteger(retbuf);

        return 1;
    }

    private static int GetAbilityID(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GetAbilityID is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaParameter;

        int index;

        index = lua.ToInteger(2);

        lua.SetTop(0);

        // The index from slot 2 is passed unchanged: p:GetAbilityID(2) calls GetAbilityID(2) on
        // the C# side, with no shift between Lua's 1-based habit and the callee's indexing.
        int retbuf = scriptOwner.GetAbilityID(index);
        lua.PushInteger(retbuf);

        return 1;
    }

    private static int GetBattlePassiveNum(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GetBattlePassiveNum is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaParameter;

        lua.SetTop(0);

        int retbuf = scriptOwner.GetBattlePassiveNum();
        lua.PushInteger(retbuf);

        return 1;
    }

    private static int GetBattlePassiveID(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GetBattlePassiveID is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaParameter;

        int index;

        index = lua.ToInteger(2);

        lua.SetTop(0);

        int retbuf = scriptOwner.GetBattlePassiveID(index);
        lua.PushInteger(retbuf);

        return 1;
    }

    private static int Get_PersonalData(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_PersonalData is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaParameter;

        // Unlike the list getters, PersonalData is wrapped as an instance with its own type name
        // and does not go through the nil branch used below.
        CpLuaStackControl.PushInstance(lua, "PersonalData", scriptOwner.PersonalData);

        return 1;
    }

    private static int Get_ElementResist(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ElementResist is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaParameter;

        CpLuaStackControl.PushInstance(lua, "ElementResist", scriptOwner.ElementResist);

        return 1;
    }

    private static int Get_StatusStateResist(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_StatusStateResist is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaParameter;

        // A null reference becomes Lua nil, so scripts can test the result with if before passing
        // it on.
        if (scriptOwner.StatusStateResist == null) 
        {
            lua.PushNil();
        }
        else 
        {
            // Light userdata carries the reference without a per-value metatable, so Lua cannot
            // index it or call methods on it; it is only useful when handed back to C# code.
            lua.PushLightUserData(scriptOwner.StatusStateResist);
        }

        return 1;
    }

    private static int Get_AbilityIDList(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_AbilityIDList is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaParameter;

        if (scriptOwner.AbilityIDList == null) 
        {
            lua.PushNil();
        }
        else 
        {
            // Follows the same nil-or-light-userdata rule as StatusStateResist.
            lua.PushLightUserData(scriptOwner.AbilityIDList);
        }

        return 1;
    }

    private static int Get_BattlePassiveList(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_BattlePassiveList is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaParameter;

        if (scriptOwner.BattlePassiveList == null) 
        {
            lua.PushNil();
        }
        else 
        {
            // Follows the same rule: nil when unset, otherwise an opaque light userdata reference.
            lua.PushLightUserData(scriptOwner.BattlePassiveList);
        }

        return 1;
    }

}
