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
		var table = MasterDataPeer.GetMasterData().ShopTable;
		return table;
	}

	//--------------------------------------------------------------------------------
	// 主キーでレコードを取得
	//--------------------------------------------------------------------------------
					public static ShopTable.ShopData GetByPk(int id)
	{
		var result = GetTable().GetAllData
			.Where(n => n.ShopId == id && n.DeleteFlg == 0);

		var recordContainer = result.First();
		return recordContainer;
	}
}
}
