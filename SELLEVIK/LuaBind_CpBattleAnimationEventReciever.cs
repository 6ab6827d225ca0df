/*
 * Exposes the battle animation event receiver component to Lua. New and GetComponent take a
 * GameObject as their first argument, add or look up the component on it, and wrap it through
 * CpLuaStackControl. The remaining functions take that wrapper as self and forward to Init,
 * IsUpdate or EventName.
 */
using System;
using SELLEVIK.Chopin.Script;
using UniLua;
using UnityEngine;

public sealed class LuaBind_CpBattleAnimationEventReciever : SELLEVIK.Chopin.Script.ICpLuaModule {

  public LuaBind_CpBattleAnimationEventReciever() {

  }

  public string Name { get { return "CpBattleAnimationEventReciever"; } }
  public Type OriginalType { get { return typeof(SELLEVIK.Chopin.CpBattleAnimationEventReciever); } }
  public int OpenLib(ILuaState lua) {
    NameFuncPair[] reg = {
      new NameFuncPair("Init", Init),
      new NameFuncPair("IsUpdate", IsUpdate),
      new NameFuncPair("Get_EventName", Get_EventName),
      new NameFuncPair("New", __New),
      new NameFuncPair("GetComponent", __GetComponent),
    };

    lua.L_NewLib(reg);

    lua.PushValue(-1);
    lua.SetField(-2, "__index");

    return 1;
  }

  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int __New(ILuaState lua) {
    // Unlike the other functions, New is called without a self table. Each call adds another
    // component to the GameObject, so repeated calls attach several receivers, while GetComponent
    // returns an existing one.
    var gameObject = lua.ToObject(1) as UnityEngine.GameObject;
    var instance = gameObject.AddComponent<SELLEVIK.Chopin.CpBattleAnimationEventReciever>();
    CpLuaStackControl.PushInstance(lua, "CpBattleAnimationEventReciever", instance);
    return 1;

  }

  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  public static int __GetComponent(ILuaState lua) {
    var gameObject = lua.ToObject(1) as UnityEngine.GameObject;
    var instance = gameObject.GetComponent<SELLEVIK.Chopin.CpBattleAnimationEventReciever>();
    CpLuaStackControl.PushInstance(lua, "CpBattleAnimationEventReciever", instance);
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Init(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Init is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleAnimationEventReciever;
    lua.SetTop(0);
    self.Init();
    return 0;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int IsUpdate(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("IsUpdate is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleAnimationEventReciever;
    // The stack is cleared before the call so the boolean pushed afterwards is the single result.
    lua.SetTop(0);
    var __bool_flag = self.IsUpdate();
    lua.PushBoolean(__bool_flag);
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Get_EventName(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Get_EventName is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleAnimationEventReciever;
    // A null EventName is sent as nil, so a script can detect no event with a plain if-test. Any
    // string, even an empty one, is truthy in Lua.
    if (self.EventName == null) {
      lua.PushNil();
    }
    else {
      lua.PushString(self.EventName);
    }
    return 1;
  }
}
