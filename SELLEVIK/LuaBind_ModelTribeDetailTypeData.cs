/*
 * Gives UniLua scripts read access to a ModelTribeDetailTypeTable.ModelTribeDetailTypeData record,
 * with a New constructor and one getter per property. OpenLib publishes a library table that is
 * its own __index, and each getter unwraps argument 1 with CpLuaStackControl.ToInstance, reads one
 * property and pushes it. Null strings become nil, time fields are widened to unsigned 64-bit, and
 * DeleteFlg is pushed as a Lua boolean rather than an integer.
 */
#pragma warning disable
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_ModelTribeDetailTypeData : ICpLuaModule
{
    public LuaBind_ModelTribeDetailTypeData()
    {
    }
    public string Name
    {
        get
        {
            return "ModelTribeDetailTypeData";
        }

    }
    public System.Type OriginalType
    {
        get
        {
            // __New constructs this same type and every getter casts to it, so the type named here
            // and the type used below must change together.
            return typeof(SELLEVIK.Chopin.ModelTribeDetailTypeTable.ModelTribeDetailTypeData);
        }

    }
    public int OpenLib(ILuaState lua)
    {
        // Seven getters plus New; each key is the name a script calls.
        NameFuncPair[] array = new NameFuncPair[]{new NameFuncPair("Get_ModelTribeDetailId", Get_ModelTribeDetailId),new NameFuncPair("Get_TypeName", Get_TypeName),new NameFuncPair("Get_CreateTime", Get_CreateTime),new NameFuncPair("Get_CreateUserId", Get_CreateUserId),new NameFuncPair("Get_UpdateTime", Get_UpdateTime),new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),new NameFuncPair("New", __New)};


        lua.L_NewLib(array);
        /* set module metatable */
        lua.PushValue(-1);
        // Pops the copy pushed just before and makes the table its own __index.
        lua.SetField(-2, "__index");

        return 1;

    }
    public static int __New(ILuaState lua)
    {
        var obj = new SELLEVIK.Chopin.ModelTribeDetailTypeTable.ModelTribeDetailTypeData();
        // The string passed here matches Name, so both must change together.
        CpLuaStackControl.PushInstance(lua, "ModelTribeDetailTypeData", obj);
        return 1;
    }
    static int Get_ModelTribeDetailId(ILuaState lua)
    {
        // The instance must arrive as argument 1, as a colon call passes it; without it the check
        // fails and a Lua error is raised.
        if (!lua.IsTable(1))
            return lua.L_Error("Get_ModelTribeDetailId is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        // For an object of any other type the cast gives null, and the next property read throws a
        // NullReferenceException instead of raising a Lua error.
        var self_SELLEVIK_Chopin_ModelTribeDetailTypeTable_ModelTribeDetailTypeData = self as SELLEVIK.Chopin.ModelTribeDetailTypeTable.ModelTribeDetailTypeData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeDetailTypeTable_ModelTribeDetailTypeData.ModelTribeDetailId;

        lua.PushInteger(ref_ret);

        return 1;
    }
    static int Get_TypeName(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_TypeName is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeDetailTypeTable_ModelTribeDetailTypeData = self as SELLEVIK.Chopin.ModelTribeDetailTypeTable.ModelTribeDetailTypeData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeDetailTypeTable_ModelTribeDetailTypeData.TypeName;

        // Null becomes nil; an empty type name is still pushed as "".
        if (ref_ret == null)
            lua.PushNil();
        else
        lua.PushString(ref_ret);

        return 1;
    }
    static int Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_CreateTime is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeDetailTypeTable_ModelTribeDetailTypeData = self as SELLEVIK.Chopin.ModelTribeDetailTypeTable.ModelTribeDetailTypeData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeDetailTypeTable_ModelTribeDetailTypeData.CreateTime;

        // Cast to ulong before PushUInt64; under default unchecked conversion a signed -1 would
        // arrive as 18446744073709551615.
        lua.PushUInt64((ulong)ref_ret);

        return 1;
    }
    static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_CreateUserId is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeDetailTypeTable_ModelTribeDetailTypeData = self as SELLEVIK.Chopin.ModelTribeDetailTypeTable.ModelTribeDetailTypeData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeDetailTypeTable_ModelTribeDetailTypeData.CreateUserId;

        if (ref_ret == null)
            lua.PushNil();
        else
        lua.PushString(ref_ret);

        return 1;
    }
    static int Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_UpdateTime is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeDetailTypeTable_ModelTribeDetailTypeData = self as SELLEVIK.Chopin.ModelTribeDetailTypeTable.ModelTribeDetailTypeData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeDetailTypeTable_ModelTribeDetailTypeData.UpdateTime;

        lua.PushUInt64((ulong)ref_ret);

        return 1;
    }
    static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_UpdateUserId is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeDetailTypeTable_ModelTribeDetailTypeData = self as SELLEVIK.Chopin.ModelTribeDetailTypeTable.ModelTribeDetailTypeData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeDetailTypeTable_ModelTribeDetailTypeData.UpdateUserId;

        if (ref_ret == null)
            lua.PushNil();
        else
        lua.PushString(ref_ret);

        return 1;
    }
    static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_DeleteFlg is function not static.");

        System.Object self = CpLuaStackControl.ToInstance(lua, 1);
        var self_SELLEVIK_Chopin_ModelTribeDetailTypeTable_ModelTribeDetailTypeData = self as SELLEVIK.Chopin.ModelTribeDetailTypeTable.ModelTribeDetailTypeData;
        var ref_ret = self_SELLEVIK_Chopin_ModelTribeDetailTypeTable_ModelTribeDetailTypeData.DeleteFlg;

        // Pushed as true or false, so scripts can test it directly; the sibling bindings push
        // their DeleteFlg as an integer, where 0 would still count as true in Lua.
        lua.PushBoolean(ref_ret);

        return 1;
    }
}

#pragma warning restore
