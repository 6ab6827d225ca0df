/*
 * Looks up a friend-invite reward master record by id from the shared master data, ignoring rows
 * whose DeleteFlg is nonzero.
 */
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
		return MasterDataPeer.GetMasterData().FriendInviteRewardTable;
	}

	//--------------------------------------------------------------------------------
	// 主キーでレコードを取得
	//--------------------------------------------------------------------------------
					public static FriendInviteRewardTable.FriendInviteRewardData GetByPk(int id)
	{
		var result = GetTable().GetAllData
			.Where(n => n.FriendInviteRewardId == id && n.DeleteFlg == 0);

		// First throws InvalidOperationException when no live row has this id, so callers must
		// pass an existing id.
		return result.First();
	}
}
}
