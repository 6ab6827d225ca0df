/*
 * Queries descent schedule rows from the shared master data by their enemy pickup parent id: the
 * windows open at a given time, plus the earliest open and latest close time. Times compare as
 * plain longs in whatever unit the table stores.
 */
using System.Linq;

namespace SELLEVIK.Chopin
{
	public class DescentScheduleTablePeer
	{
		/// <summary>
		/// テーブルを１件取得する
		/// </summary>
		/// <returns>データテーブル情報</returns>
		public static DescentScheduleTable GetTable()
		{
			return MasterDataPeer.GetMasterData().DescentScheduleTable;
		}

		/// <summary>
		/// テーブルからPKを指定して１件取得する
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>データテーブル情報</returns>
		public static DescentScheduleTable.DescentScheduleData GetByPk(int id)
		{
			// Unlike the other lookups here, deleted rows are not skipped.
			var data = GetTable().GetAllData.Where(n => n.DescentScheduleId == id);
			if(!data.Any()){
				return null;
			}
			
			return data.First ();
		}
		
		/// <summary>
		/// テーブルからリストを取得
		/// </summary>
		/// <param name="parent_id">親テーブルID</param>
		/// <returns>データテーブルリスト</returns>
		public static DescentScheduleTable.DescentScheduleData[] GetRecords(int parent_id, long now_datetime)
		{
			// The window is half-open: with OpenTime 100 and CloseTime 200, now 100 matches and
			// now 200 does not.
			var data = GetTable().GetAllData.Where(n => n.DeleteFlg == 0 && n.EnemyPickupId == parent_id && n.OpenTime <= now_datetime && now_datetime < n.CloseTime);
			return data.ToArray ();
		}
		
		public static long GetMinOpenDatetime(int parent_id)
		{
			var data = GetTable().GetAllData.Where(n => n.DeleteFlg == 0 && n.EnemyPickupId == parent_id).OrderBy(n=> n.OpenTime);
			if(data.Any())
			{
				return data.First().OpenTime;
			}
			// 0 when no live row has this parent id.
			return 0;
		}
		
		public static long GetMaxCloseDatetime(int parent_id)
		{
			var data = GetTable().GetAllData.Where(n => n.DeleteFlg == 0 && n.EnemyPickupId == parent_id).OrderByDescending(n=> n.CloseTime);
			if(data.Any())
			{
				return data.First().CloseTime;
			}
			return 0;
		}

	}
}
