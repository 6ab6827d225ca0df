/*
 * Exposes an AbilityStatusData record to Lua scripts through UniLua as a read-only object. OpenLib
 * builds one library table that holds a getter per property plus a New constructor, and sets the
 * table as its own __index. New wraps a default-constructed record with
 * CpLuaStackControl.PushInstance. Each Get_ handler takes the wrapped record back from argument 1
 * with ToInstance, reads one property and pushes it as the single Lua result. The table has no
 * setters, so scripts can create and read records but not change them. Every getter must be called
 * with the record as its first argument, as in colon syntax.
 */
using UnityEngine;
using SELLEVIK.Chopin.Script;
using UniLua;

/// <summary>
/// Has no fields and all of its Lua-facing handlers are static, so each call gets its data only
/// from the Lua stack.
/// </summary>
public sealed class LuaBind_AbilityStatusData : ICpLuaModule
{
    public LuaBind_AbilityStatusData()
    {
    }

    /// <summary>
    /// The same literal is passed as the type tag to PushInstance in __New, so the two strings
    /// currently match.
    /// </summary>
    public string Name { get { return "AbilityStatusData"; } }
    /// <summary>
    /// Reports the wrapped C# type, which is also the type each getter casts argument 1 to.
    /// </summary>
    public System.Type OriginalType { get { return typeof(SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData); } }

    /// <summary>
    /// Leaves exactly one value, the finished library table, on top of the stack and returns 1 to
    /// report it as the single result.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        // Maps each Lua-visible key to a static handler, and each Get_ key is named after the
        // property it reads. A new property needs both a handler below and an entry here, because
        // a handler with no entry cannot be reached from Lua. The constructor is listed under the
        // Lua key "New".
        var reg = new NameFuncPair[] {
              new NameFuncPair("Get_AbilityStatusId", Get_AbilityStatusId),
new NameFuncPair("Get_AbilityId", Get_AbilityId),
new NameFuncPair("Get_Description", Get_Description),
new NameFuncPair("Get_Level", Get_Level),
new NameFuncPair("Get_UseTp", Get_UseTp),
new NameFuncPair("Get_AbilityRate", Get_AbilityRate),
new NameFuncPair("Get_ElementRate", Get_ElementRate),
new NameFuncPair("Get_Incidence", Get_Incidence),
new NameFuncPair("Get_HateRate", Get_HateRate),
new NameFuncPair("Get_Count", Get_Count),
new NameFuncPair("Get_Hp", Get_Hp),
new NameFuncPair("Get_Tp", Get_Tp),
new NameFuncPair("Get_Str", Get_Str),
new NameFuncPair("Get_Int", Get_Int),
new NameFuncPair("Get_Vit", Get_Vit),
new NameFuncPair("Get_Mnd", Get_Mnd),
new NameFuncPair("Get_Agi", Get_Agi),
new NameFuncPair("Get_Hit", Get_Hit),
new NameFuncPair("Get_Dodge", Get_Dodge),
new NameFuncPair("Get_Cri", Get_Cri),
new NameFuncPair("Get_ElementFire", Get_ElementFire),
new NameFuncPair("Get_ElementIce", Get_ElementIce),
new NameFuncPair("Get_ElementWind", Get_ElementWind),
new NameFuncPair("Get_ElementThunder", Get_ElementThunder),
new NameFuncPair("Get_ElementLight", Get_ElementLight),
new NameFuncPair("Get_ElementDark", Get_ElementDark),
new NameFuncPair("Get_ResistPoison", Get_ResistPoison),
new NameFuncPair("Get_ResistBlind", Get_ResistBlind),
new NameFuncPair("Get_ResistSlow", Get_ResistSlow),
new NameFuncPair("Get_ResistParalysis", Get_ResistParalysis),
new NameFuncPair("Get_ResistSilence", Get_ResistSilence),
new NameFuncPair("Get_ResistMute", Get_ResistMute),
new NameFuncPair("Get_ResistConfusion", Get_ResistConfusion),
new NameFuncPair("Get_ResistSleep", Get_ResistSleep),
new NameFuncPair("Get_ResistPetrification", Get_ResistPetrification),
new NameFuncPair("Get_ResistStun", Get_ResistStun),
new NameFuncPair("Get_CreateTime", Get_CreateTime),
new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
new NameFuncPair("Get_DeleteTime", Get_DeleteTime),
new NameFuncPair("Get_DeleteUserId", Get_DeleteUserId),
new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
            new NameFuncPair("New", __New)
        };
        // Creates a new table, stores every pair from reg in it and leaves it on top of the stack.
        lua.L_NewLib(reg);

        // Pushes a second reference to the same table so that the SetField below can use the
        // original at index -2 as its target.
        lua.PushValue(-1);
        // SetField pops the copied reference and stores it as the table's own __index. The stack
        // then holds just the table again. When a value uses this table as its metatable, a call
        // such as obj:Get_Level() finds Get_Level by looking it up here.
        lua.SetField(-2, "__index");

