/*
 * Exposes ChatEmoData records to Lua as a read-only library: New builds a default instance and
 * eleven getters each push one field of it. OpenLib puts all twelve functions in one table that is
 * its own __index, so the table can act as a metatable through which an instance finds the
 * getters. Each getter expects the instance table as argument 1, casts the object ToInstance
 * returns for it to ChatEmoData, and pushes a single value, with null strings turned into nil.
 */
using System;
using UniLua;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.ChatEmoTable;

public sealed class LuaBind_ChatEmoData : ICpLuaModule {

    /// <summary>
    /// Lua-facing module name; __New passes this same string to PushInstance, so the two must
    /// change together.
    /// </summary>
    public string Name {
        get {
            return "ChatEmoData";
        }
    }

    /// <summary>
    /// The C# type every getter below casts the resolved instance to.
    /// </summary>
    public Type OriginalType {
        get {
            return typeof(ChatEmoData);
        }
    }

    public int OpenLib(ILuaState lua) {
        NameFuncPair[] reg = {
            new NameFuncPair("Get_ChatEmoId", Get_ChatEmoId),
            new NameFuncPair("Get_ChatEmoName", Get_ChatEmoName),
            new NameFuncPair("Get_AssetbundlePath", Get_AssetbundlePath),
            new NameFuncPair("Get_BtnIconAssetbundlePath", Get_BtnIconAssetbundlePath),
            new NameFuncPair("Get_CreateTime", Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteTime", Get_DeleteTime),
            new NameFuncPair("Get_DeleteUserId", Get_DeleteUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New)
        };
        // L_NewLib leaves a new table holding every pair from reg; the copy pushed next is popped
        // by SetField, which stores it as the table's own __index, leaving just the one table on
        // the stack as the single return value.
        lua.L_NewLib(reg);
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    /// <summary>
    /// Takes no Lua arguments and always returns one freshly constructed ChatEmoData with default
    /// field values.
    /// </summary>
    public static int __New(ILuaState lua) {
        CpLuaStackControl.PushInstance(lua, "ChatEmoData", 
            new ChatEmoData());
        return 1;
    }

    static int Get_ChatEmoId(ILuaState lua) {
        // Rejects calls whose first argument is not a table, as when the getter is called with dot
        // syntax and no instance instead of obj:Get_ChatEmoId(); L_Error raises a Lua error, so
        // nothing below runs.
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_ChatEmoId is function not static.");
        }
        // The as cast yields the ChatEmoData behind the table, or null if ToInstance returns an
        // object of another type.
        var obj = CpLuaStackControl.ToInstance(lua, 1) as ChatEmoData;
        lua.PushInteger(obj.ChatEmoId);
        return 1;
    }

    static int Get_ChatEmoName(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_ChatEmoName is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as ChatEmoData;
        // A null string is pushed as nil rather than as a string, so scripts test for nil when the
        // name is unset; every string getter below follows this rule.
        if (obj.ChatEmoName == null) {
            lua.PushNil();
        } else {
            lua.PushString(obj.ChatEmoName);
        }
        return 1;
    }

    static int Get_AssetbundlePath(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_AssetbundlePath is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as ChatEmoData;
        if (obj.AssetbundlePath == null) {
            lua.PushNil();
        } else {
            lua.PushString(obj.AssetbundlePath);
        }
        return 1;
    }

    static int Get_BtnIconAssetbundlePath(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_BtnIconAssetbundlePath is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as ChatEmoData;
        if (obj.BtnIconAssetbundlePath == null) {
            lua.PushNil();
        } else {
            lua.PushString(obj.BtnIconAssetbundlePath);
        }
        return 1;
    }

    static int Get_CreateTime(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_CreateTime is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as ChatEmoData;
        // The value is cast to ulong to match PushUInt64's parameter; UpdateTime and DeleteTime
        // are pushed the same way.
        lua.PushUInt64((ulong)obj.CreateTime);
        return 1;
    }

    static int Get_CreateUserId(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_CreateUserId is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as ChatEmoData;
        if (obj.CreateUserId == null) {
            lua.PushNil();
        } else {
            lua.PushString(obj.CreateUserId);
        }
        return 1;
    }

    static int Get_UpdateTime(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_UpdateTime is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as ChatEmoData;
        lua.PushUInt64((ulong)obj.UpdateTime);
        return 1;
    }

    static int Get_UpdateUserId(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_UpdateUserId is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as ChatEmoData;
        if (obj.UpdateUserId == null) {
            lua.PushNil();
        } else {
            lua.PushString(obj.UpdateUserId);
        }
        return 1;
    }

    static int Get_DeleteTime(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_DeleteTime is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as ChatEmoData;
        lua.PushUInt64((ulong)obj.DeleteTime);
        return 1;
    }

    static int Get_DeleteUserId(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_DeleteUserId is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as ChatEmoData;
        if (obj.DeleteUserId == null) {
            lua.PushNil();
        } else {
            lua.PushString(obj.DeleteUserId);
        }
        return 1;
    }

    static int Get_DeleteFlg(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_DeleteFlg is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as ChatEmoData;
        // Arrives in Lua as a number, not a boolean, and Lua treats 0 as true, so scripts must
        // compare the flag with a number rather than use it directly as a condition.
        lua.PushInteger(obj.DeleteFlg);
        return 1;
    }
}
