/*
 * Exposes HateKindData rows to Lua through a library table of getters plus New, and that table is
 * its own __index. Each getter checks for the wrapped row at argument 1, unwraps it and pushes one
 * field. Unlike the gacha and gem bonus bindings, DeleteFlg is surfaced here as a Lua boolean.
 */
using System;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_HateKindData : ICpLuaModule
{
    public LuaBind_HateKindData() { }

    public string Name
    {
        get
        {
            return "HateKindData";
        }
    }

    public Type OriginalType
    {
        get
        {
            return typeof(SELLEVIK.Chopin.HateKindTable.HateKindData);
        }
    }

    public int OpenLib(ILuaState lua)
    {
        // Seven getters and New. New is the only entry that does not read an instance from
        // argument 1.
        var define = new NameFuncPair[] {
            new NameFuncPair("Get_HateKindId", Get_HateKindId),
            new NameFuncPair("Get_KindName", Get_KindName),
            new NameFuncPair("Get_KindId", Get_KindId),
            new NameFuncPair("Get_CreateTime", Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New),
        };
        lua.L_NewLib(define);

        // Sets lib.__index = lib and leaves the original table on the stack, which is the single
        // value the return of 1 hands back to Lua.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        return 1;
    }

    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "HateKindData", new SELLEVIK.Chopin.HateKindTable.HateKindData());
        return 1;
    }


    private static int Get_HateKindId(ILuaState lua)
    {
        // A dot call without the row puts a non-table at index 1, and the call raises a Lua error
        // instead of reading the field.
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_HateKindId is function not static.");
        }

        // The as cast yields null for a table wrapping another type, so the argument must be a
        // HateKindData row.
        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.HateKindTable.HateKindData;

        lua.PushInteger(_self.HateKindId);
        return 1;
    }


    private static int Get_KindName(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_KindName is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.HateKindTable.HateKindData;

        // A null KindName is pushed as nil instead of being passed to PushString.
        if(_self.KindName != null)
        {
            lua.PushString(_self.KindName);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }


    private static int Get_KindId(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_KindId is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.HateKindTable.HateKindData;

        lua.PushInteger(_self.KindId);
        return 1;
    }


    private static int Get_CreateTime(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.HateKindTable.HateKindData;

        // Times are pushed as unsigned 64-bit values; user ids are pushed as int.
        lua.PushUInt64((ulong) _self.CreateTime);
        return 1;
    }


    private static int Get_CreateUserId(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.HateKindTable.HateKindData;

        lua.PushInteger(_self.CreateUserId);
        return 1;
    }


    private static int Get_UpdateTime(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.HateKindTable.HateKindData;

        lua.PushUInt64((ulong) _self.UpdateTime);
        return 1;
    }


    private static int Get_UpdateUserId(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.HateKindTable.HateKindData;

        lua.PushInteger(_self.UpdateUserId);
        return 1;
    }


    private static int Get_DeleteFlg(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.HateKindTable.HateKindData;

        // Pushed with PushBoolean, so scripts can test it directly with if row:Get_DeleteFlg()
        // then. The GachaPageData and GemBonusData bindings push their DeleteFlg as a number
        // instead.
        lua.PushBoolean(_self.DeleteFlg);
        return 1;
    }

}
