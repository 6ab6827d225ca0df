/*
 * Gives Lua scripts read-only access to ParamData records through UniLua, using the same layout as
 * the NpcData binding: a library table of getters plus New, which is also its own __index. Scripts
 * create objects with New and read fields through colon calls that pass the object in slot 1. The
 * user id fields come through as strings or nil, and the delete flag comes through as a Lua
 * boolean.
 */
using UnityEngine;
using UniLua;
using static SELLEVIK.Chopin.ParamTable;
using SELLEVIK.Chopin.Script;
/// <summary>
/// Binding registered under "ParamData" for the C# type ParamData.
/// </summary>
public sealed class LuaBind_ParamData : ICpLuaModule
{
    #region ICpLuaModule メンバ
    public string Name
    {
        get
        {
            return "ParamData";
        }
    }
    
    public System.Type OriginalType
    {
        get
        {
            return typeof(ParamData);
        }
    }
    #endregion

    #region Lua Object Initialize
    public int OpenLib(ILuaState lua)
    {
        var ParamData_regs = new NameFuncPair[]
        {
            new NameFuncPair("Get_ParamId",Get_ParamId),
            new NameFuncPair("Get_KindName",Get_KindName),
            new NameFuncPair("Get_ParamProgramName",Get_ParamProgramName),
            new NameFuncPair("Get_CreateTime",Get_CreateTime),
            new NameFuncPair("Get_CreateUserId",Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime",Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId",Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg",Get_DeleteFlg),
            new NameFuncPair("New",__New),
        };
        // Builds the library table from the pairs above, then keeps it on the stack while storing
        // a copy as its own __index, so it can serve as a metatable for instances.
        lua.L_NewLib(ParamData_regs);
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    /// <summary>
    /// Returns one newly constructed ParamData wrapped under the same name as the Name property.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "ParamData",new ParamData());
        return 1;
    }
    #endregion

    #region Get methods

    #region ParamId
    private static int Get_ParamId(ILuaState lua)
    {
        // Rejects dot calls without a self table with a Lua error, as the NpcData getters do.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ParamId is function not static.");
        }
        ParamData inst = CpLuaStackControl.ToInstance(lua, 1) as ParamData;

        lua.PushInteger(inst.ParamId);
        return 1;
    
    }
    #endregion
    #region KindName
    private static int Get_KindName(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_KindName is function not static.");
        }
        ParamData inst = CpLuaStackControl.ToInstance(lua, 1) as ParamData;

        // Null kind names reach Lua as nil.
        if ( null == inst.KindName )
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(inst.KindName);
        }
        return 1;
    
    }
    #endregion
    #region ParamProgramName
    private static int Get_ParamProgramName(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ParamProgramName is function not static.");
        }
        ParamData inst = CpLuaStackControl.ToInstance(lua, 1) as ParamData;

        if ( null == inst.ParamProgramName )
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(inst.ParamProgramName);
        }
        return 1;
    
    }
    #endregion
    #region CreateTime
    private static int Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }
        ParamData inst = CpLuaStackControl.ToInstance(lua, 1) as ParamData;

        // The creation time is widened to ulong for PushUInt64.
        lua.PushUInt64((ulong)inst.CreateTime);
        return 1;
    
    }
    #endregion
    #region CreateUserId
    private static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }
        ParamData inst = CpLuaStackControl.ToInstance(lua, 1) as ParamData;

        // The user id is a string in this type, so it is null-checked and pushed as a string or
        // nil rather than as an integer.
        if ( null == inst.CreateUserId )
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(inst.CreateUserId);
        }
        return 1;
    
    }
    #endregion
    #region UpdateTime
    private static int Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }
        ParamData inst = CpLuaStackControl.ToInstance(lua, 1) as ParamData;

        lua.PushUInt64((ulong)inst.UpdateTime);
        return 1;
    
    }
    #endregion
    #region UpdateUserId
    private static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }
        ParamData inst = CpLuaStackControl.ToInstance(lua, 1) as ParamData;

        // The same null-to-nil handling applies to the updating user.
        if ( null == inst.UpdateUserId )
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(inst.UpdateUserId);
        }
        return 1;
    
    }
    #endregion
    #region DeleteFlg
    private static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }
        ParamData inst = CpLuaStackControl.ToInstance(lua, 1) as ParamData;

        // The flag is pushed as a Lua boolean, so scripts test it directly with "if flag then".
        lua.PushBoolean(inst.DeleteFlg);
        return 1;
    
    }
    #endregion
    #endregion
}
