/// <summary>
/// Exposes two table row types, EquipmentLimitbreakData and EquipmentRarityData, to UniLua scripts
/// through one module class each, giving a Name, the C# type wrapped and an OpenLib that builds a
/// function table. OpenLib registers one getter per exposed field plus a New constructor, and makes
/// the table its own __index so instances find methods on it. Every getter takes the same path:
/// check that stack slot 1 is a table, turn that slot back into the C# row with
/// CpLuaStackControl.ToInstance, push one field, and return 1. Integer fields, 64-bit times and
/// strings each use their own push call, with null strings sent to Lua as nil.
/// </summary>
public sealed class LuaBind_EquipmentLimitbreakData : SELLEVIK.Chopin.Script.ICpLuaModule
{
    /// <summary>
    /// Holds no state; all behavior lives in OpenLib and the static callbacks it registers.
    /// </summary>
    public LuaBind_EquipmentLimitbreakData()
    {
    }

    /// <summary>
    /// Library name for this module; __New passes this same string to PushInstance when it wraps a
    /// new row.
    /// </summary>
    public string Name
    {
        get
        {
            return "EquipmentLimitbreakData";
        }
    }

    /// <summary>
    /// The C# row type that every getter here reads, and the type ToInstance results are cast to.
    /// </summary>
    public System.Type OriginalType
    {
        get
        {
            return typeof(SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData);
        }
    }

    /// <summary>
    /// Builds the Lua library table for the limit-break row and returns it as the single result.
    /// Each Lua name maps to the static C# function of the same name, except New, which maps to
    /// __New; exposing another field means writing a getter and also listing it in this array.
    /// </summary>
    public int OpenLib(UniLua.ILuaState lua)
    {
        // 26 getters plus New: four header fields, five item slots of type, id and count each, and
        // seven create, update and delete fields.
        UniLua.NameFuncPair[] _funcs = new UniLua.NameFuncPair[] { 
            new UniLua.NameFuncPair("Get_EquipmentLimitbreakId", new UniLua.CSharpFunctionDelegate(Get_EquipmentLimitbreakId)), new UniLua.NameFuncPair("Get_EquipmentLimitbreakType", new UniLua.CSharpFunctionDelegate(Get_EquipmentLimitbreakType)), new UniLua.NameFuncPair("Get_EquipmentLimitbreakLevel", new UniLua.CSharpFunctionDelegate(Get_EquipmentLimitbreakLevel)), new UniLua.NameFuncPair("Get_NeedPoint", new UniLua.CSharpFunctionDelegate(Get_NeedPoint)), new UniLua.NameFuncPair("Get_ItemType1", new UniLua.CSharpFunctionDelegate(Get_ItemType1)), new UniLua.NameFuncPair("Get_ItemId1", new UniLua.CSharpFunctionDelegate(Get_ItemId1)), new UniLua.NameFuncPair("Get_ItemNum1", new UniLua.CSharpFunctionDelegate(Get_ItemNum1)), new UniLua.NameFuncPair("Get_ItemType2", new UniLua.CSharpFunctionDelegate(Get_ItemType2)), new UniLua.NameFuncPair("Get_ItemId2", new UniLua.CSharpFunctionDelegate(Get_ItemId2)), new UniLua.NameFuncPair("Get_ItemNum2", new UniLua.CSharpFunctionDelegate(Get_ItemNum2)), new UniLua.NameFuncPair("Get_ItemType3", new UniLua.CSharpFunctionDelegate(Get_ItemType3)), new UniLua.NameFuncPair("Get_ItemId3", new UniLua.CSharpFunctionDelegate(Get_ItemId3)), new UniLua.NameFuncPair("Get_ItemNum3", new UniLua.CSharpFunctionDelegate(Get_ItemNum3)), new UniLua.NameFuncPair("Get_ItemType4", new UniLua.CSharpFunctionDelegate(Get_ItemType4)), new UniLua.NameFuncPair("Get_ItemId4", new UniLua.CSharpFunctionDelegate(Get_ItemId4)), new UniLua.NameFuncPair("Get_ItemNum4", new UniLua.CSharpFunctionDelegate(Get_ItemNum4)), new UniLua.NameFuncPair("Get_ItemType5", new UniLua.CSharpFunctionDelegate(Get_ItemType5)), 
            new UniLua.NameFuncPair("Get_ItemId5", new UniLua.CSharpFunctionDelegate(Get_ItemId5)), new UniLua.NameFuncPair("Get_ItemNum5", new UniLua.CSharpFunctionDelegate(Get_ItemNum5)), new UniLua.NameFuncPair("Get_CreateTime", new UniLua.CSharpFunctionDelegate(Get_CreateTime)), new UniLua.NameFuncPair("Get_CreateUserId", new UniLua.CSharpFunctionDelegate(Get_CreateUserId)), new UniLua.NameFuncPair("Get_UpdateTime", new UniLua.CSharpFunctionDelegate(Get_UpdateTime)), new UniLua.NameFuncPair("Get_UpdateUserId", new UniLua.CSharpFunctionDelegate(Get_UpdateUserId)), new UniLua.NameFuncPair("Get_DeleteTime", new UniLua.CSharpFunctionDelegate(Get_DeleteTime)), new UniLua.NameFuncPair("Get_DeleteUserId", new UniLua.CSharpFunctionDelegate(Get_DeleteUserId)), new UniLua.NameFuncPair("Get_DeleteFlg", new UniLua.CSharpFunctionDelegate(Get_DeleteFlg)), 
            new UniLua.NameFuncPair("New", new UniLua.CSharpFunctionDelegate(__New))
         };
        // The new library table is left on top of the stack and doubles as its own metatable. That
        // is why it is duplicated below and then given an __index field pointing at itself.
        lua.L_NewLib(_funcs);
        // Stack trace: after L_NewLib it holds [lib]; PushValue gives [lib, lib]; SetField(-2)
        // stores lib.__index = lib and pops the copy, leaving [lib].
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        // Lua calling convention: the return value is the number of results, here the one library
        // table still on the stack.
        return 1;
    }

