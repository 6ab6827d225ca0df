/*
 * Lets Lua scripts read AdvImageData records without changing them. OpenLib registers ten getters
 * and a New constructor in a single table whose __index refers back to itself. Each getter expects
 * the wrapped instance as argument 1 and returns exactly one value. Null strings become nil, ids
 * and the delete flag are pushed as integers, and the create, update and delete times are cast to
 * UInt64. New produces a default record and wraps it the same way.
 */
#pragma warning disable CS0283 // suppress warnings
#pragma warning disable CS1591 // suppress warnings
#pragma warning disable SA1403 // suppress warnings
using static SELLEVIK.Chopin.AdvImageTable;
using System;
using UniLua;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_AdvImageData : ICpLuaModule
{
    public String Name { get { return "AdvImageData"; } } 

    public Type OriginalType { get { return typeof(AdvImageData); } }

    /// <summary>
    /// The net stack effect is one table, and the return value 1 tells UniLua to hand that table
    /// back to the caller.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] reg = new NameFuncPair[]{
        new NameFuncPair("Get_AdvImageId", Get_AdvImageId), 
        new NameFuncPair("Get_AdvImageName", Get_AdvImageName), 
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
        // Storing the table as its own __index lets method-call syntax on instances resolve to the
        // getters registered above. This relies on the duplicate made just before, because
        // SetField consumes the value on top of the stack.
        lua.SetField (-2, "__index");        
        return 1;        
    }

    /// <summary>
    /// Creates the record with its default constructor, pushes it wrapped under "AdvImageData", the
    /// same string as Name, and reports one result.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua,"AdvImageData",new AdvImageData());
        return 1;
    }

    private static int Get_AdvImageId(ILuaState lua)
    {
        // Without a table in slot 1 there is no instance to read, so the call ends in a Lua error.
        // The message points at calling the getter without self.
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AdvImageId is function not static.");
        // Throws InvalidCastException if the wrapped object is not an AdvImageData.
        AdvImageData self = (AdvImageData)CpLuaStackControl.ToInstance(lua, 1);
        lua.PushInteger(self.AdvImageId);
        return 1;
    }
    private static int Get_AdvImageName(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AdvImageName is function not static.");
        AdvImageData self = (AdvImageData)CpLuaStackControl.ToInstance(lua, 1);
        // A null image name is mapped to nil, which Lua treats as false in a condition. An empty
        // name stays a true string value.
        if (self.AdvImageName == null)
            lua.PushNil(); 
        else
            lua.PushString(self.AdvImageName);
        return 1;
    }
    private static int Get_AssetbundlePath(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AssetbundlePath is function not static.");
        AdvImageData self = (AdvImageData)CpLuaStackControl.ToInstance(lua, 1);
        // The asset bundle path follows the same rule: null gives nil and any other string, even
        // "", is pushed as it is.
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
        AdvImageData self = (AdvImageData)CpLuaStackControl.ToInstance(lua, 1);
        // For a signed CreateTime, non-negative values keep their value. A negative one wraps
        // under unchecked conversion, so -1 becomes 18446744073709551615.
        lua.PushUInt64((UInt64)self.CreateTime);
        return 1;
    }
    private static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_CreateUserId is function not static.");
        AdvImageData self = (AdvImageData)CpLuaStackControl.ToInstance(lua, 1);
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
        AdvImageData self = (AdvImageData)CpLuaStackControl.ToInstance(lua, 1);
        lua.PushUInt64((UInt64)self.UpdateTime);
        return 1;
    }
    private static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_UpdateUserId is function not static.");
        AdvImageData self = (AdvImageData)CpLuaStackControl.ToInstance(lua, 1);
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
        AdvImageData self = (AdvImageData)CpLuaStackControl.ToInstance(lua, 1);
        lua.PushUInt64((UInt64)self.DeleteTime);
        return 1;
    }
    private static int Get_DeleteUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_DeleteUserId is function not static.");
        AdvImageData self = (AdvImageData)CpLuaStackControl.ToInstance(lua, 1);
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
        AdvImageData self = (AdvImageData)CpLuaStackControl.ToInstance(lua, 1);
        // Pushes DeleteFlg with PushInteger, the same as the id. The return of 1 matches the
        // single value pushed.
        lua.PushInteger(self.DeleteFlg);
        return 1;
    }
}
