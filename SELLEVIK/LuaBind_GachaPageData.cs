/*
 * Binds GachaPageData for Lua in the same way as the other data bindings. There are three field
 * getters and New, all collected into a library table that is its own __index. Each getter
 * requires the wrapped row as its first argument.
 */
using System;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_GachaPageData : ICpLuaModule
{
    public LuaBind_GachaPageData() { }

    public string Name
    {
        get
        {
            return "GachaPageData";
        }
    }

    public Type OriginalType
    {
        get
        {
            return typeof(SELLEVIK.Chopin.GachaPageTable.GachaPageData);
        }
    }

    public int OpenLib(ILuaState lua)
    {
        var define = new NameFuncPair[] {
            new NameFuncPair("Get_GachaPageId", Get_GachaPageId),
            new NameFuncPair("Get_Name", Get_Name),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New),
        };
        lua.L_NewLib(define);

        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        return 1;
    }

    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "GachaPageData", new SELLEVIK.Chopin.GachaPageTable.GachaPageData());
        return 1;
    }


    private static int Get_GachaPageId(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_GachaPageId is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaPageTable.GachaPageData;

        lua.PushInteger(_self.GachaPageId);
        return 1;
    }


    private static int Get_Name(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_Name is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaPageTable.GachaPageData;

        // A null Name is pushed as nil rather than passed to PushString, so scripts test for nil
        // to detect a missing name.
        if(_self.Name != null)
        {
            lua.PushString(_self.Name);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }


    private static int Get_DeleteFlg(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaPageTable.GachaPageData;

        // Pushed as a Lua number. Because 0 is truthy in Lua, scripts must compare the value
        // rather than test it directly.
        lua.PushInteger(_self.DeleteFlg);
        return 1;
    }

}
