/*
 * Exposes CpBattleCharaEnemyParameter objects to Lua scripts through UniLua. OpenLib registers a
 * table of C# callbacks, and New creates a default instance. Each remaining callback reads or
 * writes one member of the object passed as its first argument. Every instance callback first
 * checks that stack slot 1 holds a table, so scripts must use colon syntax such as p:Get_Exp(); a
 * dot call without the object raises a Lua error. Getters push one value and return 1, setters
 * read an integer from slot 2 and return 0, and GetParameter returns the wrapped
 * CpBattleCharaParameter.
 */
using System;

using UniLua;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;

/// <summary>
/// バトルキャラクターの敵用パラメータ情報.
/// </summary>
public sealed class LuaBind_CpBattleCharaEnemyParameter : ICpLuaModule
{
    public LuaBind_CpBattleCharaEnemyParameter()
        : base()
    {
    }

    /// <summary>
    /// Name is the same string that __New passes to PushInstance, so the two must change together;
    /// OriginalType pairs that Lua name with the C# type.
    /// </summary>
    public string      Name         { get { return "CpBattleCharaEnemyParameter"; } }
    public System.Type OriginalType { get { return typeof(CpBattleCharaEnemyParameter); } }

    public int OpenLib(ILuaState lua)
    {
        // C# rejects the array if its declared length differs from the number of initializers, so
        // adding a binding also means raising 21. IsBoss has no setter entry, so it is read-only
        // from Lua.
        NameFuncPair[] reg = new NameFuncPair[21] {
          new NameFuncPair("GetParameter", GetParameter) 
        , new NameFuncPair("Get_DropTableID", Get_DropTableID) 
        , new NameFuncPair("Set_DropTableID", Set_DropTableID) 
        , new NameFuncPair("Get_Exp", Get_Exp) 
        , new NameFuncPair("Set_Exp", Set_Exp) 
        , new NameFuncPair("Get_JobExp", Get_JobExp) 
        , new NameFuncPair("Set_JobExp", Set_JobExp) 
        , new NameFuncPair("Get_Gil", Get_Gil) 
        , new NameFuncPair("Set_Gil", Set_Gil) 
        , new NameFuncPair("Get_AIID", Get_AIID) 
        , new NameFuncPair("Set_AIID", Set_AIID) 
        , new NameFuncPair("Get_MonsterID", Get_MonsterID) 
        , new NameFuncPair("Set_MonsterID", Set_MonsterID) 
        , new NameFuncPair("Get_ElementKind", Get_ElementKind) 
        , new NameFuncPair("Set_ElementKind", Set_ElementKind) 
        , new NameFuncPair("Get_MonsterRank", Get_MonsterRank) 
        , new NameFuncPair("Set_MonsterRank", Set_MonsterRank) 
        , new NameFuncPair("Get_BossFlg", Get_BossFlg) 
        , new NameFuncPair("Set_BossFlg", Set_BossFlg) 
        , new NameFuncPair("Get_IsBoss", Get_IsBoss) 
        , new NameFuncPair("New", __New) 
        };
        // L_NewLib builds a new table holding every registered function and leaves it on top of
        // the stack.
        lua.L_NewLib(reg);

        // Storing the table in its own __index field makes it usable as a metatable: a lookup such
        // as obj:Get_Gil() that misses on the object falls back to this table and finds Get_Gil.
        lua.PushValue(-1);              /* push metatable */
        lua.SetField(-2, "__index");    /* metatable.__index = metatable */

        // The library table is the one value OpenLib leaves on the stack, returned as its single
        // result.
        return 1;
    }

