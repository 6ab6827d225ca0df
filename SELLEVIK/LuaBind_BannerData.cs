/*
 * Exposes each BannerTable.BannerData record to Lua scripts through UniLua as a library of
 * read-only getters plus a New constructor. OpenLib builds the library table and makes it its own
 * __index, so a table that uses it as a metatable can look up these functions by name. __New wraps
 * a fresh BannerData with CpLuaStackControl.PushInstance. Each getter takes the wrapped object
 * from stack slot 1 with ToInstance and pushes one field back. No state is kept in C#; everything
 * passes through the Lua stack.
 */
using System;

public sealed class LuaBind_BannerData : global::SELLEVIK.Chopin.Script.ICpLuaModule
{
    public LuaBind_BannerData()
    {
    }
    
    /// <summary>
    /// The same literal that __New passes to PushInstance when it wraps a new instance.
    /// </summary>
    public string Name
    {
        get
        {
            return "BannerData";
        }
    }

    /// <summary>
    /// Reports the C# type that this module wraps, as opposed to the module class itself.
    /// </summary>
    public System.Type OriginalType
    {
        get
        {
            return typeof(global::SELLEVIK.Chopin.BannerTable.BannerData);
        }
    }
    
    /// <summary>
    /// Returns 1 because exactly one value, the library table, is left on the Lua stack for the
    /// caller.
    /// </summary>
    public int OpenLib(UniLua.ILuaState lua)
    {
        // The strings here are the keys Lua code calls by, such as obj:Get_BannerId(). Only
        // getters and New are registered, so scripts can read fields through this module but
        // cannot assign them.
        UniLua.NameFuncPair[] funcs = new UniLua.NameFuncPair[]
        {
            new UniLua.NameFuncPair("Get_BannerId", Get_BannerId),
            new UniLua.NameFuncPair("Get_OsType", Get_OsType),
            new UniLua.NameFuncPair("Get_Value", Get_Value),
            new UniLua.NameFuncPair("Get_BannerIndicationType", Get_BannerIndicationType),
            new UniLua.NameFuncPair("Get_BannerIndicationId", Get_BannerIndicationId),
            new UniLua.NameFuncPair("Get_OpenTime", Get_OpenTime),
            new UniLua.NameFuncPair("Get_CloseTime", Get_CloseTime),
            new UniLua.NameFuncPair("Get_BannerDetailType", Get_BannerDetailType),
            new UniLua.NameFuncPair("Get_BannerDetailId", Get_BannerDetailId),
            new UniLua.NameFuncPair("Get_SceneName", Get_SceneName),
            new UniLua.NameFuncPair("Get_SceneParam1", Get_SceneParam1),
            new UniLua.NameFuncPair("Get_ImgPath", Get_ImgPath),
            new UniLua.NameFuncPair("Get_CreateTime", Get_CreateTime),
            new UniLua.NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new UniLua.NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new UniLua.NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new UniLua.NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            
            new UniLua.NameFuncPair("New", __New),
        };
        // L_NewLib creates a table filled with every pair above and leaves it on top of the stack
        // at index -1.
        lua.L_NewLib(funcs);
        
        // set metatable __index
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        return 1;
    }

