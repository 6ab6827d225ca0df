/*
 * Exposes a ConstantNumberData record to Lua as a table of read-only getters plus a New
 * constructor. OpenLib builds the table, and New wraps a default-constructed record. Each Get_
 * function expects that wrapper as its first argument, unwraps it through
 * CpLuaStackControl.ToInstance and pushes one field. The integer ids and the flag go out through
 * PushInteger, Value through PushNumber, and the four time fields through PushUInt64.
 */
using System;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_ConstantNumberData : SELLEVIK.Chopin.Script.ICpLuaModule {

  public LuaBind_ConstantNumberData() {

  }

  public string Name { get { return "ConstantNumberData"; } }
  public Type OriginalType { get { return typeof(SELLEVIK.Chopin.ConstantNumberTable.ConstantNumberData); } }
  public int OpenLib(ILuaState lua) {
    NameFuncPair[] reg = {
      new NameFuncPair("Get_ConstantNumberId", Get_ConstantNumberId),
      new NameFuncPair("Get_Value", Get_Value),
      new NameFuncPair("Get_OpenDateTime", Get_OpenDateTime),
      new NameFuncPair("Get_CloseDateTime", Get_CloseDateTime),
      new NameFuncPair("Get_CreateTime", Get_CreateTime),
      new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
      new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
      new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
      new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
      new NameFuncPair("New", __New),
    };

    lua.L_NewLib(reg);

    // The duplicated table is stored as its own __index field, so the table can also act as a
    // metatable whose missing-key lookups fall back to these functions. Returning 1 leaves the
    // table itself as the library result.
    lua.PushValue(-1);
    lua.SetField(-2, "__index");

    return 1;
  }

  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  public static int __New(ILuaState lua) {

    SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "ConstantNumberData", new SELLEVIK.Chopin.ConstantNumberTable.ConstantNumberData());
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Get_ConstantNumberId(ILuaState lua) {
    // The IsTable check rejects calls made without a self table, such as a dot-call with no
    // arguments, and raises a Lua error naming the function.
    if (!lua.IsTable(1)) {
      return lua.L_Error("Get_ConstantNumberId is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ConstantNumberTable.ConstantNumberData;
    // The self argument stays on the stack, and returning 1 makes Lua take only the value pushed
    // on top of it.
    lua.PushInteger(self.ConstantNumberId);
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Get_Value(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Get_Value is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ConstantNumberTable.ConstantNumberData;
    // Value is pushed as a Lua number rather than an integer, unlike the id fields around it.
    lua.PushNumber(self.Value);
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Get_OpenDateTime(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Get_OpenDateTime is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ConstantNumberTable.ConstantNumberData;
    // The date and time fields use PushUInt64, so all four keep a 64-bit unsigned value instead of
    // going through the integer push used for the ids.
    lua.PushUInt64(self.OpenDateTime);
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Get_CloseDateTime(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Get_CloseDateTime is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ConstantNumberTable.ConstantNumberData;
    lua.PushUInt64(self.CloseDateTime);
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Get_CreateTime(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Get_CreateTime is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ConstantNumberTable.ConstantNumberData;
    lua.PushUInt64(self.CreateTime);
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Get_CreateUserId(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Get_CreateUserId is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ConstantNumberTable.ConstantNumberData;
    lua.PushInteger(self.CreateUserId);
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Get_UpdateTime(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Get_UpdateTime is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ConstantNumberTable.ConstantNumberData;
    lua.PushUInt64(self.UpdateTime);
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Get_UpdateUserId(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Get_UpdateUserId is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ConstantNumberTable.ConstantNumberData;
    lua.PushInteger(self.UpdateUserId);
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Get_DeleteFlg(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Get_DeleteFlg is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ConstantNumberTable.ConstantNumberData;
    // DeleteFlg reaches Lua as an integer, not a boolean. In Lua even 0 counts as true, so a plain
    // if-test on it does not read the flag.
    lua.PushInteger(self.DeleteFlg);
    return 1;
  }
}
