/*
 * Binds ChatMessageData, a type nested in ChatMessageTable and brought in through an alias, to Lua
 * as a read-only library: New creates a default instance and five getters push its id, name,
 * creator and updater ids and delete flag. OpenLib registers them in one table that is also its
 * own __index, and each getter needs the instance table as argument 1, raising a Lua error
 * otherwise.
 */
using System;
using UniLua;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using ChatMessageData = SELLEVIK.Chopin.ChatMessageTable.ChatMessageData;

public sealed class LuaBind_ChatMessageData : ICpLuaModule {

    public string Name {
        get {
            return "ChatMessageData";
        }
    }

    public Type OriginalType {
        get {
            return typeof(ChatMessageData);
        }
    }

    public int OpenLib(ILuaState lua) {
        NameFuncPair[] reg = {
            new NameFuncPair("Get_ChatMessagId", Get_ChatMessagId),
            new NameFuncPair("Get_ChatMessagName", Get_ChatMessagName),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New)
        };
        lua.L_NewLib(reg);
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    /// <summary>
    /// Pushes under "ChatMessageData", the same string as Name, and takes no Lua arguments.
    /// </summary>
    public static int __New(ILuaState lua) {
        CpLuaStackControl.PushInstance(lua, "ChatMessageData", 
            new ChatMessageData());
        return 1;
    }

    /// <summary>
    /// The Messag spelling in these registered names is what scripts must call; a rename on either
    /// side breaks the lookup from Lua.
    /// </summary>
    static int Get_ChatMessagId(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_ChatMessagId is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as ChatMessageData;
        lua.PushInteger(obj.ChatMessagId);
        return 1;
    }

    static int Get_ChatMessagName(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_ChatMessagName is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as ChatMessageData;
        // A null name comes back as nil in Lua, and the two user-id getters below map null the
        // same way.
        if (obj.ChatMessagName == null) {
            lua.PushNil();
        } else {
            lua.PushString(obj.ChatMessagName);
        }
        return 1;
    }

    static int Get_CreateUserId(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_CreateUserId is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as ChatMessageData;
        if (obj.CreateUserId == null) {
            lua.PushNil();
        } else {
            lua.PushString(obj.CreateUserId);
        }
        return 1;
    }

    static int Get_UpdateUserId(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_UpdateUserId is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as ChatMessageData;
        if (obj.UpdateUserId == null) {
            lua.PushNil();
        } else {
            lua.PushString(obj.UpdateUserId);
        }
        return 1;
    }

    static int Get_DeleteFlg(ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error( "Get_DeleteFlg is function not static.");
        }
        var obj = CpLuaStackControl.ToInstance(lua, 1) as ChatMessageData;
        // The flag reaches Lua as a number; since 0 is still true in a Lua condition, scripts must
        // compare it explicitly.
        lua.PushInteger(obj.DeleteFlg);
        return 1;
    }
}
