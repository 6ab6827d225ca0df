/*
 * Exposes a battle party object to Lua scripts. OpenLib registers a function table that is its own
 * __index, New wraps a fresh party, and every other function expects that instance as argument 1,
 * so scripts call them with colon syntax. Each wrapper reads its arguments, clears the stack with
 * SetTop(0), forwards to the party and pushes at most one result. Transforms cross into Lua as
 * light userdata and come back through ToObject, so a handle from GetCenter, GetFixedCenter or
 * GetRoot can go straight to the matching setter.
 */
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using System;
using UniLua;
using UnityEngine;

public sealed class LuaBind_BattleParty : ICpLuaModule
{
	public string Name
	{
		get
		{
			// The same string is passed to PushInstance in __New when a new party is wrapped.
			return "BattleParty";
		}
	}
	public Type OriginalType
	{
		get
		{
			// The C# type these functions operate on; each wrapper casts argument 1 to it.
			return typeof(CpBattleLuaPartyContainer.BattleParty);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		// Each entry maps a Lua-visible name to the static wrapper of the same name below; New
		// maps to __New.
		NameFuncPair[] l = new NameFuncPair[]
		{
			new NameFuncPair("SetID", SetID),
			new NameFuncPair("GetID", GetID),
			new NameFuncPair("IsMember", IsMember),
			new NameFuncPair("IsMemberByID", IsMemberByID),
			new NameFuncPair("Add", Add),
			new NameFuncPair("Remove", Remove),
			new NameFuncPair("GetMember", GetMember),
			new NameFuncPair("UpdateCenter", UpdateCenter),
			new NameFuncPair("GetCenter", GetCenter),
			new NameFuncPair("SetCeneter", SetCeneter),
			new NameFuncPair("GetFixedCenter", GetFixedCenter),
			new NameFuncPair("SetFixedCenter", SetFixedCenter),
			new NameFuncPair("GetRoot", GetRoot),
			new NameFuncPair("SetRoot", SetRoot),
			new NameFuncPair("SetShow", SetShow),
			new NameFuncPair("New", __New)
		};
		// L_NewLib leaves the function table on top of the stack; pushing a copy and storing it
		// under the table's own __index lets the table serve as a metatable whose lookups fall
		// back to these functions.
		lua.L_NewLib(l);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		// The one returned value is the function table still on the stack.
		return 1;
	}

	public static int __New(ILuaState lua)
	{
		// Wraps a default-constructed party and leaves it as the single return value.
		CpLuaStackControl.PushInstance(lua, "BattleParty", new CpBattleLuaPartyContainer.BattleParty());
		return 1;
	}

	private static int SetID(ILuaState lua)
	{
		// Argument 1 must be the instance, as in party:SetID(5); a call whose first argument is
		// not a table raises this Lua error instead.
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetID is function not static.", new object[0]);
		}
		CpBattleLuaPartyContainer.BattleParty battleParty = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaPartyContainer.BattleParty;
		// A non-numeric second argument converts to 0 under Lua's tointeger rules.
		int id = lua.ToInteger(2);
		// Arguments are read before SetTop(0) empties the stack; nothing is pushed afterwards, so
		// 0 values are returned.
		lua.SetTop(0);
		battleParty.SetID(id);
		return 0;
	}

