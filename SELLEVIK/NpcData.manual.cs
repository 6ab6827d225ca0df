/*
 * Exposes read-only NpcData records to Lua scripts through UniLua. OpenLib builds one library
 * table holding a getter per record field plus a New constructor, and makes that table its own
 * __index so it can act as a metatable for instances. Scripts create an object with New and read
 * fields with colon calls such as npc:Get_Lv(), which place the object in stack slot 1. Each
 * getter checks that slot, asks CpLuaStackControl for the wrapped C# object, and pushes one field
 * as a single Lua return value. No Lua function here writes a field back.
 */
using UnityEngine;
using UniLua;
using static SELLEVIK.Chopin.NpcTable;
using SELLEVIK.Chopin.Script;
/// <summary>
/// Module binding registered under the name "NpcData" and tied to the C# type NpcData, so scripts
/// can work with those records.
/// </summary>
public sealed class LuaBind_NpcData : ICpLuaModule
{
    #region ICpLuaModule メンバ
    /// <summary>
    /// Name of the Lua library this module opens; __New passes the same string to PushInstance when
    /// it wraps a new object.
    /// </summary>
    public string Name
    {
        get
        {
            return "NpcData";
        }
    }
    
    /// <summary>
    /// The C# type this binding exposes, which getters recover from the Lua stack with an "as
    /// NpcData" cast.
    /// </summary>
    public System.Type OriginalType
    {
        get
        {
            return typeof(NpcData);
        }
    }
    #endregion

