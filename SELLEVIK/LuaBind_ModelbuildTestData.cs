/*
 * Exposes ModelbuildTestData objects to Lua scripts through UniLua as a module named
 * ModelbuildTestData. OpenLib puts a constructor, New, and sixty read-only getters into one
 * library table, then sets that table's __index to itself so a table using it as its metatable
 * resolves method calls through it. Lua code creates an object with New and reads fields with
 * colon calls such as obj:Get_Lv(), which place the object at stack index 1. Each getter checks
 * that index 1 is a table, gets the C# object back with CpLuaStackControl.ToInstance, pushes one
 * value and returns 1. No setters are registered, so scripts can read fields through this module
 * but cannot change them.
 */
using SELLEVIK.Chopin;
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.ModelbuildTestTable;

/// <summary>
/// Implements ICpLuaModule through Name, OriginalType and OpenLib. The class holds no state: the
/// parameterless constructor does nothing, so creating the module has no side effects, and every
/// Lua entry point is static and takes all it needs from its ILuaState argument.
/// </summary>
public sealed class LuaBind_ModelbuildTestData : ICpLuaModule
{
    public LuaBind_ModelbuildTestData()
    {
    }

    /// <summary>
    /// Module name. The same literal is passed separately to PushInstance in __New, so renaming one
    /// without the other leaves the two strings different.
    /// </summary>
    public string Name { get { return "ModelbuildTestData"; } }

    /// <summary>
    /// Reports the wrapped C# type to whatever consumes ICpLuaModule. Every getter below casts the
    /// ToInstance result to this same type.
    /// </summary>
    public Type OriginalType { get { return typeof(ModelbuildTestData); } }

    /// <summary>
    /// Builds the library table on the Lua stack and returns 1, the number of values left there for
    /// the caller: the table itself.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        // Maps Lua-visible names to C# functions. Scripts call the keys, so renaming a key breaks
        // scripts even if the C# method keeps its name. A getter left out of this array cannot be
        // reached from Lua.
        var reg = new NameFuncPair[]
        {
            new NameFuncPair("Get_FaceId", Get_FaceId),
            new NameFuncPair("Get_Name", Get_Name),
            new NameFuncPair("Get_Lv", Get_Lv),
            new NameFuncPair("Get_JobId", Get_JobId),
            new NameFuncPair("Get_TribeId", Get_TribeId),
            new NameFuncPair("Get_SexType", Get_SexType),
            new NameFuncPair("Get_SurfPalette", Get_SurfPalette),
            new NameFuncPair("Get_HairType", Get_HairType),
            new NameFuncPair("Get_HairPalette", Get_HairPalette),
            new NameFuncPair("Get_EyeType", Get_EyeType),
            new NameFuncPair("Get_EyePalette", Get_EyePalette),
            new NameFuncPair("Get_Hp", Get_Hp),
            new NameFuncPair("Get_Mp", Get_Mp),
            new NameFuncPair("Get_Str", Get_Str),
            new NameFuncPair("Get_Vit", Get_Vit),
            new NameFuncPair("Get_Agi", Get_Agi),
            new NameFuncPair("Get_Int", Get_Int),
            new NameFuncPair("Get_ResistFire", Get_ResistFire),
            new NameFuncPair("Get_ResistIce", Get_ResistIce),
            new NameFuncPair("Get_ResistWind", Get_ResistWind),
            new NameFuncPair("Get_ResistEarth", Get_ResistEarth),
            new NameFuncPair("Get_ResistThunder", Get_ResistThunder),
            new NameFuncPair("Get_ResistWater", Get_ResistWater),
            new NameFuncPair("Get_ResistLight", Get_ResistLight),
            new NameFuncPair("Get_ResistDark", Get_ResistDark),
            new NameFuncPair("Get_AbilityId1", Get_AbilityId1),
            new NameFuncPair("Get_AbilityId2", Get_AbilityId2),
            new NameFuncPair("Get_AbilityId3", Get_AbilityId3),
            new NameFuncPair("Get_AbilityId4", Get_AbilityId4),
            new NameFuncPair("Get_AbilityId5", Get_AbilityId5),
            new NameFuncPair("Get_AbilityId6", Get_AbilityId6),
            new NameFuncPair("Get_AbilityId1Value", Get_AbilityId1Value),
            new NameFuncPair("Get_AbilityId2Value", Get_AbilityId2Value),
            new NameFuncPair("Get_AbilityId3Value", Get_AbilityId3Value),
            new NameFuncPair("Get_AbilityId4Value", Get_AbilityId4Value),
            new NameFuncPair("Get_AbilityId5Value", Get_AbilityId5Value),
            new NameFuncPair("Get_AbilityId6Value", Get_AbilityId6Value),
            new NameFuncPair("Get_LeftWeapon", Get_LeftWeapon),
            new NameFuncPair("Get_RightWeapon", Get_RightWeapon),
            new NameFuncPair("Get_HeadEquipment", Get_HeadEquipment),
            new NameFuncPair("Get_ArmorEquipment", Get_ArmorEquipment),
            new NameFuncPair("Get_GauntletEquipment", Get_GauntletEquipment),
            new NameFuncPair("Get_BootsEquipment", Get_BootsEquipment),
            new NameFuncPair("Get_Accessory1", Get_Accessory1),
            new NameFuncPair("Get_Accessory2", Get_Accessory2),
            new NameFuncPair("Get_Accessory3", Get_Accessory3),
            new NameFuncPair("Get_Accessory4", Get_Accessory4),
            new NameFuncPair("Get_Accessory5", Get_Accessory5),
            new NameFuncPair("Get_SubWeapon1", Get_SubWeapon1),
            new NameFuncPair("Get_SubWeapon2", Get_SubWeapon2),
            new NameFuncPair("Get_SubWeapon3", Get_SubWeapon3),
            new NameFuncPair("Get_SubWeapon4", Get_SubWeapon4),
            new NameFuncPair("Get_SubWeapon5", Get_SubWeapon5),
            new NameFuncPair("Get_SubEquipment1", Get_SubEquipment1),
            new NameFuncPair("Get_SubEquipment2", Get_SubEquipment2),
            new NameFuncPair("Get_SubEquipment3", Get_SubEquipment3),
            new NameFuncPair("Get_SubEquipment4", Get_SubEquipment4),
            new NameFuncPair("Get_SubEquipment5", Get_SubEquipment5),
            new NameFuncPair("Get_LuaPathAi", Get_LuaPathAi),
            new NameFuncPair("Get_LuaPathTarget", Get_LuaPathTarget),

            new NameFuncPair("New", __New),
        };

