/*
 * Gives Lua scripts read-only access to AdvEffectData records. OpenLib builds one table holding
 * eleven field getters and a New constructor, and points the table's __index at itself so the
 * getters can be reached through method calls. Every getter rejects calls whose first argument is
 * not a table, then unwraps that table to the C# record and pushes one value. Reference strings
 * such as the name and the asset bundle path map null to nil. Ids, the category and the delete
 * flag are pushed as integers, and the time fields are cast to UInt64.
 */
#pragma warning disable CS0283 // suppress warnings
#pragma warning disable CS1591 // suppress warnings
#pragma warning disable SA1403 // suppress warnings
using static SELLEVIK.Chopin.AdvEffectTable;
using System;
using UniLua;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_AdvEffectData : ICpLuaModule
{
    public String Name { get { return "AdvEffectData"; } } 

    public Type OriginalType { get { return typeof(AdvEffectData); } }

    /// <summary>
    /// Returns 1 because the only result left on the stack is the library table created by
    /// L_NewLib.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] reg = new NameFuncPair[]{
        new NameFuncPair("Get_AdvEffectId", Get_AdvEffectId), 
        new NameFuncPair("Get_AdvEffectName", Get_AdvEffectName), 
        new NameFuncPair("Get_AdvEffectCategory", Get_AdvEffectCategory), 
        new NameFuncPair("Get_AssetbundlePath", Get_AssetbundlePath), 
        new NameFuncPair("Get_CreateTime", Get_CreateTime), 
        new NameFuncPair("Get_CreateUserId", Get_CreateUserId), 
        new NameFuncPair("Get_UpdateTime", Get_UpdateTime), 
        new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId), 
        new NameFuncPair("Get_DeleteTime", Get_DeleteTime), 
        new NameFuncPair("Get_DeleteUserId", Get_DeleteUserId), 
        new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg), 
        new NameFuncPair("New", __New), 

        };
        lua.L_NewLib(reg);
        lua.PushValue(-1);  /* duplicate the metatable */
        // Pops the duplicate pushed just before and assigns it to the table's own __index field,
        // so lookups on tables using it as a metatable land on these functions.
        lua.SetField (-2, "__index");        
        return 1;        
    }

    /// <summary>
    /// Wraps a new default AdvEffectData under the name "AdvEffectData", which matches Name, and
    /// returns that one value. Any constructor arguments passed from Lua are ignored.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua,"AdvEffectData",new AdvEffectData());
        return 1;
    }

    private static int Get_AdvEffectId(ILuaState lua)
    {
        // The table check guards the cast below: a call made with a dot and no self fails here
        // with a Lua error rather than in ToInstance.
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AdvEffectId is function not static.");
        // The cast succeeds only when the table wraps an AdvEffectData. Any other wrapped type
        // throws InvalidCastException.
        AdvEffectData self = (AdvEffectData)CpLuaStackControl.ToInstance(lua, 1);
        lua.PushInteger(self.AdvEffectId);
        return 1;
    }
    private static int Get_AdvEffectName(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AdvEffectName is function not static.");
        AdvEffectData self = (AdvEffectData)CpLuaStackControl.ToInstance(lua, 1);
        if (self.AdvEffectName == null)
            lua.PushNil(); 
        else
            lua.PushString(self.AdvEffectName);
        return 1;
    }
    private static int Get_AdvEffectCategory(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AdvEffectCategory is function not static.");
        AdvEffectData self = (AdvEffectData)CpLuaStackControl.ToInstance(lua, 1);
        // The category goes out as a bare integer. No mapping to names happens on this side.
        lua.PushInteger(self.AdvEffectCategory);
        return 1;
    }
    private static int Get_AssetbundlePath(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AssetbundlePath is function not static.");
        AdvEffectData self = (AdvEffectData)CpLuaStackControl.ToInstance(lua, 1);
        // A missing asset bundle path becomes nil rather than an empty string, so a script can
        // tell "not set" from "".
        if (self.AssetbundlePath == null)
            lua.PushNil(); 
        else
            lua.PushString(self.AssetbundlePath);
        return 1;
    }
    private static int Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_CreateTime is function not static.");
        AdvEffectData self = (AdvEffectData)CpLuaStackControl.ToInstance(lua, 1);
        // When CreateTime is signed and negative, the unchecked conversion wraps it. For example,
        // -1 becomes 18446744073709551615 in Lua.
        lua.PushUInt64((UInt64)self.CreateTime);
        return 1;
    }
    private static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_CreateUserId is function not static.");
        AdvEffectData self = (AdvEffectData)CpLuaStackControl.ToInstance(lua, 1);
        if (self.CreateUserId == null)
            lua.PushNil(); 
        else
            lua.PushString(self.CreateUserId);
        return 1;
    }
    private static int Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_UpdateTime is function not static.");
        AdvEffectData self = (AdvEffectData)CpLuaStackControl.ToInstance(lua, 1);
        lua.PushUInt64((UInt64)self.UpdateTime);
        return 1;
    }
    private static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_UpdateUserId is function not static.");
        AdvEffectData self = (AdvEffectData)CpLuaStackControl.ToInstance(lua, 1);
        if (self.UpdateUserId == null)
            lua.PushNil(); 
        else
            lua.PushString(self.UpdateUserId);
        return 1;
    }
    private static int Get_DeleteTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_DeleteTime is function not static.");
        AdvEffectData self = (AdvEffectData)CpLuaStackControl.ToInstance(lua, 1);
        lua.PushUInt64((UInt64)self.DeleteTime);
        return 1;
    }
    private static int Get_DeleteUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_DeleteUserId is function not static.");
        AdvEffectData self = (AdvEffectData)CpLuaStackControl.ToInstance(lua, 1);
        // Like the other user id getters, this one turns null into nil so the field is simply
        // absent to the script.
        if (self.DeleteUserId == null)
            lua.PushNil(); 
        else
            lua.PushString(self.DeleteUserId);
        return 1;
    }
    private static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_DeleteFlg is function not static.");
        AdvEffectData self = (AdvEffectData)CpLuaStackControl.ToInstance(lua, 1);
        lua.PushInteger(self.DeleteFlg);
        return 1;
    }
}