    /// <summary>
    /// Bound as New in Lua: it reads no arguments, builds a default row and hands it to
    /// PushInstance under this module's name. Returning 1 makes the top stack value the result of
    /// the call.
    /// </summary>
    public static int __New(UniLua.ILuaState lua)
    {
        SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "EquipmentLimitbreakData", new SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData());
        return 1;
    }

    /// <summary>
    /// Shape shared by all getters below: call with method syntax, row:Get_CreateTime(), so the
    /// receiver sits at stack index 1.
    /// </summary>
    private static int Get_CreateTime(UniLua.ILuaState lua)
    {
        // A dot call with no receiver, or a non-table first argument, ends here with a Lua error
        // raised through L_Error instead of a field read.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.", new object[0]);
        }
        // Converts slot 1 back to the C# row so its typed fields can be read.
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        // Times are cast to ulong to match PushUInt64, which is used here instead of PushInteger.
        lua.PushUInt64((ulong) target.CreateTime);
        return 1;
    }

    private static int Get_CreateUserId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        // A null user id is pushed as nil, so Lua gets nil for a missing id rather than a string.
        if (target.CreateUserId == null)
        {
            lua.PushNil();
            return 1;
        }
        lua.PushString(target.CreateUserId);
        return 1;
    }

    /// <summary>
    /// DeleteFlg on this row is pushed with PushInteger as a number; the rarity row below pushes
    /// its DeleteFlg as a string or nil, so scripts get different Lua types from the two rows.
    /// </summary>
    private static int Get_DeleteFlg(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.DeleteFlg);
        return 1;
    }

    private static int Get_DeleteTime(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteTime is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        // Same ulong conversion and PushUInt64 call as CreateTime.
        lua.PushUInt64((ulong) target.DeleteTime);
        return 1;
    }

    private static int Get_DeleteUserId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteUserId is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        // Same nil-for-null rule as CreateUserId.
        if (target.DeleteUserId == null)
        {
            lua.PushNil();
            return 1;
        }
        lua.PushString(target.DeleteUserId);
        return 1;
    }

    /// <summary>
    /// Id, type, level, points and item fields are pushed with PushInteger and have no null branch.
    /// </summary>
    private static int Get_EquipmentLimitbreakId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EquipmentLimitbreakId is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.EquipmentLimitbreakId);
        return 1;
    }

    /// <summary>
    /// Same receiver check and integer push as the id getter.
    /// </summary>
    private static int Get_EquipmentLimitbreakLevel(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EquipmentLimitbreakLevel is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.EquipmentLimitbreakLevel);
        return 1;
    }

    /// <summary>
    /// Same receiver check and integer push as the id getter.
    /// </summary>
    private static int Get_EquipmentLimitbreakType(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EquipmentLimitbreakType is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.EquipmentLimitbreakType);
        return 1;
    }

    /// <summary>
    /// Item slots are numbered 1 to 5 and each spreads over ItemTypeN, ItemIdN and ItemNumN with
    /// separate getters, so reading slot 2 from Lua takes row:Get_ItemType2(), row:Get_ItemId2()
    /// and row:Get_ItemNum2().
    /// </summary>
    private static int Get_ItemId1(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ItemId1 is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.ItemId1);
        return 1;
    }

    /// <summary>
    /// Id of item slot 2; integer push as in slot 1.
    /// </summary>
    private static int Get_ItemId2(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ItemId2 is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.ItemId2);
        return 1;
    }

    /// <summary>
    /// Id of item slot 3.
    /// </summary>
    private static int Get_ItemId3(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ItemId3 is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.ItemId3);
        return 1;
    }

    /// <summary>
    /// Id of item slot 4.
    /// </summary>
    private static int Get_ItemId4(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ItemId4 is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.ItemId4);
        return 1;
    }

    /// <summary>
    /// Id of item slot 5, the last slot with a getter.
    /// </summary>
    private static int Get_ItemId5(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ItemId5 is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.ItemId5);
        return 1;
    }

    /// <summary>
    /// Count field of slot 1; pairs with ItemType1 and ItemId1.
    /// </summary>
    private static int Get_ItemNum1(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ItemNum1 is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.ItemNum1);
        return 1;
    }

    /// <summary>
    /// Count field of slot 2.
    /// </summary>
    private static int Get_ItemNum2(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ItemNum2 is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.ItemNum2);
        return 1;
    }

    /// <summary>
    /// Count field of slot 3.
    /// </summary>
    private static int Get_ItemNum3(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ItemNum3 is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.ItemNum3);
        return 1;
    }

    /// <summary>
    /// Count field of slot 4.
    /// </summary>
    private static int Get_ItemNum4(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ItemNum4 is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.ItemNum4);
        return 1;
    }

    /// <summary>
    /// Count field of slot 5.
    /// </summary>
    private static int Get_ItemNum5(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ItemNum5 is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.ItemNum5);
        return 1;
    }

    /// <summary>
    /// Type field of slot 1; read with ItemId1 and ItemNum1 to get the whole slot.
    /// </summary>
    private static int Get_ItemType1(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ItemType1 is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.ItemType1);
        return 1;
    }

    /// <summary>
    /// Type field of slot 2.
    /// </summary>
    private static int Get_ItemType2(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ItemType2 is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.ItemType2);
        return 1;
    }

    /// <summary>
    /// Type field of slot 3.
    /// </summary>
    private static int Get_ItemType3(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ItemType3 is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.ItemType3);
        return 1;
    }

    /// <summary>
    /// Type field of slot 4.
    /// </summary>
    private static int Get_ItemType4(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ItemType4 is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.ItemType4);
        return 1;
    }

    /// <summary>
    /// Type field of slot 5.
    /// </summary>
    private static int Get_ItemType5(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ItemType5 is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.ItemType5);
        return 1;
    }

    /// <summary>
    /// NeedPoint is pushed as a plain integer, like the other header fields.
    /// </summary>
    private static int Get_NeedPoint(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_NeedPoint is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushInteger(target.NeedPoint);
        return 1;
    }

    /// <summary>
    /// Update time uses the same ulong cast and PushUInt64 as the create and delete times.
    /// </summary>
    private static int Get_UpdateTime(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        lua.PushUInt64((ulong) target.UpdateTime);
        return 1;
    }

    /// <summary>
    /// Same nil-for-null rule as the other user id getters.
    /// </summary>
    private static int Get_UpdateUserId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentLimitbreakTable.EquipmentLimitbreakData;
        // Without this branch a null id would reach PushString; checking first keeps the Lua
        // result nil.
        if (target.UpdateUserId == null)
        {
            lua.PushNil();
            return 1;
        }
        lua.PushString(target.UpdateUserId);
        return 1;
    }
}

