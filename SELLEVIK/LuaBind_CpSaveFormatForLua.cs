/*
 * Exposes a CpSaveFormatForLua to Lua scripts as a module table of read-only accessors plus a
 * constructor. OpenLib makes the table its own __index, so the table can serve as the metatable
 * for wrapped instances. Each accessor takes the instance table as argument 1, unwraps it through
 * CpLuaStackControl.ToInstance and pushes one field. Get_EquipmentInfo instead wraps the nested
 * object under "CpEquipmentInfo", which is a different module name.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin;

public sealed class LuaBind_CpSaveFormatForLua : ICpLuaModule
{
    public LuaBind_CpSaveFormatForLua() { }
    public string Name { get { return "CpSaveFormatForLua"; } }
    public Type OriginalType { get { return typeof(CpSaveFormatForLua); } }
    /// <summary>
    /// Stack trace: L_NewLib leaves the new table T alone on the stack, and PushValue(-1) gives [T,
    /// T]. SetField(-2, "__index") then pops the copy and stores T.__index = T, leaving [T], which
    /// the return of 1 hands back as the module's single result.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] reg = new NameFuncPair[]
        {
            new NameFuncPair("Get_MainJobId", Get_MainJobId),
            new NameFuncPair("Get_MainJobLevel", Get_MainJobLevel),
            new NameFuncPair("Get_SubJobId", Get_SubJobId),
            new NameFuncPair("Get_SubJobLevel", Get_SubJobLevel),
            new NameFuncPair("Get_EquipmentInfo", Get_EquipmentInfo),
            new NameFuncPair("New", __New),
        };

        lua.L_NewLib(reg);

        lua.PushValue(-1);

        lua.SetField(-2, "__index");

        return 1;
    }
    /// <summary>
    /// Lua-callable constructor: wraps a new default CpSaveFormatForLua under the same string Name
    /// reports and returns that one value.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "CpSaveFormatForLua", new CpSaveFormatForLua());

        return 1;
    }


    private static int Get_MainJobId(ILuaState lua)
    {
        // Only method-call syntax passes the instance table as argument 1; a call without it
        // raises a Lua error instead of reading a field.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_MainJobId is function not static.");
        }

        CpSaveFormatForLua obj = CpLuaStackControl.ToInstance(lua, 1) as CpSaveFormatForLua;

        lua.PushInteger(obj.MainJobId);
        return 1;
    }


    private static int Get_MainJobLevel(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_MainJobLevel is function not static.");
        }

        CpSaveFormatForLua obj = CpLuaStackControl.ToInstance(lua, 1) as CpSaveFormatForLua;

        lua.PushInteger(obj.MainJobLevel);
        return 1;
    }


    private static int Get_SubJobId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SubJobId is function not static.");
        }

        CpSaveFormatForLua obj = CpLuaStackControl.ToInstance(lua, 1) as CpSaveFormatForLua;

        lua.PushInteger(obj.SubJobId);
        return 1;
    }


    private static int Get_SubJobLevel(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SubJobLevel is function not static.");
        }

        CpSaveFormatForLua obj = CpLuaStackControl.ToInstance(lua, 1) as CpSaveFormatForLua;

        lua.PushInteger(obj.SubJobLevel);
        return 1;
    }


    private static int Get_EquipmentInfo(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EquipmentInfo is function not static.");
        }

        CpSaveFormatForLua obj = CpLuaStackControl.ToInstance(lua, 1) as CpSaveFormatForLua;

        CpLuaStackControl.PushInstance(lua, "CpEquipmentInfo", obj.EquipmentInfo);
        return 1;
    }


}
