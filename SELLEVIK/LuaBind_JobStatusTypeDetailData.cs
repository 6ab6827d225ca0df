/*
 * Gives UniLua scripts read-only access to JobStatusTypeDetailTable.JobStatusTypeDetailData,
 * covering level, parameter type, growth type, growth value and the audit fields. OpenLib
 * registers ten getters plus New in one table that also serves as its own __index. New pushes a
 * fresh C# object via CpLuaStackControl.PushInstance under the module's name. Each getter reads
 * the instance from argument 1 with ToInstance and pushes exactly one value. No state is shared
 * beyond the objects themselves.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin;
using static SELLEVIK.Chopin.JobStatusTypeDetailTable;


public sealed class LuaBind_JobStatusTypeDetailData : ICpLuaModule
{
    public LuaBind_JobStatusTypeDetailData() { }
    /// <summary>
    /// Matches the name __New gives to PushInstance.
    /// </summary>
    public string Name { get { return "JobStatusTypeDetailData"; } }
    /// <summary>
    /// The wrapped type, created by __New and cast to by every getter.
    /// </summary>
    public Type OriginalType { get { return typeof(SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData); } }

    /// <summary>
    /// Returns 1, leaving the library table as the only result on the stack.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        // Ten field getters followed by New. Only the quoted strings are visible to Lua, so
        // renaming one breaks any script that calls it.
        NameFuncPair[] define = 
        {
new NameFuncPair("Get_JobStatusTypeDetailId", Get_JobStatusTypeDetailId)
,new NameFuncPair("Get_Level", Get_Level)
,new NameFuncPair("Get_ParameterType", Get_ParameterType)
,new NameFuncPair("Get_GrowthType", Get_GrowthType)
,new NameFuncPair("Get_GrowthValue", Get_GrowthValue)
,new NameFuncPair("Get_CreateTime", Get_CreateTime)
,new NameFuncPair("Get_CreateUserId", Get_CreateUserId)
,new NameFuncPair("Get_UpdateTime", Get_UpdateTime)
,new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId)
,new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg)

,new NameFuncPair("New", __New)
        };
        lua.L_NewLib(define);
        // Copies the table to the top of the stack so SetField(-2) can store it into itself as
        // __index. The stack goes [lib] to [lib, lib] to [lib].
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    /// <summary>
    /// Ignores any arguments, so Lib.New() and Lib:New() both yield one new instance with
    /// constructor defaults.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "JobStatusTypeDetailData", new SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData());
        return 1;
    }

    /// <summary>
    /// Every getter first requires a table at argument 1, so a dot call without the object raises a
    /// Lua error carrying the getter's name.
    /// </summary>
    private static int Get_JobStatusTypeDetailId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_JobStatusTypeDetailId is function not static.");
        }

        // Converts the Lua table back to the C# object with ToInstance, then casts it to the
        // detail type.
        SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData;
        lua.PushInteger(obj.JobStatusTypeDetailId);

        return 1;
    }
    private static int Get_Level(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Level is function not static.");
        }

        SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData;
        // Level is pushed as a Lua integer.
        lua.PushInteger(obj.Level);

        return 1;
    }
    private static int Get_ParameterType(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ParameterType is function not static.");
        }

        SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData;
        lua.PushInteger(obj.ParameterType);

        return 1;
    }
    private static int Get_GrowthType(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_GrowthType is function not static.");
        }

        SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData;
        lua.PushInteger(obj.GrowthType);

        return 1;
    }
    private static int Get_GrowthValue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_GrowthValue is function not static.");
        }

        SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData;
        // GrowthValue also goes out as an integer, so any arithmetic on it in scripts starts from
        // an integer value.
        lua.PushInteger(obj.GrowthValue);

        return 1;
    }
    private static int Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData;
        // CreateTime is explicitly cast to ulong for PushUInt64.
        lua.PushUInt64((ulong)obj.CreateTime);

        return 1;
    }
    private static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData;
        lua.PushInteger(obj.CreateUserId);

        return 1;
    }
    private static int Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData;
        // UpdateTime takes the same ulong cast and push as CreateTime.
        lua.PushUInt64((ulong)obj.UpdateTime);

        return 1;
    }
    private static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData;
        lua.PushInteger(obj.UpdateUserId);

        return 1;
    }
    private static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeDetailTable.JobStatusTypeDetailData;
        // DeleteFlg is an integer in Lua, not a boolean, so scripts must compare it numerically.
        lua.PushInteger(obj.DeleteFlg);

        return 1;
    }
}