/// <summary>
/// Same module pattern as the limit-break binding, for the rarity row: eight getters plus New, with
/// no delete time or delete user id exposed.
/// </summary>
public sealed class LuaBind_EquipmentRarityData : SELLEVIK.Chopin.Script.ICpLuaModule
{
    public LuaBind_EquipmentRarityData()
    {
    }

    /// <summary>
    /// Name for this module; __New wraps new rarity rows under this same string.
    /// </summary>
    public string Name
    {
        get
        {
            return "EquipmentRarityData";
        }
    }

    /// <summary>
    /// The row type that ToInstance results are cast to in the getters below.
    /// </summary>
    public System.Type OriginalType
    {
        get
        {
            return typeof(SELLEVIK.Chopin.EquipmentRarityTable.EquipmentRarityData);
        }
    }

    /// <summary>
    /// Builds and returns the rarity library table; the Lua names match the static methods except
    /// New, which maps to __New.
    /// </summary>
    public int OpenLib(UniLua.ILuaState lua)
    {
        UniLua.NameFuncPair[] _funcs = new UniLua.NameFuncPair[] { 
            new UniLua.NameFuncPair("Get_EquipmentRarityId", new UniLua.CSharpFunctionDelegate(Get_EquipmentRarityId)), new UniLua.NameFuncPair("Get_RarityName", new UniLua.CSharpFunctionDelegate(Get_RarityName)), new UniLua.NameFuncPair("Get_Rarity", new UniLua.CSharpFunctionDelegate(Get_Rarity)), new UniLua.NameFuncPair("Get_CreateTime", new UniLua.CSharpFunctionDelegate(Get_CreateTime)), new UniLua.NameFuncPair("Get_CreateUserId", new UniLua.CSharpFunctionDelegate(Get_CreateUserId)), new UniLua.NameFuncPair("Get_UpdateTime", new UniLua.CSharpFunctionDelegate(Get_UpdateTime)), new UniLua.NameFuncPair("Get_UpdateUserId", new UniLua.CSharpFunctionDelegate(Get_UpdateUserId)), new UniLua.NameFuncPair("Get_DeleteFlg", new UniLua.CSharpFunctionDelegate(Get_DeleteFlg)), new UniLua.NameFuncPair("New", new UniLua.CSharpFunctionDelegate(__New))
         };
        // Leaves [lib] on the stack; the next two calls set lib.__index = lib so instances look
        // methods up on this same table, as in the limit-break module.
        lua.L_NewLib(_funcs);
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        // One result: the library table left on the stack.
        return 1;
    }

