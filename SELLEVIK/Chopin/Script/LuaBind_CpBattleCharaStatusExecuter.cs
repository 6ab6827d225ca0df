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
	public LuaBind_CpBattleCharaStatusExecuter() { }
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
	private static CSharpFunctionDelegate s_New = __New;
	
	/// <summary>
	/// Builds the library table, makes it its own __index so instances pushed with this module name
	/// can call AddStatus as methods, then nests the two code tables. Returns 1: the library table
	/// is the only value left on the stack.
	/// </summary>
	public int OpenLib(ILuaState lua)
	{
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
		lua.SetField(-2, "__index");
		// ParamType table. Each PushInteger/SetField pair stores one code, so the stack is back to
		// library, then this table, after every pair. The numbers start at 1 and run without gaps;
		// scripts pass them back as integers, so a renumbering here has to match the C# side that
		// reads them.
		lua.NewTable();
		lua.PushInteger(1);
		lua.SetField(-2, "HP");
		lua.PushInteger(2);
		lua.SetField(-2, "STR");
		lua.PushInteger(3);
		lua.SetField(-2, "INT");
		lua.PushInteger(4);
		lua.SetField(-2, "VIT");
		lua.PushInteger(5);
		lua.SetField(-2, "MND");
		lua.PushInteger(6);
		lua.SetField(-2, "AGI");
		lua.PushInteger(7);
		lua.SetField(-2, "HIT");
		lua.PushInteger(8);
		lua.SetField(-2, "DODGE");
		lua.PushInteger(9);
		lua.SetField(-2, "CRI");
		lua.PushInteger(10);
		lua.SetField(-2, "RESIST_FIRE");
		lua.PushInteger(11);
		lua.SetField(-2, "RESIST_ICE");
		lua.PushInteger(12);
		lua.SetField(-2, "RESIST_WIND");
		lua.PushInteger(13);
		lua.SetField(-2, "RESIST_THUNDER");
		lua.PushInteger(14);
		lua.SetField(-2, "RESIST_LIGHT");
		lua.PushInteger(15);
		lua.SetField(-2, "RESIST_DARK");
		lua.PushInteger(16);
		lua.SetField(-2, "RESIST_POISON");
		lua.PushInteger(17);
		lua.SetField(-2, "RESIST_BLIND");
		lua.PushInteger(18);
		lua.SetField(-2, "RESIST_SLOW");
		lua.PushInteger(19);
		lua.SetField(-2, "RESIST_PARALYSIS");
		lua.PushInteger(20);
		lua.SetField(-2, "RESIST_SILENCE");
		lua.PushInteger(21);
		lua.SetField(-2, "RESIST_MUTE");
		lua.PushInteger(22);
		lua.SetField(-2, "RESIST_CONFUSION");
		lua.PushInteger(23);
		lua.SetField(-2, "RESIST_SLEEP");
		lua.PushInteger(24);
		lua.SetField(-2, "RESIST_PETRIFICATION");
		lua.PushInteger(25);
		lua.SetField(-2, "RESIST_STUN");
		lua.PushInteger(26);
		lua.SetField(-2, "TP");
		lua.PushInteger(27);
		lua.SetField(-2, "NONE");
		// NUM is one past the last real code (28 after NONE at 27), so it can serve as a count or
		// an end marker in loops over this table.
		lua.PushInteger(28);
		lua.SetField(-2, "NUM");
		// Pops the finished ParamType table into the library table, leaving only the library table
		// on the stack before EnumType is built.
		lua.SetField(-2, "ParamType");
		// EnumType table of status codes, numbered 1 to 153 in order; each value is fixed by its
		// position in this list, so inserting a name in the middle shifts every code after it.
		lua.NewTable();
		lua.PushInteger(1);
		lua.SetField(-2, "KO");
		lua.PushInteger(2);
		lua.SetField(-2, "DOWN");
		lua.PushInteger(3);
		lua.SetField(-2, "COMWAIT");
		lua.PushInteger(4);
		lua.SetField(-2, "SP");
		lua.PushInteger(5);
		lua.SetField(-2, "SYSTEM5");
		lua.PushInteger(6);
		lua.SetField(-2, "SYSTEM6");
		lua.PushInteger(7);
		lua.SetField(-2, "SYSTEM7");
		lua.PushInteger(8);
		lua.SetField(-2, "SYSTEM8");
		lua.PushInteger(9);
		lua.SetField(-2, "SYSTEM9");
		lua.PushInteger(10);
		lua.SetField(-2, "SYSTEM10");
		lua.PushInteger(11);
		lua.SetField(-2, "ATKUP");
		lua.PushInteger(12);
		lua.SetField(-2, "ATKDOWN");
		lua.PushInteger(13);
		lua.SetField(-2, "VITUP");
		lua.PushInteger(14);
		lua.SetField(-2, "VITDOWN");
		lua.PushInteger(15);
		lua.SetField(-2, "INTUP");
		lua.PushInteger(16);
		lua.SetField(-2, "INTDOWN");
		lua.PushInteger(17);
		lua.SetField(-2, "MNDUP");
		lua.PushInteger(18);
		lua.SetField(-2, "MNDDOWN");
		lua.PushInteger(19);
		lua.SetField(-2, "AGIUP");
		lua.PushInteger(20);
		lua.SetField(-2, "AGIDOWN");
		lua.PushInteger(21);
		lua.SetField(-2, "HITUP");
		lua.PushInteger(22);
		lua.SetField(-2, "HITDOWN");
		lua.PushInteger(23);
		lua.SetField(-2, "DODGEUP");
		lua.PushInteger(24);
		lua.SetField(-2, "DODGEDOWN");
		lua.PushInteger(25);
		lua.SetField(-2, "CRIUP");
		lua.PushInteger(26);
		lua.SetField(-2, "CRIDOWN");
		lua.PushInteger(27);
		lua.SetField(-2, "FIREUP");
		lua.PushInteger(28);
		lua.SetField(-2, "FIREDOWN");
		lua.PushInteger(29);
		lua.SetField(-2, "ICEUP");
		lua.PushInteger(30);
		lua.SetField(-2, "ICEDOWN");
		lua.PushInteger(31);
		lua.SetField(-2, "WINDUP");
		lua.PushInteger(32);
		lua.SetField(-2, "WINDDOWN");
		lua.PushInteger(33);
		lua.SetField(-2, "THUNDERUP");
		lua.PushInteger(34);
		lua.SetField(-2, "THUNDERDOWN");
		lua.PushInteger(35);
		lua.SetField(-2, "LIGHTUP");
		lua.PushInteger(36);
		lua.SetField(-2, "LIGHTDOWN");
		lua.PushInteger(37);
		lua.SetField(-2, "DARKUP");
		lua.PushInteger(38);
		lua.SetField(-2, "DARKDOWN");
		lua.PushInteger(39);
		lua.SetField(-2, "POISONUP");
		lua.PushInteger(40);
		lua.SetField(-2, "POISONDOWN");
		lua.PushInteger(41);
		lua.SetField(-2, "BLINDUP");
		lua.PushInteger(42);
		lua.SetField(-2, "BLINDDOWN");
		lua.PushInteger(43);
		lua.SetField(-2, "SLOWUP");
		lua.PushInteger(44);
		lua.SetField(-2, "SLOWDOWN");
		lua.PushInteger(45);
		lua.SetField(-2, "PARALYSISUP");
		lua.PushInteger(46);
		lua.SetField(-2, "PARALYSISDOWN");
		lua.PushInteger(47);
		lua.SetField(-2, "SILENCEUP");
		lua.PushInteger(48);
		lua.SetField(-2, "SILENCEDOWN");
		lua.PushInteger(49);
		lua.SetField(-2, "MUTEUP");
		lua.PushInteger(50);
		lua.SetField(-2, "MUTEDOWN");
		lua.PushInteger(51);
		lua.SetField(-2, "CONFUSIONUP");
		lua.PushInteger(52);
		lua.SetField(-2, "CONFUSIONDOWN");
		lua.PushInteger(53);
		lua.SetField(-2, "SLEEPUP");
		lua.PushInteger(54);
		lua.SetField(-2, "SLEEPDOWN");
		lua.PushInteger(55);
		lua.SetField(-2, "PETRIFICATIONUP");
		lua.PushInteger(56);
		lua.SetField(-2, "PETRIFICATIONDOWN");
		lua.PushInteger(57);
		lua.SetField(-2, "STUNUP");
		lua.PushInteger(58);
		lua.SetField(-2, "STUNDOWN");
		lua.PushInteger(59);
		lua.SetField(-2, "POISON");
		lua.PushInteger(60);
		lua.SetField(-2, "PARALYSIS");
		lua.PushInteger(61);
		lua.SetField(-2, "SLEEP");
		lua.PushInteger(62);
		lua.SetField(-2, "SILENCE");
		lua.PushInteger(63);
		lua.SetField(-2, "MUTE");
		lua.PushInteger(64);
		lua.SetField(-2, "AUTOREGEN");
		lua.PushInteger(65);
		lua.SetField(-2, "AUTOTP");
		lua.PushInteger(66);
		lua.SetField(-2, "GETTPUP");
		lua.PushInteger(67);
		lua.SetField(-2, "GETTPDOWN");
		lua.PushInteger(68);
		lua.SetField(-2, "TPBOOST");
		lua.PushInteger(69);
		lua.SetField(-2, "TPSAVING");
		lua.PushInteger(70);
		lua.SetField(-2, "HATEUP");
		lua.PushInteger(71);
		lua.SetField(-2, "HATEDOWN");
		lua.PushInteger(72);
		lua.SetField(-2, "FIREBOOST");
		lua.PushInteger(73);
		lua.SetField(-2, "CUREBOOST");
		lua.PushInteger(74);
		lua.SetField(-2, "PROTECTBOOST");
		lua.PushInteger(75);
		lua.SetField(-2, "MAGICBOOST");
		lua.PushInteger(76);
		lua.SetField(-2, "PHYSICALBOOST");
		lua.PushInteger(77);
		lua.SetField(-2, "RECOVERYBOOST");
		lua.PushInteger(78);
		lua.SetField(-2, "ALLHIT");
		lua.PushInteger(79);
		lua.SetField(-2, "ALLCRI");
		lua.PushInteger(80);
		lua.SetField(-2, "BEASTKILLER");
		lua.PushInteger(81);
		lua.SetField(-2, "LIZARDKILLER");
		lua.PushInteger(82);
		lua.SetField(-2, "VERMINKILLER");
		lua.PushInteger(83);
		lua.SetField(-2, "PLANTOIDKILLER");
		lua.PushInteger(84);
		lua.SetField(-2, "AQUANSKILLER");
		lua.PushInteger(85);
		lua.SetField(-2, "AMORPHKILLER");
		lua.PushInteger(86);
		lua.SetField(-2, "BIRDKILLER");
		lua.PushInteger(87);
		lua.SetField(-2, "UNDEADKILLER");
		lua.PushInteger(88);
		lua.SetField(-2, "ARCANAKILLER");
		lua.PushInteger(89);
		lua.SetField(-2, "DRAGONKILLER");
		lua.PushInteger(90);
		lua.SetField(-2, "DEMONKILLER");
		lua.PushInteger(91);
		lua.SetField(-2, "ELEMENTALKILLER");
		lua.PushInteger(92);
		lua.SetField(-2, "BEASTMENKILLER");
		lua.PushInteger(93);
		lua.SetField(-2, "DEFAULTKILLER");
		lua.PushInteger(94);
		lua.SetField(-2, "FIREKILLER");
		lua.PushInteger(95);
		lua.SetField(-2, "ICEKILLER");
		lua.PushInteger(96);
		lua.SetField(-2, "WINDKILLER");
		lua.PushInteger(97);
		lua.SetField(-2, "THUNDERKILLER");
		lua.PushInteger(98);
		lua.SetField(-2, "LIGHTKILLER");
		lua.PushInteger(99);
		lua.SetField(-2, "DARKKILLER");
		lua.PushInteger(100);
		lua.SetField(-2, "JOBABUP");
		lua.PushInteger(101);
		lua.SetField(-2, "CHARGE");
		lua.PushInteger(102);
		lua.SetField(-2, "INVISIBLE");
		lua.PushInteger(103);
		lua.SetField(-2, "SIGNOFGODDES");
		lua.PushInteger(104);
		lua.SetField(-2, "PHALANX");
		lua.PushInteger(105);
		lua.SetField(-2, "SIGNOFELEMENTAL");
		lua.PushInteger(106);
		lua.SetField(-2, "MANAWALL");
		lua.PushInteger(107);
		lua.SetField(-2, "ATBRESET");
		lua.PushInteger(108);
		lua.SetField(-2, "COVERING");
		lua.PushInteger(109);
		lua.SetField(-2, "PERFECT_DODGE");
		lua.PushInteger(110);
		lua.SetField(-2, "FIRE_DAMAGEUP");
		lua.PushInteger(111);
		lua.SetField(-2, "ICE_DAMAGEUP");
		lua.PushInteger(112);
		lua.SetField(-2, "WIND_DAMAGEUP");
		lua.PushInteger(113);
		lua.SetField(-2, "THUNDER_DAMAGEUP");
		lua.PushInteger(114);
		lua.SetField(-2, "LIGHT_DAMAGEUP");
		lua.PushInteger(115);
		lua.SetField(-2, "DARK_DAMAGEUP");
		lua.PushInteger(116);
		lua.SetField(-2, "CRI_DAMAGEUP");
		lua.PushInteger(117);
		lua.SetField(-2, "LAST_RESORT");
		lua.PushInteger(118);
		lua.SetField(-2, "DARKNESS");
		lua.PushInteger(119);
		lua.SetField(-2, "DMGCUT_TP_ADD");
		lua.PushInteger(120);
		lua.SetField(-2, "DMGCUT_MAXTP_ADD");
		lua.PushInteger(121);
		lua.SetField(-2, "DMGCUT_NOWTP_ADD");
		lua.PushInteger(122);
		lua.SetField(-2, "ATTACK_DOUBLE");
		lua.PushInteger(123);
		lua.SetField(-2, "ATTACK_TRIPLE");
		lua.PushInteger(124);
		lua.SetField(-2, "GIL_UP");
		lua.PushInteger(125);
		lua.SetField(-2, "DROP_UP");
		lua.PushInteger(126);
		lua.SetField(-2, "DMGCUT_UP");
		lua.PushInteger(127);
		lua.SetField(-2, "HEALING_TP_DOWN");
		lua.PushInteger(128);
		lua.SetField(-2, "HEALING_HATE_UP");
		lua.PushInteger(129);
		lua.SetField(-2, "HEALING_HATE_DOWN");
		lua.PushInteger(130);
		lua.SetField(-2, "PHYSICAL_HATE_UP");
		lua.PushInteger(131);
		lua.SetField(-2, "PHYSICAL_HATE_DOWN");
		lua.PushInteger(132);
		lua.SetField(-2, "MAGICAL_HATE_UP");
		lua.PushInteger(133);
		lua.SetField(-2, "MAGICAL_HATE_DOWN");
		lua.PushInteger(134);
		lua.SetField(-2, "PHYSICAL_TP_DOWN");
		lua.PushInteger(135);
		lua.SetField(-2, "MAGICAL_TP_DOWN");
		lua.PushInteger(136);
		lua.SetField(-2, "BOOST_ENHANCING");
		lua.PushInteger(137);
		lua.SetField(-2, "KICK_ATTACK");
		lua.PushInteger(138);
		lua.SetField(-2, "TP_AUTOADD_UP");
		lua.PushInteger(139);
		lua.SetField(-2, "ALL_ATB_ADD");
		lua.PushInteger(140);
		lua.SetField(-2, "PHYSICAL_ATB_ADD");
		lua.PushInteger(141);
		lua.SetField(-2, "MAGICAL_ATB_ADD");
		lua.PushInteger(142);
		lua.SetField(-2, "HEALING_ATB_ADD");
		lua.PushInteger(143);
		lua.SetField(-2, "PHYSICAL_DOUBLE");
		lua.PushInteger(144);
		lua.SetField(-2, "MAGICAL_DOUBLE");
		lua.PushInteger(145);
		lua.SetField(-2, "HEALING_DOUBLE");
		lua.PushInteger(146);
		lua.SetField(-2, "FEINT_ENHANCING");
		lua.PushInteger(147);
		lua.SetField(-2, "ATTACK_ENHANCING");
		lua.PushInteger(148);
		lua.SetField(-2, "DREAD_SPIKES");
		lua.PushInteger(149);
		lua.SetField(-2, "DESPEREATE_BLOWS");
		lua.PushInteger(150);
		lua.SetField(-2, "ELEMENTAL_FAVOR_ENHANCING");
		lua.PushInteger(151);
		lua.SetField(-2, "DARKNESS_ENHANCING");
		lua.PushInteger(152);
		lua.SetField(-2, "ELEMENTAL_FAVOR");
		lua.PushInteger(153);
		lua.SetField(-2, "TRICK_ATTACK");
		// NUM again is one past the last status code: 153 is TRICK_ATTACK, so NUM is 154.
		lua.PushInteger(154);
		lua.SetField(-2, "NUM");
		// Stores EnumType in the library table; the stack again holds just the library table,
		// which is the one value returned.
		lua.SetField(-2, "EnumType");
		return 1;
	}
	/// <summary>
	/// New(calculator): builds an executer around the object in slot 1 and pushes it as an instance
	/// tied to this module's name. The cast throws if slot 1 holds some other type.
	/// </summary>
	public static int __New(ILuaState lua)
	{
			CpBattleLuaParamCalculator arg1 = (CpBattleLuaParamCalculator)lua.ToObject(1);
			CpBattleCharaStatusExecuter result = new CpBattleCharaStatusExecuter(arg1);
			CpLuaStackControl.PushInstance(lua, "CpBattleCharaStatusExecuter", result);
			return 1;
	}
	/// <summary>
	/// Method form self:AddStatus(chara, request). Slot 1 has to be the instance table, so a call
	/// with a dot and no self is rejected with a Lua error before anything is read.
	/// </summary>
	private static int AddStatus(ILuaState lua)
	{
		if(!lua.IsTable(1)) return lua.L_Error("AddStatus is function not static.");
		CpBattleCharaStatusExecuter self = CpLuaStackControl.ToInstance(lua, 1) as CpBattleCharaStatusExecuter;
		CpBattleCharaAccessor arg1 = (CpBattleCharaAccessor)CpLuaStackControl.ToInstance(lua, 2);
		CpBattleCharaStatus.BattleStatusRequest arg2 = (CpBattleCharaStatus.BattleStatusRequest)CpLuaStackControl.ToInstance(lua, 3);
		// All arguments are read into locals first, then the stack is cleared; AddStatus returns
		// nothing to Lua, so the function returns 0.
		lua.SetTop(0);
		self.AddStatus(arg1, arg2);
		return 0;
	}

}
}// SELLEVIK.Chopin.Script
