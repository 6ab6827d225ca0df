/*
 * Counts and looks up live equipment evolution item rows in the shared master data, treating a
 * missing table as empty rather than failing.
 */
using System.Linq;

namespace SELLEVIK.Chopin
{
	public class EquipmentEvolutionItemTablePeer
	{
		/// <summary>
		/// テーブルを１件取得する
		/// </summary>
		/// <returns>データテーブル情報</returns>
		public static EquipmentEvolutionItemTable GetTable()
		{
			return MasterDataPeer.GetMasterData().EquipmentEvolutionItemTable;
		}

		/// <summary>
		/// テーブルのレコード数を取得
		/// </summary>
		public static int GetTableNum()
		{
			var table = GetTable();
			if(table == null)
				return 0; // テーブルが無い時は0

			// Only rows with DeleteFlg 0 count, so the result can be smaller than the raw list
			// length.
			var data = table.GetAllData.Where(n => n.DeleteFlg == 0);
			return data.Count();
		}

		/// <summary>
		/// テーブルからPKを指定して１件取得する
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>データテーブル情報</returns>
		public static EquipmentEvolutionItemTable.EquipmentEvolutionItemData GetByPk(int id)
		{
			var table = GetTable();
			// A missing table gives null, the same as an unknown id.
			if(table == null)
				return null;

			var data = table.GetAllData.Where(n => n.EquipmentEvolutionItemId == id && n.DeleteFlg == 0);
			if(!data.Any()){
				return null;
			}
			
			return data.First ();
		}

	}
}
