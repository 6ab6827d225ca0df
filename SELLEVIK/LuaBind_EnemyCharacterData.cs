/*
 * Exposes an enemy character data record to Lua scripts through UniLua, as a library of read-only
 * getter functions plus a constructor. OpenLib builds a table that maps Lua-visible names to the
 * static functions below, makes the table its own __index, and leaves it on the stack as the
 * module's value. Scripts create a record with New, which passes a fresh C# object to
 * CpLuaStackControl.PushInstance under the module name. They then read fields by calling getters
 * with the instance as first argument. Each getter checks that argument 1 is a table, recovers the
 * C# object with CpLuaStackControl.ToInstance, pushes one field and returns one result; no setter
 * is registered.
 */
using SELLEVIK.Chopin.Script;
using UniLua;
using System;

/// <summary>
/// Implements ICpLuaModule with a fixed module name, the wrapped C# type and an OpenLib entry
/// point. The class declares no fields, so one instance can open the library into any number of Lua
/// states without carrying anything between them.
/// </summary>
public sealed class LuaBind_EnemyCharacterData : SELLEVIK.Chopin.Script.ICpLuaModule
{
	/// <summary>
	/// Empty constructor. All behaviour lives in the two properties and the static functions, so
	/// creating the module has no side effects.
	/// </summary>
	public LuaBind_EnemyCharacterData(){}

	/// <summary>
	/// Module name reported to whatever loads this module. The same literal is passed to
	/// PushInstance in __New, so renaming one without the other makes the library name and the
	/// instance name disagree.
	/// </summary>
	public string Name
	{
		get { return "EnemyCharacterData"; }
	}

	/// <summary>
	/// Reports the C# record type whose fields the getters read. Each getter's `as` cast targets
	/// this same type, so changing it here alone would not change what the getters accept.
	/// </summary>
	public System.Type OriginalType
	{
		get { return typeof(SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData); }
	}

