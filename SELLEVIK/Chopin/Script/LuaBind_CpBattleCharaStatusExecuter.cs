/*
 * Makes CpBattleCharaStatusExecuter usable from Lua. OpenLib builds one library table holding the
 * New and AddStatus functions, points that table's __index at itself, and nests two integer
 * tables, ParamType and EnumType, copied from the C# enums. A script first calls New with a
 * CpBattleLuaParamCalculator, which wraps a fresh executer and pushes it through CpLuaStackControl
 * under the module name. It then calls AddStatus on that instance with a character accessor and a
 * status request, and the binding reads the three stack slots back into C# objects before calling
 * the real method. The code tables are snapshots of the enum values taken when OpenLib runs, so
 * Lua holds plain numbers, not enum objects.
 */
using UniLua;
using UnityEngine;
using System;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin.Script {
/// <summary>
/// Lua module that exposes CpBattleCharaStatusExecuter to battle scripts, with its methods plus the
/// ParamType and EnumType code tables, all on one library table.
/// </summary>
public sealed class LuaBind_CpBattleCharaStatusExecuter : ICpLuaModule
{
	/// <summary>
	/// The constructor sets nothing. The delegates live in static fields and OpenLib builds
	/// everything on the Lua state it is given, so separate module objects behave the same.
	/// </summary>
	public LuaBind_CpBattleCharaStatusExecuter() { }
	/// <summary>
	/// Name holds the same text that __New passes as a literal to CpLuaStackControl.PushInstance.
	/// The two strings are not linked in code, so renaming the module means editing both to keep
	/// new instances tagged with this module's name.
	/// </summary>
	public string Name { get { return "CpBattleCharaStatusExecuter"; } }
	/// <summary>
	/// Type of the C# class this module binds, reported alongside Name to whatever registers
	/// ICpLuaModule instances.
	/// </summary>
	public System.Type OriginalType { get { return typeof(CpBattleCharaStatusExecuter); } }

	/// <summary>
	/// Delegates are cached in static fields so each NameFuncPair gets the same delegate instance
	/// on every OpenLib call, rather than a fresh conversion each time.
	/// </summary>
	private static CSharpFunctionDelegate s_AddStatus = AddStatus;
	/// <summary>
	/// Static field initializers run before any static field of the class is first read. By the
	/// time OpenLib reads s_AddStatus and s_New, both already hold their delegates, so the array
	/// built there never contains null.
	/// </summary>
	private static CSharpFunctionDelegate s_New = __New;
	
	/// <summary>
	/// Builds the library table, makes it its own __index so instances pushed with this module name
	/// can call AddStatus as methods, then nests the two code tables. Returns 1: the library table
	/// is the only value left on the stack.
	/// </summary>
	public int OpenLib(ILuaState lua)
	{
		// The array is rebuilt on each OpenLib call but only wraps the cached delegates. Each pair
		// becomes one field of the library table, keyed by the string given here, which is the
		// name scripts use to reach the function.
		NameFuncPair[] define_func = {
			new NameFuncPair("AddStatus", s_AddStatus),
			new NameFuncPair("New", s_New),
		};

		// L_NewLib leaves the new library table on top of the stack; every SetField(-2, ...) below
		// writes into the table just under the pushed value.
		lua.L_NewLib(define_func);
		// Pushes a second reference to the library table so the SetField below can store the table
		// into itself under "__index" while one copy stays on the stack.
		lua.PushValue(-1);
		// SetField pops the copy, so the library table is alone on the stack again. Because the
		// same table is its own __index, any table that has it as metatable finds New, ParamType
		// and EnumType on a missed lookup, not only AddStatus.
		lua.SetField(-2, "__index");
		// ParamType table. Each PushInteger/SetField pair stores one code, so the stack is back to
		// library, then this table, after every pair. Each value is the ParamType member of the same
		// name, and scripts pass them back as integers.
		lua.NewTable();
		// The (int) cast turns each enum member into its underlying number at the moment OpenLib
		// runs, and scripts only ever see that number. Renumbering the enum in C# changes these
		// values with no edit here, while renaming or removing a member stops this file from
		// compiling.
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.HP);
		// The Lua key is a separate string literal, not taken from the member. It has to be kept
		// equal to the member name by hand, or scripts would keep looking up the old key and get
		// nil.
		lua.SetField(-2, "HP");
		// All of these keys are uppercase identifiers and none is a Lua keyword, so scripts can
		// reach them with dot syntax such as ParamType.STR. A key that is not a valid identifier
		// would need bracket syntax instead.
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.STR);
		lua.SetField(-2, "STR");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.INT);
		lua.SetField(-2, "INT");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.VIT);
		lua.SetField(-2, "VIT");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.MND);
		lua.SetField(-2, "MND");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.AGI);
		lua.SetField(-2, "AGI");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.HIT);
		lua.SetField(-2, "HIT");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.DODGE);
		lua.SetField(-2, "DODGE");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.CRI);
		lua.SetField(-2, "CRI");
		// Lua tables keep no insertion order, so iterating ParamType with pairs does not return
		// HP, STR and the RESIST_ codes in the order written here. A script that needs them in
		// sequence has to sort by value.
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.RESIST_FIRE);
		lua.SetField(-2, "RESIST_FIRE");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.RESIST_ICE);
		lua.SetField(-2, "RESIST_ICE");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.RESIST_WIND);
		lua.SetField(-2, "RESIST_WIND");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.RESIST_THUNDER);
		lua.SetField(-2, "RESIST_THUNDER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.RESIST_LIGHT);
		lua.SetField(-2, "RESIST_LIGHT");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.RESIST_DARK);
		lua.SetField(-2, "RESIST_DARK");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.RESIST_POISON);
		lua.SetField(-2, "RESIST_POISON");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.RESIST_BLIND);
		lua.SetField(-2, "RESIST_BLIND");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.RESIST_SLOW);
		lua.SetField(-2, "RESIST_SLOW");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.RESIST_PARALYSIS);
		lua.SetField(-2, "RESIST_PARALYSIS");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.RESIST_SILENCE);
		lua.SetField(-2, "RESIST_SILENCE");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.RESIST_MUTE);
		lua.SetField(-2, "RESIST_MUTE");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.RESIST_CONFUSION);
		lua.SetField(-2, "RESIST_CONFUSION");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.RESIST_SLEEP);
		lua.SetField(-2, "RESIST_SLEEP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.RESIST_PETRIFICATION);
		lua.SetField(-2, "RESIST_PETRIFICATION");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.RESIST_STUN);
		lua.SetField(-2, "RESIST_STUN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.TP);
		lua.SetField(-2, "TP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.NONE);
		lua.SetField(-2, "NONE");
		// NUM is one past the last real code (28 after NONE at 27), so it can serve as a count or
		// an end marker in loops over this table.
		lua.PushInteger((int)CpBattleCharaStatusExecuter.ParamType.NUM);
		// NUM is stored like any other code, so a pairs loop over ParamType yields NUM alongside
		// the real keys. The same holds for NUM in EnumType, so loops that want only status or
		// parameter codes have to skip that key by name.
		lua.SetField(-2, "NUM");
		// Pops the finished ParamType table into the library table, leaving only the library table
		// on the stack before EnumType is built.
		lua.SetField(-2, "ParamType");
		// EnumType table of status codes, numbered 1 to 153 in order; each value is the EnumType
		// member of the same name.
		lua.NewTable();
		// EnumType is built with the same pattern as ParamType: the new table sits on top of the
		// library table, and each push is consumed by the SetField right after it. Adding a status
		// code therefore only needs one more adjacent pair before NUM.
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.KO);
		lua.SetField(-2, "KO");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.DOWN);
		lua.SetField(-2, "DOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.COMWAIT);
		lua.SetField(-2, "COMWAIT");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.SP);
		lua.SetField(-2, "SP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.SYSTEM5);
		lua.SetField(-2, "SYSTEM5");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.SYSTEM6);
		lua.SetField(-2, "SYSTEM6");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.SYSTEM7);
		lua.SetField(-2, "SYSTEM7");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.SYSTEM8);
		lua.SetField(-2, "SYSTEM8");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.SYSTEM9);
		lua.SetField(-2, "SYSTEM9");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.SYSTEM10);
		lua.SetField(-2, "SYSTEM10");
		// From ATKUP to STUNDOWN the keys come in UP and DOWN pairs for the same stat, element or
		// ailment. When the enum gains such a pair, both keys belong here, or scripts can name
		// only one half of it.
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.ATKUP);
		lua.SetField(-2, "ATKUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.ATKDOWN);
		lua.SetField(-2, "ATKDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.VITUP);
		lua.SetField(-2, "VITUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.VITDOWN);
		lua.SetField(-2, "VITDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.INTUP);
		lua.SetField(-2, "INTUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.INTDOWN);
		lua.SetField(-2, "INTDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.MNDUP);
		lua.SetField(-2, "MNDUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.MNDDOWN);
		lua.SetField(-2, "MNDDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.AGIUP);
		lua.SetField(-2, "AGIUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.AGIDOWN);
		lua.SetField(-2, "AGIDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.HITUP);
		lua.SetField(-2, "HITUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.HITDOWN);
		lua.SetField(-2, "HITDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.DODGEUP);
		lua.SetField(-2, "DODGEUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.DODGEDOWN);
		lua.SetField(-2, "DODGEDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.CRIUP);
		lua.SetField(-2, "CRIUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.CRIDOWN);
		lua.SetField(-2, "CRIDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.FIREUP);
		lua.SetField(-2, "FIREUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.FIREDOWN);
		lua.SetField(-2, "FIREDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.ICEUP);
		lua.SetField(-2, "ICEUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.ICEDOWN);
		lua.SetField(-2, "ICEDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.WINDUP);
		lua.SetField(-2, "WINDUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.WINDDOWN);
		lua.SetField(-2, "WINDDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.THUNDERUP);
		lua.SetField(-2, "THUNDERUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.THUNDERDOWN);
		lua.SetField(-2, "THUNDERDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.LIGHTUP);
		lua.SetField(-2, "LIGHTUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.LIGHTDOWN);
		lua.SetField(-2, "LIGHTDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.DARKUP);
		lua.SetField(-2, "DARKUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.DARKDOWN);
		lua.SetField(-2, "DARKDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.POISONUP);
		lua.SetField(-2, "POISONUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.POISONDOWN);
		lua.SetField(-2, "POISONDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.BLINDUP);
		lua.SetField(-2, "BLINDUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.BLINDDOWN);
		lua.SetField(-2, "BLINDDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.SLOWUP);
		lua.SetField(-2, "SLOWUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.SLOWDOWN);
		lua.SetField(-2, "SLOWDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.PARALYSISUP);
		lua.SetField(-2, "PARALYSISUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.PARALYSISDOWN);
		lua.SetField(-2, "PARALYSISDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.SILENCEUP);
		lua.SetField(-2, "SILENCEUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.SILENCEDOWN);
		lua.SetField(-2, "SILENCEDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.MUTEUP);
		lua.SetField(-2, "MUTEUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.MUTEDOWN);
		lua.SetField(-2, "MUTEDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.CONFUSIONUP);
		lua.SetField(-2, "CONFUSIONUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.CONFUSIONDOWN);
		lua.SetField(-2, "CONFUSIONDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.SLEEPUP);
		lua.SetField(-2, "SLEEPUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.SLEEPDOWN);
		lua.SetField(-2, "SLEEPDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.PETRIFICATIONUP);
		lua.SetField(-2, "PETRIFICATIONUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.PETRIFICATIONDOWN);
		lua.SetField(-2, "PETRIFICATIONDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.STUNUP);
		lua.SetField(-2, "STUNUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.STUNDOWN);
		lua.SetField(-2, "STUNDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.POISON);
		lua.SetField(-2, "POISON");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.PARALYSIS);
		lua.SetField(-2, "PARALYSIS");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.SLEEP);
		lua.SetField(-2, "SLEEP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.SILENCE);
		lua.SetField(-2, "SILENCE");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.MUTE);
		lua.SetField(-2, "MUTE");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.AUTOREGEN);
		lua.SetField(-2, "AUTOREGEN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.AUTOTP);
		lua.SetField(-2, "AUTOTP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.GETTPUP);
		lua.SetField(-2, "GETTPUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.GETTPDOWN);
		lua.SetField(-2, "GETTPDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.TPBOOST);
		lua.SetField(-2, "TPBOOST");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.TPSAVING);
		lua.SetField(-2, "TPSAVING");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.HATEUP);
		lua.SetField(-2, "HATEUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.HATEDOWN);
		lua.SetField(-2, "HATEDOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.FIREBOOST);
		lua.SetField(-2, "FIREBOOST");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.CUREBOOST);
		lua.SetField(-2, "CUREBOOST");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.PROTECTBOOST);
		lua.SetField(-2, "PROTECTBOOST");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.MAGICBOOST);
		lua.SetField(-2, "MAGICBOOST");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.PHYSICALBOOST);
		lua.SetField(-2, "PHYSICALBOOST");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.RECOVERYBOOST);
		lua.SetField(-2, "RECOVERYBOOST");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.ALLHIT);
		lua.SetField(-2, "ALLHIT");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.ALLCRI);
		lua.SetField(-2, "ALLCRI");
		// A key missing from this table reads as nil in Lua rather than raising an error. A script
		// that names a code not listed here, or misspells one, passes nil along, and the mistake
		// only shows where that value is used.
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.BEASTKILLER);
		lua.SetField(-2, "BEASTKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.LIZARDKILLER);
		lua.SetField(-2, "LIZARDKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.VERMINKILLER);
		lua.SetField(-2, "VERMINKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.PLANTOIDKILLER);
		lua.SetField(-2, "PLANTOIDKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.AQUANSKILLER);
		lua.SetField(-2, "AQUANSKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.AMORPHKILLER);
		lua.SetField(-2, "AMORPHKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.BIRDKILLER);
		lua.SetField(-2, "BIRDKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.UNDEADKILLER);
		lua.SetField(-2, "UNDEADKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.ARCANAKILLER);
		lua.SetField(-2, "ARCANAKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.DRAGONKILLER);
		lua.SetField(-2, "DRAGONKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.DEMONKILLER);
		lua.SetField(-2, "DEMONKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.ELEMENTALKILLER);
		lua.SetField(-2, "ELEMENTALKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.BEASTMENKILLER);
		lua.SetField(-2, "BEASTMENKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.DEFAULTKILLER);
		lua.SetField(-2, "DEFAULTKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.FIREKILLER);
		lua.SetField(-2, "FIREKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.ICEKILLER);
		lua.SetField(-2, "ICEKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.WINDKILLER);
		lua.SetField(-2, "WINDKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.THUNDERKILLER);
		lua.SetField(-2, "THUNDERKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.LIGHTKILLER);
		lua.SetField(-2, "LIGHTKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.DARKKILLER);
		lua.SetField(-2, "DARKKILLER");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.JOBABUP);
		lua.SetField(-2, "JOBABUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.CHARGE);
		lua.SetField(-2, "CHARGE");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.INVISIBLE);
		lua.SetField(-2, "INVISIBLE");
		// Each key string matches its member letter for letter, SIGNOFGODDES included. Scripts
		// must write exactly these spellings for the lookup to find a value.
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.SIGNOFGODDES);
		lua.SetField(-2, "SIGNOFGODDES");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.PHALANX);
		lua.SetField(-2, "PHALANX");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.SIGNOFELEMENTAL);
		lua.SetField(-2, "SIGNOFELEMENTAL");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.MANAWALL);
		lua.SetField(-2, "MANAWALL");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.ATBRESET);
		lua.SetField(-2, "ATBRESET");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.COVERING);
		lua.SetField(-2, "COVERING");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.PERFECT_DODGE);
		lua.SetField(-2, "PERFECT_DODGE");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.FIRE_DAMAGEUP);
		lua.SetField(-2, "FIRE_DAMAGEUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.ICE_DAMAGEUP);
		lua.SetField(-2, "ICE_DAMAGEUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.WIND_DAMAGEUP);
		lua.SetField(-2, "WIND_DAMAGEUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.THUNDER_DAMAGEUP);
		lua.SetField(-2, "THUNDER_DAMAGEUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.LIGHT_DAMAGEUP);
		lua.SetField(-2, "LIGHT_DAMAGEUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.DARK_DAMAGEUP);
		lua.SetField(-2, "DARK_DAMAGEUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.CRI_DAMAGEUP);
		lua.SetField(-2, "CRI_DAMAGEUP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.LAST_RESORT);
		lua.SetField(-2, "LAST_RESORT");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.DARKNESS);
		lua.SetField(-2, "DARKNESS");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.DMGCUT_TP_ADD);
		lua.SetField(-2, "DMGCUT_TP_ADD");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.DMGCUT_MAXTP_ADD);
		lua.SetField(-2, "DMGCUT_MAXTP_ADD");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.DMGCUT_NOWTP_ADD);
		lua.SetField(-2, "DMGCUT_NOWTP_ADD");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.ATTACK_DOUBLE);
		lua.SetField(-2, "ATTACK_DOUBLE");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.ATTACK_TRIPLE);
		lua.SetField(-2, "ATTACK_TRIPLE");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.GIL_UP);
		lua.SetField(-2, "GIL_UP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.DROP_UP);
		lua.SetField(-2, "DROP_UP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.DMGCUT_UP);
		lua.SetField(-2, "DMGCUT_UP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.HEALING_TP_DOWN);
		lua.SetField(-2, "HEALING_TP_DOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.HEALING_HATE_UP);
		lua.SetField(-2, "HEALING_HATE_UP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.HEALING_HATE_DOWN);
		lua.SetField(-2, "HEALING_HATE_DOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.PHYSICAL_HATE_UP);
		lua.SetField(-2, "PHYSICAL_HATE_UP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.PHYSICAL_HATE_DOWN);
		lua.SetField(-2, "PHYSICAL_HATE_DOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.MAGICAL_HATE_UP);
		lua.SetField(-2, "MAGICAL_HATE_UP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.MAGICAL_HATE_DOWN);
		lua.SetField(-2, "MAGICAL_HATE_DOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.PHYSICAL_TP_DOWN);
		lua.SetField(-2, "PHYSICAL_TP_DOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.MAGICAL_TP_DOWN);
		lua.SetField(-2, "MAGICAL_TP_DOWN");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.BOOST_ENHANCING);
		lua.SetField(-2, "BOOST_ENHANCING");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.KICK_ATTACK);
		lua.SetField(-2, "KICK_ATTACK");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.TP_AUTOADD_UP);
		lua.SetField(-2, "TP_AUTOADD_UP");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.ALL_ATB_ADD);
		lua.SetField(-2, "ALL_ATB_ADD");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.PHYSICAL_ATB_ADD);
		lua.SetField(-2, "PHYSICAL_ATB_ADD");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.MAGICAL_ATB_ADD);
		lua.SetField(-2, "MAGICAL_ATB_ADD");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.HEALING_ATB_ADD);
		lua.SetField(-2, "HEALING_ATB_ADD");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.PHYSICAL_DOUBLE);
		lua.SetField(-2, "PHYSICAL_DOUBLE");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.MAGICAL_DOUBLE);
		lua.SetField(-2, "MAGICAL_DOUBLE");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.HEALING_DOUBLE);
		lua.SetField(-2, "HEALING_DOUBLE");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.FEINT_ENHANCING);
		lua.SetField(-2, "FEINT_ENHANCING");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.ATTACK_ENHANCING);
		lua.SetField(-2, "ATTACK_ENHANCING");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.DREAD_SPIKES);
		lua.SetField(-2, "DREAD_SPIKES");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.DESPEREATE_BLOWS);
		lua.SetField(-2, "DESPEREATE_BLOWS");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.ELEMENTAL_FAVOR_ENHANCING);
		lua.SetField(-2, "ELEMENTAL_FAVOR_ENHANCING");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.DARKNESS_ENHANCING);
		lua.SetField(-2, "DARKNESS_ENHANCING");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.ELEMENTAL_FAVOR);
		lua.SetField(-2, "ELEMENTAL_FAVOR");
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.TRICK_ATTACK);
		lua.SetField(-2, "TRICK_ATTACK");
		// NUM again is one past the last status code: 153 is TRICK_ATTACK, so NUM is 154.
		lua.PushInteger((int)CpBattleCharaStatusExecuter.EnumType.NUM);
		lua.SetField(-2, "NUM");
		// Stores EnumType in the library table; the stack again holds just the library table,
		// which is the one value returned.
		lua.SetField(-2, "EnumType");
		// Returning 1 is correct only because every push above was consumed by a SetField. A
		// single unpaired push would leave that value on top, and Lua would return it instead of
		// the library table.
		return 1;
	}
	/// <summary>
	/// New(calculator): builds an executer around the object in slot 1 and pushes it as an instance
	/// tied to this module's name. The cast throws if slot 1 holds some other type.
	/// </summary>
	public static int __New(ILuaState lua)
	{
			// New reads slot 1 directly, so it has to be called with a dot. A colon call would put
			// the library table in slot 1 and the calculator in slot 2.
			CpBattleLuaParamCalculator arg1 = (CpBattleLuaParamCalculator)lua.ToObject(1);
			// No check is made on the calculator here before the constructor receives it.
			CpBattleCharaStatusExecuter result = new CpBattleCharaStatusExecuter(arg1);
			// The instance is pushed through CpLuaStackControl, the same helper whose ToInstance
			// AddStatus later uses to read self back from slot 1.
			CpLuaStackControl.PushInstance(lua, "CpBattleCharaStatusExecuter", result);
			// Lua takes the top value as the single result. The calculator still in slot 1 below
			// it is ignored, and the script receives only the new instance.
			return 1;
	}
	/// <summary>
	/// Method form self:AddStatus(chara, request). Slot 1 has to be the instance table, so a call
	/// with a dot and no self is rejected with a Lua error before anything is read.
	/// </summary>
	private static int AddStatus(ILuaState lua)
	{
		// IsTable checks only the kind of value in slot 1. The return in front of L_Error just
		// satisfies the int signature, since raising the Lua error leaves this function.
		if(!lua.IsTable(1)) return lua.L_Error("AddStatus is function not static.");
		// The as operator gives null instead of throwing if the object behind slot 1 is some other
		// type. The direct casts below, by contrast, throw for a non-null object of the wrong
		// type.
		CpBattleCharaStatusExecuter self = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaStatusExecuter;
		// With method syntax, exec:AddStatus(c, r) puts exec in slot 1, c in slot 2 and r in slot
		// 3. So the character is read from slot 2 and the request from slot 3.
		CpBattleCharaAccessor arg1 = (CpBattleCharaAccessor)CpLuaStackControl.ToInstance(lua, 2);
		CpBattleCharaStatus.BattleStatusRequest arg2 = (CpBattleCharaStatus.BattleStatusRequest)CpLuaStackControl.ToInstance(lua, 3);
		// All arguments are read into locals first, then the stack is cleared; AddStatus returns
		// nothing to Lua, so the function returns 0.
		lua.SetTop(0);
		// The real call runs only after the stack has been cleared, so it starts on an empty Lua
		// stack. Moving SetTop above the reads would leave slots 1 to 3 empty, and the locals
		// would no longer hold the script's arguments.
		self.AddStatus(arg1, arg2);
		// Because no values are returned, local x = exec:AddStatus(c, r) in a script leaves x as
		// nil.
		return 0;
	}

}
}// SELLEVIK.Chopin.Script
