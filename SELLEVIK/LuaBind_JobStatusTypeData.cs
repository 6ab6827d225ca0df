/*
 * Binds JobStatusTypeTable.JobStatusTypeData to Lua under the name JobStatusTypeData. OpenLib
 * returns a table of ten getters plus New, and that table is its own __index. New wraps a fresh C#
 * object through CpLuaStackControl.PushInstance. Each getter takes that instance as its first
 * argument, converts it back with ToInstance and pushes one field as its single result. A null
 * Comment becomes nil, and the two timestamps leave through different push calls. The class holds
 * no state of its own.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin;
using static SELLEVIK.Chopin.JobStatusTypeTable;


public sealed class LuaBind_JobStatusTypeData : ICpLuaModule
{
    public LuaBind_JobStatusTypeData() { }
    /// <summary>
    /// Matches the type name that __New passes to PushInstance.
    /// </summary>
    public string Name { get { return "JobStatusTypeData"; } }
    /// <summary>
    /// The C# type that every getter casts argument 1 to.
    /// </summary>
    public Type OriginalType { get { return typeof(SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData); } }

    /// <summary>
    /// Returns 1 because the library table is the single value left on the stack.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        // Scripts depend on the quoted Lua names. The C# handler names are private and referenced
        // only here, so they can change without affecting scripts.
        NameFuncPair[] define = 
        {
new NameFuncPair("Get_JobStatusTypeId", Get_JobStatusTypeId)
,new NameFuncPair("Get_JobId", Get_JobId)
,new NameFuncPair("Get_ParameterType", Get_ParameterType)
,new NameFuncPair("Get_GrowthType", Get_GrowthType)
,new NameFuncPair("Get_Comment", Get_Comment)
,new NameFuncPair("Get_CreateTime", Get_CreateTime)
,new NameFuncPair("Get_CreateUserId", Get_CreateUserId)
,new NameFuncPair("Get_UpdateTime", Get_UpdateTime)
,new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId)
,new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg)

,new NameFuncPair("New", __New)
        };
        lua.L_NewLib(define);
        // The stack goes from [lib] to [lib, lib] and back to [lib], ending with lib.__index =
        // lib, so a table with lib as its metatable finds these getters.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    /// <summary>
    /// Takes no arguments and returns the single pushed instance, whose fields start at whatever
    /// the parameterless constructor sets.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "JobStatusTypeData", new SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData());
        return 1;
    }

    /// <summary>
    /// Rejects a call whose first argument is not a table. This happens, for example, when a getter
    /// is called with a dot and no object.
    /// </summary>
    private static int Get_JobStatusTypeId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_JobStatusTypeId is function not static.");
        }

        // ToInstance maps the Lua table back to the C# object, and the as cast types it for the
        // field read.
        SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData;
        lua.PushInteger(obj.JobStatusTypeId);

        return 1;
    }
    private static int Get_JobId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_JobId is function not static.");
        }

        SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData;
        lua.PushInteger(obj.JobId);

        return 1;
    }
    private static int Get_ParameterType(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ParameterType is function not static.");
        }

        SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData;
        lua.PushInteger(obj.ParameterType);

        return 1;
    }
    private static int Get_GrowthType(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_GrowthType is function not static.");
        }

        SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData;
        lua.PushInteger(obj.GrowthType);

        return 1;
    }
    private static int Get_Comment(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Comment is function not static.");
        }

        SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData;
        // A null Comment is pushed as nil rather than a string, so scripts can test for its
        // absence with a plain nil check.
        if (obj.Comment == null) { lua.PushNil(); } else { lua.PushString(obj.Comment); }

        return 1;
    }
    private static int Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData;
        // CreateTime is cast to ulong and sent through PushUInt64.
        lua.PushUInt64((ulong)obj.CreateTime);

        return 1;
    }
    private static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData;
        lua.PushInteger(obj.CreateUserId);

        return 1;
    }
    private static int Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData;
        // UpdateTime goes through PushNumber, not the ulong path used for CreateTime, so it
        // reaches Lua as a plain number.
        lua.PushNumber(obj.UpdateTime);

        return 1;
    }
    private static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData;
        lua.PushInteger(obj.UpdateUserId);

        return 1;
    }
    private static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData obj = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.JobStatusTypeTable.JobStatusTypeData;
        // DeleteFlg arrives in Lua as an integer, so scripts compare it numerically rather than as
        // a boolean.
        lua.PushInteger(obj.DeleteFlg);

        return 1;
    }
}