	/// <summary>
	/// Builds the library table and returns 1, leaving exactly one more value on the Lua stack than
	/// when it was called: the table that scripts receive as this module.
	/// </summary>
	public int OpenLib(ILuaState lua)
	{
		// Maps each Lua-visible key to a static C# function. A new getter is reachable from Lua
		// only once it has an entry here, and scripts call the key strings, not the C# method
		// names; New is the one key whose method name differs (__New). Since the pairs land in a
		// table, their order has no effect.
		NameFuncPair[] funcs = new NameFuncPair[]
		{
			new NameFuncPair("Get_EnemyCharacterId",   Get_EnemyCharacterId),
			new NameFuncPair("Get_EnemyModel",   Get_EnemyModel),
			new NameFuncPair("Get_Name",   Get_Name),
			new NameFuncPair("Get_ElementKindId",   Get_ElementKindId),
			new NameFuncPair("Get_EnemyKind",   Get_EnemyKind),
			new NameFuncPair("Get_EnemyType",   Get_EnemyType),
			new NameFuncPair("Get_NmFlg",   Get_NmFlg),
			new NameFuncPair("Get_Lv",   Get_Lv),
			new NameFuncPair("Get_Hp",   Get_Hp),
			new NameFuncPair("Get_Str",   Get_Str),
			new NameFuncPair("Get_Int",   Get_Int),
			new NameFuncPair("Get_Vit",   Get_Vit),
			new NameFuncPair("Get_Mnd",   Get_Mnd),
			new NameFuncPair("Get_Agi",   Get_Agi),
			new NameFuncPair("Get_Hit",   Get_Hit),
			new NameFuncPair("Get_Dodge",   Get_Dodge),
			new NameFuncPair("Get_Cri",   Get_Cri),
			new NameFuncPair("Get_MaxHp",   Get_MaxHp),
			new NameFuncPair("Get_MaxStr",   Get_MaxStr),
			new NameFuncPair("Get_MaxInt",   Get_MaxInt),
			new NameFuncPair("Get_MaxVit",   Get_MaxVit),
			new NameFuncPair("Get_MaxMnd",   Get_MaxMnd),
			new NameFuncPair("Get_MaxAgi",   Get_MaxAgi),
			new NameFuncPair("Get_MaxHit",   Get_MaxHit),
			new NameFuncPair("Get_MaxDodge",   Get_MaxDodge),
			new NameFuncPair("Get_MaxCri",   Get_MaxCri),
			new NameFuncPair("Get_ResistFire",   Get_ResistFire),
			new NameFuncPair("Get_ResistIce",   Get_ResistIce),
			new NameFuncPair("Get_ResistWind",   Get_ResistWind),
			new NameFuncPair("Get_ResistThunder",   Get_ResistThunder),
			new NameFuncPair("Get_ResistLight",   Get_ResistLight),
			new NameFuncPair("Get_ResistDark",   Get_ResistDark),
			new NameFuncPair("Get_ResistPoison",   Get_ResistPoison),
			new NameFuncPair("Get_ResistBlind",   Get_ResistBlind),
			new NameFuncPair("Get_ResistSlow",   Get_ResistSlow),
			new NameFuncPair("Get_ResistParalysis",   Get_ResistParalysis),
			new NameFuncPair("Get_ResistSilence",   Get_ResistSilence),
			new NameFuncPair("Get_ResistMute",   Get_ResistMute),
			new NameFuncPair("Get_ResistConfusion",   Get_ResistConfusion),
			new NameFuncPair("Get_ResistSleep",   Get_ResistSleep),
			new NameFuncPair("Get_ResistPetrification",   Get_ResistPetrification),
			new NameFuncPair("Get_ResistStun",   Get_ResistStun),
			new NameFuncPair("Get_AbilityId1",   Get_AbilityId1),
			new NameFuncPair("Get_AbilityId2",   Get_AbilityId2),
			new NameFuncPair("Get_AbilityId3",   Get_AbilityId3),
			new NameFuncPair("Get_AbilityId4",   Get_AbilityId4),
			new NameFuncPair("Get_AbilityId5",   Get_AbilityId5),
			new NameFuncPair("Get_AbilityId1Value",   Get_AbilityId1Value),
			new NameFuncPair("Get_AbilityId2Value",   Get_AbilityId2Value),
			new NameFuncPair("Get_AbilityId3Value",   Get_AbilityId3Value),
			new NameFuncPair("Get_AbilityId4Value",   Get_AbilityId4Value),
			new NameFuncPair("Get_AbilityId5Value",   Get_AbilityId5Value),
			new NameFuncPair("Get_DropJobExp",   Get_DropJobExp),
			new NameFuncPair("Get_DropInGameCurrency",   Get_DropInGameCurrency),
			new NameFuncPair("Get_TreasureboxLotGroup",   Get_TreasureboxLotGroup),
			new NameFuncPair("Get_TreasureboxDropProbability",   Get_TreasureboxDropProbability),
			new NameFuncPair("Get_AiId",   Get_AiId),
			new NameFuncPair("Get_DeleteFlg",   Get_DeleteFlg),
			new NameFuncPair("New",    __New),
		};

		// L_NewLib creates a new table, stores every name/function pair in it, and pushes that
		// table on top of the stack.
		lua.L_NewLib(funcs);
		// Duplicates the table reference so the next SetField can consume one copy while the
		// original stays on the stack as the result.
		lua.PushValue(-1);
		// Sets table.__index = table and pops the copy. When this table serves as a metatable, a
		// key missing on a value falls back to these functions, so a call like obj:Get_Lv()
		// resolves; without this line such a lookup would find nil.
		lua.SetField(-2, "__index");
		// One result: the library table, with the stack one value above where it began.
		return 1;
	}

	/// <summary>
	/// Lua-callable constructor that reads none of its arguments and creates a record with whatever
	/// field values the type's parameterless constructor gives. As no setter is registered, scripts
	/// can only read such a record through the getters.
	/// </summary>
	public static int __New(ILuaState lua)
	{
		// Hands the new object to PushInstance under the module name; the value PushInstance
		// leaves on top of the stack is what the script receives.
		CpLuaStackControl.PushInstance(lua, "EnemyCharacterData", new SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData());
		// Reports one result, the value PushInstance left on top.
		return 1;
	}