    /// <summary>
    /// Bound as New: builds a default rarity row, ignores any Lua arguments and returns the top
    /// stack value as the call's result.
    /// </summary>
    public static int __New(UniLua.ILuaState lua)
    {
        SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "EquipmentRarityData", new SELLEVIK.Chopin.EquipmentRarityTable.EquipmentRarityData());
        return 1;
    }

    /// <summary>
    /// Method syntax is required here too: row:Get_CreateTime() puts the receiver at index 1, which
    /// the table check tests.
    /// </summary>
    private static int Get_CreateTime(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateTime is function not static.", new object[0]);
        }
        // Recovers the rarity row from stack slot 1 so its fields can be read.
        SELLEVIK.Chopin.EquipmentRarityTable.EquipmentRarityData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentRarityTable.EquipmentRarityData;
        lua.PushUInt64((ulong) target.CreateTime);
        return 1;
    }

    /// <summary>
    /// Returns nil for a null creator id, otherwise the id as a Lua string.
    /// </summary>
    private static int Get_CreateUserId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CreateUserId is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentRarityTable.EquipmentRarityData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentRarityTable.EquipmentRarityData;
        if (target.CreateUserId == null)
        {
            lua.PushNil();
            return 1;
        }
        lua.PushString(target.CreateUserId);
        return 1;
    }

    /// <summary>
    /// DeleteFlg is a string on this row, unlike the integer flag on the limit-break row, so
    /// scripts comparing both must handle a number on one and a string or nil on the other.
    /// </summary>
    private static int Get_DeleteFlg(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_DeleteFlg is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentRarityTable.EquipmentRarityData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentRarityTable.EquipmentRarityData;
        // Null flag maps to nil before PushString is reached.
        if (target.DeleteFlg == null)
        {
            lua.PushNil();
            return 1;
        }
        lua.PushString(target.DeleteFlg);
        return 1;
    }

    /// <summary>
    /// Rarity id is pushed as a Lua integer with no null branch.
    /// </summary>
    private static int Get_EquipmentRarityId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EquipmentRarityId is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentRarityTable.EquipmentRarityData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentRarityTable.EquipmentRarityData;
        lua.PushInteger(target.EquipmentRarityId);
        return 1;
    }

    /// <summary>
    /// Rarity is a separate integer field from the row id; both are pushed with PushInteger.
    /// </summary>
    private static int Get_Rarity(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Rarity is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentRarityTable.EquipmentRarityData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentRarityTable.EquipmentRarityData;
        lua.PushInteger(target.Rarity);
        return 1;
    }

    /// <summary>
    /// RarityName is a string field, so it gets the same nil-for-null branch as the user id
    /// getters.
    /// </summary>
    private static int Get_RarityName(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_RarityName is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentRarityTable.EquipmentRarityData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentRarityTable.EquipmentRarityData;
        if (target.RarityName == null)
        {
            lua.PushNil();
            return 1;
        }
        lua.PushString(target.RarityName);
        return 1;
    }

    /// <summary>
    /// Same ulong cast and PushUInt64 call as CreateTime on this row.
    /// </summary>
    private static int Get_UpdateTime(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateTime is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentRarityTable.EquipmentRarityData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentRarityTable.EquipmentRarityData;
        lua.PushUInt64((ulong) target.UpdateTime);
        return 1;
    }

    /// <summary>
    /// The last getter follows the same nil-for-null rule as CreateUserId.
    /// </summary>
    private static int Get_UpdateUserId(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_UpdateUserId is function not static.", new object[0]);
        }
        SELLEVIK.Chopin.EquipmentRarityTable.EquipmentRarityData target = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentRarityTable.EquipmentRarityData;
        if (target.UpdateUserId == null)
        {
            lua.PushNil();
            return 1;
        }
        lua.PushString(target.UpdateUserId);
        return 1;
    }
}
