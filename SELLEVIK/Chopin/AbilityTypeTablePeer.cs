/*
 * Looks up ability type rows in the shared master data by id, skipping rows flagged deleted.
 */
using System.Linq;

namespace SELLEVIK.Chopin
{

	public class AbilityTypeTablePeer
	{
		/// <summary>
		/// テーブルを１件取得する
		/// </summary>
		/// <returns>データテーブル情報</returns>
		public static AbilityTypeTable GetTable()
		{
			return MasterDataPeer.GetMasterData().AbilityTypeTable;
		}

		/// <summary>
		/// テーブルからPKを指定して１件取得する
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>データテーブル情報</returns>
		public static AbilityTypeTable.AbilityTypeData GetByPk(int id)
		{
			var data = GetTable().GetAllData.Where(n => n.AbilityTypeId == id && n.DeleteFlg == 0);
			// No live row with this id yields null; with duplicates, the earliest in list order
			// wins.
			if(!data.Any()){
				return null;
			}
			
			return data.First ();
		}

	}
}
