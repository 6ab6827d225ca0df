/*
 * Gives Lua scripts read-only access to EnemyTypeData objects through a UniLua library table. The
 * table holds six field getters plus New, and it is its own __index. New wraps a
 * default-constructed object for Lua. Each getter checks that its first argument is a table,
 * unwraps that table to the C# object and pushes one field, so scripts call getters with the colon
 * form. String fields map null to nil, and integer fields are pushed as Lua integers.
 */
using UniLua;
using System;
using SELLEVIK.Chopin;
using static SELLEVIK.Chopin.EnemyTypeTable;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_EnemyTypeData : ICpLuaModule
{
    #region property

    public string Name { get { return "EnemyTypeData"; } }

    /// <summary>
    /// Reports which C# type this module wraps, alongside the Lua-facing Name.
    /// </summary>
    public Type OriginalType { get { return typeof( SELLEVIK.Chopin.EnemyTypeTable.EnemyTypeData ); } }

    #endregion // property
    #region Public method

    /// <summary>
    /// The table built here serves both as the library value returned to Lua and, through its
    /// self-referencing __index, as a lookup fallback for any table that uses it as a metatable.
    /// </summary>
    public int OpenLib( ILuaState lua )
    {
        NameFuncPair[] nameFuncPair =
        {
            new NameFuncPair("Get_EnemyTypeId", Get_EnemyTypeId),
            new NameFuncPair("Get_EnemyTypeName", Get_EnemyTypeName),
            new NameFuncPair("Get_KillerAilmentGroupId", Get_KillerAilmentGroupId),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New),
        };

        lua.L_NewLib(nameFuncPair);

        // Duplicates the table so SetField(-2, ...) can assign T.__index = T and pop the copy; one
        // table remains on top for the return value of 1.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        return 1;
    }

    /// <summary>
    /// Returns one value, the wrapped new EnemyTypeData, registered under the string
    /// "EnemyTypeData", which matches Name.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "EnemyTypeData", new SELLEVIK.Chopin.EnemyTypeTable.EnemyTypeData());
        return 1;
    }

    static int Get_EnemyTypeId(ILuaState lua)
    {
        // Guards against a call without a receiver, for example EnemyTypeData.Get_EnemyTypeId()
        // with nothing in slot 1, which raises a Lua error with this message.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EnemyTypeId is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyTypeTable.EnemyTypeData;
        lua.PushInteger(cs_self.EnemyTypeId);
        return 1;
    }

    static int Get_EnemyTypeName(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EnemyTypeName is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyTypeTable.EnemyTypeData;
        // Null is pushed as nil, so a missing name reads as nil in Lua instead of reaching
        // PushString.
        if( cs_self.EnemyTypeName == null )
            lua.PushNil();
        else
            lua.PushString(cs_self.EnemyTypeName);
        return 1;
    }

    static int Get_KillerAilmentGroupId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_KillerAilmentGroupId is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyTypeTable.EnemyTypeData;
        lua.PushInteger(cs_self.KillerAilmentGroupId);
        return 1;
    }

    static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyTypeTable.EnemyTypeData;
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

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyTypeTable.EnemyTypeData;
        // Null user ids reach Lua as nil, like the other string getters here.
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

        var cs_self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyTypeTable.EnemyTypeData;
        lua.PushInteger(cs_self.DeleteFlg);
        return 1;
    }
    

    #endregion // method property
}
