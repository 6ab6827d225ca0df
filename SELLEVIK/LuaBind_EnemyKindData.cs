/*
 * Exposes EnemyKindData records to Lua scripts run by UniLua as a library table holding six
 * read-only getters and a New constructor. OpenLib builds that table and makes it its own __index,
 * so the table can also act as a metatable whose lookups fall back to the same functions. Each
 * getter takes the instance as its first argument (the obj:Get_X() call form). It recovers the C#
 * object through CpLuaStackControl.ToInstance, pushes one field and returns 1 to report one
 * result. Integer fields go through PushInteger, and null strings reach Lua as nil.
 */
using UniLua;
using System;
using SELLEVIK.Chopin;
using static SELLEVIK.Chopin.EnemyKindTable;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_EnemyKindData : ICpLuaModule
{
    #region property

    /// <summary>
    /// Same string that __New passes to CpLuaStackControl.PushInstance when it wraps a new object.
    /// </summary>
    public string Name { get { return "EnemyKindData"; } }

    public Type OriginalType { get { return typeof( SELLEVIK.Chopin.EnemyKindTable.EnemyKindData ); } }

    #endregion // property
    #region Public method

    /// <summary>
    /// Fills a fresh table from the name/function pairs, makes the table its own __index, and
    /// returns 1 so that this table is the single value handed back to the Lua runtime.
    /// </summary>
    public int OpenLib( ILuaState lua )
    {
        NameFuncPair[] nameFuncPair =
        {
            new NameFuncPair("Get_EnemyKindId", Get_EnemyKindId),
            new NameFuncPair("Get_EnemyKindName", Get_EnemyKindName),
            new NameFuncPair("Get_KillerAilmentGroupId", Get_KillerAilmentGroupId),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New),
        };

        lua.L_NewLib(nameFuncPair);

        // Stack trace: L_NewLib leaves [T]; PushValue(-1) gives [T, T]; SetField(-2, "__index")
        // stores the top copy as T.__index and pops it, leaving [T] for the return.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        return 1;
    }

    /// <summary>
    /// Ignores any arguments and pushes a default-constructed EnemyKindData, so every field starts
    /// at its C# default until other code fills it.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "EnemyKindData", new SELLEVIK.Chopin.EnemyKindTable.EnemyKindData());
        return 1;
    }

    static int Get_EnemyKindId(ILuaState lua)
    {
        // Slot 1 must hold the instance table; a dot call without a receiver leaves slot 1 as a
        // non-table, and the call raises a Lua error instead of reading a field.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EnemyKindId is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyKindTable.EnemyKindData;
        lua.PushInteger(cs_self.EnemyKindId);
        return 1;
    }

    static int Get_EnemyKindName(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EnemyKindName is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyKindTable.EnemyKindData;
        // A null C# string becomes Lua nil rather than a string, so scripts can test the name with
        // == nil.
        if( cs_self.EnemyKindName == null )
            lua.PushNil();
        else
            lua.PushString(cs_self.EnemyKindName);
        return 1;
    }

    static int Get_KillerAilmentGroupId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_KillerAilmentGroupId is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyKindTable.EnemyKindData;
        lua.PushInteger(cs_self.KillerAilmentGroupId);
        return 1;
    }

    static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyKindTable.EnemyKindData;
        // Same null-to-nil rule as the name getter.
        if( cs_self.CreateUserId == null )
            lua.PushNil();
        else
            lua.PushString(cs_self.CreateUserId);
        return 1;
    }

    static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyKindTable.EnemyKindData;
        if( cs_self.UpdateUserId == null )
            lua.PushNil();
        else
            lua.PushString(cs_self.UpdateUserId);
        return 1;
    }

    static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyKindTable.EnemyKindData;
        lua.PushInteger(cs_self.DeleteFlg);
        return 1;
    }
    

    #endregion // method property
}
