/*
 * Gives Lua scripts read access to a GemBonusData row. OpenLib builds one library table holding
 * thirteen getters and New, then sets the table as its own __index so wrapped instances can
 * resolve methods through it. New pushes a default-constructed row through CpLuaStackControl. Each
 * getter validates that argument 1 is a table, unwraps it to the C# row and pushes a single field
 * converted to a Lua type. Strings become nil when null, times become unsigned 64-bit values,
 * Magnification becomes a Lua number, and the remaining fields go through PushInteger.
 */
using System;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_GemBonusData : ICpLuaModule
{
    public LuaBind_GemBonusData() { }

    public string Name
    {
        get
        {
            return "GemBonusData";
        }
    }

    public Type OriginalType
    {
        get
        {
            return typeof(SELLEVIK.Chopin.GemBonusTable.GemBonusData);
        }
    }

    public int OpenLib(ILuaState lua)
    {
        // Keys are the names scripts call, so renaming a key here changes the Lua-facing name; the
        // C# method names are not visible to scripts.
        var define = new NameFuncPair[] {
            new NameFuncPair("Get_GemBonusId", Get_GemBonusId),
            new NameFuncPair("Get_BonusName", Get_BonusName),
            new NameFuncPair("Get_BonusType", Get_BonusType),
            new NameFuncPair("Get_GemCount", Get_GemCount),
            new NameFuncPair("Get_Magnification", Get_Magnification),
            new NameFuncPair("Get_OpenDateTime", Get_OpenDateTime),
            new NameFuncPair("Get_CloseDateTime", Get_CloseDateTime),
            new NameFuncPair("Get_SpriteName", Get_SpriteName),
            new NameFuncPair("Get_CreateTime", Get_CreateTime),
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New),
        };
        lua.L_NewLib(define);

        // The copy is stored as lib.__index = lib, and the original table remains on the stack as
        // the value OpenLib returns.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        return 1;
    }

    public static int __New(ILuaState lua)
    {
        // The string passed here is the same one Name returns.
        CpLuaStackControl.PushInstance(lua, "GemBonusData", new SELLEVIK.Chopin.GemBonusTable.GemBonusData());
        return 1;
    }


    private static int Get_GemBonusId(ILuaState lua)
    {
        // Rejects calls that lack the row as first argument, for example a dot call without self;
        // a colon call supplies it automatically.
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_GemBonusId is function not static.");
        }

        // A table wrapping another type makes the as cast return null, so callers must pass a
        // GemBonusData row.
        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GemBonusTable.GemBonusData;

        lua.PushInteger(_self.GemBonusId);
        return 1;
    }


    private static int Get_BonusName(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_BonusName is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GemBonusTable.GemBonusData;

        // Null maps to nil, so a missing bonus name appears in Lua as nil rather than as a string.
        if(_self.BonusName != null)
        {
            lua.PushString(_self.BonusName);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }


    private static int Get_BonusType(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_BonusType is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GemBonusTable.GemBonusData;

        lua.PushInteger(_self.BonusType);
        return 1;
    }


    private static int Get_GemCount(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_GemCount is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GemBonusTable.GemBonusData;

        lua.PushInteger(_self.GemCount);
        return 1;
    }


    private static int Get_Magnification(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_Magnification is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GemBonusTable.GemBonusData;

        // Magnification is converted to double and pushed with PushNumber. This is the only getter
        // here that pushes through PushNumber; the other numeric fields use PushInteger or
        // PushUInt64.
        lua.PushNumber((double) _self.Magnification);
        return 1;
    }


    private static int Get_OpenDateTime(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_OpenDateTime is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GemBonusTable.GemBonusData;

        // Open and close times are pushed as unsigned 64-bit integers, unlike the ids, which are
        // pushed as int.
        lua.PushUInt64((ulong) _self.OpenDateTime);
        return 1;
    }


    private static int Get_CloseDateTime(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_CloseDateTime is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GemBonusTable.GemBonusData;

        lua.PushUInt64((ulong) _self.CloseDateTime);
        return 1;
    }


    private static int Get_SpriteName(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_SpriteName is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GemBonusTable.GemBonusData;

        // Same null handling as Get_BonusName: a null SpriteName is pushed as nil.
        if(_self.SpriteName != null)
        {
            lua.PushString(_self.SpriteName);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }


    private static int Get_CreateTime(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GemBonusTable.GemBonusData;

        // Uses the same unsigned 64-bit encoding as the open and close times.
        lua.PushUInt64((ulong) _self.CreateTime);
        return 1;
    }


    private static int Get_CreateUserId(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GemBonusTable.GemBonusData;

        lua.PushInteger(_self.CreateUserId);
        return 1;
    }


    private static int Get_UpdateTime(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GemBonusTable.GemBonusData;

        lua.PushUInt64((ulong) _self.UpdateTime);
        return 1;
    }


    private static int Get_UpdateUserId(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GemBonusTable.GemBonusData;

        lua.PushInteger(_self.UpdateUserId);
        return 1;
    }


    private static int Get_DeleteFlg(ILuaState lua)
    {
        if(!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }

        var _self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GemBonusTable.GemBonusData;

        // Pushed as a number, so with Lua's truthiness rules a value of 0 still passes an if test;
        // scripts need an explicit comparison.
        lua.PushInteger(_self.DeleteFlg);
        return 1;
    }

}