	private static int GetID(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetID is function not static.", new object[0]);
		}
		CpBattleLuaPartyContainer.BattleParty battleParty = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaPartyContainer.BattleParty;
		lua.SetTop(0);
		int id = battleParty.GetID();
		lua.PushInteger(id);
		return 1;
	}

	private static int IsMember(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsMember is function not static.", new object[0]);
		}
		CpBattleLuaPartyContainer.BattleParty battleParty = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaPartyContainer.BattleParty;
		// Unlike the party, the character is cast directly, so an argument wrapping another type
		// throws InvalidCastException rather than becoming null.
		CpBattleCharaAccessor CharaObj = (CpBattleCharaAccessor)CpLuaStackControl.ToInstance(lua, 2);
		lua.SetTop(0);
		bool isMember = battleParty.IsMember(CharaObj);
		lua.PushBoolean(isMember);
		return 1;
	}

	private static int IsMemberByID(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsMemberByID is function not static.", new object[0]);
		}
		CpBattleLuaPartyContainer.BattleParty battleParty = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaPartyContainer.BattleParty;
		// The ID is read as an unsigned 64-bit integer and cast to long, the type IsMemberByID
		// takes.
		long charaID = (long)lua.ToUInt64(2);
		lua.SetTop(0);
		bool isMember = battleParty.IsMemberByID(charaID);
		lua.PushBoolean(isMember);
		return 1;
	}

	private static int Add(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Add is function not static.", new object[0]);
		}
		CpBattleLuaPartyContainer.BattleParty battleParty = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaPartyContainer.BattleParty;
		CpBattleCharaAccessor charaObj = (CpBattleCharaAccessor)CpLuaStackControl.ToInstance(lua, 2);
		// Clearing the stack before pushing leaves the boolean as the only value, matching the
		// return count of 1.
		lua.SetTop(0);
		bool added = battleParty.Add(charaObj);
		lua.PushBoolean(added);
		return 1;
	}

	private static int Remove(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Remove is function not static.", new object[0]);
		}
		CpBattleLuaPartyContainer.BattleParty battleParty = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaPartyContainer.BattleParty;
		CpBattleCharaAccessor CharaObj = (CpBattleCharaAccessor)CpLuaStackControl.ToInstance(lua, 2);
		lua.SetTop(0);
		bool removed = battleParty.Remove(CharaObj);
		lua.PushBoolean(removed);
		return 1;
	}

	private static int GetMember(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetMember is function not static.", new object[0]);
		}
		CpBattleLuaPartyContainer.BattleParty battleParty = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaPartyContainer.BattleParty;
		lua.SetTop(0);
		CpBattleCharaAccessor[] member = battleParty.GetMember();
		// A null member array is pushed as nil; otherwise PushArray hands the accessors to the
		// script.
		if (member == null)
		{
			lua.PushNil();
			return 1;
		}
		CpLuaStackControl.PushArray(lua, member);
		return 1;
	}

	private static int UpdateCenter(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("UpdateCenter is function not static.", new object[0]);
		}
		CpBattleLuaPartyContainer.BattleParty battleParty = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaPartyContainer.BattleParty;
		lua.SetTop(0);
		battleParty.UpdateCenter();
		return 0;
	}

	private static int GetCenter(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetCenter is function not static.", new object[0]);
		}
		CpBattleLuaPartyContainer.BattleParty battleParty = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaPartyContainer.BattleParty;
		lua.SetTop(0);
		Transform center = battleParty.GetCenter();
		if (center == null)
		{
			lua.PushNil();
		}
		else
		{
			// The Transform goes to Lua as light userdata, an opaque handle that SetCeneter,
			// SetFixedCenter or SetRoot turn back into the object with ToObject.
			lua.PushLightUserData(center);
		}
		return 1;
	}

	private static int SetCeneter(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetCeneter is function not static.", new object[0]);
		}
		CpBattleLuaPartyContainer.BattleParty battleParty = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaPartyContainer.BattleParty;
		// ToObject recovers the object behind the handle; a value that is not a Transform makes
		// this cast throw.
		Transform center = (Transform)lua.ToObject(2);
		lua.SetTop(0);
		battleParty.SetCeneter(center);
		return 0;
	}

	private static int GetFixedCenter(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetFixedCenter is function not static.", new object[0]);
		}
		CpBattleLuaPartyContainer.BattleParty battleParty = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaPartyContainer.BattleParty;
		lua.SetTop(0);
		Transform fixedCenter = battleParty.GetFixedCenter();
		// As with GetCenter, a missing fixed center reaches Lua as nil.
		if (fixedCenter == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(fixedCenter);
		}
		return 1;
	}

	private static int SetFixedCenter(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetFixedCenter is function not static.", new object[0]);
		}
		CpBattleLuaPartyContainer.BattleParty battleParty = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaPartyContainer.BattleParty;
		Transform fixedCenter = (Transform)lua.ToObject(2);
		lua.SetTop(0);
		battleParty.SetFixedCenter(fixedCenter);
		return 0;
	}

	private static int GetRoot(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetRoot is function not static.", new object[0]);
		}
		CpBattleLuaPartyContainer.BattleParty battleParty = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaPartyContainer.BattleParty;
		lua.SetTop(0);
		Transform root = battleParty.GetRoot();
		if (root == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(root);
		}
		return 1;
	}

	private static int SetRoot(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetRoot is function not static.", new object[0]);
		}
		CpBattleLuaPartyContainer.BattleParty battleParty = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaPartyContainer.BattleParty;
		Transform root = (Transform)lua.ToObject(2);
		lua.SetTop(0);
		battleParty.SetRoot(root);
		return 0;
	}

	private static int SetShow(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetShow is function not static.", new object[0]);
		}
		CpBattleLuaPartyContainer.BattleParty battleParty = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaPartyContainer.BattleParty;
		// Lua truthiness applies: nil and false give false, any other value, including 0, gives
		// true.
		bool show = lua.ToBoolean(2);
		lua.SetTop(0);
		battleParty.SetShow(show);
		return 0;
	}
}
