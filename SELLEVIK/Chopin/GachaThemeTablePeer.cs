/*
 * Lookups over the gacha theme master table by id, by owning gacha, and by gacha plus asset
 * category, always excluding rows with a nonzero DeleteFlg. List results are materialized into
 * arrays, so they do not change if the table is read again.
 */
namespace SELLEVIK.Chopin
{
	using System.Collections.Generic;
	using System.Linq;
	using SELLEVIK.Chopin;

public class GachaThemeTablePeer
{
	//--------------------------------------------------------------------------------
	// テーブルを取得
	//--------------------------------------------------------------------------------
	public static GachaThemeTable GetTable()
	{
		return MasterDataPeer.GetMasterData().GachaThemeTable;
	}

	//--------------------------------------------------------------------------------
	// 主キーでレコードを取得
	//--------------------------------------------------------------------------------
					public static GachaThemeTable.GachaThemeData GetByPk(int id)
	{
		var result = GetTable().GetAllData
			.Where(n => n.GachaThemeId == id && n.DeleteFlg == 0);

		// Returns null when no live theme has this id.
		return result.FirstOrDefault();
	}
	public static GachaThemeTable.GachaThemeData[] GetByGachaId(int gacha_id)
	{
		var result = GetTable().GetAllData
			.Where(n => n.GachaId == gacha_id && n.DeleteFlg == 0);
		return result.ToArray();
	}
	public static GachaThemeTable.GachaThemeData[] GetByGachaIdAndAssetCategory(int gacha_id,List<int> categories)
	{
		// A theme is kept only if its AssetCategoryId is in categories; e.g. categories [1, 3]
		// keeps the gacha's themes in category 1 or 3, and an empty list returns an empty array.
		var result = GetTable().GetAllData
			.Where(n => n.GachaId == gacha_id && n.DeleteFlg == 0 && categories.Contains(n.AssetCategoryId) == true);
		return result.ToArray();
	}
}
}
