/*
 * Exposes CpBattleCharaModelControl to Lua scripts: OpenLib builds a self-indexed module table,
 * New pushes a wrapped new instance, and Enable forwards a boolean from the script to the instance
 * passed as the first argument.
 */
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using System;
using UniLua;

public sealed class LuaBind_CpBattleCharaModelControl : ICpLuaModule
{
	public string Name
	{
		get
		{
			return "CpBattleCharaModelControl";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(CpBattleCharaModelControl);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] l = new NameFuncPair[]
		{
			new NameFuncPair("Enable", Enable),
			new NameFuncPair("New", __New)
		};
		lua.L_NewLib(l);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "CpBattleCharaModelControl", new CpBattleCharaModelControl());
		return 1;
	}

	private static int Enable(ILuaState lua)
	{
		// Requires a colon call so the instance table is at index 1.
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Enable is function not static.", new object[0]);
		}
		CpBattleCharaModelControl cpBattleCharaModelControl = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaModelControl;
		// ToBoolean follows Lua truthiness, so only nil and false disable, and a missing argument
		// counts as false.
		bool enable = lua.ToBoolean(2);
		lua.SetTop(0);
		cpBattleCharaModelControl.Enable(enable);
		return 0;
	}
}