	/// <summary>
	/// Getters below share one pattern: reject a call whose first argument is not a table, recover
	/// the C# record from that argument, push one field, return 1. The error strings differ only in
	/// the function name they report.
	/// </summary>
	private static int Get_EnemyCharacterId(ILuaState lua)
	{
		// Argument 1 is the receiver, present when scripts use colon syntax,
		// obj:Get_EnemyCharacterId(). A dot call made without the receiver, or one that passes a
		// number or string first, fails this test.
		if (!lua.IsTable(1))
		{
			// L_Error raises a Lua error carrying this message and does not return normally, so
			// nothing below runs; the return only satisfies the int signature.
			return lua.L_Error("Get_EnemyCharacterId is function not static.");
		}

		// The check above tests only the Lua type. ToInstance extracts the object held by that
		// table, and the `as` cast keeps it only when it is this record type.
		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		// Pushed as a Lua integer; PushInteger takes an int, so the field converts to int without
		// a cast.
		lua.PushInteger(csInstance.EnemyCharacterId);
		return 1;
	}
	private static int Get_EnemyModel(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_EnemyModel is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		// Same pattern as Get_EnemyCharacterId, reading EnemyModel instead.
		lua.PushInteger(csInstance.EnemyModel);
		return 1;
	}
	private static int Get_Name(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Name is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		// A null Name is pushed as nil, so Lua sees nil rather than a string and a test like `if
		// name then` is false for it. An empty string is still a string and is truthy in Lua.
		if(csInstance.Name == null)
		{
			lua.PushNil();
		}
		else
		{
			// Non-null names reach Lua as Lua strings.
			lua.PushString(csInstance.Name);
		}
		// Exactly one result is returned on both branches, either nil or the string.
		return 1;
	}
	private static int Get_ElementKindId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ElementKindId is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		// Pushed as an integer, so scripts compare it with Lua numbers.
		lua.PushInteger(csInstance.ElementKindId);
		return 1;
	}
	private static int Get_EnemyKind(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_EnemyKind is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.EnemyKind);
		return 1;
	}
	private static int Get_EnemyType(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_EnemyType is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.EnemyType);
		return 1;
	}
	private static int Get_NmFlg(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_NmFlg is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		// Pushed as an integer, not a boolean. In Lua 0 is truthy, so `if flg then` succeeds even
		// when the field is 0; scripts compare it with a number instead.
		lua.PushInteger(csInstance.NmFlg);
		return 1;
	}
	private static int Get_Lv(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Lv is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		// Same pattern: argument check, instance recovery, one integer result.
		lua.PushInteger(csInstance.Lv);
		return 1;
	}
	private static int Get_Hp(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Hp is function not static.");
		}

		// Recovery of the record is the same as in the other getters; only the push below differs.
		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		// Unlike the other stat getters, Hp is cast explicitly, because its declared type has no
		// implicit conversion to the int that PushInteger takes. If that type is floating point,
		// the cast truncates toward zero, for example 12.9 becomes 12.
		lua.PushInteger((int)csInstance.Hp);
		return 1;
	}
	private static int Get_Str(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Str is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		// Base stat getters from here on push their field unchanged as an integer.
		lua.PushInteger(csInstance.Str);
		return 1;
	}
	private static int Get_Int(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Int is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.Int);
		return 1;
	}
	private static int Get_Vit(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Vit is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.Vit);
		return 1;
	}
	private static int Get_Mnd(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Mnd is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.Mnd);
		return 1;
	}
	private static int Get_Agi(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Agi is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.Agi);
		return 1;
	}
	private static int Get_Hit(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Hit is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.Hit);
		return 1;
	}
	private static int Get_Dodge(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Dodge is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.Dodge);
		return 1;
	}
	private static int Get_Cri(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Cri is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		// Last of the base stat getters; the Max getters that follow read separate fields.
		lua.PushInteger(csInstance.Cri);
		return 1;
	}
	/// <summary>
	/// Max getters mirror the base stat getters one for one, each reading its own field; nothing
	/// here relates a stat to its maximum or checks one against the other.
	/// </summary>
	private static int Get_MaxHp(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MaxHp is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		// MaxHp is pushed without a cast, unlike Hp in Get_Hp, so MaxHp's declared type converts
		// to int implicitly.
		lua.PushInteger(csInstance.MaxHp);
		return 1;
	}
	private static int Get_MaxStr(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MaxStr is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.MaxStr);
		return 1;
	}
	private static int Get_MaxInt(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MaxInt is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.MaxInt);
		return 1;
	}
	private static int Get_MaxVit(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MaxVit is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.MaxVit);
		return 1;
	}
	private static int Get_MaxMnd(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MaxMnd is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.MaxMnd);
		return 1;
	}
	private static int Get_MaxAgi(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MaxAgi is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.MaxAgi);
		return 1;
	}
	private static int Get_MaxHit(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MaxHit is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.MaxHit);
		return 1;
	}
	private static int Get_MaxDodge(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MaxDodge is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.MaxDodge);
		return 1;
	}
	private static int Get_MaxCri(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MaxCri is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.MaxCri);
		return 1;
	}
	/// <summary>
	/// Resist getters follow the same pattern, each returning one field as a Lua integer.
	/// </summary>
	private static int Get_ResistFire(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistFire is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		// The value passes through unchanged; nothing here clamps it to a range.
		lua.PushInteger(csInstance.ResistFire);
		return 1;
	}
	private static int Get_ResistIce(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistIce is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.ResistIce);
		return 1;
	}
	private static int Get_ResistWind(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistWind is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.ResistWind);
		return 1;
	}
	private static int Get_ResistThunder(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistThunder is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.ResistThunder);
		return 1;
	}
	private static int Get_ResistLight(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistLight is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.ResistLight);
		return 1;
	}
	private static int Get_ResistDark(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistDark is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.ResistDark);
		return 1;
	}
	private static int Get_ResistPoison(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistPoison is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.ResistPoison);
		return 1;
	}
	private static int Get_ResistBlind(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistBlind is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.ResistBlind);
		return 1;
	}
	private static int Get_ResistSlow(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistSlow is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.ResistSlow);
		return 1;
	}
	private static int Get_ResistParalysis(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistParalysis is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.ResistParalysis);
		return 1;
	}
	private static int Get_ResistSilence(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistSilence is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.ResistSilence);
		return 1;
	}
	private static int Get_ResistMute(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistMute is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.ResistMute);
		return 1;
	}
	private static int Get_ResistConfusion(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistConfusion is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.ResistConfusion);
		return 1;
	}
	private static int Get_ResistSleep(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistSleep is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.ResistSleep);
		return 1;
	}
	private static int Get_ResistPetrification(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistPetrification is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.ResistPetrification);
		return 1;
	}
	private static int Get_ResistStun(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistStun is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		// Last of the Resist getters.
		lua.PushInteger(csInstance.ResistStun);
		return 1;
	}
	/// <summary>
	/// Ability ids and their Value fields are exposed by separate functions. Pairing slot N's id
	/// with slot N's value is left to the script, for example Get_AbilityId3 together with
	/// Get_AbilityId3Value.
	/// </summary>
	private static int Get_AbilityId1(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AbilityId1 is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		// Pushed as an integer, including whatever value the record holds for an unused slot; this
		// getter gives it no special meaning.
		lua.PushInteger(csInstance.AbilityId1);
		return 1;
	}
	private static int Get_AbilityId2(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AbilityId2 is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.AbilityId2);
		return 1;
	}
	private static int Get_AbilityId3(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AbilityId3 is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.AbilityId3);
		return 1;
	}
	private static int Get_AbilityId4(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AbilityId4 is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.AbilityId4);
		return 1;
	}
	private static int Get_AbilityId5(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AbilityId5 is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.AbilityId5);
		return 1;
	}
	/// <summary>
	/// Value getters read the fields paired by name with the ability ids above; each returns one
	/// integer.
	/// </summary>
	private static int Get_AbilityId1Value(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AbilityId1Value is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		// Read independently of AbilityId1; a script gets this value whether or not the id slot is
		// set.
		lua.PushInteger(csInstance.AbilityId1Value);
		return 1;
	}
	private static int Get_AbilityId2Value(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AbilityId2Value is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.AbilityId2Value);
		return 1;
	}
	private static int Get_AbilityId3Value(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AbilityId3Value is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.AbilityId3Value);
		return 1;
	}
	private static int Get_AbilityId4Value(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AbilityId4Value is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.AbilityId4Value);
		return 1;
	}
	private static int Get_AbilityId5Value(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AbilityId5Value is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.AbilityId5Value);
		return 1;
	}
	private static int Get_DropJobExp(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DropJobExp is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		// Drop-related getters push integers, except the probability getter, which pushes a Lua
		// number.
		lua.PushInteger(csInstance.DropJobExp);
		return 1;
	}
	private static int Get_DropInGameCurrency(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DropInGameCurrency is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		lua.PushInteger(csInstance.DropInGameCurrency);
		return 1;
	}
	private static int Get_TreasureboxLotGroup(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_TreasureboxLotGroup is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		// Pushed as an integer; any lookup based on this group value is done elsewhere.
		lua.PushInteger(csInstance.TreasureboxLotGroup);
		return 1;
	}
	private static int Get_TreasureboxDropProbability(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_TreasureboxDropProbability is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		// PushNumber sends a Lua number (double) rather than an int, so a fractional value
		// survives: a field holding 0.25 reaches the script as 0.25.
		lua.PushNumber(csInstance.TreasureboxDropProbability);
		return 1;
	}
	private static int Get_AiId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AiId is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		// Pushed as an integer, like the other id fields.
		lua.PushInteger(csInstance.AiId);
		return 1;
	}
	private static int Get_DeleteFlg(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteFlg is function not static.");
		}

		SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData csInstance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EnemyCharacterTable.EnemyCharacterData;
		// Pushed as an integer, not a boolean, so a 0 here is still truthy in Lua; scripts compare
		// it with a number.
		lua.PushInteger(csInstance.DeleteFlg);
		// One result, as in every getter, so a script call yields a single value.
		return 1;
	}
}
