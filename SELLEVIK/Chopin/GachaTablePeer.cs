/*
 * Lookups over the gacha master table by id or by page, skipping rows with a nonzero DeleteFlg,
 * plus enums that name play and spend types.
 */
namespace SELLEVIK.Chopin
{
	using System.Linq;
	using SELLEVIK.Chopin;

public class GachaTablePeer
{
	/// <summary>
	/// Values start at 1, so a default-initialized PLAY_TYPE (0) matches no named member.
	/// </summary>
	public enum PLAY_TYPE
	{
		NORMAL = 1,
		BOX = 2,
		STEPUP = 3,
		BOX_STEPUP = 4
	}

	public enum SPENT_TYPE
	{
			EQUIP = 1,
			ITEM = 2,
			ITEM_AND_EQUIP = 3,
	}

	//--------------------------------------------------------------------------------
	// テーブルを取得
	//--------------------------------------------------------------------------------
	public static GachaTable GetTable()
	{
		return MasterDataPeer.GetMasterData().GachaTable;
	}

	//--------------------------------------------------------------------------------
	// 主キーでレコードを取得
	//--------------------------------------------------------------------------------
					public static GachaTable.GachaData GetByPk(int id)
	{
		var result = GetTable().GetAllData
			.Where(n => n.GachaId == id && n.DeleteFlg == 0);

		// Returns null instead of throwing when no live gacha has this id.
		if(result == null || !result.Any()) return null;

		return result.First();
	}
	public static GachaTable.GachaData[] GetByPageId(int gacha_page_id)
	{
		// An empty array, not null, comes back when the page has no live gachas;
		// GachaPageTablePeer.GetAllData relies on its Length.
		var result = GetTable().GetAllData
			.Where(n => n.GachaPageId == gacha_page_id && n.DeleteFlg == 0);

		return result.ToArray();
	}
}
}
