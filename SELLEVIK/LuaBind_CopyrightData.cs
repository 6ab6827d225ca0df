using System;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_CopyrightData : SELLEVIK.Chopin.Script.ICpLuaModule {

  public LuaBind_CopyrightData() {

  }

  /// <summary>
  /// This name is also written as a literal in __New, so both must change together.
  /// </summary>
  public string Name { get { return "CopyrightData"; } }
  /// <summary>
  /// The getters cast unwrapped instances to this same type.
  /// </summary>
  public Type OriginalType { get { return typeof(SELLEVIK.Chopin.CopyrightTable.CopyrightData); } }
  /// <summary>
  /// The returned table is its own __index so it can serve as the metatable for pushed instances.
  /// </summary>
  public int OpenLib(ILuaState lua) {
    // Each string is the field name Lua scripts index, so renaming one breaks every script that
    // calls it. The callback can stay private because only the delegate is handed over.
    NameFuncPair[] reg = {
      new NameFuncPair("Get_CopyrightId", Get_CopyrightId),
      new NameFuncPair("Get_CopyrightTitle", Get_CopyrightTitle),
      new NameFuncPair("Get_CopyrightDetail", Get_CopyrightDetail),
      new NameFuncPair("Get_DeviceType", Get_DeviceType),
      new NameFuncPair("Get_CreateTime", Get_CreateTime),
      new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
      new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
      new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
      new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
      new NameFuncPair("New", __New),
    };

    // The new table is left at the stack top, index -1.
    lua.L_NewLib(reg);

    // With stack [T], the copy makes [T, T]. SetField then stores the top copy into T at -2 as
    // T.__index = T and pops it, leaving [T]. Missing __index lookups on instances then fall
    // through to these getters.
    lua.PushValue(-1);
    lua.SetField(-2, "__index");

    // One result: the library table left on the stack.
    return 1;
  }

  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  public static int __New(ILuaState lua) {

    // The tag must match Name for the instance to find these getters.
    SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "CopyrightData", new SELLEVIK.Chopin.CopyrightTable.CopyrightData());
    // The pushed instance is the single result. Its fields hold whatever the parameterless
    // constructor sets.
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Get_CopyrightId(ILuaState lua) {
    // Colon-call only: argument 1 has to be the instance table.
    if (!lua.IsTable(1)) {
      return lua.L_Error("Get_CopyrightId is function not static.");
    }
    // A wrapped object of another type becomes null here and the field access throws.
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CopyrightTable.CopyrightData;
    // The id arrives in Lua as an integer.
    lua.PushInteger(self.CopyrightId);
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Get_CopyrightTitle(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Get_CopyrightTitle is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CopyrightTable.CopyrightData;
    // A null title reaches Lua as nil, so scripts must check for nil before string operations.
    if (self.CopyrightTitle == null) {
      lua.PushNil();
    }
    else {
      lua.PushString(self.CopyrightTitle);
    }
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Get_CopyrightDetail(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Get_CopyrightDetail is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CopyrightTable.CopyrightData;
    // Same nil rule as the title: a missing detail text is nil in Lua.
    if (self.CopyrightDetail == null) {
      lua.PushNil();
    }
    else {
      lua.PushString(self.CopyrightDetail);
    }
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Get_DeviceType(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Get_DeviceType is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CopyrightTable.CopyrightData;
    // This is pushed as a plain integer with no mapping to names, so scripts compare raw numbers.
    lua.PushInteger(self.DeviceType);
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Get_CreateTime(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Get_CreateTime is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CopyrightTable.CopyrightData;
    // Timestamps are pushed as unsigned 64-bit values; ids and the flag as integers.
    lua.PushUInt64((ulong)self.CreateTime);
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Get_CreateUserId(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Get_CreateUserId is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CopyrightTable.CopyrightData;
    lua.PushInteger(self.CreateUserId);
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Get_UpdateTime(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Get_UpdateTime is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CopyrightTable.CopyrightData;
    // This uses the same unsigned conversion as CreateTime.
    lua.PushUInt64((ulong)self.UpdateTime);
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Get_UpdateUserId(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Get_UpdateUserId is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CopyrightTable.CopyrightData;
    lua.PushInteger(self.UpdateUserId);
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Get_DeleteFlg(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Get_DeleteFlg is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CopyrightTable.CopyrightData;
    // This is an integer, not a boolean. In Lua both 0 and 1 are truthy, so scripts must compare
    // the value with a number rather than test it directly.
    lua.PushInteger(self.DeleteFlg);
    return 1;
  }
}
