/*
 * Exposes GachaEventData objects to Lua as a library table built the same way as the bonus
 * binding. OpenLib registers a New constructor and one getter per property, and sets the table as
 * its own __index. Each getter expects the instance table as argument 1, maps it back to the C#
 * object with ToInstance and pushes one value. Strings become nil when null, the open, close,
 * create and update times are pushed as unsigned 64-bit values, and the other fields are pushed as
 * integers.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.GachaEventTable;

public sealed class LuaBind_GachaEventData :  ICpLuaModule
{
    public LuaBind_GachaEventData()
    {
    }

    /// <summary>
    /// Module name; it matches the string __New gives PushInstance.
    /// </summary>
    public string Name {
        get { return "GachaEventData"; }
    }

    public System.Type OriginalType {
        get { return typeof(GachaEventData); }
    }

    /// <summary>
    /// Leaves one library table on the Lua stack; this is the table Lua code calls New and the
    /// getters on.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] reg = new NameFuncPair[] {
            new NameFuncPair("Get_GachaEventId", Get_GachaEventId),
            new NameFuncPair("Get_Name", Get_Name),
            new NameFuncPair("Get_GachaEventType", Get_GachaEventType),
            new NameFuncPair("Get_FirstTime", Get_FirstTime),
            new NameFuncPair("Get_OpenDateTime", Get_OpenDateTime),
            new NameFuncPair("Get_CloseDateTime", Get_CloseDateTime),
            new NameFuncPair("Get_CreateTime", Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New),
        };

        // The same three stack steps as the bonus binding: create the table, duplicate it, then
        // store the copy under __index so the table serves as its own method lookup.
        lua.L_NewLib(reg);
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    // __New
    public static int __New(ILuaState lua) {

        // Reads no arguments, so the new object holds only C# default values until other code
        // fills it.
        CpLuaStackControl.PushInstance(lua, "GachaEventData", new GachaEventData());

        return 1;
    }
    // GachaEventData<get Get_GachaEventId>
    static int Get_GachaEventId (ILuaState lua) {
        // Requires colon-call syntax, obj:Get_GachaEventId(); without a table in slot 1 a Lua
        // error with this message is raised.
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_GachaEventId is function not static.");
        }

        // Turns the Lua table back into the C# object it stands for.
        GachaEventData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventData;

        lua.PushInteger(obj.GachaEventId);


        return 1;
    }

    // GachaEventData<get Get_Name>
    static int Get_Name (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_Name is function not static.");
        }

        GachaEventData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventData;

        // A null Name becomes Lua nil; PushString receives only non-null strings.
        if (obj.Name == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(obj.Name);
        }


        return 1;
    }

    // GachaEventData<get Get_GachaEventType>
    static int Get_GachaEventType (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_GachaEventType is function not static.");
        }

        GachaEventData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventData;

        lua.PushInteger(obj.GachaEventType);


        return 1;
    }

    // GachaEventData<get Get_FirstTime>
    static int Get_FirstTime (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_FirstTime is function not static.");
        }

        GachaEventData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventData;

        // FirstTime is pushed as an integer, unlike the date-time fields below, which go through
        // PushUInt64.
        lua.PushInteger(obj.FirstTime);


        return 1;
    }

    // GachaEventData<get Get_OpenDateTime>
    static int Get_OpenDateTime (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_OpenDateTime is function not static.");
        }

        GachaEventData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventData;

        // The cast to ulong matches the PushUInt64 parameter type; CloseDateTime, CreateTime and
        // UpdateTime follow the same path.
        lua.PushUInt64((ulong)obj.OpenDateTime);


        return 1;
    }

    // GachaEventData<get Get_CloseDateTime>
    static int Get_CloseDateTime (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_CloseDateTime is function not static.");
        }

        GachaEventData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventData;

        lua.PushUInt64((ulong)obj.CloseDateTime);


        return 1;
    }

    // GachaEventData<get Get_CreateTime>
    static int Get_CreateTime (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        GachaEventData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventData;

        lua.PushUInt64((ulong)obj.CreateTime);


        return 1;
    }

    // GachaEventData<get Get_CreateUserId>
    static int Get_CreateUserId (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        GachaEventData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventData;

        lua.PushInteger(obj.CreateUserId);


        return 1;
    }

    // GachaEventData<get Get_UpdateTime>
    static int Get_UpdateTime (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        GachaEventData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventData;

        lua.PushUInt64((ulong)obj.UpdateTime);


        return 1;
    }

    // GachaEventData<get Get_UpdateUserId>
    static int Get_UpdateUserId (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        GachaEventData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventData;

        lua.PushInteger(obj.UpdateUserId);


        return 1;
    }

    // GachaEventData<get Get_DeleteFlg>
    static int Get_DeleteFlg (ILuaState lua) {
        if (!lua.IsTable(1)) {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        GachaEventData obj = CpLuaStackControl.ToInstance(lua, 1) as GachaEventData;

        // The delete flag reaches Lua as a number, so scripts compare it numerically rather than
        // treating it as a boolean.
        lua.PushInteger(obj.DeleteFlg);


        // Every getter pushes exactly one value and reports one result.
        return 1;
    }
}
