/*
 * Exposes a battle ability container to Lua as a library table of static wrapper functions.
 * OpenLib registers the wrappers, and New pushes a fresh container instance. Each wrapper expects
 * the instance as argument 1, as with colon-call syntax. It converts that argument back to the C#
 * object through CpLuaStackControl, reads any further arguments, calls the matching container
 * member and pushes exactly one result. Null results become nil, lists become arrays, and
 * references that are not plain values are passed as light userdata.
 */
using System;
using UnityEngine;

using UniLua;

using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.AbilityTable;

public sealed class LuaBind_CpBattleLuaAbilityContainer : ICpLuaModule
{
    public LuaBind_CpBattleLuaAbilityContainer()
    {
    }

    public string Name { get { return "CpBattleLuaAbilityContainer"; } }
    public Type OriginalType { get { return typeof(CpBattleLuaAbilityContainer); } }

    public int OpenLib(ILuaState lua)
    {
        var define = new NameFuncPair[]
        {
        new NameFuncPair("InitAbilityThread", InitAbilityThread),
        new NameFuncPair("GetAbility", GetAbility),
        new NameFuncPair("GetAbilityByIndex", GetAbilityByIndex),
        new NameFuncPair("GetAbilityIDList", GetAbilityIDList),
        new NameFuncPair("GetAbilityFunction", GetAbilityFunction),
        new NameFuncPair("GetAbilityIndex", GetAbilityIndex),
        new NameFuncPair("GetAbilityList", GetAbilityList),
        new NameFuncPair("IsAction", IsAction),
        new NameFuncPair("Get_ReserveRemoveStatusIDList", Get_ReserveRemoveStatusIDList),
        new NameFuncPair("New", __New)
        };

        lua.L_NewLib(define);

        // The library table is copied and stored under its own __index key. A table that uses it
        // as a metatable then resolves method lookups to these functions.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        // The library table is the single value left on the stack for the loader.
        return 1;
    }

    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "CpBattleLuaAbilityContainer", new CpBattleLuaAbilityContainer());
        return 1;
    }

    private static int InitAbilityThread(ILuaState lua)
    {
        // The instance must come first as a table. A dot-style call with no instance is rejected
        // with an error instead of failing on a null object later.
        if (!lua.IsTable(1)) {
            return lua.L_Error("InitAbilityThread is function not static.");
        }

        var obj = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaAbilityContainer;
        var arg2 = (CpBattleLuaSystem)CpLuaStackControl.ToInstance(lua, 2);
        // All arguments are read before the stack is cleared. After the clear, the value pushed
        // next is the only thing on the stack, and that is what the returned count of 1 refers to.
        lua.SetTop(0);

        obj.InitAbilityThread(arg2);
        return 0;
    }

    private static int GetAbility(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("GetAbility is function not static.");
        }

        var obj = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaAbilityContainer;
        // The ability identifier is taken as an integer from the second stack slot.
        var arg2 = lua.ToInteger(2);
        lua.SetTop(0);

        var result = obj.GetAbility(arg2);
        // The result is pushed under the type name it is registered with on the Lua side.
        CpLuaStackControl.PushInstance(lua, "BattleLuaAbility", result);
        return 1;
    }

    private static int GetAbilityByIndex(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("GetAbilityByIndex is function not static.");
        }

        var obj = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaAbilityContainer;
        var arg2 = lua.ToInteger(2);
        lua.SetTop(0);

        var result = obj.GetAbilityByIndex(arg2);
        CpLuaStackControl.PushInstance(lua, "BattleLuaAbility", result);
        return 1;
    }

    private static int GetAbilityIDList(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("GetAbilityIDList is function not static.");
        }

        var obj = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaAbilityContainer;
        lua.SetTop(0);

        var result = obj.GetAbilityIDList();
        if (result == null) {
            lua.PushNil();

            return 1;
        }

        // The IDs are copied one by one into an object array, in the same order, for PushArray.
        // For example, a result of length 3 produces a three-element array with matching order.
        var idx = 0;
        var ids = new object[result.Length];
        foreach (var element in result) {
            ids[idx] = element;
            ++idx;
        }

        CpLuaStackControl.PushArray(lua, ids);
        return 1;
    }

    private static int GetAbilityFunction(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("GetAbilityFunction is function not static.");
        }

        var obj = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaAbilityContainer;
        var arg2 = lua.ToInteger(2);
        lua.SetTop(0);

        var result = obj.GetAbilityFunction(arg2);
        if (result == null) {
            lua.PushNil();

            return 1;
        }

        // The function is pushed as light userdata. Lua receives an opaque handle that it can pass
        // back to C#, not a value it can call directly.
        lua.PushLightUserData(result);
        return 1;
    }

    private static int GetAbilityIndex(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("GetAbilityIndex is function not static.");
        }

        var obj = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaAbilityContainer;
        // The second argument must be an AbilityData instance. Only its AbilityId is used for the
        // lookup.
        var arg2 = (AbilityData)CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);

        var result = obj.GetAbilityIndex(arg2.AbilityId);
        lua.PushInteger(result);
        return 1;
    }

    private static int GetAbilityList(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("GetAbilityList is function not static.");
        }

        var obj = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaAbilityContainer;
        lua.SetTop(0);

        var result = obj.GetAbilityList();
        if (result == null) {
            lua.PushNil();

            return 1;
        }

        // The list is passed to PushArray as returned, with no element copy, unlike
        // GetAbilityIDList.
        CpLuaStackControl.PushArray(lua, result);
        return 1;
    }

    private static int IsAction(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("IsAction is function not static.");
        }

        var obj = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaAbilityContainer;
        lua.SetTop(0);

        var result = obj.IsAction();
        lua.PushBoolean(result);
        return 1;
    }

    private static int Get_ReserveRemoveStatusIDList(ILuaState lua)
    {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_ReserveRemoveStatusIDList is function not static.");
        }

        // This wrapper reads a property and does not clear the stack. Because 1 is returned, Lua
        // still receives only the topmost pushed value, not the leftover instance argument.
        var obj = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaAbilityContainer;

        if (obj.ReserveRemoveStatusIDList == null) {
            lua.PushNil();

            return 1;
        }

        lua.PushLightUserData(obj.ReserveRemoveStatusIDList);
        return 1;
    }
}
