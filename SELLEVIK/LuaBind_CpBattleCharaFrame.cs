/*
 * Exposes CpBattleCharaFrame to Lua scripts through UniLua as a module table of C# functions.
 * OpenLib registers each static wrapper under a script name and makes the table its own __index,
 * and New creates and pushes a wrapped instance. Every wrapper except New expects the instance
 * table as its first argument, as in the colon call frame:GetID(). Each one reads any further
 * arguments, empties the Lua stack, forwards the call to the frame and pushes at most one result.
 * Ability results and hate systems cross the boundary as light userdata, while parameters and
 * requests travel as wrapped instances.
 */
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using System;
using UniLua;

public sealed class LuaBind_CpBattleCharaFrame : ICpLuaModule
{
	/// <summary>
	/// Script-side name of this module; New wraps its instances under the same string.
	/// </summary>
	public string Name
	{
		get
		{
			return "CpBattleCharaFrame";
		}
	}

	/// <summary>
	/// The C# type whose methods the wrappers below forward to.
	/// </summary>
	public Type OriginalType
	{
		get
		{
			return typeof(CpBattleCharaFrame);
		}
	}

	/// <summary>
	/// Builds the module table from the name/function pairs and leaves it on the stack as the
	/// single value returned to Lua.
	/// </summary>
	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] l = new NameFuncPair[]
		{
			new NameFuncPair("SetID", SetID),
			new NameFuncPair("GetID", GetID),
			new NameFuncPair("SetParameter", SetParameter),
			new NameFuncPair("GetParameter", GetParameter),
			new NameFuncPair("SetHateSystem", SetHateSystem),
			new NameFuncPair("GetHateSystem", GetHateSystem),
			new NameFuncPair("GetRequestCount", GetRequestCount),
			new NameFuncPair("UpdateRequestCount", UpdateRequestCount),
			new NameFuncPair("AddRequestCount", AddRequestCount),
			new NameFuncPair("AddRequest", AddRequest),
			new NameFuncPair("PopRequest", PopRequest),
			new NameFuncPair("ClearRequest", ClearRequest),
			new NameFuncPair("GetAbilityResult", GetAbilityResult),
			new NameFuncPair("GetAttackCount", GetAttackCount),
			new NameFuncPair("GetDamageBlockCount", GetDamageBlockCount),
			new NameFuncPair("GetAddAilmentBlockCount", GetAddAilmentBlockCount),
			new NameFuncPair("GetClearAilmentBlockCount", GetClearAilmentBlockCount),
			new NameFuncPair("AddUseTpInfo", AddUseTpInfo),
			new NameFuncPair("GetUseTp", GetUseTp),
			new NameFuncPair("SetUseTp", SetUseTp),
			new NameFuncPair("New", __New)
		};
		lua.L_NewLib(l);
		// Copy the table and store it in its own __index field, so the table can serve as a
		// metatable whose missing-key lookups fall back to these functions.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	/// <summary>
	/// Takes no arguments and returns one value, a new frame wrapped as "CpBattleCharaFrame".
	/// </summary>
	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "CpBattleCharaFrame", new CpBattleCharaFrame());
		return 1;
	}

	private static int SetID(ILuaState lua)
	{
		// A first argument that is not a table means the function was called with a dot rather
		// than a colon, so no instance is available and a Lua error is raised instead.
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetID is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		// The Lua value is read as an unsigned 64-bit integer and reinterpreted as long; for
		// example 2^63 becomes long.MinValue here and GetID casts it back to 2^63, so IDs
		// round-trip unchanged.
		long id = (long)lua.ToUInt64(2);
		// All arguments must be read before this point, because clearing the stack leaves indexes
		// 1 and 2 empty.
		lua.SetTop(0);
		cpBattleCharaFrame.SetID(id);
		return 0;
	}

	private static int GetID(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetID is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		// The stack is emptied first, so the pushed ID is the only value on it when one result is
		// returned.
		lua.SetTop(0);
		long value = cpBattleCharaFrame.GetID();
		lua.PushUInt64((ulong)value);
		return 1;
	}

	private static int SetParameter(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetParameter is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		// Direct cast, so an argument wrapping another type throws InvalidCastException rather
		// than becoming null as with the as cast above.
		CpBattleCharaCurrentParameter cpBattleCharaCurrentParameter = (CpBattleCharaCurrentParameter)CpLuaStackControl.ToInstance(lua, 2);
		lua.SetTop(0);
		cpBattleCharaFrame.SetParameter(cpBattleCharaCurrentParameter);
		return 0;
	}

	private static int GetParameter(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetParameter is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		lua.SetTop(0);
		CpBattleCharaCurrentParameter parameter = cpBattleCharaFrame.GetParameter();
		CpLuaStackControl.PushInstance(lua, "CpBattleCharaCurrentParameter", parameter);
		return 1;
	}

	private static int SetHateSystem(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetHateSystem is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		// The hate system comes from the raw object at argument 2 rather than through ToInstance,
		// matching GetHateSystem, which hands it to scripts as light userdata.
		CpBattleHateSystem cpBattleHateSystem = (CpBattleHateSystem)lua.ToObject(2);
		lua.SetTop(0);
		cpBattleCharaFrame.SetHateSystem(cpBattleHateSystem);
		return 0;
	}

	private static int GetHateSystem(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetHateSystem is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		lua.SetTop(0);
		CpBattleHateSystem hateSystem = cpBattleCharaFrame.GetHateSystem();
		// A frame with no hate system gives the script nil.
		if (hateSystem == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(hateSystem);
		}
		return 1;
	}

	private static int GetRequestCount(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetRequestCount is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		lua.SetTop(0);
		int requestCount = cpBattleCharaFrame.GetRequestCount();
		lua.PushInteger(requestCount);
		return 1;
	}

	private static int UpdateRequestCount(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("UpdateRequestCount is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		// The requested count arrives as a Lua integer, and the frame's bool answer goes back as a
		// Lua boolean.
		int count = lua.ToInteger(2);
		lua.SetTop(0);
		bool value = cpBattleCharaFrame.UpdateRequestCount(count);
		lua.PushBoolean(value);
		return 1;
	}

	private static int AddRequestCount(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("AddRequestCount is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		lua.SetTop(0);
		// Takes no argument besides the instance and returns nothing to Lua.
		cpBattleCharaFrame.AddRequestCount();
		return 0;
	}

	private static int AddRequest(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("AddRequest is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		// The request must be a wrapped CpBattleLuaRequest, the same form PopRequest pushes.
		CpBattleLuaRequest cpBattleLuaRequest = (CpBattleLuaRequest)CpLuaStackControl.ToInstance(lua, 2);
		lua.SetTop(0);
		cpBattleCharaFrame.AddRequest(cpBattleLuaRequest);
		return 0;
	}

	private static int PopRequest(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("PopRequest is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		lua.SetTop(0);
		CpBattleLuaRequest cpBattleLuaRequest = cpBattleCharaFrame.PopRequest();
		// The popped request is returned wrapped under "CpBattleLuaRequest", so a script can pass
		// it back to AddRequest.
		CpLuaStackControl.PushInstance(lua, "CpBattleLuaRequest", cpBattleLuaRequest);
		return 1;
	}

	private static int ClearRequest(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ClearRequest is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		lua.SetTop(0);
		cpBattleCharaFrame.ClearRequest();
		return 0;
	}

	private static int GetAbilityResult(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetAbilityResult is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		lua.SetTop(0);
		CpBattleAbilityResult abilityResult = cpBattleCharaFrame.GetAbilityResult();
		// A missing ability result reaches the script as nil; otherwise it arrives as light
		// userdata.
		if (abilityResult == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(abilityResult);
		}
		return 1;
	}

	private static int GetAttackCount(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetAttackCount is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		lua.SetTop(0);
		int attackCount = cpBattleCharaFrame.GetAttackCount();
		lua.PushInteger(attackCount);
		return 1;
	}

	private static int GetDamageBlockCount(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetDamageBlockCount is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		lua.SetTop(0);
		int damageBlockCount = cpBattleCharaFrame.GetDamageBlockCount();
		lua.PushInteger(damageBlockCount);
		return 1;
	}

	private static int GetAddAilmentBlockCount(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetAddAilmentBlockCount is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		lua.SetTop(0);
		int addAilmentBlockCount = cpBattleCharaFrame.GetAddAilmentBlockCount();
		lua.PushInteger(addAilmentBlockCount);
		return 1;
	}

	private static int GetClearAilmentBlockCount(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetClearAilmentBlockCount is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		lua.SetTop(0);
		int clearAilmentBlockCount = cpBattleCharaFrame.GetClearAilmentBlockCount();
		lua.PushInteger(clearAilmentBlockCount);
		return 1;
	}

	private static int AddUseTpInfo(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("AddUseTpInfo is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		int abilityId = lua.ToInteger(2);
		// The cost is read as a double, so fractional values are kept; GetUseTp returns it as a
		// Lua number.
		double useTp = lua.ToNumber(3);
		lua.SetTop(0);
		cpBattleCharaFrame.AddUseTpInfo(abilityId, useTp);
		return 0;
	}

	private static int GetUseTp(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetUseTp is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		int abilityId = lua.ToInteger(2);
		lua.SetTop(0);
		double useTp = cpBattleCharaFrame.GetUseTp(abilityId);
		lua.PushNumber(useTp);
		return 1;
	}

	private static int SetUseTp(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetUseTp is function not static.", new object[0]);
		}
		CpBattleCharaFrame cpBattleCharaFrame = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaFrame;
		int abilityId = lua.ToInteger(2);
		// Unlike AddUseTpInfo, this reads the cost as an int.
		int useTp = lua.ToInteger(3);
		lua.SetTop(0);
		cpBattleCharaFrame.SetUseTp(abilityId, useTp);
		return 0;
	}
}
