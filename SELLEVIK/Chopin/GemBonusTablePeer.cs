/*
 * Reads the gem bonus master table and derives a bonus level from the bonuses open at a given
 * time. Each open tier whose GemCount is at or below the player's gems counts as one level.
 */
namespace SELLEVIK.Chopin
{
	using System.Collections.Generic;
	using System.Linq;
	using SELLEVIK.Chopin;

public class GemBonusTablePeer
{
	//--------------------------------------------------------------------------------
	// テーブルを取得
	//--------------------------------------------------------------------------------
	public static GemBonusTable GetTable()
	{
		return MasterDataPeer.GetMasterData().GemBonusTable;
	}

	//--------------------------------------------------------------------------------
	// 主キーでレコードを取得
	//--------------------------------------------------------------------------------
					public static GemBonusTable.GemBonusData GetByPk(int id)
	{
		var result = GetTable().GetAllData
			.Where(n => n.GemBonusId == id && n.DeleteFlg == 0);

		// Returns null when no live row has this id.
		if(!result.Any()) return null;
		return result.First();
	}
	public static List<GemBonusTable.GemBonusData> GetGemBonuses(long now_datetime)
	{
		// Open bonuses (OpenDateTime <= now < CloseDateTime) sorted by GemCount ascending; an
		// empty list, never null, when none are open.
		var result = GetTable().GetAllData
			.Where(n => n.DeleteFlg == 0 && n.OpenDateTime <=  now_datetime && n.CloseDateTime > now_datetime).OrderBy(n => n.GemCount);

		if(result == null || ! result.Any()) return new List<GemBonusTable.GemBonusData>();

		return result.ToList();
	}
	public static int GetCurrentGemBonusLevel(long now_datetime,int current_gem)
	{
		// The level is the number of open tiers whose GemCount does not exceed current_gem. E.g.
		// open tiers at 100, 300 and 500 with current_gem 300 give 2, and current_gem 50 gives 0.
		var result = GetTable().GetAllData
			.Where(n => n.DeleteFlg == 0 && n.OpenDateTime <=  now_datetime && n.CloseDateTime > now_datetime && ! (n.GemCount > current_gem)).OrderBy(n => n.GemCount);

		if(result == null || ! result.Any()) return 0;

		return result.Count();
	}
}
}
