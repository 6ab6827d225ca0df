/*
 * Reads the friend-invite master table: GetByPk fetches a live row by id, and GetRecord picks the
 * live row whose open window contains a given time.
 */
namespace SELLEVIK.Chopin
{
	using System.Linq;
	using SELLEVIK.Chopin;

public class FriendInviteTablePeer
{
	//--------------------------------------------------------------------------------
	// テーブルを取得
	//--------------------------------------------------------------------------------
	public static FriendInviteTable GetTable()
	{
		return MasterDataPeer.GetMasterData().FriendInviteTable;
	}

	//--------------------------------------------------------------------------------
	// 主キーでレコードを取得
	//--------------------------------------------------------------------------------
					public static FriendInviteTable.FriendInviteData GetByPk(int id)
	{
		var result = GetTable().GetAllData
			.Where(n => n.FriendInviteId == id && n.DeleteFlg == 0);

		// Throws InvalidOperationException if no live row matches, unlike GetRecord, which returns
		// null.
		return result.First();
	}
	public static FriendInviteTable.FriendInviteData GetRecord(long now_datetime)
	{
		var results = GetTable().GetAllData
			.Where(n => n.DeleteFlg == 0 && n.OpenDateTime <= now_datetime && n.CloseDateTime > now_datetime);

		if(results == null || ! results.Any()) return null;
		return results.First();
	}
}
}
