/*
 * Reads the gacha page master table. GetAllData keeps only live pages that have at least one live
 * gacha, asking GachaTablePeer about each page.
 */
namespace SELLEVIK.Chopin
{
	using System.Collections.Generic;
	using System.Linq;
	using SELLEVIK.Chopin;

public class GachaPageTablePeer
{
	//--------------------------------------------------------------------------------
	// テーブルを取得
	//--------------------------------------------------------------------------------
	public static GachaPageTable GetTable()
	{
		return MasterDataPeer.GetMasterData().GachaPageTable;
	}

	//--------------------------------------------------------------------------------
	// 主キーでレコードを取得
	//--------------------------------------------------------------------------------
					public static GachaPageTable.GachaPageData GetByPk(int id)
	{
		var result = GetTable().GetAllData
			.Where(n => n.GachaPageId == id && n.DeleteFlg == 0);

		// Throws InvalidOperationException when no live page has this id.
		return result.First();
	}
	public static List<GachaPageTable.GachaPageData> GetAllData()
	{
		var result = new List<GachaPageTable.GachaPageData>();
		// ガチャページを取得
		var pages = GetTable().GetAllData
			.Where(n => n.DeleteFlg == 0);
		// ガチャを所有しているページに絞る
		foreach(var page in pages)
		{
			// Each page triggers a full scan of the gacha table, so cost grows with pages times
			// gachas; a page whose gachas are all deleted is dropped.
			var gacha_list = GachaTablePeer.GetByPageId(page.GachaPageId);
			if(gacha_list.Length > 0)
			{
				result.Add(page);
			}
		}
		return result;
	}
}
}
