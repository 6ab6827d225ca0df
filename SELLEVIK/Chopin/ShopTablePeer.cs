/*
 * Looks up a shop master record by id from the shared master data through ShopTable, excluding
 * rows whose DeleteFlg is nonzero.
 */
namespace SELLEVIK.Chopin
{
	using System.Linq;
	using SELLEVIK.Chopin;

public class ShopTablePeer
{
	//--------------------------------------------------------------------------------
	// テーブルを取得
	//--------------------------------------------------------------------------------
	public static ShopTable GetTable()
	{
		return MasterDataPeer.GetMasterData().ShopTable;
	}

	//--------------------------------------------------------------------------------
	// 主キーでレコードを取得
	//--------------------------------------------------------------------------------
					public static ShopTable.ShopData GetByPk(int id)
	{
		var result = GetTable().GetAllData
			.Where(n => n.ShopId == id && n.DeleteFlg == 0);

		// First throws InvalidOperationException when no live shop has this id, so callers that
		// need a soft miss must check first.
		return result.First();
	}
}
}
