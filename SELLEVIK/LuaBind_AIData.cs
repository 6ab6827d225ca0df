/*
 * Exposes AIData to Lua as a library table. New wraps a fresh instance, and GetData, called with
 * that wrapper as self, returns the object's data array as separate Lua results.
 */
using System;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_AIData : SELLEVIK.Chopin.Script.ICpLuaModule {

  public LuaBind_AIData() {

  }

  public string Name { get { return "CpAIData"; } }
  public Type OriginalType { get { return typeof(SELLEVIK.Chopin.CpBattleLuaAI.AIData); } }
  public int OpenLib(ILuaState lua) {
    NameFuncPair[] reg = {
      new NameFuncPair("GetData", GetData),
      new NameFuncPair("New", __New),
    };

    lua.L_NewLib(reg);

    lua.PushValue(-1);
    lua.SetField(-2, "__index");

    return 1;
  }

  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  public static int __New(ILuaState lua) {

    SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "CpAIData", new SELLEVIK.Chopin.CpBattleLuaAI.AIData());
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int GetData(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("GetData is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleLuaAI.AIData;
    // With the stack cleared, the pushed values are the only results. An array of three gives
    // three Lua results and an empty array gives none, while a null array gives one nil.
    lua.SetTop(0);
    object[] array = self.GetData();
    if(array == null)
    {
      lua.PushNil();
      return 1;
    }
    int length = array.Length;
    for (int i = 0; i < length; i++) {
      CpLuaStackControl.PushValue(lua, array[i]);
    }
    return length;
  }
}
