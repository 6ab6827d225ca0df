/*
 * Lets Lua scripts read EquipmentAbilityLotData objects through a UniLua library table of getters
 * plus a New constructor. All five getters expose integer fields with PushInteger, so this binding
 * has no null-to-nil handling. OpenLib makes the table its own __index. Every getter expects the
 * instance in slot 1 and returns exactly one value.
 */
using UniLua;
using System;
using SELLEVIK.Chopin;
using static SELLEVIK.Chopin.EquipmentAbilityLotTable;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_EquipmentAbilityLotData : ICpLuaModule
{
    #region property

    public string Name { get { return "EquipmentAbilityLotData"; } }

    public Type OriginalType { get { return typeof( SELLEVIK.Chopin.EquipmentAbilityLotTable.EquipmentAbilityLotData ); } }

    #endregion // property
    #region Public method

    /// <summary>
    /// Registers the five getters and New, then sets the table's __index to the table itself before
    /// returning it as the single result.
    /// </summary>
    public int OpenLib( ILuaState lua )
    {
        NameFuncPair[] nameFuncPair =
        {
            new NameFuncPair("Get_EquipmentAbilityLotId", Get_EquipmentAbilityLotId),
            new NameFuncPair("Get_EquipmentAbilityLotGroup", Get_EquipmentAbilityLotGroup),
            new NameFuncPair("Get_AbilityStatusId", Get_AbilityStatusId),
            new NameFuncPair("Get_LotRatio", Get_LotRatio),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New),
        };

        lua.L_NewLib(nameFuncPair);

        // After L_NewLib the stack ends in [T]; pushing a copy and calling SetField(-2, "__index")
        // stores T.__index = T and pops the copy, so [T] remains.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        return 1;
    }

    /// <summary>
    /// Pushes a default-constructed EquipmentAbilityLotData wrapped under the name
    /// "EquipmentAbilityLotData", identical to Name.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "EquipmentAbilityLotData", new SELLEVIK.Chopin.EquipmentAbilityLotTable.EquipmentAbilityLotData());
        return 1;
    }

    static int Get_EquipmentAbilityLotId(ILuaState lua)
    {
        // A non-table in slot 1 means the getter was called without its instance, so a Lua error
        // is raised before any field is read.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EquipmentAbilityLotId is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentAbilityLotTable.EquipmentAbilityLotData;
        lua.PushInteger(cs_self.EquipmentAbilityLotId);
        return 1;
    }

    static int Get_EquipmentAbilityLotGroup(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EquipmentAbilityLotGroup is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentAbilityLotTable.EquipmentAbilityLotData;
        lua.PushInteger(cs_self.EquipmentAbilityLotGroup);
        return 1;
    }

    static int Get_AbilityStatusId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_AbilityStatusId is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentAbilityLotTable.EquipmentAbilityLotData;
        lua.PushInteger(cs_self.AbilityStatusId);
        return 1;
    }

    static int Get_LotRatio(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_LotRatio is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentAbilityLotTable.EquipmentAbilityLotData;
        // The ratio is pushed unchanged as a Lua integer, with no scaling or range check here.
        lua.PushInteger(cs_self.LotRatio);
        return 1;
    }

    static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentAbilityLotTable.EquipmentAbilityLotData;
        lua.PushInteger(cs_self.DeleteFlg);
        return 1;
    }
    

    #endregion // method property
}
