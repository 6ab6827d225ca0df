/*
 * Looks up ability action type rows in the shared master data by id, skipping rows flagged
 * deleted.
 */
using System.Linq;

namespace SELLEVIK.Chopin
{

	public class AbilityActionTypeTablePeer
	{
		/// <summary>
		/// テーブルを１件取得する
		/// </summary>
		/// <returns>データテーブル情報</returns>
		public static AbilityActionTypeTable GetTable()
		{
			return MasterDataPeer.GetMasterData().AbilityActionTypeTable;
		}

		/// <summary>
		/// テーブルからPKを指定して１件取得する
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>データテーブル情報</returns>
		public static AbilityActionTypeTable.AbilityActionTypeData GetByPk(int id)
		{
			var data = GetTable().GetAllData.Where(n => n.ActionTypeId == id && n.DeleteFlg == 0);
			// No live row with this id yields null; with duplicate ids, First returns the earliest
			// in list order.
			if(!data.Any()){
				return null;
			}
			
			return data.First ();
		}

	}
}
