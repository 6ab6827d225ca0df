/*
 * Binds the nested CpBattleCharaParameter.ELEMENT_RESIST type to Lua under the name
 * "ElementResist". That name differs from the C# type name, and it is what both Name and the
 * constructor use. OpenLib builds a module table that is its own __index, holding one getter per
 * element plus New. Unlike plain field getters, each of these calls a method on the instance. Each
 * also clears the Lua stack before that call, so the integer it pushes is the only value left for
 * the single return.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin;

public sealed class LuaBind_ELEMENT_RESIST : ICpLuaModule
{
    public LuaBind_ELEMENT_RESIST() { }
    public string Name { get { return "ElementResist"; } }
    public Type OriginalType { get { return typeof(CpBattleCharaParameter.ELEMENT_RESIST); } }
    /// <summary>
    /// Leaves [T] on the stack: the library table, after PushValue(-1) and SetField(-2, "__index")
    /// store a copy of it as its own __index entry.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] reg = new NameFuncPair[]
        {
            new NameFuncPair("GetFire", GetFire),
            new NameFuncPair("GetIce", GetIce),
            new NameFuncPair("GetWind", GetWind),
            new NameFuncPair("GetThunder", GetThunder),
            new NameFuncPair("GetLight", GetLight),
            new NameFuncPair("GetDark", GetDark),
            new NameFuncPair("New", __New),
        };

        lua.L_NewLib(reg);

        lua.PushValue(-1);

        lua.SetField(-2, "__index");

        return 1;
    }
    /// <summary>
    /// Wraps a fresh default ELEMENT_RESIST under "ElementResist", the same string Name returns.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "ElementResist", new CpBattleCharaParameter.ELEMENT_RESIST());

        return 1;
    }


    private static int GetFire(ILuaState lua)
    {
        // Argument 1 must be the instance table, as supplied by method-call syntax; any other
        // value raises a Lua error.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GetFire is function not static.");
        }

        CpBattleCharaParameter.ELEMENT_RESIST obj = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaParameter.ELEMENT_RESIST;
        // SetTop(0) drops self and any extra arguments, and obj stays usable because it was
        // already read from the stack. After this, GetFire's result is the stack's only entry: a
        // call obj:GetFire(5) goes from [self, 5] to [] to [result].
        lua.SetTop(0);

        int result = obj.GetFire();
        lua.PushInteger(result);
        return 1;
    }


    private static int GetIce(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GetIce is function not static.");
        }

        CpBattleCharaParameter.ELEMENT_RESIST obj = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaParameter.ELEMENT_RESIST;
        lua.SetTop(0);

        int result = obj.GetIce();
        lua.PushInteger(result);
        return 1;
    }


    private static int GetWind(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GetWind is function not static.");
        }

        CpBattleCharaParameter.ELEMENT_RESIST obj = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaParameter.ELEMENT_RESIST;
        lua.SetTop(0);

        int result = obj.GetWind();
        lua.PushInteger(result);
        return 1;
    }


    private static int GetThunder(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GetThunder is function not static.");
        }

        CpBattleCharaParameter.ELEMENT_RESIST obj = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaParameter.ELEMENT_RESIST;
        lua.SetTop(0);

        int result = obj.GetThunder();
        lua.PushInteger(result);
        return 1;
    }


    private static int GetLight(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GetLight is function not static.");
        }

        CpBattleCharaParameter.ELEMENT_RESIST obj = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaParameter.ELEMENT_RESIST;
        lua.SetTop(0);

        int result = obj.GetLight();
        lua.PushInteger(result);
        return 1;
    }


    private static int GetDark(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GetDark is function not static.");
        }

        CpBattleCharaParameter.ELEMENT_RESIST obj = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaParameter.ELEMENT_RESIST;
        lua.SetTop(0);

        int result = obj.GetDark();
        lua.PushInteger(result);
        return 1;
    }



}
