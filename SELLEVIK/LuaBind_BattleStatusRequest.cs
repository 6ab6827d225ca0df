/*
 * Exposes a battle status request object to Lua. OpenLib registers GetID, SetID, SetTime and
 * SetHit in a table that is its own __index, and New wraps a fresh request. Each wrapper takes the
 * request as argument 1, reads any value argument, clears the stack and forwards the call,
 * returning one value for GetID and none for the setters.
 */
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using System;
using UniLua;

public sealed class LuaBind_BattleStatusRequest : ICpLuaModule
{
	public string Name
	{
		get
		{
			// The same string is passed to PushInstance in __New.
			return "BattleStatusRequest";
		}
	}
	public Type OriginalType
	{
		get
		{
			return typeof(CpBattleCharaStatus.BattleStatusRequest);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] methods = new NameFuncPair[]
		{
			new NameFuncPair("GetID", GetID),
			new NameFuncPair("SetID", SetID),
			new NameFuncPair("SetTime", SetTime),
			new NameFuncPair("SetHit", SetHit),
			new NameFuncPair("New", __New)
		};
		// Storing the table under its own __index lets it serve as a metatable falling back to
		// these functions; the table is the one value returned.
		lua.L_NewLib(methods);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "BattleStatusRequest", new CpBattleCharaStatus.BattleStatusRequest());
		return 1;
	}

	private static int GetID(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetID is function not static.", new object[0]);
		}
		CpBattleCharaStatus.BattleStatusRequest battleStatusRequest = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaStatus.BattleStatusRequest;
		lua.SetTop(0);
		int id = battleStatusRequest.GetID();
		lua.PushInteger(id);
		return 1;
	}

	private static int SetID(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetID is function not static.", new object[0]);
		}
		CpBattleCharaStatus.BattleStatusRequest battleStatusRequest = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaStatus.BattleStatusRequest;
		int id = lua.ToInteger(2);
		lua.SetTop(0);
		battleStatusRequest.SetID(id);
		return 0;
	}

	private static int SetTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetTime is function not static.", new object[0]);
		}
		CpBattleCharaStatus.BattleStatusRequest battleStatusRequest = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaStatus.BattleStatusRequest;
		// Lua numbers are doubles, so the value is narrowed to float; 0.1, for example, is stored
		// as the nearest float.
		float time = (float)lua.ToNumber(2);
		lua.SetTop(0);
		battleStatusRequest.SetTime(time);
		return 0;
	}

	private static int SetHit(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetHit is function not static.", new object[0]);
		}
		CpBattleCharaStatus.BattleStatusRequest battleStatusRequest = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaStatus.BattleStatusRequest;
		// A non-numeric hit argument converts to 0.
		int hit = lua.ToInteger(2);
		lua.SetTop(0);
		battleStatusRequest.SetHit(hit);
		return 0;
	}
}
