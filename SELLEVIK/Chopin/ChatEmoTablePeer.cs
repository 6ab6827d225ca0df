/*
 * Looks up ChatEmoTable rows, ignoring any row whose DeleteFlg is not 0. Rows can be found by id,
 * which gives null when absent, or all live rows come back as an array sorted by ChatEmoId.
 */
using System.Linq;

namespace SELLEVIK.Chopin
{
	public class ChatEmoTablePeer
	{
		/// <summary>
		/// （参照系）ChatEmoTableの全データ取得
		/// </summary>
		public static ChatEmoTable GetTable()
		{
			return MasterDataPeer.GetMasterData().ChatEmoTable;
		}
		/// <summary>
		/// （参照系）ChatEmoTableの指定レコード取得
		/// </summary>
		public static ChatEmoTable.ChatEmoData GetByPk(int id)
		{
			var result = GetTable().GetAllData.Where(n => n.ChatEmoId == id && n.DeleteFlg == 0);
			if (!result.Any()) { return null; }
			else{ return result.First(); }
		}

		public static ChatEmoTable.ChatEmoData[] GetRecords()
		{
			// FindAll gives a new list, so the sort below does not reorder the table itself.
			var result = GetTable().GetAllData.FindAll(e => e.DeleteFlg == 0);
			result.Sort(delegate(ChatEmoTable.ChatEmoData x, ChatEmoTable.ChatEmoData y) {
				// Sorts ascending by id; e.g. ids 5, 2, 9 come back as 2, 5, 9.
				return x.ChatEmoId - y.ChatEmoId;
			});
			return result.ToArray();
		}
	}
}
