/// <summary>
/// Exposes a PassiveCountData record to Lua scripts as a library table that holds eight read-only
/// getters and a constructor named New. OpenLib fills a new table with these functions, makes the
/// table its own __index, and leaves it on the stack for the caller. New creates an empty instance
/// and pushes it through CpLuaStackControl under the same "PassiveCountData" name that the Name
/// property returns. Each getter takes that instance as argument 1, reads one property and pushes
/// it as the matching Lua value, returning the count of pushed values.
/// </summary>
public sealed class LuaBind_PassiveCountData : SELLEVIK.Chopin.Script.ICpLuaModule
{
    public string Name
    {
        get
        {
            return "PassiveCountData";
        }
    }

    public System.Type OriginalType
    {
        get
        {
            return typeof(SELLEVIK.Chopin.PassiveCountTable.PassiveCountData);
        }
    }

    public int OpenLib(UniLua.ILuaState lua)
    {

        var NameFuncs = new UniLua.NameFuncPair[]
        {
            new UniLua.NameFuncPair("Get_PassiveCountId", Get_PassiveCountId),
            new UniLua.NameFuncPair("Get_KindName", Get_KindName),
            new UniLua.NameFuncPair("Get_KindId", Get_KindId),
            new UniLua.NameFuncPair("Get_CreateTime", Get_CreateTime),
            new UniLua.NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new UniLua.NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new UniLua.NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new UniLua.NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new UniLua.NameFuncPair("New", __New),
        };

        lua.L_NewLib(NameFuncs);

        // PushValue duplicates the library table, and SetField pops that copy into the table's own
        // "__index" field. An object that uses this table as its metatable then finds the getters
        // by key lookup.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        // One result is returned: the library table, which is still on top of the stack.
        return 1;
    }

    public static int __New(UniLua.ILuaState lua)
    {

        // The type name passed here is the same string that Name returns. The new instance starts
        // with whatever defaults the PassiveCountData constructor sets, and the single pushed
        // instance is the one return value.
        SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "PassiveCountData", new SELLEVIK.Chopin.PassiveCountTable.PassiveCountData() );
        return 1;
    }

    static int Get_PassiveCountId(UniLua.ILuaState lua)
    {
        // Argument 1 must be the instance table, so scripts call getters with colon syntax, as in
        // obj:Get_PassiveCountId(). A dot call with no object fails this check and raises the Lua
        // error below.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_PassiveCountId is function not static.");
        }

        SELLEVIK.Chopin.PassiveCountTable.PassiveCountData cl_this = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PassiveCountTable.PassiveCountData;

        lua.PushInteger(cl_this.PassiveCountId);
        return 1;
    }

    static int Get_KindName(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_KindName is function not static.");
        }

        SELLEVIK.Chopin.PassiveCountTable.PassiveCountData cl_this = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PassiveCountTable.PassiveCountData;

        // A null KindName becomes Lua nil, so scripts test for nil rather than an empty string.
        if( null == cl_this.KindName )
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(cl_this.KindName);
        }
        return 1;
    }

    static int Get_KindId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_KindId is function not static.");
        }

        SELLEVIK.Chopin.PassiveCountTable.PassiveCountData cl_this = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PassiveCountTable.PassiveCountData;

        lua.PushInteger(cl_this.KindId);
        return 1;
    }

    static int Get_CreateTime(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        SELLEVIK.Chopin.PassiveCountTable.PassiveCountData cl_this = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PassiveCountTable.PassiveCountData;

        // The value is cast to ulong because PushUInt64 takes an unsigned 64-bit argument.
        // UpdateTime follows the same pattern.
        lua.PushUInt64( (ulong)cl_this.CreateTime );
        return 1;
    }

    static int Get_CreateUserId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        SELLEVIK.Chopin.PassiveCountTable.PassiveCountData cl_this = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PassiveCountTable.PassiveCountData;

        lua.PushInteger(cl_this.CreateUserId);
        return 1;
    }

    static int Get_UpdateTime(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        SELLEVIK.Chopin.PassiveCountTable.PassiveCountData cl_this = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PassiveCountTable.PassiveCountData;

        lua.PushUInt64( (ulong)cl_this.UpdateTime );
        return 1;
    }

    static int Get_UpdateUserId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        SELLEVIK.Chopin.PassiveCountTable.PassiveCountData cl_this = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PassiveCountTable.PassiveCountData;

        lua.PushInteger(cl_this.UpdateUserId);
        return 1;
    }

    static int Get_DeleteFlg(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        SELLEVIK.Chopin.PassiveCountTable.PassiveCountData cl_this = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PassiveCountTable.PassiveCountData;

        // DeleteFlg reaches Lua as a boolean, so scripts can test it directly in an if statement.
        lua.PushBoolean(cl_this.DeleteFlg);
        return 1;
    }
}
