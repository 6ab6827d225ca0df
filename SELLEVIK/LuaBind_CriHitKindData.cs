/*
 * Gives Lua scripts read access to a CriHitKindData row through a module table with a constructor
 * and one getter per field. The table doubles as its own __index, so it can act as the metatable
 * of wrapped instances. Every getter expects the instance table as argument 1, unwraps it with
 * CpLuaStackControl.ToInstance, converts the field to a Lua value and returns exactly one result.
 * Integers go through PushInteger and the two time fields through PushUInt64 after a ulong cast.
 * DeleteFlg goes out as a boolean, and KindName as a string or nil.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.CriHitKindTable;

public sealed class LuaBind_CriHitKindData : ICpLuaModule
{
    public LuaBind_CriHitKindData() { }
    public string Name { get { return "CriHitKindData"; } }
    public Type OriginalType { get { return typeof(CriHitKindData); } }
    /// <summary>
    /// Registers all nine functions, then sets T.__index = T. PushValue(-1) duplicates the table
    /// and SetField(-2, ...) pops that copy into the field, so one table is left to return.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] reg = new NameFuncPair[]
        {
            new NameFuncPair("Get_SkillHitKindId", Get_SkillHitKindId),
            new NameFuncPair("Get_KindName", Get_KindName),
            new NameFuncPair("Get_KindId", Get_KindId),
            new NameFuncPair("Get_CreateTime", Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New),
        };

        lua.L_NewLib(reg);

        lua.PushValue(-1);

        lua.SetField(-2, "__index");

        return 1;
    }
    /// <summary>
    /// Builds a default CriHitKindData and pushes it wrapped under "CriHitKindData", the same
    /// string as Name.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "CriHitKindData", new CriHitKindData());

        return 1;
    }


    private static int Get_SkillHitKindId(ILuaState lua)
    {
        // A call with dot syntax and no self leaves argument 1 as a non-table, so the getter
        // raises a Lua error.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SkillHitKindId is function not static.");
        }

        CriHitKindData obj = CpLuaStackControl.ToInstance(lua, 1) as CriHitKindData;

        lua.PushInteger(obj.SkillHitKindId);
        return 1;
    }


    private static int Get_KindName(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_KindName is function not static.");
        }

        CriHitKindData obj = CpLuaStackControl.ToInstance(lua, 1) as CriHitKindData;

        // A null KindName becomes nil in Lua rather than being passed to PushString.
        if (obj.KindName != null)
        {
            lua.PushString(obj.KindName);
        }
        else
        {
            lua.PushNil();
        }

        return 1;
    }


    private static int Get_KindId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_KindId is function not static.");
        }

        CriHitKindData obj = CpLuaStackControl.ToInstance(lua, 1) as CriHitKindData;

        lua.PushInteger(obj.KindId);
        return 1;
    }


    private static int Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        CriHitKindData obj = CpLuaStackControl.ToInstance(lua, 1) as CriHitKindData;

        // The explicit ulong cast is what lets the value go through PushUInt64; Get_UpdateTime
        // follows the same pattern.
        lua.PushUInt64((ulong)obj.CreateTime);
        return 1;
    }


    private static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        CriHitKindData obj = CpLuaStackControl.ToInstance(lua, 1) as CriHitKindData;

        lua.PushInteger(obj.CreateUserId);
        return 1;
    }


    private static int Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        CriHitKindData obj = CpLuaStackControl.ToInstance(lua, 1) as CriHitKindData;

        lua.PushUInt64((ulong)obj.UpdateTime);
        return 1;
    }


    private static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        CriHitKindData obj = CpLuaStackControl.ToInstance(lua, 1) as CriHitKindData;

        lua.PushInteger(obj.UpdateUserId);
        return 1;
    }


    private static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        CriHitKindData obj = CpLuaStackControl.ToInstance(lua, 1) as CriHitKindData;

        // DeleteFlg reaches Lua as a boolean, not as a 0/1 number.
        lua.PushBoolean(obj.DeleteFlg);
        return 1;
    }



}