    /// <summary>
    /// Ignores any arguments and always pushes one default-constructed BannerData, so every field
    /// starts at its C# default until other code fills it.
    /// </summary>
    public static int __New(UniLua.ILuaState lua)
    {
        global::SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "BannerData",
            new global::SELLEVIK.Chopin.BannerTable.BannerData());
        return 1;
    }

    /// <summary>
    /// Every getter follows this pattern and must be called with method syntax, so that the wrapped
    /// table is argument 1. A dot call such as BannerData.Get_BannerId() fails the IsTable check
    /// and raises a Lua error through L_Error. The int that L_Error returns only satisfies the C#
    /// signature.
    /// </summary>
    private static int Get_BannerId(UniLua.ILuaState lua)
    {
        if(!lua.IsTable(1))
            return lua.L_Error("Get_BannerId is function not static.");
        // Type: global::SELLEVIK.Chopin.BannerTable.BannerData
        global::SELLEVIK.Chopin.BannerTable.BannerData val1 = 
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.BannerTable.BannerData;
        lua.PushInteger(val1.BannerId);
        return 1;
    }

    private static int Get_OsType(UniLua.ILuaState lua)
    {
        if(!lua.IsTable(1))
            return lua.L_Error("Get_OsType is function not static.");
        // Type: global::SELLEVIK.Chopin.BannerTable.BannerData
        global::SELLEVIK.Chopin.BannerTable.BannerData val1 = 
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.BannerTable.BannerData;
        lua.PushInteger(val1.OsType);
        return 1;
    }

    private static int Get_Value(UniLua.ILuaState lua)
    {
        if(!lua.IsTable(1))
            return lua.L_Error("Get_Value is function not static.");
        // Type: global::SELLEVIK.Chopin.BannerTable.BannerData
        global::SELLEVIK.Chopin.BannerTable.BannerData val1 = 
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.BannerTable.BannerData;
        lua.PushInteger(val1.Value);
        return 1;
    }

    private static int Get_BannerIndicationType(UniLua.ILuaState lua)
    {
        if(!lua.IsTable(1))
            return lua.L_Error("Get_BannerIndicationType is function not static.");
        // Type: global::SELLEVIK.Chopin.BannerTable.BannerData
        global::SELLEVIK.Chopin.BannerTable.BannerData val1 = 
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.BannerTable.BannerData;
        lua.PushInteger(val1.BannerIndicationType);
        return 1;
    }

    private static int Get_BannerIndicationId(UniLua.ILuaState lua)
    {
        if(!lua.IsTable(1))
            return lua.L_Error("Get_BannerIndicationId is function not static.");
        // Type: global::SELLEVIK.Chopin.BannerTable.BannerData
        global::SELLEVIK.Chopin.BannerTable.BannerData val1 = 
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.BannerTable.BannerData;
        lua.PushInteger(val1.BannerIndicationId);
        return 1;
    }

    private static int Get_OpenTime(UniLua.ILuaState lua)
    {
        if(!lua.IsTable(1))
            return lua.L_Error("Get_OpenTime is function not static.");
        // Type: global::SELLEVIK.Chopin.BannerTable.BannerData
        global::SELLEVIK.Chopin.BannerTable.BannerData val1 = 
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.BannerTable.BannerData;
        // Time fields are cast to ulong and pushed with PushUInt64, while the id and type fields
        // use PushInteger. If OpenTime is a signed type, a negative value wraps, so -1 reaches Lua
        // as 18446744073709551615.
        lua.PushUInt64((ulong)val1.OpenTime);
        return 1;
    }

    private static int Get_CloseTime(UniLua.ILuaState lua)
    {
        if(!lua.IsTable(1))
            return lua.L_Error("Get_CloseTime is function not static.");
        // Type: global::SELLEVIK.Chopin.BannerTable.BannerData
        global::SELLEVIK.Chopin.BannerTable.BannerData val1 = 
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.BannerTable.BannerData;
        // Same ulong conversion as OpenTime, so scripts can compare CloseTime with OpenTime as
        // numbers of the same kind.
        lua.PushUInt64((ulong)val1.CloseTime);
        return 1;
    }

    private static int Get_BannerDetailType(UniLua.ILuaState lua)
    {
        if(!lua.IsTable(1))
            return lua.L_Error("Get_BannerDetailType is function not static.");
        // Type: global::SELLEVIK.Chopin.BannerTable.BannerData
        global::SELLEVIK.Chopin.BannerTable.BannerData val1 = 
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.BannerTable.BannerData;
        lua.PushInteger(val1.BannerDetailType);
        return 1;
    }

    private static int Get_BannerDetailId(UniLua.ILuaState lua)
    {
        if(!lua.IsTable(1))
            return lua.L_Error("Get_BannerDetailId is function not static.");
        // Type: global::SELLEVIK.Chopin.BannerTable.BannerData
        global::SELLEVIK.Chopin.BannerTable.BannerData val1 = 
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.BannerTable.BannerData;
        lua.PushInteger(val1.BannerDetailId);
        return 1;
    }

    private static int Get_SceneName(UniLua.ILuaState lua)
    {
        if(!lua.IsTable(1))
            return lua.L_Error("Get_SceneName is function not static.");
        // Type: global::SELLEVIK.Chopin.BannerTable.BannerData
        global::SELLEVIK.Chopin.BannerTable.BannerData val1 = 
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.BannerTable.BannerData;
        // A null string becomes Lua nil rather than being handed to PushString, so scripts test
        // absence with == nil. An empty string still arrives as "".
        if(val1.SceneName==null)
            lua.PushNil();
        else
            lua.PushString(val1.SceneName);
        return 1;
    }

    private static int Get_SceneParam1(UniLua.ILuaState lua)
    {
        if(!lua.IsTable(1))
            return lua.L_Error("Get_SceneParam1 is function not static.");
        // Type: global::SELLEVIK.Chopin.BannerTable.BannerData
        global::SELLEVIK.Chopin.BannerTable.BannerData val1 = 
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.BannerTable.BannerData;
        // Same null-to-nil mapping as SceneName. This parameter is exposed as a string, so any
        // numeric meaning has to be parsed in Lua.
        if(val1.SceneParam1==null)
            lua.PushNil();
        else
            lua.PushString(val1.SceneParam1);
        return 1;
    }

    private static int Get_ImgPath(UniLua.ILuaState lua)
    {
        if(!lua.IsTable(1))
            return lua.L_Error("Get_ImgPath is function not static.");
        // Type: global::SELLEVIK.Chopin.BannerTable.BannerData
        global::SELLEVIK.Chopin.BannerTable.BannerData val1 = 
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.BannerTable.BannerData;
        // Same null-to-nil mapping. A missing image path therefore reads as nil in Lua, not as an
        // empty string.
        if(val1.ImgPath==null)
            lua.PushNil();
        else
            lua.PushString(val1.ImgPath);
        return 1;
    }

    private static int Get_CreateTime(UniLua.ILuaState lua)
    {
        if(!lua.IsTable(1))
            return lua.L_Error("Get_CreateTime is function not static.");
        // Type: global::SELLEVIK.Chopin.BannerTable.BannerData
        global::SELLEVIK.Chopin.BannerTable.BannerData val1 = 
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.BannerTable.BannerData;
        // Same ulong conversion as the other time fields.
        lua.PushUInt64((ulong)val1.CreateTime);
        return 1;
    }

    private static int Get_CreateUserId(UniLua.ILuaState lua)
    {
        if(!lua.IsTable(1))
            return lua.L_Error("Get_CreateUserId is function not static.");
        // Type: global::SELLEVIK.Chopin.BannerTable.BannerData
        global::SELLEVIK.Chopin.BannerTable.BannerData val1 = 
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.BannerTable.BannerData;
        // The user id is pushed as a plain integer, with no cast, unlike the time fields.
        lua.PushInteger(val1.CreateUserId);
        return 1;
    }

    private static int Get_UpdateTime(UniLua.ILuaState lua)
    {
        if(!lua.IsTable(1))
            return lua.L_Error("Get_UpdateTime is function not static.");
        // Type: global::SELLEVIK.Chopin.BannerTable.BannerData
        global::SELLEVIK.Chopin.BannerTable.BannerData val1 = 
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.BannerTable.BannerData;
        // Same ulong conversion as CreateTime and OpenTime.
        lua.PushUInt64((ulong)val1.UpdateTime);
        return 1;
    }

    private static int Get_UpdateUserId(UniLua.ILuaState lua)
    {
        if(!lua.IsTable(1))
            return lua.L_Error("Get_UpdateUserId is function not static.");
        // Type: global::SELLEVIK.Chopin.BannerTable.BannerData
        global::SELLEVIK.Chopin.BannerTable.BannerData val1 = 
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.BannerTable.BannerData;
        lua.PushInteger(val1.UpdateUserId);
        return 1;
    }

    private static int Get_DeleteFlg(UniLua.ILuaState lua)
    {
        if(!lua.IsTable(1))
            return lua.L_Error("Get_DeleteFlg is function not static.");
        // Type: global::SELLEVIK.Chopin.BannerTable.BannerData
        global::SELLEVIK.Chopin.BannerTable.BannerData val1 = 
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.BannerTable.BannerData;
        // The flag is pushed as a number, not a boolean. In Lua every number, including 0, is
        // truthy, so scripts must compare DeleteFlg to a number rather than test it directly in an
        // if.
        lua.PushInteger(val1.DeleteFlg);
        return 1;
    }

}
