/*
 * Looks up ability range type rows in the shared master data by id, skipping rows flagged deleted.
 */
using System.Linq;

namespace SELLEVIK.Chopin
{

	public class AbilityRangeTypeTablePeer
	{
		/// <summary>
		/// テーブルを１件取得する
		/// </summary>
		/// <returns>データテーブル情報</returns>
		public static AbilityRangeTypeTable GetTable()
		{
			return MasterDataPeer.GetMasterData().AbilityRangeTypeTable;
		}

		/// <summary>
		/// テーブルからPKを指定して１件取得する
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>データテーブル情報</returns>
		public static AbilityRangeTypeTable.AbilityRangeTypeData GetByPk(int id)
		{
			var data = GetTable().GetAllData.Where(n => n.RangeTypeId == id && n.DeleteFlg == 0);
			// No live row with this id yields null; with duplicate ids, First returns the earliest
			// in list order.
			if(!data.Any()){
				return null;
			}
			
			return data.First ();
		}

	}
}
