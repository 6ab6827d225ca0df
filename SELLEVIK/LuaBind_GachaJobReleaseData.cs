/*
 * Exposes a GachaJobReleaseData row to Lua scripts as one library table of read-only getters plus
 * a constructor. OpenLib registers the handlers and makes the table its own __index, so it can
 * serve as a metatable whose instances find these functions by key. New wraps a
 * default-constructed instance through CpLuaStackControl. Each getter takes that wrapped instance
 * as its first argument, unwraps it back to the C# object and pushes one field. No setters are
 * registered, so scripts can read fields but never change them through these bindings.
 */
using System;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_GachaJobReleaseData : ICpLuaModule
{
    public LuaBind_GachaJobReleaseData() { }

    /// <summary>
    /// Matches the type name string that __New passes to PushInstance.
    /// </summary>
    public string Name
    {
        get
        {
            return "GachaJobReleaseData";
        }
    }

    public Type OriginalType
    {
        get
        {
            return typeof(SELLEVIK.Chopin.GachaJobReleaseTable.GachaJobReleaseData);
        }
    }

    public int OpenLib(ILuaState lua)
    {
        // New is the only entry that reads no instance argument; every Get_ handler expects the
        // row as its first argument.
        var define = new NameFuncPair[] {
            new NameFuncPair("Get_GachaJobReleaseId", Get_GachaJobReleaseId),
            new NameFuncPair("Get_JobId", Get_JobId),
            new NameFuncPair("Get_QuestId", Get_QuestId),
            new NameFuncPair("Get_CreateTime", Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New),
        };
        lua.L_NewLib(define);

        // Duplicating the table and storing the copy under its own __index key gives lib.__index =
        // lib. SetField consumes the copy, so the original table stays on top of the stack.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        // Returns 1 so Lua receives that single library table as the module value.
        return 1;
    }

    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "GachaJobReleaseData", new SELLEVIK.Chopin.GachaJobReleaseTable.GachaJobReleaseData());
        return 1;
    }


    private static int Get_GachaJobReleaseId(ILuaState lua)
    {
        // Index 1 holds the implicit self of a colon call such as row:Get_GachaJobReleaseId(). A
        // dot call without the row leaves something other than a table there, and the call raises
        // a Lua error instead of reading a field.
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_GachaJobReleaseId is function not static.");
        }

        // The as cast yields null when the table wraps some other type, so the argument must be a
        // row of this type.
        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaJobReleaseTable.GachaJobReleaseData;

        lua.PushInteger(_self.GachaJobReleaseId);
        return 1;
    }


    private static int Get_JobId(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_JobId is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaJobReleaseTable.GachaJobReleaseData;

        lua.PushInteger(_self.JobId);
        return 1;
    }


    private static int Get_QuestId(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_QuestId is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaJobReleaseTable.GachaJobReleaseData;

        lua.PushInteger(_self.QuestId);
        return 1;
    }


    private static int Get_CreateTime(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaJobReleaseTable.GachaJobReleaseData;

        lua.PushUInt64((ulong) _self.CreateTime);
        return 1;
    }


    private static int Get_CreateUserId(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaJobReleaseTable.GachaJobReleaseData;

        lua.PushInteger(_self.CreateUserId);
        return 1;
    }


    private static int Get_UpdateTime(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaJobReleaseTable.GachaJobReleaseData;

        lua.PushUInt64((ulong) _self.UpdateTime);
        return 1;
    }


    private static int Get_UpdateUserId(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaJobReleaseTable.GachaJobReleaseData;

        lua.PushInteger(_self.UpdateUserId);
        return 1;
    }


    private static int Get_DeleteFlg(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaJobReleaseTable.GachaJobReleaseData;

        // DeleteFlg reaches Lua as a number, and in Lua 0 is truthy. A bare test like if
        // row:Get_DeleteFlg() then passes for both 0 and 1, so the value has to be compared
        // against a number.
        lua.PushInteger(_self.DeleteFlg);
        return 1;
    }

}
