/*
 * Exposes ElementResistData to Lua as a module table that is its own __index, with a constructor
 * and getters for three fields. Each getter reads the instance table passed as argument 1 and
 * returns one value. ResistLevel goes out as a Lua integer, while BaseValue and AddWeaponValue go
 * out as Lua numbers.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.ElementResistTable;

public sealed class LuaBind_ElementResistData : ICpLuaModule
{
    public LuaBind_ElementResistData() { }
    public string Name { get { return "ElementResistData"; } }
    public Type OriginalType { get { return typeof(ElementResistData); } }
    /// <summary>
    /// After L_NewLib, PushValue(-1) and SetField(-2, "__index") set T.__index = T and leave just T
    /// to return.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] reg = new NameFuncPair[]
        {
            new NameFuncPair("Get_ResistLevel", Get_ResistLevel),
            new NameFuncPair("Get_BaseValue", Get_BaseValue),
            new NameFuncPair("Get_AddWeaponValue", Get_AddWeaponValue),
            new NameFuncPair("New", __New),
        };

        lua.L_NewLib(reg);

        lua.PushValue(-1);

        lua.SetField(-2, "__index");

        return 1;
    }
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "ElementResistData", new ElementResistData());

        return 1;
    }


    private static int Get_ResistLevel(ILuaState lua)
    {
        // A call without the instance table as argument 1 raises a Lua error.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ResistLevel is function not static.");
        }

        ElementResistData obj = CpLuaStackControl.ToInstance(lua, 1) as ElementResistData;

        lua.PushInteger(obj.ResistLevel);
        return 1;
    }


    private static int Get_BaseValue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_BaseValue is function not static.");
        }

        ElementResistData obj = CpLuaStackControl.ToInstance(lua, 1) as ElementResistData;

        // Pushed with PushNumber, so it reaches Lua as a floating-point number rather than an
        // integer.
        lua.PushNumber(obj.BaseValue);
        return 1;
    }


    private static int Get_AddWeaponValue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_AddWeaponValue is function not static.");
        }

        ElementResistData obj = CpLuaStackControl.ToInstance(lua, 1) as ElementResistData;

        lua.PushNumber(obj.AddWeaponValue);
        return 1;
    }



}
