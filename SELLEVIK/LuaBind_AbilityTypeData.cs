/*
 * Exposes AbilityTypeData records to Lua scripts as a read-only library. OpenLib registers nine
 * field getters and a New constructor in one table, and that table is also its own __index. Each
 * getter takes the instance table as its first argument, recovers the wrapped C# object and pushes
 * a single field. Null strings reach Lua as nil, integer fields go through PushInteger, and the
 * three time fields are converted to UInt64 first. No function here writes back to a record.
 */
#pragma warning disable CS0283 // suppress warnings
#pragma warning disable CS1591 // suppress warnings
#pragma warning disable SA1403 // suppress warnings
using static SELLEVIK.Chopin.AbilityTypeTable;
using System;
using UniLua;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_AbilityTypeData : ICpLuaModule
{
    public String Name { get { return "AbilityTypeData"; } } 

    public Type OriginalType { get { return typeof(AbilityTypeData); } }

    /// <summary>
    /// Leaves exactly one value, the library table, on the stack and returns 1 to report that
    /// count. The order of entries in reg is irrelevant because each function is stored under its
    /// own key.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] reg = new NameFuncPair[]{
        new NameFuncPair("Get_AbilityTypeId", Get_AbilityTypeId), 
        new NameFuncPair("Get_Name", Get_Name), 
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
        // SetField pops the copy and stores it as the table's own __index, so a table that has
        // this one as its metatable finds the getters through a method call such as
        // obj:Get_Name().
        lua.SetField (-2, "__index");        
        return 1;        
    }

    /// <summary>
    /// Reads no arguments, so the record is default-constructed. The type name passed here matches
    /// the Name property.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua,"AbilityTypeData",new AbilityTypeData());
        return 1;
    }

    private static int Get_AbilityTypeId(ILuaState lua)
    {
        // Slot 1 must hold the instance table, which a colon call supplies. A dot call without
        // self leaves the slot empty, and L_Error raises a Lua error instead of returning
        // normally.
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AbilityTypeId is function not static.");
        // The explicit cast throws InvalidCastException if the table wraps an object of some other
        // type.
        AbilityTypeData self = (AbilityTypeData)CpLuaStackControl.ToInstance(lua, 1);
        lua.PushInteger(self.AbilityTypeId);
        return 1;
    }
    private static int Get_Name(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_Name is function not static.");
        AbilityTypeData self = (AbilityTypeData)CpLuaStackControl.ToInstance(lua, 1);
        // A null Name becomes nil, so scripts can test it with == nil. An empty string still
        // arrives as "".
        if (self.Name == null)
            lua.PushNil(); 
        else
            lua.PushString(self.Name);
        return 1;
    }
    private static int Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_CreateTime is function not static.");
        AbilityTypeData self = (AbilityTypeData)CpLuaStackControl.ToInstance(lua, 1);
        // If CreateTime is signed, then under the default unchecked context a negative value such
        // as -1 arrives as 18446744073709551615. Values of 0 or more pass through unchanged.
        lua.PushUInt64((UInt64)self.CreateTime);
        return 1;
    }
    private static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_CreateUserId is function not static.");
        AbilityTypeData self = (AbilityTypeData)CpLuaStackControl.ToInstance(lua, 1);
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
        AbilityTypeData self = (AbilityTypeData)CpLuaStackControl.ToInstance(lua, 1);
        lua.PushUInt64((UInt64)self.UpdateTime);
        return 1;
    }
    private static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_UpdateUserId is function not static.");
        AbilityTypeData self = (AbilityTypeData)CpLuaStackControl.ToInstance(lua, 1);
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
        AbilityTypeData self = (AbilityTypeData)CpLuaStackControl.ToInstance(lua, 1);
        lua.PushUInt64((UInt64)self.DeleteTime);
        return 1;
    }
    private static int Get_DeleteUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_DeleteUserId is function not static.");
        AbilityTypeData self = (AbilityTypeData)CpLuaStackControl.ToInstance(lua, 1);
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
        AbilityTypeData self = (AbilityTypeData)CpLuaStackControl.ToInstance(lua, 1);
        // DeleteFlg is pushed as a plain Lua integer, the same way as the id. Scripts must
        // interpret its values themselves.
        lua.PushInteger(self.DeleteFlg);
        return 1;
    }
}
