namespace SELLEVIK.Chopin
{
	using System.Linq;
	using SELLEVIK.Chopin;

public class FriendInviteRewardTablePeer
{
	//--------------------------------------------------------------------------------
	// テーブルを取得
	//--------------------------------------------------------------------------------
	public static FriendInviteRewardTable GetTable()
	{
		var table = MasterDataPeer.GetMasterData().FriendInviteRewardTable;
		return table;
	}

	//--------------------------------------------------------------------------------
	// 主キーでレコードを取得
	//--------------------------------------------------------------------------------
					public static FriendInviteRewardTable.FriendInviteRewardData GetByPk(int id)
	{
		var result = GetTable().GetAllData
			.Where(n => n.FriendInviteRewardId == id && n.DeleteFlg == 0);

		var recordContainer = result.First();
		return recordContainer;
	}
}
}
