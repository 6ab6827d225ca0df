/*
 * Exposes the battle camera component to Lua. New adds a CpBattleCamera to the GameObject passed
 * as the first argument, and GetComponent finds an existing one; each returns a CpLuaStackControl
 * wrapper. The other functions take that wrapper as self, read any argument at index 2, clear the
 * stack and forward to the camera method of the same name, returning no Lua results.
 */
using System;
using SELLEVIK.Chopin.Script;
using UniLua;
using UnityEngine;

public sealed class LuaBind_CpBattleCamera : SELLEVIK.Chopin.Script.ICpLuaModule {

  public LuaBind_CpBattleCamera() {

  }

  public string Name { get { return "CpBattleCamera"; } }
  public Type OriginalType { get { return typeof(SELLEVIK.Chopin.CpBattleCamera); } }
  public int OpenLib(ILuaState lua) {
    // Every function here except New and GetComponent is an instance method and must be called
    // with the wrapper as self, for example camera:Stop().
    NameFuncPair[] reg = {
      new NameFuncPair("Stop", Stop),
      new NameFuncPair("UpdateDefaultTransform", UpdateDefaultTransform),
      new NameFuncPair("Play", Play),
      new NameFuncPair("SetTarget", SetTarget),
      new NameFuncPair("SetTargetParty", SetTargetParty),
      new NameFuncPair("SetFOV", SetFOV),
      new NameFuncPair("SetAutoFinish", SetAutoFinish),
      new NameFuncPair("LoadResource", LoadResource),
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
    var gameObject = lua.ToObject(1) as UnityEngine.GameObject;
    var instance = gameObject.AddComponent<SELLEVIK.Chopin.CpBattleCamera>();
    CpLuaStackControl.PushInstance(lua, "CpBattleCamera", instance);
    return 1;

  }

  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  public static int __GetComponent(ILuaState lua) {
    var gameObject = lua.ToObject(1) as UnityEngine.GameObject;
    var instance = gameObject.GetComponent<SELLEVIK.Chopin.CpBattleCamera>();
    CpLuaStackControl.PushInstance(lua, "CpBattleCamera", instance);
    return 1;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Stop(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Stop is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCamera;
    // Methods without arguments clear the stack and return 0, so the Lua call yields no values.
    lua.SetTop(0);
    self.Stop();
    return 0;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int UpdateDefaultTransform(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("UpdateDefaultTransform is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCamera;
    lua.SetTop(0);
    self.UpdateDefaultTransform();
    return 0;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int Play(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("Play is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCamera;
    // Arguments are read before SetTop(0), because clearing the stack discards them along with
    // self.
    var __string_flag = lua.ToString(2);
    lua.SetTop(0);
    self.Play(__string_flag);
    return 0;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int SetTarget(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("SetTarget is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCamera;
    // The direct cast throws InvalidCastException if index 2 holds an object that is not a
    // Transform, while a null object passes the cast unchanged.
    var arg_0 = (UnityEngine.Transform)lua.ToObject(2);
    lua.SetTop(0);
    self.SetTarget(arg_0);
    return 0;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int SetTargetParty(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("SetTargetParty is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCamera;
    // The party argument is unwrapped with ToInstance like self, so it must be a wrapper table,
    // and the cast throws if the wrapped object is not a BattleParty.
    var arg_0 = (SELLEVIK.Chopin.CpBattleLuaPartyContainer.BattleParty)CpLuaStackControl.ToInstance(lua, 2);
    lua.SetTop(0);
    self.SetTargetParty(arg_0);
    return 0;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int SetFOV(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("SetFOV is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCamera;
    // Lua numbers arrive as double and are narrowed to float, so a value such as 60.1 is kept only
    // to float precision.
    var __float_flag = (float)lua.ToNumber(2);
    lua.SetTop(0);
    self.SetFOV(__float_flag);
    return 0;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int SetAutoFinish(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("SetAutoFinish is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCamera;
    // ToBoolean follows Lua truth rules: only nil and false give false, so 0 or any string enables
    // auto finish, and a missing argument gives false.
    var __bool_flag = lua.ToBoolean(2);
    lua.SetTop(0);
    self.SetAutoFinish(__bool_flag);
    return 0;
  }
  [MonoPInvokeCallbackAttribute(typeof(CSharpFunctionDelegate))]
  private static int LoadResource(ILuaState lua) {
    if (!lua.IsTable(1)) {
      return lua.L_Error("LoadResource is function not static.");
    }
    var self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCamera;
    var __string_flag = lua.ToString(2);
    lua.SetTop(0);
    self.LoadResource(__string_flag);
    return 0;
  }
}