        // Creates a new table holding every pair in reg and pushes it, leaving it at stack index
        // -1.
        lua.L_NewLib(reg);

        // Pushes a second reference to the same table, so the stack top is now table, table.
        lua.PushValue(-1);
        // Pops the copy and stores it as the table's own __index field, so table.__index == table.
        // When this table is a metatable, a key missing from an object, such as Get_Lv, is looked
        // up in the library; that is how obj:Get_Lv() finds the function. The order matters:
        // SetField at -2 needs the copy on top and the original directly beneath it.
        lua.SetField(-2, "__index");

        // One result: the library table, which stays on the stack after SetField consumed the
        // copy.
        return 1;
    }

    /// <summary>
    /// Registered as New. It ignores any arguments and builds a ModelbuildTestData with its
    /// parameterless constructor, so every field starts at whatever that constructor sets. This
    /// module registers no setters, so Lua code cannot change the fields of an object it creates
    /// here.
    /// </summary>
    static public int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "ModelbuildTestData", new ModelbuildTestData());
        // Returns the top stack value, the one PushInstance pushed, as New's only result.
        return 1;
    }

    /// <summary>
    /// Shows the pattern every getter below follows. With colon syntax, obj:Get_FaceId() passes obj
    /// as argument 1. With dot syntax and no argument, index 1 holds no table, and the call fails
    /// with the message below.
    /// </summary>
    static int Get_FaceId(ILuaState lua)
    {
        // Only the type of argument 1 is checked here, so any table passes, whether or not New
        // created it. L_Error raises a Lua error, so nothing after it runs on this path.
        if (!lua.IsTable(1))
            return lua.L_Error("Get_FaceId is function not static.");

        // Argument 1 must map to a ModelbuildTestData. The as-cast gives null for any other object
        // type, and reading a property from null on the next line throws NullReferenceException.
        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        // Pushes the field as a Lua integer. The value is copied when the call runs, so a later
        // change on the C# side is seen only by a new call.
        lua.PushInteger(instance.FaceId);

        // Returns 1: exactly one result goes to Lua, the pushed value, whatever else is on the
        // stack.
        return 1;
    }

    /// <summary>
    /// String getter. Unlike the integer getters, it tells a null field apart from a value.
    /// </summary>
    static int Get_Name(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_Name is function not static.");

        // Needs the same object cast as Get_FaceId, so a table that does not map to a
        // ModelbuildTestData fails the same way.
        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        // A null Name is pushed as nil instead of being passed to PushString, so Lua code can test
        // obj:Get_Name() == nil. An empty string is not null: it arrives as "", which Lua treats
        // as true in conditions.
        if(instance.Name == null)
            lua.PushNil();
        else
        lua.PushString(instance.Name);

        return 1;
    }

    /// <summary>
    /// Same shape as Get_FaceId: a table check on argument 1, the cast, one integer pushed and one
    /// result.
    /// </summary>
    static int Get_Lv(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_Lv is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.Lv);

        return 1;
    }

    /// <summary>
    /// JobId, TribeId and SexType below each push one integer. This module passes the values
    /// through unchanged, with no range check or mapping.
    /// </summary>
    static int Get_JobId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_JobId is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.JobId);

        return 1;
    }

    static int Get_TribeId(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_TribeId is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.TribeId);

        return 1;
    }

    static int Get_SexType(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_SexType is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.SexType);

        return 1;
    }

    /// <summary>
    /// The appearance getters, SurfPalette through EyePalette, follow the same guard, cast and push
    /// steps. Only the property read differs.
    /// </summary>
    static int Get_SurfPalette(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_SurfPalette is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.SurfPalette);

        return 1;
    }

    static int Get_HairType(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_HairType is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.HairType);

        return 1;
    }

    static int Get_HairPalette(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_HairPalette is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.HairPalette);

        return 1;
    }

    static int Get_EyeType(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_EyeType is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.EyeType);

        return 1;
    }

    static int Get_EyePalette(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_EyePalette is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.EyePalette);

        return 1;
    }

    /// <summary>
    /// Hp, Mp, Str, Vit, Agi and Int each push the field's value as stored, so a zero or negative
    /// value reaches Lua as it is.
    /// </summary>
    static int Get_Hp(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_Hp is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.Hp);

        return 1;
    }

    static int Get_Mp(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_Mp is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.Mp);

        return 1;
    }

    static int Get_Str(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_Str is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.Str);

        return 1;
    }

    static int Get_Vit(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_Vit is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.Vit);

        return 1;
    }

    static int Get_Agi(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_Agi is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.Agi);

        return 1;
    }

    static int Get_Int(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_Int is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.Int);

        return 1;
    }

    /// <summary>
    /// First of eight resist getters, one per element from Fire to Dark. Each is registered under
    /// its own key in OpenLib, and none is derived from another.
    /// </summary>
    static int Get_ResistFire(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_ResistFire is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.ResistFire);

        return 1;
    }

    static int Get_ResistIce(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_ResistIce is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.ResistIce);

        return 1;
    }

    static int Get_ResistWind(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_ResistWind is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.ResistWind);

        return 1;
    }

    static int Get_ResistEarth(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_ResistEarth is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.ResistEarth);

        return 1;
    }

    static int Get_ResistThunder(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_ResistThunder is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.ResistThunder);

        return 1;
    }

    static int Get_ResistWater(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_ResistWater is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.ResistWater);

        return 1;
    }

    static int Get_ResistLight(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_ResistLight is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.ResistLight);

        return 1;
    }

    static int Get_ResistDark(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_ResistDark is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.ResistDark);

        return 1;
    }

    /// <summary>
    /// AbilityId1 to AbilityId6 are six separate getters, not one indexed call. A Lua loop over
    /// slots must build the key from the slot number: with i = 3, lib["Get_AbilityId" .. i] selects
    /// Get_AbilityId3, which is then called with the object as its argument.
    /// </summary>
    static int Get_AbilityId1(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AbilityId1 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.AbilityId1);

        return 1;
    }

    static int Get_AbilityId2(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AbilityId2 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.AbilityId2);

        return 1;
    }

    static int Get_AbilityId3(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AbilityId3 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.AbilityId3);

        return 1;
    }

    static int Get_AbilityId4(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AbilityId4 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.AbilityId4);

        return 1;
    }

    static int Get_AbilityId5(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AbilityId5 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.AbilityId5);

        return 1;
    }

    static int Get_AbilityId6(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AbilityId6 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.AbilityId6);

        return 1;
    }

    /// <summary>
    /// The six Value getters match the ability getters by number. Each reads its own property, and
    /// this module links Get_AbilityId1Value to Get_AbilityId1 only through the number in the name.
    /// </summary>
    static int Get_AbilityId1Value(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AbilityId1Value is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.AbilityId1Value);

        return 1;
    }

    static int Get_AbilityId2Value(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AbilityId2Value is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.AbilityId2Value);

        return 1;
    }

    static int Get_AbilityId3Value(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AbilityId3Value is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.AbilityId3Value);

        return 1;
    }

    static int Get_AbilityId4Value(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AbilityId4Value is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.AbilityId4Value);

        return 1;
    }

    static int Get_AbilityId5Value(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AbilityId5Value is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.AbilityId5Value);

        return 1;
    }

    static int Get_AbilityId6Value(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_AbilityId6Value is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.AbilityId6Value);

        return 1;
    }

    /// <summary>
    /// Equipment slot getters: LeftWeapon, RightWeapon and the head, armor, gauntlet and boots
    /// slots each push a single integer through the shared guard and cast.
    /// </summary>
    static int Get_LeftWeapon(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_LeftWeapon is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.LeftWeapon);

        return 1;
    }

    static int Get_RightWeapon(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_RightWeapon is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.RightWeapon);

        return 1;
    }

    static int Get_HeadEquipment(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_HeadEquipment is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.HeadEquipment);

        return 1;
    }

    static int Get_ArmorEquipment(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_ArmorEquipment is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.ArmorEquipment);

        return 1;
    }

    static int Get_GauntletEquipment(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_GauntletEquipment is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.GauntletEquipment);

        return 1;
    }

    static int Get_BootsEquipment(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_BootsEquipment is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.BootsEquipment);

        return 1;
    }

    /// <summary>
    /// Five accessory getters, Accessory1 to Accessory5. As with abilities, the slot number is part
    /// of the function name, so with i = 5 the key built in Lua is "Get_Accessory5".
    /// </summary>
    static int Get_Accessory1(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_Accessory1 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.Accessory1);

        return 1;
    }

    static int Get_Accessory2(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_Accessory2 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.Accessory2);

        return 1;
    }

    static int Get_Accessory3(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_Accessory3 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.Accessory3);

        return 1;
    }

    static int Get_Accessory4(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_Accessory4 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.Accessory4);

        return 1;
    }

    static int Get_Accessory5(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_Accessory5 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.Accessory5);

        return 1;
    }

    /// <summary>
    /// SubWeapon1 to SubWeapon5, and SubEquipment1 to SubEquipment5 after them, use the same
    /// numbered naming, with five slots each.
    /// </summary>
    static int Get_SubWeapon1(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_SubWeapon1 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.SubWeapon1);

        return 1;
    }

    static int Get_SubWeapon2(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_SubWeapon2 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.SubWeapon2);

        return 1;
    }

    static int Get_SubWeapon3(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_SubWeapon3 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.SubWeapon3);

        return 1;
    }

    static int Get_SubWeapon4(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_SubWeapon4 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.SubWeapon4);

        return 1;
    }

    static int Get_SubWeapon5(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_SubWeapon5 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.SubWeapon5);

        return 1;
    }

    /// <summary>
    /// First of the five SubEquipment getters. As with every integer getter, a table that does not
    /// map to a ModelbuildTestData reaches the null cast case described at Get_FaceId.
    /// </summary>
    static int Get_SubEquipment1(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_SubEquipment1 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.SubEquipment1);

        return 1;
    }

    static int Get_SubEquipment2(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_SubEquipment2 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.SubEquipment2);

        return 1;
    }

    static int Get_SubEquipment3(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_SubEquipment3 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.SubEquipment3);

        return 1;
    }

    static int Get_SubEquipment4(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_SubEquipment4 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.SubEquipment4);

        return 1;
    }

    static int Get_SubEquipment5(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_SubEquipment5 is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        lua.PushInteger(instance.SubEquipment5);

        return 1;
    }

    /// <summary>
    /// Second of three string getters, with the same null check as Get_Name.
    /// </summary>
    static int Get_LuaPathAi(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_LuaPathAi is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        // Pushes nil, not an empty string, when the path is null. A Lua test such as if path then
        // skips a missing path but still runs for an empty one.
        if(instance.LuaPathAi == null)
            lua.PushNil();
        else
        lua.PushString(instance.LuaPathAi);

        return 1;
    }

    /// <summary>
    /// Last registered getter, with the same null-to-nil rule. Get_Name, Get_LuaPathAi and this one
    /// are the only getters that can return nil.
    /// </summary>
    static int Get_LuaPathTarget(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get_LuaPathTarget is function not static.");

        var instance = CpLuaStackControl.ToInstance(lua, 1) as ModelbuildTestData;
        // The null check comes before PushString, so a missing value reaches Lua as nil in all
        // three string getters.
        if(instance.LuaPathTarget == null)
            lua.PushNil();
        else
        lua.PushString(instance.LuaPathTarget);

        return 1;
    }
}