        // The count of results left on the stack, which is the one library table.
        return 1;
    }

    /// <summary>
    /// Reads no arguments and ignores any that are passed. The record comes from its parameterless
    /// constructor, so every property holds that constructor's defaults.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        // Tags the new record with the same string that Name returns before it is pushed.
        CpLuaStackControl.PushInstance(lua, "AbilityStatusData", new SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData());
        // One result, the wrapped record that PushInstance pushed.
        return 1;
    }

    
/// <summary>
/// Shows the pattern that every getter below follows: check argument 1, take the record back from
/// it, push one property and return 1.
/// </summary>
static int Get_AbilityStatusId(ILuaState lua)
{
    // With obj:Get_AbilityStatusId() argument 1 is obj. A dot call that leaves out obj puts no
    // table at index 1, and the error message calls that a static call. Returning L_Error is the
    // usual idiom for raising a Lua error from a handler.
    if (!lua.IsTable(1)) return lua.L_Error("Get_AbilityStatusId is function not static.");

    // ToInstance turns the stack value back into the C# object. The as cast gives null when that
    // object is of another type.
    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // Pushed as a Lua integer, so scripts receive a whole number.
    lua.PushInteger(target_AbilityStatusData.AbilityStatusId);
    return 1;
}

static int Get_AbilityId(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_AbilityId is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushInteger(target_AbilityStatusData.AbilityId);
    return 1;
}