    #region Lua Object Initialize
    /// <summary>
    /// Leaves one table on the Lua stack holding every registered function, and returns 1 so Lua
    /// treats that table as the single result of opening the library.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        // Keys here are the names Lua code calls; renaming one breaks every script that uses the
        // old name, and a getter left out of this array cannot be reached from Lua.
        var NpcData_regs = new NameFuncPair[]
        {
            new NameFuncPair("Get_NpcId",Get_NpcId),
            new NameFuncPair("Get_Name",Get_Name),
            new NameFuncPair("Get_Lv",Get_Lv),
            new NameFuncPair("Get_TribeId",Get_TribeId),
            new NameFuncPair("Get_SexType",Get_SexType),
            new NameFuncPair("Get_SurfPalette",Get_SurfPalette),
            new NameFuncPair("Get_HairType",Get_HairType),
            new NameFuncPair("Get_HairPalette",Get_HairPalette),
            new NameFuncPair("Get_EyeType",Get_EyeType),
            new NameFuncPair("Get_EyePalette",Get_EyePalette),
            new NameFuncPair("Get_LeftWeapon",Get_LeftWeapon),
            new NameFuncPair("Get_RightWeapon",Get_RightWeapon),
            new NameFuncPair("Get_HeadEquipment",Get_HeadEquipment),
            new NameFuncPair("Get_ArmorEquipment",Get_ArmorEquipment),
            new NameFuncPair("Get_GauntletEquipment",Get_GauntletEquipment),
            new NameFuncPair("Get_BootsEquipment",Get_BootsEquipment),
            new NameFuncPair("Get_Accessory1",Get_Accessory1),
            new NameFuncPair("Get_Accessory2",Get_Accessory2),
            new NameFuncPair("Get_Accessory3",Get_Accessory3),
            new NameFuncPair("Get_Accessory4",Get_Accessory4),
            new NameFuncPair("Get_Accessory5",Get_Accessory5),
            new NameFuncPair("Get_NpcAbility1",Get_NpcAbility1),
            new NameFuncPair("Get_NpcAbility2",Get_NpcAbility2),
            new NameFuncPair("Get_NpcAbility3",Get_NpcAbility3),
            new NameFuncPair("Get_NpcAbility4",Get_NpcAbility4),
            new NameFuncPair("Get_ThumbnailPath",Get_ThumbnailPath),
            new NameFuncPair("Get_CreateTime",Get_CreateTime),
            new NameFuncPair("Get_CreateUserId",Get_CreateUserId),
            new NameFuncPair("Get_UpdateTime",Get_UpdateTime),
            new NameFuncPair("Get_UpdateUserId",Get_UpdateUserId),
            new NameFuncPair("Get_DeleteTime",Get_DeleteTime),
            new NameFuncPair("Get_DeleteUserId",Get_DeleteUserId),
            new NameFuncPair("Get_DeleteFlg",Get_DeleteFlg),
            new NameFuncPair("New",__New),
        };
        // Creates a new table, fills it with the pairs above, and pushes it onto the stack at
        // index -1.
        lua.L_NewLib(NpcData_regs);
        // Duplicates the library table, because SetField pops the value it stores and the original
        // must stay on the stack to be returned.
        lua.PushValue(-1);
        // Stores the copy as the table's own __index field, so when this table is used as a
        // metatable, a key missing on an instance, such as "Get_Name", resolves to the function
        // registered here.
        lua.SetField(-2, "__index");
        // One result is returned: the library table still sitting at the top of the stack.
        return 1;
    }

    /// <summary>
    /// Lua constructor registered as "New": takes no arguments and returns one wrapped, freshly
    /// constructed NpcData.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        // Pushes the new object onto the stack as a Lua value under the "NpcData" name, which is
        // the value the getters later accept as self in slot 1.
        CpLuaStackControl.PushInstance(lua, "NpcData",new NpcData());
        return 1;
    }
    #endregion

    #region Get methods

    #region NpcId
    /// <summary>
    /// Getter pattern shared by the functions below: validate the self argument, unwrap the C#
    /// object, push one field, and report one return value.
    /// </summary>
    private static int Get_NpcId(ILuaState lua)
    {
        // Slot 1 is self in a colon call; a dot call with no argument, like NpcData.Get_NpcId(),
        // leaves it empty, and this check turns that into a readable Lua error.
        if (!lua.IsTable(1))
        {
            // L_Error raises a Lua error carrying this message, so the instance lookup below is
            // not reached for a non-table argument.
            return lua.L_Error("Get_NpcId is function not static.");
        }
        // Recovers the C# object wrapped by the table in slot 1 and casts it to NpcData.
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        // The field is pushed as a Lua integer.
        lua.PushInteger(inst.NpcId);
        // Tells Lua exactly one value was pushed for the caller.
        return 1;
    
    }
    #endregion
    #region Name
    private static int Get_Name(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Name is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        // A null C# string is pushed as nil instead of being handed to PushString, so a script can
        // test the name with "if name == nil".
        if ( null == inst.Name )
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(inst.Name);
        }
        return 1;
    
    }
    #endregion
    #region Lv
    /// <summary>
    /// Level getter following the same check, unwrap and push steps as Get_NpcId.
    /// </summary>
    private static int Get_Lv(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Lv is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        lua.PushInteger(inst.Lv);
        return 1;
    
    }
    #endregion
    #region TribeId
    private static int Get_TribeId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_TribeId is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        // Tribe id is pushed as a plain Lua integer.
        lua.PushInteger(inst.TribeId);
        return 1;
    
    }
    #endregion
    #region SexType
    private static int Get_SexType(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SexType is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        // Sex type arrives in Lua as a number, with no mapping to names done here.
        lua.PushInteger(inst.SexType);
        return 1;
    
    }
    #endregion
    #region SurfPalette
    private static int Get_SurfPalette(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SurfPalette is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        // Surface palette value is passed through as an integer.
        lua.PushInteger(inst.SurfPalette);
        return 1;
    
    }
    #endregion
    #region HairType
    private static int Get_HairType(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_HairType is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        // Hair type is pushed unchanged as an integer.
        lua.PushInteger(inst.HairType);
        return 1;
    
    }
    #endregion
    #region HairPalette
    private static int Get_HairPalette(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_HairPalette is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        // Hair palette is pushed as an integer like the other appearance fields.
        lua.PushInteger(inst.HairPalette);
        return 1;
    
    }
    #endregion
    #region EyeType
    private static int Get_EyeType(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EyeType is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        lua.PushInteger(inst.EyeType);
        return 1;
    
    }
    #endregion
    #region EyePalette
    private static int Get_EyePalette(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EyePalette is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        // Eye palette follows the same integer push as the eye type above.
        lua.PushInteger(inst.EyePalette);
        return 1;
    
    }
    #endregion
    #region LeftWeapon
    private static int Get_LeftWeapon(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_LeftWeapon is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        // Weapon getters expose the stored value as an integer, leaving interpretation to Lua
        // code.
        lua.PushInteger(inst.LeftWeapon);
        return 1;
    
    }
    #endregion
    #region RightWeapon
    private static int Get_RightWeapon(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_RightWeapon is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        lua.PushInteger(inst.RightWeapon);
        return 1;
    
    }
    #endregion
    #region HeadEquipment
    private static int Get_HeadEquipment(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_HeadEquipment is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        // Equipment getters from here to BootsEquipment share the same integer push.
        lua.PushInteger(inst.HeadEquipment);
        return 1;
    
    }
    #endregion
    #region ArmorEquipment
    private static int Get_ArmorEquipment(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ArmorEquipment is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        lua.PushInteger(inst.ArmorEquipment);
        return 1;
    
    }
    #endregion
    #region GauntletEquipment
    private static int Get_GauntletEquipment(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_GauntletEquipment is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        lua.PushInteger(inst.GauntletEquipment);
        return 1;
    
    }
    #endregion
    #region BootsEquipment
    private static int Get_BootsEquipment(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_BootsEquipment is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        lua.PushInteger(inst.BootsEquipment);
        return 1;
    
    }
    #endregion
    #region Accessory1
    private static int Get_Accessory1(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Accessory1 is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        // The five accessory slots are separate fields, each with its own getter, rather than one
        // list.
        lua.PushInteger(inst.Accessory1);
        return 1;
    
    }
    #endregion
    #region Accessory2
    private static int Get_Accessory2(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Accessory2 is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        lua.PushInteger(inst.Accessory2);
        return 1;
    
    }
    #endregion
    #region Accessory3
    private static int Get_Accessory3(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Accessory3 is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        lua.PushInteger(inst.Accessory3);
        return 1;
    
    }
    #endregion
    #region Accessory4
    private static int Get_Accessory4(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Accessory4 is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        lua.PushInteger(inst.Accessory4);
        return 1;
    
    }
    #endregion
    #region Accessory5
    private static int Get_Accessory5(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Accessory5 is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        lua.PushInteger(inst.Accessory5);
        return 1;
    
    }
    #endregion
    #region NpcAbility1
    private static int Get_NpcAbility1(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_NpcAbility1 is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        // The four ability slots are likewise exposed one getter per field.
        lua.PushInteger(inst.NpcAbility1);
        return 1;
    
    }
    #endregion
    #region NpcAbility2
    private static int Get_NpcAbility2(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_NpcAbility2 is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        lua.PushInteger(inst.NpcAbility2);
        return 1;
    
    }
    #endregion
    #region NpcAbility3
    private static int Get_NpcAbility3(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_NpcAbility3 is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        lua.PushInteger(inst.NpcAbility3);
        return 1;
    
    }
    #endregion
    #region NpcAbility4
    private static int Get_NpcAbility4(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_NpcAbility4 is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        lua.PushInteger(inst.NpcAbility4);
        return 1;
    
    }
    #endregion
    #region ThumbnailPath
    private static int Get_ThumbnailPath(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ThumbnailPath is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        // A missing thumbnail path becomes nil in Lua, mirroring the handling of Name.
        if ( null == inst.ThumbnailPath )
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(inst.ThumbnailPath);
        }
        return 1;
    
    }
    #endregion
    #region CreateTime
    private static int Get_CreateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        // The creation time is cast to ulong because PushUInt64 takes an unsigned 64-bit value;
        // Lua receives it as a number, not a date object.
        lua.PushUInt64((ulong)inst.CreateTime);
        return 1;
    
    }
    #endregion
    #region CreateUserId
    private static int Get_CreateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        // The creating user is exposed as an integer id in this binding.
        lua.PushInteger(inst.CreateUserId);
        return 1;
    
    }
    #endregion
    #region UpdateTime
    private static int Get_UpdateTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        // Uses the same ulong cast and push as CreateTime.
        lua.PushUInt64((ulong)inst.UpdateTime);
        return 1;
    
    }
    #endregion
    #region UpdateUserId
    private static int Get_UpdateUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        lua.PushInteger(inst.UpdateUserId);
        return 1;
    
    }
    #endregion
    #region DeleteTime
    private static int Get_DeleteTime(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteTime is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        // Uses the same ulong cast and push as CreateTime.
        lua.PushUInt64((ulong)inst.DeleteTime);
        return 1;
    
    }
    #endregion
    #region DeleteUserId
    private static int Get_DeleteUserId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteUserId is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        // The deleting user id is pushed as an integer.
        lua.PushInteger(inst.DeleteUserId);
        return 1;
    
    }
    #endregion
    #region DeleteFlg
    private static int Get_DeleteFlg(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.");
        }
        NpcData inst = CpLuaStackControl.ToInstance(lua, 1) as NpcData;

        // The delete flag is returned as an integer here, so scripts compare it with numbers
        // rather than true and false.
        lua.PushInteger(inst.DeleteFlg);
        return 1;
    
    }
    #endregion
    #endregion
}
