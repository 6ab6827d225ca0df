/*
 * Binds CpEquipmentIntensificationPoint to Lua under the longer name
 * ChopinEquipmentIntensificationPoint, offering New, a get/set pair for each of nine integer bonus
 * stats and an AddPlusPoint call. OpenLib registers all twenty functions in one table that also
 * serves as its own __index. Every function except New expects the instance table as argument 1
 * and raises a Lua error when it is missing. Getters push the stat as a Lua integer and return one
 * result, while setters read the new value from argument 2 and return none, as does AddPlusPoint.
 */
using System;
using UniLua;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_CpEquipmentIntensificationPoint : ICpLuaModule {

    /// <summary>
    /// Scripts see the Chopin-prefixed name, not the C# type name; __New pushes instances under
    /// this same string, so both must change together.
    /// </summary>
    public string Name {
        get {
            return "ChopinEquipmentIntensificationPoint";
        }
    }

    public Type OriginalType {
        get {
            return typeof(CpEquipmentIntensificationPoint);
        }
    }

    public int OpenLib(ILuaState lua) {
        NameFuncPair[] reg = {
            new NameFuncPair("AddPlusPoint", AddPlusPoint),
            new NameFuncPair("Get_PlusHP", Get_PlusHP),
            new NameFuncPair("Set_PlusHP", Set_PlusHP),
            new NameFuncPair("Get_PlusStr", Get_PlusStr),
            new NameFuncPair("Set_PlusStr", Set_PlusStr),
            new NameFuncPair("Get_PlusInt", Get_PlusInt),
            new NameFuncPair("Set_PlusInt", Set_PlusInt),
            new NameFuncPair("Get_PlusVit", Get_PlusVit),
            new NameFuncPair("Set_PlusVit", Set_PlusVit),
            new NameFuncPair("Get_PlusMnd", Get_PlusMnd),
            new NameFuncPair("Set_PlusMnd", Set_PlusMnd),
            new NameFuncPair("Get_PlusAgi", Get_PlusAgi),
            new NameFuncPair("Set_PlusAgi", Set_PlusAgi),
            new NameFuncPair("Get_PlusHit", Get_PlusHit),
            new NameFuncPair("Set_PlusHit", Set_PlusHit),
            new NameFuncPair("Get_PlusDodge", Get_PlusDodge),
            new NameFuncPair("Set_PlusDodge", Set_PlusDodge),
            new NameFuncPair("Get_PlusCri", Get_PlusCri),
            new NameFuncPair("Set_PlusCri", Set_PlusCri),
            new NameFuncPair("New", __New)
        };
        // The table built from reg is duplicated and the copy stored as its own __index field,
        // leaving one table on the stack as the single return value.
        lua.L_NewLib(reg);
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    /// <summary>
    /// Ignores any Lua arguments and always returns a fresh instance whose stats start at whatever
    /// the C# constructor sets.
    /// </summary>
    public static int __New(ILuaState lua) {
        CpLuaStackControl.PushInstance(lua, "ChopinEquipmentIntensificationPoint", 
            new SELLEVIK.Chopin.CpEquipmentIntensificationPoint());
        return 1;
    }

    /// <summary>
    /// Expects three instances: the receiver in slot 1 and two more in slots 2 and 3, as in
    /// obj:AddPlusPoint(a, b).
    /// </summary>
    static int AddPlusPoint(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "AddPlusPoint is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentIntensificationPoint;
        // Unlike the as cast above, these direct casts throw InvalidCastException if slot 2 or 3
        // resolves to an object of another type, while a null result passes through unchanged to
        // AddPlusPoint.
        var arg0 = (SELLEVIK.Chopin.CpEquipmentIntensificationPoint) CpLuaStackControl.ToInstance(lua, 2);
        var arg1 = (SELLEVIK.Chopin.CpEquipmentIntensificationPoint) CpLuaStackControl.ToInstance(lua, 3);
        // All three values are read before the stack is emptied; moving SetTop above the reads
        // would leave nothing in slots 1 to 3 to read. With 0 results returned, nothing left on
        // the stack reaches the caller.
        lua.SetTop(0);
        obj.AddPlusPoint(arg0, arg1);
        return 0;
    }

    static int Get_PlusHP(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_PlusHP is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentIntensificationPoint;
        // Each getter returns exactly one value, the current stat, so obj:Get_PlusHP() can be used
        // directly inside a Lua expression.
        lua.PushInteger(obj.PlusHP);
        return 1;
    }

    /// <summary>
    /// Same instance check as the getters: obj.Set_PlusHP(10) with dot syntax puts 10 in slot 1,
    /// fails IsTable and raises an error instead of writing the stat.
    /// </summary>
    static int Set_PlusHP(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Set_PlusHP is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentIntensificationPoint;
        // ToInteger yields 0 for a missing or non-numeric argument, so a bare obj:Set_PlusHP()
        // resets the stat to 0. ToInteger truncates larger Lua integers to int by keeping the low
        // 32 bits, so 4294967297 becomes 1. Every setter below follows this rule.
        obj.PlusHP = lua.ToInteger(2);
        // Returning 0 leaves no results, so obj:Set_PlusHP(10) evaluates to nothing in Lua rather
        // than to the new value.
        return 0;
    }

    static int Get_PlusStr(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_PlusStr is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentIntensificationPoint;
        lua.PushInteger(obj.PlusStr);
        return 1;
    }

    static int Set_PlusStr(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Set_PlusStr is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentIntensificationPoint;
        obj.PlusStr = lua.ToInteger(2);
        return 0;
    }

    static int Get_PlusInt(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_PlusInt is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentIntensificationPoint;
        lua.PushInteger(obj.PlusInt);
        return 1;
    }

    static int Set_PlusInt(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Set_PlusInt is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentIntensificationPoint;
        obj.PlusInt = lua.ToInteger(2);
        return 0;
    }

    static int Get_PlusVit(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_PlusVit is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentIntensificationPoint;
        lua.PushInteger(obj.PlusVit);
        return 1;
    }

    static int Set_PlusVit(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Set_PlusVit is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentIntensificationPoint;
        obj.PlusVit = lua.ToInteger(2);
        return 0;
    }

    static int Get_PlusMnd(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_PlusMnd is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentIntensificationPoint;
        lua.PushInteger(obj.PlusMnd);
        return 1;
    }

    static int Set_PlusMnd(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Set_PlusMnd is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentIntensificationPoint;
        obj.PlusMnd = lua.ToInteger(2);
        return 0;
    }

    static int Get_PlusAgi(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_PlusAgi is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentIntensificationPoint;
        lua.PushInteger(obj.PlusAgi);
        return 1;
    }

    static int Set_PlusAgi(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Set_PlusAgi is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentIntensificationPoint;
        obj.PlusAgi = lua.ToInteger(2);
        return 0;
    }

    static int Get_PlusHit(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_PlusHit is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentIntensificationPoint;
        lua.PushInteger(obj.PlusHit);
        return 1;
    }

    static int Set_PlusHit(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Set_PlusHit is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentIntensificationPoint;
        obj.PlusHit = lua.ToInteger(2);
        return 0;
    }

    static int Get_PlusDodge(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_PlusDodge is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentIntensificationPoint;
        lua.PushInteger(obj.PlusDodge);
        return 1;
    }

    static int Set_PlusDodge(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Set_PlusDodge is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentIntensificationPoint;
        obj.PlusDodge = lua.ToInteger(2);
        return 0;
    }

    static int Get_PlusCri(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_PlusCri is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentIntensificationPoint;
        lua.PushInteger(obj.PlusCri);
        return 1;
    }

    static int Set_PlusCri(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Set_PlusCri is function not static.");
        }
        // Each stat is read and written on its own; no getter or setter in this binding touches
        // any stat but its own.
        var obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentIntensificationPoint;
        obj.PlusCri = lua.ToInteger(2);
        return 0;
    }
}
