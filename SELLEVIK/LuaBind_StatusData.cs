/// <summary>
/// Exposes per-entry status data to Lua under the name BattleStatusData, as returned in arrays by
/// the status binding's GetAllData. OpenLib registers value and time accessors, ExpendTime and New,
/// and makes the table its own __index. Each wrapper unwraps argument 1 through
/// CpLuaStackControl.ToInstance, reads any argument, clears the stack and calls the method.
/// </summary>
public sealed class LuaBind_StatusData : SELLEVIK.Chopin.Script.ICpLuaModule {
    public LuaBind_StatusData() {
    }

    public string Name {
        get { return "BattleStatusData"; }
    }

    public System.Type OriginalType {
        get { return typeof(SELLEVIK.Chopin.CpBattleCharaStatus.StatusData); }
    }

    public int OpenLib(UniLua.ILuaState lua) {
        UniLua.NameFuncPair[] reg = new UniLua.NameFuncPair[] {
        new UniLua.NameFuncPair("GetValue", GetValue),
        new UniLua.NameFuncPair("GetTime", GetTime),
        new UniLua.NameFuncPair("ExpendTime", ExpendTime),
        new UniLua.NameFuncPair("New", __New)
        };

        lua.L_NewLib(reg);
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    /// <summary>
    /// Ignores arguments and pushes a default-constructed entry tagged BattleStatusData.
    /// </summary>
    public static int __New(UniLua.ILuaState lua) {
        SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "BattleStatusData", new SELLEVIK.Chopin.CpBattleCharaStatus.StatusData());
        return 1;
    }

    static int GetValue(UniLua.ILuaState lua) {
        // Argument 1 must be the entry table from a colon call; otherwise a Lua error is raised.
        if (!lua.IsTable(1)) return lua.L_Error("GetValue is function not static.");
        SELLEVIK.Chopin.CpBattleCharaStatus.StatusData tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCharaStatus.StatusData;
        lua.SetTop(0);
        float tolua_ret = (float)tolua_self.GetValue();
        lua.PushNumber(tolua_ret);
        return 1;
    }

    static int GetTime(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("GetTime is function not static.");
        SELLEVIK.Chopin.CpBattleCharaStatus.StatusData tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCharaStatus.StatusData;
        lua.SetTop(0);
        float tolua_ret = (float)tolua_self.GetTime();
        lua.PushNumber(tolua_ret);
        return 1;
    }

    static int ExpendTime(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("ExpendTime is function not static.");
        SELLEVIK.Chopin.CpBattleCharaStatus.StatusData tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCharaStatus.StatusData;
        // The time is taken from position 2 and narrowed to float before SetTop(0) removes it. For
        // example, entry:ExpendTime(0.5) passes 0.5.
        float time = (float)lua.ToNumber(2);
        lua.SetTop(0);
        tolua_self.ExpendTime(time);
        // ExpendTime gives no result, so the call returns nothing to Lua.
        return 0;
    }
} // LuaBind_StatusData
