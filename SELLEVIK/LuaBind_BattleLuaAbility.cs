/// <summary>
/// Exposes ability objects to Lua through a library table named BattleLuaAbility. OpenLib registers
/// the wrapper functions and makes the table its own __index, and New pushes a fresh instance.
/// Every wrapper except New requires an instance table as argument 1. It recovers the C# object
/// through CpLuaStackControl.ToInstance and reads any further arguments. Then it clears the stack,
/// calls the matching method and pushes the result as a Lua value: a boolean, a number, a wrapped
/// instance, light userdata or nothing.
/// </summary>
public sealed class LuaBind_BattleLuaAbility : SELLEVIK.Chopin.Script.ICpLuaModule {
    public LuaBind_BattleLuaAbility() {
    }

    /// <summary>
    /// Lua-facing module name; __New tags its new instances with this same string.
    /// </summary>
    public string Name {
        get { return "BattleLuaAbility"; }
    }

    /// <summary>
    /// The C# class whose instances the wrappers recover with ToInstance.
    /// </summary>
    public System.Type OriginalType {
        get { return typeof(SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility); }
    }

    /// <summary>
    /// Builds the library table and leaves it on the stack as the single value returned to Lua.
    /// </summary>
    public int OpenLib(UniLua.ILuaState lua) {
        UniLua.NameFuncPair[] reg = new UniLua.NameFuncPair[] {
        new UniLua.NameFuncPair("IsRecasting", IsRecasting),
        new UniLua.NameFuncPair("GetIndex", GetIndex),
        new UniLua.NameFuncPair("GetUseTp", GetUseTp),
        new UniLua.NameFuncPair("Use", Use),
        new UniLua.NameFuncPair("GetData", GetData),
        new UniLua.NameFuncPair("GetStatus", GetStatus),
        new UniLua.NameFuncPair("GetRecastPer", GetRecastPer),
        new UniLua.NameFuncPair("UpdateUseCount", UpdateUseCount),
        new UniLua.NameFuncPair("GetAbilityFunction", GetAbilityFunction),
        new UniLua.NameFuncPair("New", __New)
        };

        lua.L_NewLib(reg);
        // The copy is popped by SetField and stored as the table's own __index, so if the table is
        // used as a metatable, lookups on instances fall back to these functions.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    /// <summary>
    /// Ignores any arguments and pushes a default-constructed ability wrapped by PushInstance.
    /// </summary>
    public static int __New(UniLua.ILuaState lua) {
        SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "BattleLuaAbility", new SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility());
        return 1;
    }

    static int IsRecasting(UniLua.ILuaState lua) {
        // Argument 1 must be the instance table, as a colon call supplies it. A dot call without
        // the object raises a Lua error with this message.
        if (!lua.IsTable(1)) return lua.L_Error("IsRecasting is function not static.");
        SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility;
        // Clears the instance and any extra arguments, so the value pushed next is the only one on
        // the stack and return 1 hands exactly it to Lua.
        lua.SetTop(0);
        bool tolua_ret = tolua_self.IsRecasting();
        lua.PushBoolean(tolua_ret);
        return 1;
    }

    static int GetIndex(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("GetIndex is function not static.");
        SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility;
        lua.SetTop(0);
        int tolua_ret = tolua_self.GetIndex();
        lua.PushInteger(tolua_ret);
        return 1;
    }

    static int GetUseTp(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("GetUseTp is function not static.");
        SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility;
        lua.SetTop(0);
        int tolua_ret = (int)tolua_self.GetUseTp();
        lua.PushInteger(tolua_ret);
        return 1;
    }

    static int Use(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("Use is function not static.");
        SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility;
        lua.SetTop(0);
        tolua_self.Use();
        // Use produces nothing, so no results are returned.
        return 0;
    }

    static int GetData(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("GetData is function not static.");
        SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility;
        lua.SetTop(0);
        SELLEVIK.Chopin.AbilityTable.AbilityData tolua_ret = tolua_self.GetData();
        // The ability record is not converted field by field but wrapped as an instance tagged
        // AbilityData.
        SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "AbilityData", tolua_ret);
        return 1;
    }

    static int GetStatus(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("GetStatus is function not static.");
        SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility;
        lua.SetTop(0);
        SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData tolua_ret = tolua_self.GetStatus();
        SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "AbilityStatusData", tolua_ret);
        return 1;
    }

    static int GetRecastPer(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("GetRecastPer is function not static.");
        SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility;
        lua.SetTop(0);
        float tolua_ret = (float)tolua_self.GetRecastPer();
        lua.PushNumber(tolua_ret);
        return 1;
    }

    static int UpdateUseCount(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("UpdateUseCount is function not static.");
        SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility;
        // Both arguments must be read before SetTop(0) removes them. For example,
        // ability:UpdateUseCount(2, 5) passes index 2 and count 5.
        int index = lua.ToInteger(2);
        int count = lua.ToInteger(3);
        lua.SetTop(0);
        tolua_self.UpdateUseCount(index, count);
        return 0;
    }

    static int GetAbilityFunction(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("GetAbilityFunction is function not static.");
        SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility;
        lua.SetTop(0);
        SELLEVIK.Chopin.CpBattleActionLuaObject tolua_ret = tolua_self.GetAbilityFunction();
        // A null function object becomes nil. Any other value goes to Lua as light userdata: a
        // bare reference that scripts can hold and pass along, though this module gives it no
        // methods.
        if (tolua_ret == null)
        lua.PushNil();
        else lua.PushLightUserData(tolua_ret);
        return 1;
    }
} // LuaBind_BattleLuaAbility
