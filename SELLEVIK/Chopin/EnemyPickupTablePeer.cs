/*
 * Looks up enemy pickup rows in the shared master data by id or by world dungeon id, and reports
 * whether a pickup is open by asking DescentScheduleTablePeer for schedule windows covering a
 * given time.
 */
using System.Linq;

namespace SELLEVIK.Chopin
{
	public class EnemyPickupTablePeer
	{
		public enum DisplayType
		{
			MODEL = 1,
			IMAGE = 2,
		}
		/// <summary>
		/// テーブルを１件取得する
		/// </summary>
		/// <returns>データテーブル情報</returns>
		public static EnemyPickupTable GetTable()
		{
			return MasterDataPeer.GetMasterData().EnemyPickupTable;
		}

		/// <summary>
		/// テーブルからPKを指定して１件取得する
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>データテーブル情報</returns>
		public static EnemyPickupTable.EnemyPickupData GetByPk(int id)
		{
			// Neither lookup in this class filters deleted rows; the first row in list order wins.
			var data = GetTable().GetAllData.Where(n => n.EnemyPickupId == id);
			if(!data.Any()){
				return null;
			}
			
			return data.First ();
		}
		
		/// <summary>
		/// テーブルからワールドダンジョンIDを指定して１件取得する
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>データテーブル情報</returns>
		public static EnemyPickupTable.EnemyPickupData GetByDungeonId(int id)
		{
			var data = GetTable().GetAllData.Where(n => n.WorldDungeonId == id);
			if(!data.Any()){
				return null;
			}
			
			return data.First ();
		}
		
		/// <summary>
		/// 今開催中のダンジョンか
		/// </summary>
		/// <param name="id"></param>
		/// <returns>開催中=true</returns>
		public static bool NowOpen(int id, long now_datetime)
		{
			// Open means at least one live schedule row for this pickup id has OpenTime <=
			// now_datetime < CloseTime.
			var records = DescentScheduleTablePeer.GetRecords(id, now_datetime);
			return records.Length > 0;
		}
	}

}
