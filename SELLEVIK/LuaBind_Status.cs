/// <summary>
/// Exposes battle status objects to Lua under the name BattleStatus. OpenLib registers the methods,
/// an ID getter and a constructor, and makes the table its own __index. Unlike the other
/// constructors here, New takes an id and an overlap mode. The wrappers unwrap argument 1 with
/// CpLuaStackControl.ToInstance, clear the stack and push the result. Array results go out through
/// PushArray, and null arrays become nil.
/// </summary>
public sealed class LuaBind_Status : SELLEVIK.Chopin.Script.ICpLuaModule {
    public LuaBind_Status() {
    }

    public string Name {
        get { return "BattleStatus"; }
    }

    public System.Type OriginalType {
        get { return typeof(SELLEVIK.Chopin.CpBattleCharaStatus.Status); }
    }

    /// <summary>
    /// The Lua name is BattleStatus, not the C# class name, and __New tags instances with that same
    /// string.
    /// </summary>
    public int OpenLib(UniLua.ILuaState lua) {
        UniLua.NameFuncPair[] reg = new UniLua.NameFuncPair[] {
        new UniLua.NameFuncPair("GetVal", GetVal),
        new UniLua.NameFuncPair("IsValid", IsValid),
        new UniLua.NameFuncPair("IsInterval", IsInterval),
        new UniLua.NameFuncPair("GetDeleteValList", GetDeleteValList),
        new UniLua.NameFuncPair("GetAllData", GetAllData),
        new UniLua.NameFuncPair("Get_ID", Get_ID),
        new UniLua.NameFuncPair("New", __New)
        };

        lua.L_NewLib(reg);
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    public static int __New(UniLua.ILuaState lua) {
        // New is called without an instance, so arguments start at position 1. For example,
        // BattleStatus.New(3, 1) builds a Status with id 3 and overlap mode 1.
        int _id = lua.ToInteger(1);
            // The integer is cast straight to the enum, so the number must equal one of
            // OverlapMode's underlying values.
            global::SELLEVIK.Chopin.CpAilmentTableAccessor.OverlapMode _overlapMode = (global::SELLEVIK.Chopin.CpAilmentTableAccessor.OverlapMode)lua.ToInteger(2);
        SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "BattleStatus", new SELLEVIK.Chopin.CpBattleCharaStatus.Status(_id, _overlapMode));
        return 1;
    }

    static int GetVal(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("GetVal is function not static.");
        SELLEVIK.Chopin.CpBattleCharaStatus.Status tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCharaStatus.Status;
        lua.SetTop(0);
        float tolua_ret = (float)tolua_self.GetVal();
        lua.PushNumber(tolua_ret);
        return 1;
    }

    static int IsValid(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("IsValid is function not static.");
        SELLEVIK.Chopin.CpBattleCharaStatus.Status tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCharaStatus.Status;
        lua.SetTop(0);
        bool tolua_ret = tolua_self.IsValid();
        lua.PushBoolean(tolua_ret);
        return 1;
    }

    static int IsInterval(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("IsInterval is function not static.");
        SELLEVIK.Chopin.CpBattleCharaStatus.Status tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCharaStatus.Status;
        // The interval is read before the stack is cleared and narrowed from a Lua number to
        // float.
        float interval = (float)lua.ToNumber(2);
        lua.SetTop(0);
        bool tolua_ret = tolua_self.IsInterval(interval);
        lua.PushBoolean(tolua_ret);
        return 1;
    }

    static int GetDeleteValList(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("GetDeleteValList is function not static.");
        SELLEVIK.Chopin.CpBattleCharaStatus.Status tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCharaStatus.Status;
        lua.SetTop(0);
        float[] tolua_ret = tolua_self.GetDeleteValList();
        // A null list becomes nil. An empty array still goes through PushArray with length zero.
        if (tolua_ret == null) {
            lua.PushNil();
            return 1;
        }
        // A float array cannot be used as an object array, so each value is boxed into a new array
        // first. For example, {1.5, 2} becomes two boxed floats.
        object[] tolua_array = new object[tolua_ret.Length];
        for (int tolua_i = 0; tolua_i < tolua_ret.Length; ++tolua_i)
        {
            tolua_array[tolua_i] = tolua_ret[tolua_i];
        }
        SELLEVIK.Chopin.Script.CpLuaStackControl.PushArray(lua, tolua_array);
        return 1;
    }

    static int GetAllData(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("GetAllData is function not static.");
        SELLEVIK.Chopin.CpBattleCharaStatus.Status tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCharaStatus.Status;
        lua.SetTop(0);
        SELLEVIK.Chopin.CpBattleCharaStatus.StatusData[] tolua_ret = tolua_self.GetAllData();
        if (tolua_ret == null) {
            lua.PushNil();
            return 1;
        }
        // StatusData is a reference type, so its array is handed to PushArray as is, without the
        // boxing copy used for floats.
        SELLEVIK.Chopin.Script.CpLuaStackControl.PushArray(lua, tolua_ret);
        return 1;
    }

    static int Get_ID(UniLua.ILuaState lua) {
        if (!lua.IsTable(1)) return lua.L_Error("Get_ID is function not static.");
        SELLEVIK.Chopin.CpBattleCharaStatus.Status tolua_self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCharaStatus.Status;
        // ID is read as a property and pushed without clearing the stack; return 1 returns the top
        // value, which is the one just pushed.
        lua.PushInteger(tolua_self.ID);
        return 1;
    }
} // LuaBind_Status
