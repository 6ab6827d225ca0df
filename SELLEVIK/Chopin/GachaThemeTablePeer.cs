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
		var table = MasterDataPeer.GetMasterData().GachaThemeTable;
		return table;
	}

	//--------------------------------------------------------------------------------
	// 主キーでレコードを取得
	//--------------------------------------------------------------------------------
					public static GachaThemeTable.GachaThemeData GetByPk(int id)
	{
		var result = GetTable().GetAllData
			.Where(n => n.GachaThemeId == id && n.DeleteFlg == 0);

		var recordContainer = result.FirstOrDefault();
		return recordContainer;
	}
	public static GachaThemeTable.GachaThemeData[] GetByGachaId(int gacha_id)
	{
		var result = GetTable().GetAllData
			.Where(n => n.GachaId == gacha_id && n.DeleteFlg == 0);
		return result.ToArray();
	}
	public static GachaThemeTable.GachaThemeData[] GetByGachaIdAndAssetCategory(int gacha_id,List<int> categories)
	{
		var result = GetTable().GetAllData
			.Where(n => n.GachaId == gacha_id && n.DeleteFlg == 0 && categories.Contains(n.AssetCategoryId) == true);
		return result.ToArray();
	}
}
}
