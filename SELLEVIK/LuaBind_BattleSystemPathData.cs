/// <summary>
/// Exposes battle system path records to Lua as read-only data through a library table named
/// BattleSystemPathData. OpenLib registers one getter per field plus New, and makes the table its
/// own __index. Each getter checks that argument 1 is an instance table, recovers the record
/// through CpLuaStackControl.ToInstance and pushes one property as an integer, string, boolean or
/// nil.
/// </summary>
public sealed class LuaBind_BattleSystemPathData : SELLEVIK.Chopin.Script.ICpLuaModule {
    public LuaBind_BattleSystemPathData() {
    }

    public string Name {
        get { return "BattleSystemPathData"; }
    }

    public System.Type OriginalType {
        get { return typeof(SELLEVIK.Chopin.BattleSystemPathTable.BattleSystemPathData); }
    }

    /// <summary>
    /// Only getters are registered, so Lua code can read these fields but has no way to change
    /// them.
    /// </summary>
    public int OpenLib(UniLua.ILuaState lua) {
        UniLua.NameFuncPair[] reg = new UniLua.NameFuncPair[] {
        new UniLua.NameFuncPair("Get_BattleSystemPathId", Get_BattleSystemPathId),
        new UniLua.NameFuncPair("Get_RangeMin", Get_RangeMin),
        new UniLua.NameFuncPair("Get_RangeMax", Get_RangeMax),
        new UniLua.NameFuncPair("Get_Path", Get_Path),
        new UniLua.NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
        new UniLua.NameFuncPair("New", __New)
        };

        lua.L_NewLib(reg);
        lua.PushValue(-1);
        // The duplicated table is popped and stored as its own __index, so it can act as a
        // metatable whose lookups resolve to these getters.
        lua.SetField(-2, "__index");
        return 1;
    }

    /// <summary>
    /// Pushes a default-constructed record. Since this module registers no setters, its fields keep
    /// their default values from Lua's point of view.
    /// </summary>
    public static int __New(UniLua.ILuaState lua) {
        SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "BattleSystemPathData", new SELLEVIK.Chopin.BattleSystemPathTable.BattleSystemPathData());
        return 1;
    }

    static int Get_BattleSystemPathId(UniLua.ILuaState lua) {
        // Argument 1 must be the record table, as passed by a colon call; otherwise a Lua error is
        // raised.
        if (!lua.IsTable(1)) return lua.L_Error("Get_BattleSystemPathId is function not static.");
        SELLEVIK.Chopin.BattleSystemPathTable.BattleSystemPathData tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.BattleSystemPathTable.BattleSystemPathData;
        // Unlike method wrappers, getters skip SetTop(0). This works because return 1 takes the
        // topmost stack value, which is the value just pushed.
        lua.PushInteger(tolua_self.BattleSystemPathId);
        return 1;
    }

    static int Get_RangeMin(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("Get_RangeMin is function not static.");
        SELLEVIK.Chopin.BattleSystemPathTable.BattleSystemPathData tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.BattleSystemPathTable.BattleSystemPathData;
        lua.PushInteger(tolua_self.RangeMin);
        return 1;
    }

    static int Get_RangeMax(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("Get_RangeMax is function not static.");
        SELLEVIK.Chopin.BattleSystemPathTable.BattleSystemPathData tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.BattleSystemPathTable.BattleSystemPathData;
        lua.PushInteger(tolua_self.RangeMax);
        return 1;
    }

    static int Get_Path(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("Get_Path is function not static.");
        SELLEVIK.Chopin.BattleSystemPathTable.BattleSystemPathData tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.BattleSystemPathTable.BattleSystemPathData;
        // A null Path is returned as nil instead of being handed to PushString.
        if (tolua_self.Path == null)
        lua.PushNil();
        else lua.PushString(tolua_self.Path);
        return 1;
    }

    static int Get_DeleteFlg(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("Get_DeleteFlg is function not static.");
        SELLEVIK.Chopin.BattleSystemPathTable.BattleSystemPathData tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.BattleSystemPathTable.BattleSystemPathData;
        lua.PushBoolean(tolua_self.DeleteFlg);
        return 1;
    }
} // LuaBind_BattleSystemPathData
