/*
 * Gives Lua scripts running on UniLua read-only access to an SNS share message record: its ids,
 * its OS and SNS type codes, its text and URLs, and its audit fields. OpenLib registers twelve
 * getters and a New constructor in one library table and sets that table as its own __index, so a
 * value using it as metatable resolves getter names through it. Each getter checks that argument 1
 * is a table and unwraps it with CpLuaStackControl.ToInstance, then pushes exactly one value: an
 * integer, a ulong timestamp, or a string that becomes nil when it is null.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.SnsShareMessageTable;
using UniLua;

public sealed class LuaBind_SnsShareMessageData : SELLEVIK.Chopin.Script.ICpLuaModule
{
    public LuaBind_SnsShareMessageData()
    {
    }

    /// <summary>
    /// The module name is the same string that __New passes to PushInstance.
    /// </summary>
    public string Name
    {
        get
        {
            return "SnsShareMessageData";
        }
    }

    /// <summary>
    /// Reports the CLR record type that every getter casts argument 1 to and that __New constructs.
    /// </summary>
    public Type OriginalType
    {
        get
        {
            return typeof(SELLEVIK.Chopin.SnsShareMessageTable.SnsShareMessageData);
        }
    }

    public int OpenLib(UniLua.ILuaState lua)
    {
        var lib_tbl = new[]{
            new NameFuncPair("Get_SnsShareMessageId", Get_SnsShareMessageId),
            new NameFuncPair("Get_OsType", Get_OsType),
            new NameFuncPair("Get_SnsType", Get_SnsType),
            new NameFuncPair("Get_Title", Get_Title),
            new NameFuncPair("Get_Description", Get_Description),
            new NameFuncPair("Get_LinkUrl", Get_LinkUrl),
            new NameFuncPair("Get_ImgUrl4Fb", Get_ImgUrl4Fb),
            new NameFuncPair("Get_CreateTime", Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New)
        };

        // Creates the library table from lib_tbl and leaves it on top of the stack.
        lua.L_NewLib(lib_tbl);
        // Pushes a duplicate of the table for SetField to consume, so the original remains as the
        // value that is returned.
        lua.PushValue(-1);
        // Sets table.__index = table and pops the duplicate; the 1 returned below refers to the
        // table left at -1.
        lua.SetField(-2, "__index");
        return 1;
    }

    /// <summary>
    /// Pushes a new default record wrapped under the module name, whatever arguments are passed,
    /// and reports one result.
    /// </summary>
    public static int __New(UniLua.ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "SnsShareMessageData", new SELLEVIK.Chopin.SnsShareMessageTable.SnsShareMessageData());
        return 1;
    }

    static int Get_SnsShareMessageId(UniLua.ILuaState lua)
    {

        // The guard requires argument 1 to be a table. Calling a getter with dot syntax and no
        // argument raises this Lua error rather than reading a field.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SnsShareMessageId is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SnsShareMessageTable.SnsShareMessageData;
        // The id is pushed as a Lua integer, giving one result.
        lua.PushInteger(instance.SnsShareMessageId);

        return 1;
    }
    static int Get_OsType(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_OsType is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SnsShareMessageTable.SnsShareMessageData;
        // OsType reaches scripts as a bare integer code; no mapping to names happens here.
        lua.PushInteger(instance.OsType);

        return 1;
    }
    static int Get_SnsType(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SnsType is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SnsShareMessageTable.SnsShareMessageData;
        // SnsType is also passed through as a raw integer code.
        lua.PushInteger(instance.SnsType);

        return 1;
    }
    static int Get_Title(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Title is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SnsShareMessageTable.SnsShareMessageData;
        // Title, Description, LinkUrl and ImgUrl4Fb all follow the same rule: a null value is
        // pushed as nil instead of being passed to PushString.
        if (instance.Title == null) { lua.PushNil(); }
        else { lua.PushString(instance.Title); }

        return 1;
    }
    static int Get_Description(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Description is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SnsShareMessageTable.SnsShareMessageData;
        if (instance.Description == null) { lua.PushNil(); }
        else { lua.PushString(instance.Description); }

        return 1;
    }
    static int Get_LinkUrl(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_LinkUrl is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SnsShareMessageTable.SnsShareMessageData;
        // LinkUrl is passed through as a string unchanged; it is not checked or parsed here.
        if (instance.LinkUrl == null) { lua.PushNil(); }
        else { lua.PushString(instance.LinkUrl); }

        return 1;
    }
    static int Get_ImgUrl4Fb(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ImgUrl4Fb is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SnsShareMessageTable.SnsShareMessageData;
        if (instance.ImgUrl4Fb == null) { lua.PushNil(); }
        else { lua.PushString(instance.ImgUrl4Fb); }

        return 1;
    }
    static int Get_CreateTime(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SnsShareMessageTable.SnsShareMessageData;
        // The explicit cast supplies the ulong that PushUInt64 takes.
        lua.PushUInt64((ulong)instance.CreateTime);

        return 1;
    }
    static int Get_CreateUserId(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SnsShareMessageTable.SnsShareMessageData;
        // Here CreateUserId is pushed as an integer, so Lua receives a number, whereas
        // LuaBind_SkydomeData pushes its CreateUserId as a string or nil.
        lua.PushInteger(instance.CreateUserId);

        return 1;
    }
    static int Get_UpdateTime(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SnsShareMessageTable.SnsShareMessageData;
        // UpdateTime uses the same ulong cast as CreateTime.
        lua.PushUInt64((ulong)instance.UpdateTime);

        return 1;
    }
    static int Get_UpdateUserId(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SnsShareMessageTable.SnsShareMessageData;
        // UpdateUserId is pushed as an integer, just like CreateUserId in this record.
        lua.PushInteger(instance.UpdateUserId);

        return 1;
    }
    static int Get_DeleteFlg(UniLua.ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        var instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.SnsShareMessageTable.SnsShareMessageData;
        // DeleteFlg reaches Lua as an integer, not as a Lua boolean.
        lua.PushInteger(instance.DeleteFlg);

        return 1;
    }
}