static int Get_Description(ILuaState lua)
{
    // Same argument check as every other getter, so each one can only be called on an instance.
    if (!lua.IsTable(1)) return lua.L_Error("Get_Description is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // A null Description becomes nil rather than a string, so scripts can tell a missing text from
    // an empty one. An empty string still arrives as "".
    if (target_AbilityStatusData.Description == null) lua.PushNil(); else lua.PushString(target_AbilityStatusData.Description);
    return 1;
}

static int Get_Level(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_Level is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // Level and UseTp are pushed as integers, while the rate fields below are pushed as Lua
    // numbers.
    lua.PushInteger(target_AbilityStatusData.Level);
    return 1;
}

static int Get_UseTp(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_UseTp is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushInteger(target_AbilityStatusData.UseTp);
    return 1;
}

static int Get_AbilityRate(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_AbilityRate is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // PushNumber widens the property to a Lua number, which is a double. If the property is a
    // float, 0.1f arrives as about 0.100000001490116 instead of exactly 0.1.
    lua.PushNumber(target_AbilityStatusData.AbilityRate);
    return 1;
}

static int Get_ElementRate(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_ElementRate is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // Same conversion as AbilityRate, so script comparisons against literal decimals may need a
    // tolerance.
    lua.PushNumber(target_AbilityStatusData.ElementRate);
    return 1;
}

static int Get_Incidence(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_Incidence is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushNumber(target_AbilityStatusData.Incidence);
    return 1;
}

static int Get_HateRate(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_HateRate is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // HateRate is pushed as an integer, unlike AbilityRate and ElementRate, even though the names
    // look alike.
    lua.PushInteger(target_AbilityStatusData.HateRate);
    return 1;
}

static int Get_Count(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_Count is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // Count is pushed as an integer.
    lua.PushInteger(target_AbilityStatusData.Count);
    return 1;
}

static int Get_Hp(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_Hp is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // The stat values from Hp through Cri are all pushed with PushNumber, so scripts get doubles
    // for them even when the stored values are whole.
    lua.PushNumber(target_AbilityStatusData.Hp);
    return 1;
}

static int Get_Tp(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_Tp is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushNumber(target_AbilityStatusData.Tp);
    return 1;
}

static int Get_Str(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_Str is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushNumber(target_AbilityStatusData.Str);
    return 1;
}

static int Get_Int(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_Int is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // The Lua key is Get_Int because the property itself is named Int. The key refers to the
    // property, not to a type.
    lua.PushNumber(target_AbilityStatusData.Int);
    return 1;
}

static int Get_Vit(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_Vit is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushNumber(target_AbilityStatusData.Vit);
    return 1;
}

static int Get_Mnd(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_Mnd is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushNumber(target_AbilityStatusData.Mnd);
    return 1;
}

static int Get_Agi(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_Agi is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushNumber(target_AbilityStatusData.Agi);
    return 1;
}

static int Get_Hit(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_Hit is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushNumber(target_AbilityStatusData.Hit);
    return 1;
}

static int Get_Dodge(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_Dodge is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushNumber(target_AbilityStatusData.Dodge);
    return 1;
}

static int Get_Cri(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_Cri is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // Cri is the last stat in this group pushed as a Lua number.
    lua.PushNumber(target_AbilityStatusData.Cri);
    return 1;
}

static int Get_ElementFire(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_ElementFire is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // The six element values from Fire through Dark are pushed as Lua numbers, the same way as the
    // stats.
    lua.PushNumber(target_AbilityStatusData.ElementFire);
    return 1;
}

static int Get_ElementIce(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_ElementIce is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushNumber(target_AbilityStatusData.ElementIce);
    return 1;
}

static int Get_ElementWind(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_ElementWind is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushNumber(target_AbilityStatusData.ElementWind);
    return 1;
}

static int Get_ElementThunder(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_ElementThunder is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushNumber(target_AbilityStatusData.ElementThunder);
    return 1;
}

static int Get_ElementLight(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_ElementLight is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushNumber(target_AbilityStatusData.ElementLight);
    return 1;
}

static int Get_ElementDark(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_ElementDark is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // Dark ends the element group. Each element has its own getter, and none of them takes an
    // index.
    lua.PushNumber(target_AbilityStatusData.ElementDark);
    return 1;
}

static int Get_ResistPoison(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_ResistPoison is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // The resist values from Poison through Stun are pushed as Lua integers, unlike the element
    // values, which are numbers.
    lua.PushInteger(target_AbilityStatusData.ResistPoison);
    return 1;
}

static int Get_ResistBlind(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_ResistBlind is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushInteger(target_AbilityStatusData.ResistBlind);
    return 1;
}

static int Get_ResistSlow(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_ResistSlow is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushInteger(target_AbilityStatusData.ResistSlow);
    return 1;
}

static int Get_ResistParalysis(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_ResistParalysis is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushInteger(target_AbilityStatusData.ResistParalysis);
    return 1;
}

static int Get_ResistSilence(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_ResistSilence is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushInteger(target_AbilityStatusData.ResistSilence);
    return 1;
}

static int Get_ResistMute(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_ResistMute is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushInteger(target_AbilityStatusData.ResistMute);
    return 1;
}

static int Get_ResistConfusion(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_ResistConfusion is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushInteger(target_AbilityStatusData.ResistConfusion);
    return 1;
}

static int Get_ResistSleep(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_ResistSleep is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    lua.PushInteger(target_AbilityStatusData.ResistSleep);
    return 1;
}

static int Get_ResistPetrification(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_ResistPetrification is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // Petrification follows the same integer path as the other resists.
    lua.PushInteger(target_AbilityStatusData.ResistPetrification);
    return 1;
}

static int Get_ResistStun(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_ResistStun is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // Stun is the last resist getter. The time and audit fields follow.
    lua.PushInteger(target_AbilityStatusData.ResistStun);
    return 1;
}

static int Get_CreateTime(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_CreateTime is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // The value is cast to ulong before it is pushed. The cast is unchecked by default, so if the
    // property is signed, -1 arrives as 18446744073709551615.
    lua.PushUInt64((ulong)target_AbilityStatusData.CreateTime);
    return 1;
}

static int Get_CreateUserId(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_CreateUserId is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // A null user id is pushed as nil, the same as a null Description.
    if (target_AbilityStatusData.CreateUserId == null) lua.PushNil(); else lua.PushString(target_AbilityStatusData.CreateUserId);
    return 1;
}

static int Get_UpdateTime(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_UpdateTime is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // UpdateTime goes through the same ulong cast as CreateTime.
    lua.PushUInt64((ulong)target_AbilityStatusData.UpdateTime);
    return 1;
}

static int Get_UpdateUserId(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_UpdateUserId is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // Same null-to-nil handling as CreateUserId.
    if (target_AbilityStatusData.UpdateUserId == null) lua.PushNil(); else lua.PushString(target_AbilityStatusData.UpdateUserId);
    return 1;
}

static int Get_DeleteTime(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_DeleteTime is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // DeleteTime also goes through the ulong cast, so a zero value arrives as 0.
    lua.PushUInt64((ulong)target_AbilityStatusData.DeleteTime);
    return 1;
}

static int Get_DeleteUserId(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_DeleteUserId is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // Same null-to-nil handling as the other user id fields.
    if (target_AbilityStatusData.DeleteUserId == null) lua.PushNil(); else lua.PushString(target_AbilityStatusData.DeleteUserId);
    return 1;
}

static int Get_DeleteFlg(ILuaState lua)
{
    if (!lua.IsTable(1)) return lua.L_Error("Get_DeleteFlg is function not static.");

    var target_AbilityStatusData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityStatusTable.AbilityStatusData;

    // DeleteFlg is pushed as a number, not a boolean. Lua treats 0 as true, so scripts must
    // compare the value, for example d:Get_DeleteFlg() == 0, instead of testing it with if.
    lua.PushInteger(target_AbilityStatusData.DeleteFlg);
    return 1;
}

}
