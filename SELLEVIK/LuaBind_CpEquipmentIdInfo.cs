/*
 * Lets Lua scripts create, read and write a CpEquipmentIdInfo record of equipment ids. OpenLib
 * registers one Get_/Set_ pair per slot id, getters for the two id lists, a static IsValid check,
 * Import and New. The same table is returned as the library and set as its own __index. Every
 * function except IsValid and New needs the instance in slot 1, so scripts use colon syntax.
 * Setters write the field directly and return nothing. Getters push the value on top of the
 * arguments without clearing the stack.
 */
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_CpEquipmentIdInfo : ICpLuaModule
{
    public LuaBind_CpEquipmentIdInfo()
    {
        
    }

    public string Name
    {
        get
        {
            return "CpEquipmentIdInfo";
        }
    }

    public System.Type OriginalType
    {
        get
        {
            return typeof(CpEquipmentIdInfo);
        }
    }

    public int OpenLib(ILuaState lua)
    {
        // Fields are reached through function pairs rather than Lua properties, as
        // obj:Get_HeadEquipId() and obj:Set_HeadEquipId(id). The two lists have getters only.
        NameFuncPair[] define = new NameFuncPair[]
        {
            new NameFuncPair("IsValid", IsValid)
            ,new NameFuncPair("Import", Import)
            ,new NameFuncPair("Get_HeadEquipId", Get_HeadEquipId)
            ,new NameFuncPair("Set_HeadEquipId", Set_HeadEquipId)
            ,new NameFuncPair("Get_ArmorEquipId", Get_ArmorEquipId)
            ,new NameFuncPair("Set_ArmorEquipId", Set_ArmorEquipId)
            ,new NameFuncPair("Get_GauntletEquipId", Get_GauntletEquipId)
            ,new NameFuncPair("Set_GauntletEquipId", Set_GauntletEquipId)
            ,new NameFuncPair("Get_BootsEquipId", Get_BootsEquipId)
            ,new NameFuncPair("Set_BootsEquipId", Set_BootsEquipId)
            ,new NameFuncPair("Get_ShieldEquipId", Get_ShieldEquipId)
            ,new NameFuncPair("Set_ShieldEquipId", Set_ShieldEquipId)
            ,new NameFuncPair("Get_MainWeaponId", Get_MainWeaponId)
            ,new NameFuncPair("Set_MainWeaponId", Set_MainWeaponId)
            ,new NameFuncPair("Get_SubWeaponIdList", Get_SubWeaponIdList)
            ,new NameFuncPair("Get_AuxiliaryEquipmentIdList", Get_AuxiliaryEquipmentIdList)

            // function NEW
            ,new NameFuncPair("New", __New)
        };
		// The table becomes its own __index, the usual pattern for letting a library table act as
		// a method-lookup metatable.
		lua.L_NewLib(define);
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    public static int __New(ILuaState lua)
    {
        // Takes no arguments and wraps a new, default-constructed record.
        CpLuaStackControl.PushInstance(lua, "CpEquipmentIdInfo", new CpEquipmentIdInfo());
        return 1;
    }

    static int IsValid(ILuaState lua)
    {
        // This is the one function here with no self check. It reads the id from slot 1, so it is
        // called with dot syntax, CpEquipmentIdInfo.IsValid(id). A colon call would put the table
        // in slot 1 and read it as the id.
        int _id = lua.ToInteger(1);

        lua.SetTop(0);

        bool result = CpEquipmentIdInfo.IsValidEquipmentId(_id);

        //push result
        lua.PushBoolean(result);
        return 1;
    }


    static int Import(ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Import is function not static.");
        }

        CpEquipmentIdInfo _self = CpLuaStackControl.ToInstance(lua, 1) as CpEquipmentIdInfo;
        // Unlike the as cast on self, this is a hard cast. A wrapped object of another type throws
        // InvalidCastException instead of giving null.
        CpEquipmentIdInfo _info = (CpEquipmentIdInfo)CpLuaStackControl.ToInstance(lua, 2);

        lua.SetTop(0);

        // What Import takes from _info is decided by CpEquipmentIdInfo.Import. Only the call
        // order, self then the source, is fixed here.
        _self.Import(_info);


        return 0;
    }


    static int Get_HeadEquipId(ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_HeadEquipId is function not static.");
        }

        // The stack is not cleared, so the pushed id sits above self. Returning 1 hands back only
        // that topmost value.
        CpEquipmentIdInfo _self = CpLuaStackControl.ToInstance(lua, 1) as CpEquipmentIdInfo;


        //push result
        lua.PushInteger(_self.HeadEquipmentId);
        return 1;
    }


    static int Set_HeadEquipId(ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Set_HeadEquipId is function not static.");
        }

        CpEquipmentIdInfo _self = CpLuaStackControl.ToInstance(lua, 1) as CpEquipmentIdInfo;
        // Slot 2 is written straight into the field with no IsValid check. In Lua's ToInteger, a
        // missing or non-numeric value reads as 0.
        _self.HeadEquipmentId = lua.ToInteger(2);


        // Returning 0 gives Lua no values, so the setter call evaluates to nothing.
        return 0;
    }


    static int Get_ArmorEquipId(ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ArmorEquipId is function not static.");
        }

        // Same pattern as Get_HeadEquipId: ArmorEquipmentId is pushed above the arguments and
        // returned alone.
        CpEquipmentIdInfo _self = CpLuaStackControl.ToInstance(lua, 1) as CpEquipmentIdInfo;


        //push result
        lua.PushInteger(_self.ArmorEquipmentId);
        return 1;
    }


    static int Set_ArmorEquipId(ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Set_ArmorEquipId is function not static.");
        }

        CpEquipmentIdInfo _self = CpLuaStackControl.ToInstance(lua, 1) as CpEquipmentIdInfo;
        // Same unchecked write as Set_HeadEquipId, here into ArmorEquipmentId.
        _self.ArmorEquipmentId = lua.ToInteger(2);


        return 0;
    }


    static int Get_GauntletEquipId(ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_GauntletEquipId is function not static.");
        }

        // Pushes GauntletEquipmentId; only this top value is returned.
        CpEquipmentIdInfo _self = CpLuaStackControl.ToInstance(lua, 1) as CpEquipmentIdInfo;


        //push result
        lua.PushInteger(_self.GauntletEquipmentId);
        return 1;
    }


    static int Set_GauntletEquipId(ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Set_GauntletEquipId is function not static.");
        }

        CpEquipmentIdInfo _self = CpLuaStackControl.ToInstance(lua, 1) as CpEquipmentIdInfo;
        // Writes slot 2 into GauntletEquipmentId without validation.
        _self.GauntletEquipmentId = lua.ToInteger(2);


        return 0;
    }


    static int Get_BootsEquipId(ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_BootsEquipId is function not static.");
        }

        // Pushes BootsEquipmentId above self and returns it as the single result.
        CpEquipmentIdInfo _self = CpLuaStackControl.ToInstance(lua, 1) as CpEquipmentIdInfo;


        //push result
        lua.PushInteger(_self.BootsEquipmentId);
        return 1;
    }


    static int Set_BootsEquipId(ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Set_BootsEquipId is function not static.");
        }

        CpEquipmentIdInfo _self = CpLuaStackControl.ToInstance(lua, 1) as CpEquipmentIdInfo;
        // Writes slot 2 into BootsEquipmentId; a nil argument stores 0.
        _self.BootsEquipmentId = lua.ToInteger(2);


        return 0;
    }


    static int Get_ShieldEquipId(ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ShieldEquipId is function not static.");
        }

        // Pushes ShieldEquipmentId as the one returned value.
        CpEquipmentIdInfo _self = CpLuaStackControl.ToInstance(lua, 1) as CpEquipmentIdInfo;


        //push result
        lua.PushInteger(_self.ShieldEquipmentId);
        return 1;
    }


    static int Set_ShieldEquipId(ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Set_ShieldEquipId is function not static.");
        }

        CpEquipmentIdInfo _self = CpLuaStackControl.ToInstance(lua, 1) as CpEquipmentIdInfo;
        // Writes slot 2 into ShieldEquipmentId with no range check.
        _self.ShieldEquipmentId = lua.ToInteger(2);


        return 0;
    }


    static int Get_MainWeaponId(ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_MainWeaponId is function not static.");
        }

        // Note the Lua name MainWeaponId maps to the MainWeaponEquipmentId field.
        CpEquipmentIdInfo _self = CpLuaStackControl.ToInstance(lua, 1) as CpEquipmentIdInfo;


        //push result
        lua.PushInteger(_self.MainWeaponEquipmentId);
        return 1;
    }


    static int Set_MainWeaponId(ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Set_MainWeaponId is function not static.");
        }

        CpEquipmentIdInfo _self = CpLuaStackControl.ToInstance(lua, 1) as CpEquipmentIdInfo;
        // Stores slot 2 in MainWeaponEquipmentId, the field behind the MainWeaponId name.
        _self.MainWeaponEquipmentId = lua.ToInteger(2);


        return 0;
    }

    static int Get_SubWeaponIdList(ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SubWeaponIdList is function not static.");
        }

        CpEquipmentIdInfo _self = CpLuaStackControl.ToInstance(lua, 1) as CpEquipmentIdInfo;


        //push result
        if (_self.SubWeaponIdList == null)
        {
            // A null list becomes Lua nil, so scripts can test the result with if list then.
            lua.PushNil();
        }
        else
        {
            // The list is pushed as light userdata holding the C# object, not converted into a Lua
            // table with indexed entries.
            lua.PushLightUserData(_self.SubWeaponIdList);
        }
        return 1;
    }

    static int Get_AuxiliaryEquipmentIdList(ILuaState lua)
    {

        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_AuxiliaryEquipmentIdList is function not static.");
        }

        CpEquipmentIdInfo _self = CpLuaStackControl.ToInstance(lua, 1) as CpEquipmentIdInfo;

        //push result
        if (_self.AuxiliaryEquipmentIdList == null)
        {
            // As with the sub-weapon list, a null list comes back as nil.
            lua.PushNil();
        }
        else
        {
            // The auxiliary list is also handed over as light userdata, not as a Lua table.
            lua.PushLightUserData(_self.AuxiliaryEquipmentIdList);
        }
        return 1;
    }
}