    /// <summary>
    /// New skips the slot 1 check, so it is called with dot syntax; it ignores any arguments and
    /// returns a fresh default object tagged with the module name.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "CpBattleCharaEnemyParameter", new CpBattleCharaEnemyParameter());
        return 1;
    }

    private static int GetParameter(ILuaState lua)
    {
        // A colon call puts the object in slot 1; if slot 1 is not a table, the call was made with
        // a dot or on the wrong value, and L_Error raises a Lua error with this message.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GetParameter is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        // Clearing the stack drops the object table, so the pushed result becomes the only value
        // left.
        lua.SetTop(0);

        CpBattleCharaParameter retbuf = scriptOwner.GetParameter();
        // The result is tagged with "CpBattleCharaParameter", the string the companion binding
        // module reports as its Name.
        CpLuaStackControl.PushInstance(lua, "CpBattleCharaParameter", retbuf);

        return 1;
    }

    private static int Get_DropTableID(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DropTableID is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        // Getters leave the argument on the stack and push the value above it; returning 1 makes
        // Lua take only that top value as the result.
        lua.PushInteger(scriptOwner.DropTableID);

        return 1;
    }

    private static int Set_DropTableID(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Set_DropTableID is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        // In the Lua API, ToInteger yields 0 when slot 2 is missing or not convertible to a
        // number, so p:Set_DropTableID() with no value stores 0 rather than failing.
        scriptOwner.DropTableID = lua.ToInteger(2);

        // Setters return 0, so the Lua call produces no results.
        return 0;
    }

    private static int Get_Exp(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Exp is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        lua.PushInteger(scriptOwner.Exp);

        return 1;
    }

    private static int Set_Exp(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Set_Exp is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        // The same conversion rule as Set_DropTableID applies: a missing value stores 0.
        scriptOwner.Exp = lua.ToInteger(2);

        return 0;
    }

    private static int Get_JobExp(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_JobExp is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        lua.PushInteger(scriptOwner.JobExp);

        return 1;
    }

    private static int Set_JobExp(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Set_JobExp is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        scriptOwner.JobExp = lua.ToInteger(2);

        return 0;
    }

    private static int Get_Gil(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Gil is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        lua.PushInteger(scriptOwner.Gil);

        return 1;
    }

    private static int Set_Gil(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Set_Gil is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        scriptOwner.Gil = lua.ToInteger(2);

        return 0;
    }

    private static int Get_AIID(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_AIID is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        lua.PushInteger(scriptOwner.AIID);

        return 1;
    }

    private static int Set_AIID(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Set_AIID is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        scriptOwner.AIID = lua.ToInteger(2);

        return 0;
    }

    private static int Get_MonsterID(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_MonsterID is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        lua.PushInteger(scriptOwner.MonsterID);

        return 1;
    }

    private static int Set_MonsterID(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Set_MonsterID is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        scriptOwner.MonsterID = lua.ToInteger(2);

        return 0;
    }

    private static int Get_ElementKind(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ElementKind is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        // ElementKind reaches Lua as a plain number, and Set_ElementKind takes a plain number
        // back.
        lua.PushInteger(scriptOwner.ElementKind);

        return 1;
    }

    private static int Set_ElementKind(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Set_ElementKind is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        scriptOwner.ElementKind = lua.ToInteger(2);

        return 0;
    }

    private static int Get_MonsterRank(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_MonsterRank is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        lua.PushInteger(scriptOwner.MonsterRank);

        return 1;
    }

    private static int Set_MonsterRank(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Set_MonsterRank is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        scriptOwner.MonsterRank = lua.ToInteger(2);

        return 0;
    }

    private static int Get_BossFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_BossFlg is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        // BossFlg crosses as a raw integer and can be written through Set_BossFlg, while IsBoss
        // below is pushed as a boolean and has no setter.
        lua.PushInteger(scriptOwner.BossFlg);

        return 1;
    }

    private static int Set_BossFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Set_BossFlg is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        scriptOwner.BossFlg = lua.ToInteger(2);

        return 0;
    }

    private static int Get_IsBoss(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_IsBoss is function not static.");
        }
        var scriptOwner = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaEnemyParameter;

        // PushBoolean lets a script write if p:Get_IsBoss() then directly. The integer from
        // Get_BossFlg would be truthy even when it is 0, because Lua treats only nil and false as
        // false.
        lua.PushBoolean(scriptOwner.IsBoss);

        return 1;
    }

}
