/*
 * Lets Lua scripts read an ElementKindData row through a module table holding a constructor and a
 * getter for each field. The table serves as its own __index, so it can be the metatable for
 * wrapped instances. A getter takes the instance table as argument 1, unwraps it through
 * CpLuaStackControl.ToInstance, and pushes exactly one Lua value. Integer fields use PushInteger,
 * and the two timestamps are cast to ulong for PushUInt64. DeleteFlg becomes a boolean, and both
 * string fields map null to nil.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.ElementKindTable;

public sealed class LuaBind_ElementKindData : ICpLuaModule
{
    public LuaBind_ElementKindData() { }
    public string Name { get { return "ElementKindData"; } }
    public Type OriginalType { get { return typeof(ElementKindData); } }
    /// <summary>
    /// Registers ten functions. Then, starting from [T], PushValue(-1) gives [T, T], and
    /// SetField(-2, "__index") pops the copy into T.__index, leaving [T] as the one returned value.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] reg = new NameFuncPair[]
        {
            new NameFuncPair("Get_ElementKindId", Get_ElementKindId),
            new NameFuncPair("Get_KindName", Get_KindName),
            new NameFuncPair("Get_ElementProgramName", Get_ElementProgramName),
            new NameFuncPair("Get_KillerAilmentGroupId", Get_KillerAilmentGroupId),
            new NameFuncPair("Get_CreateTime", Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New),
        };

        lua.L_NewLib(reg);

        lua.PushValue(-1);

        lua.SetField(-2, "__index");

        return 1;
    }
    /// <summary>
    /// Pushes a new default ElementKindData wrapped under "ElementKindData", the same string Name
    /// returns, and returns it as the single result.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "ElementKindData", new ElementKindData());

        return 1;
    }


    private static int Get_ElementKindId(ILuaState lua)
    {
        // Dot-syntax calls that omit the instance leave argument 1 without a table, so the getter
        // raises a Lua error instead of unwrapping.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ElementKindId is function not static.");
        }

        ElementKindData obj = CpLuaStackControl.ToInstance(lua, 1) as ElementKindData;

        lua.PushInteger(obj.ElementKindId);
        return 1;
    }


    private static int Get_KindName(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_KindName is function not static.");
        }

        ElementKindData obj = CpLuaStackControl.ToInstance(lua, 1) as ElementKindData;

        // A null KindName is pushed as nil, so Lua sees nil rather than a string.
        if (obj.KindName != null)
        {
            lua.PushString(obj.KindName);
        }
        else
        {
            lua.PushNil();
        }

        return 1;
    }


    private static int Get_ElementProgramName(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ElementProgramName is function not static.");
        }

        ElementKindData obj = CpLuaStackControl.ToInstance(lua, 1) as ElementKindData;

        // Same null-to-nil rule as KindName: a null program name reaches Lua as nil.
        if (obj.ElementProgramName != null)
        {
            lua.PushString(obj.ElementProgramName);
        }
        else
        {
            lua.PushNil();
        }

        return 1;
    }


    private static int Get_KillerAilmentGroupId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_KillerAilmentGroupId is function not static.");
        }

        ElementKindData obj = CpLuaStackControl.ToInstance(lua, 1) as ElementKindData;

        lua.PushInteger(obj.KillerAilmentGroupId);
        return 1;
    }


    private static int Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        ElementKindData obj = CpLuaStackControl.ToInstance(lua, 1) as ElementKindData;

        // CreateTime is cast to ulong so it can go through PushUInt64, as UpdateTime is below.
        lua.PushUInt64((ulong)obj.CreateTime);
        return 1;
    }


    private static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        ElementKindData obj = CpLuaStackControl.ToInstance(lua, 1) as ElementKindData;

        lua.PushInteger(obj.CreateUserId);
        return 1;
    }


    private static int Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        ElementKindData obj = CpLuaStackControl.ToInstance(lua, 1) as ElementKindData;

        lua.PushUInt64((ulong)obj.UpdateTime);
        return 1;
    }


    private static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        ElementKindData obj = CpLuaStackControl.ToInstance(lua, 1) as ElementKindData;

        lua.PushInteger(obj.UpdateUserId);
        return 1;
    }


    private static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        ElementKindData obj = CpLuaStackControl.ToInstance(lua, 1) as ElementKindData;

        // Pushed as a Lua boolean, so scripts test it directly rather than comparing it with a
        // number.
        lua.PushBoolean(obj.DeleteFlg);
        return 1;
    }



}
