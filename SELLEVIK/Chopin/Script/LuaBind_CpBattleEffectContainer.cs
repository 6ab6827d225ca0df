/*
 * Exposes CpBattleEffectContainer to UniLua scripts as a library table. OpenLib registers the
 * functions and makes the table its own __index, so instance tables that use it as a metatable can
 * call them with method syntax. New and GetComponent take a GameObject in slot 1 and push the
 * wrapped component. Each other function expects that wrapper table as self in slot 1 and raises a
 * Lua error when a static call passes something else.
 */
using UniLua;
using UnityEngine;
using System;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin.Script {
public sealed class LuaBind_CpBattleEffectContainer : ICpLuaModule
{
	public LuaBind_CpBattleEffectContainer() { }
	public string Name { get { return "CpBattleEffectContainer"; } }
	public System.Type OriginalType { get { return typeof(CpBattleEffectContainer); } }

	/// <summary>
	/// Delegates are held in static fields so each OpenLib call reuses the same instances.
	/// </summary>
	private static CSharpFunctionDelegate s_Awake = Awake;
	private static CSharpFunctionDelegate s_ResetEffect = ResetEffect;
	private static CSharpFunctionDelegate s_GenerateEffect = GenerateEffect;
	private static CSharpFunctionDelegate s_Get_ShowFlg = Get_ShowFlg;
	private static CSharpFunctionDelegate s_Set_ShowFlg = Set_ShowFlg;
	private static CSharpFunctionDelegate s_New = __New;
	private static CSharpFunctionDelegate s_GetComponent = __GetComponent;
	
	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] define_func = {
			new NameFuncPair("Awake", s_Awake),
			new NameFuncPair("ResetEffect", s_ResetEffect),
			new NameFuncPair("GenerateEffect", s_GenerateEffect),
			new NameFuncPair("Get_ShowFlg", s_Get_ShowFlg),
			new NameFuncPair("Set_ShowFlg", s_Set_ShowFlg),
			new NameFuncPair("New", s_New),
			new NameFuncPair("GetComponent", s_GetComponent),
		};

		lua.L_NewLib(define_func);
		// Copies the library table and stores it under its own __index key, leaving one table on
		// the stack for the single return value.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}
	/// <summary>
	/// Adds a new component each time it is called, whereas __GetComponent only looks up an
	/// existing one.
	/// </summary>
	private static int __New(ILuaState lua)
	{
		GameObject arg1 = lua.ToObject(1) as GameObject;
		CpBattleEffectContainer result = arg1.AddComponent<CpBattleEffectContainer>();
		CpLuaStackControl.PushInstance(lua, "CpBattleEffectContainer", result);
		return 1;
	}
	public static int __GetComponent(ILuaState lua)
	{
		GameObject arg1 = lua.ToObject(1) as GameObject;
		CpBattleEffectContainer result = arg1.GetComponent<CpBattleEffectContainer>();
		CpLuaStackControl.PushInstance(lua, "CpBattleEffectContainer", result);
		return 1;
	}
	private static int Awake(ILuaState lua)
	{
		if(!lua.IsTable(1)) return lua.L_Error("Awake is function not static.");
		CpBattleEffectContainer self = CpLuaStackControl.ToInstance(lua, 1) as CpBattleEffectContainer;
		// Clears the stack after reading self, so the call returns no values to Lua.
		lua.SetTop(0);
		self.Awake();
		return 0;
	}
	private static int ResetEffect(ILuaState lua)
	{
		if(!lua.IsTable(1)) return lua.L_Error("ResetEffect is function not static.");
		CpBattleEffectContainer self = CpLuaStackControl.ToInstance(lua, 1) as CpBattleEffectContainer;
		lua.SetTop(0);
		self.ResetEffect();
		return 0;
	}
	private static int GenerateEffect(ILuaState lua)
	{
		if(!lua.IsTable(1)) return lua.L_Error("GenerateEffect is function not static.");
		CpBattleEffectContainer self = CpLuaStackControl.ToInstance(lua, 1) as CpBattleEffectContainer;
		// Read before the stack is cleared, or the argument would be lost.
		string arg1 = lua.ToString(2);
		lua.SetTop(0);
			CpBattleLuaEffect result = self.GenerateEffect(arg1);
			// The effect is pushed as raw light userdata, not through PushInstance, so scripts get
			// no method table for it.
			if (result == null) lua.PushNil();
			else lua.PushLightUserData(result);
			return 1;
	}
	private static int Get_ShowFlg(ILuaState lua)
	{
		if(!lua.IsTable(1)) return lua.L_Error("Get_ShowFlg is function not static.");
		CpBattleEffectContainer self = CpLuaStackControl.ToInstance(lua, 1) as CpBattleEffectContainer;
			lua.PushBoolean(self.ShowFlg);
			return 1;
	}
	private static int Set_ShowFlg(ILuaState lua)
	{
		if(!lua.IsTable(1)) return lua.L_Error("Set_ShowFlg is function not static.");
		CpBattleEffectContainer self = CpLuaStackControl.ToInstance(lua, 1) as CpBattleEffectContainer;
		// With Lua truthiness, only nil, false or a missing argument clear the flag.
		self.ShowFlg = lua.ToBoolean(2);
		return 0;
	}

}
}// SELLEVIK.Chopin.Script
