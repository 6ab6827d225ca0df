/*
 * Holds two static lookup tables for exposing game types to UniLua scripts: a list of binder
 * modules and a map from each type's full name to the short name of its Lua instance metatable.
 * Both are created once per class and shared by every use of this partial class.
 */
using System.Collections.Generic;
using UniLua;
using SELLEVIK.Chopin.Script;

public partial class CpLuaBinder
{
	/// <summary>
	/// Each entry is a module binder that implements ICpLuaModule, one for each of the thirteen
	/// type names mapped below. Types outside a namespace, such as RankingScore, are keyed by their
	/// bare name. A namespaced type like "SELLEVIK.Chopin.MaterialKind" maps to "MaterialKind".
	/// </summary>
	private static ICpLuaModule[] _binders =
	{
		new LuaBind_AyConst(),
		new LuaBind_AyIntent(),
		new LuaBind_AyPresenGacha(),
		new LuaBind_AyPresenGet(),
		new LuaBind_AyPurchaseChipData(),
		new LuaBind_AyPurchaseNumber(),
		new LuaBind_CpBattleCharaStatus(),
		new LuaBind_MameMessageWindowProviderCharMessage(),
		new LuaBind_MaterialData(),
		new LuaBind_MaterialDataManager(),
		new LuaBind_MaterialKind(),
		new LuaBind_RankingAttendanceBundle(),
		new LuaBind_RankingScore(),
	};
	
	
	// Mapping of original type names to Lua instance metatable name
	private static Dictionary<string, string> _metatableName = new Dictionary<string, string>()
	{
		{"SELLEVIK.Chopin.AyConst", "AyConst"},
		{"SELLEVIK.Chopin.AyIntent", "AyIntent"},
		{"SELLEVIK.Chopin.AyPresenGacha", "AyPresenGacha"},
		{"SELLEVIK.Chopin.AyPresenGet", "AyPresenGet"},
		{"SELLEVIK.Chopin.AyPurchaseChipData", "AyPurchaseChipData"},
		{"SELLEVIK.Chopin.AyPurchaseNumber", "AyPurchaseNumber"},
		{"SELLEVIK.Chopin.CpBattleCharaStatus", "CpBattleCharaStatus"},
		{"MameMessageWindowProviderCharMessage", "MameMessageWindowProviderCharMessage"},
		{"SELLEVIK.Chopin.MaterialData", "MaterialData"},
		{"SELLEVIK.Chopin.MaterialDataManager", "MaterialDataManager"},
		{"SELLEVIK.Chopin.MaterialKind", "MaterialKind"},
		{"RankingAttendanceBundle", "RankingAttendanceBundle"},
		{"RankingScore", "RankingScore"},
	};
}
