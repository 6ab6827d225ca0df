/*
 * Exposes the fields of JobEquipmentTable.JobEquipmentData to UniLua scripts as read-only getters,
 * plus a New constructor. OpenLib builds one library table holding every getter and New, and makes
 * that table its own __index. When the table is used as a metatable, lookups on an instance fall
 * through to the getters. Each getter takes the instance as its first argument, turns it back into
 * the C# object with CpLuaStackControl.ToInstance, pushes one field and returns 1. The class keeps
 * no state; all data lives in the wrapped objects.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin;
using static SELLEVIK.Chopin.JobEquipmentTable;


public sealed class LuaBind_JobEquipmentData : ICpLuaModule
{
    public LuaBind_JobEquipmentData() { }
    /// <summary>
    /// Returns the same string that __New passes to PushInstance.
    /// </summary>
    public string Name { get { return "JobEquipmentData"; } }
    /// <summary>
    /// Reports the C# type that __New creates and that every getter casts to.
    /// </summary>
    public Type OriginalType { get { return typeof(SELLEVIK.Chopin.JobEquipmentTable.JobEquipmentData); } }

    /// <summary>
    /// Returns 1 because the finished library table is the only value left on the Lua stack.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        // Maps Lua-visible names to the static handlers below. New is the only entry that does not
        // read an instance from argument 1.
        NameFuncPair[] define = 
        {
new NameFuncPair("Get_JobEquipmentId", Get_JobEquipmentId)
,new NameFuncPair("Get_JobId", Get_JobId)
,new NameFuncPair("Get_EquipmentKindJob", Get_EquipmentKindJob)
,new NameFuncPair("Get_CreateTime", Get_CreateTime)
,new NameFuncPair("Get_CreateUserId", Get_CreateUserId)
,new NameFuncPair("Get_UpdateTime", Get_UpdateTime)
,new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId)
,new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg)

,new NameFuncPair("New", __New)
        };
        lua.L_NewLib(define);
        // The stack goes from [lib] to [lib, lib]. SetField(-2) then pops the top copy into
        // lib.__index, which leaves [lib] for the return.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    /// <summary>
    /// Builds a default JobEquipmentData and pushes it through CpLuaStackControl. Because it reads
    /// no arguments, Lib.New() and Lib:New() behave alike.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "JobEquipmentData", new SELLEVIK.Chopin.JobEquipmentTable.JobEquipmentData());
        return 1;
    }

    /// <summary>
    /// Every Get_ method follows this pattern. If argument 1 is not a table, it raises a Lua error
    /// with its own message, so scripts must call obj:Get_JobEquipmentId() rather than a dot call
    /// without the object.
    /// </summary>
    private static int Get_JobEquipmentId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_JobEquipmentId is function not static.");
        }

        // ToInstance recovers the C# object behind the Lua table, and the as cast gives the typed
        // reference used for the field read.
        SELLEVIK.Chopin.JobEquipmentTable.JobEquipmentData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobEquipmentTable.JobEquipmentData;
        lua.PushInteger(obj.JobEquipmentId);

        return 1;
    }
    private static int Get_JobId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_JobId is function not static.");
        }

        SELLEVIK.Chopin.JobEquipmentTable.JobEquipmentData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobEquipmentTable.JobEquipmentData;
        lua.PushInteger(obj.JobId);

        return 1;
    }
    private static int Get_EquipmentKindJob(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EquipmentKindJob is function not static.");
        }

        SELLEVIK.Chopin.JobEquipmentTable.JobEquipmentData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobEquipmentTable.JobEquipmentData;
        lua.PushInteger(obj.EquipmentKindJob);

        return 1;
    }
    private static int Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        SELLEVIK.Chopin.JobEquipmentTable.JobEquipmentData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobEquipmentTable.JobEquipmentData;
        // Timestamps go through an explicit ulong cast for PushUInt64, while the id-style fields
        // use PushInteger.
        lua.PushUInt64((ulong)obj.CreateTime);

        return 1;
    }
    private static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        SELLEVIK.Chopin.JobEquipmentTable.JobEquipmentData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobEquipmentTable.JobEquipmentData;
        lua.PushInteger(obj.CreateUserId);

        return 1;
    }
    private static int Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        SELLEVIK.Chopin.JobEquipmentTable.JobEquipmentData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobEquipmentTable.JobEquipmentData;
        // Uses the same ulong path as CreateTime.
        lua.PushUInt64((ulong)obj.UpdateTime);

        return 1;
    }
    private static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        SELLEVIK.Chopin.JobEquipmentTable.JobEquipmentData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobEquipmentTable.JobEquipmentData;
        lua.PushInteger(obj.UpdateUserId);

        return 1;
    }
    private static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        SELLEVIK.Chopin.JobEquipmentTable.JobEquipmentData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobEquipmentTable.JobEquipmentData;
        // The flag reaches Lua as an integer, not a boolean, so scripts must compare it
        // numerically.
        lua.PushInteger(obj.DeleteFlg);

        return 1;
    }
}
