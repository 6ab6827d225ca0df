/*
 * Finds live equipment evolution rows in the shared master data, either by their own id or by the
 * equipment they evolve from, returning null when the table or a match is absent.
 */
using System.Linq;

namespace SELLEVIK.Chopin
{

	public class EquipmentEvolutionTablePeer
	{
		/// <summary>
		/// テーブルを１件取得する
		/// </summary>
		/// <returns>データテーブル情報</returns>
		public static EquipmentEvolutionTable GetTable()
		{
			return MasterDataPeer.GetMasterData().EquipmentEvolutionTable;
		}

		/// <summary>
		/// テーブルからPKを指定して１件取得する
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>データテーブル情報</returns>
		public static EquipmentEvolutionTable.EquipmentEvolutionData GetByPk(int id)
		{
			var table = GetTable();
			if(table == null)
				return null;

			var data = table.GetAllData.Where(n => n.EquipmentEvolutionId == id && n.DeleteFlg == 0);
			if(!data.Any()){
				return null;
			}
			
			return data.First ();
		}
		
		/// <summary>
		/// 進化情報を取得する
		/// </summary>
		/// <param name="base_equipment_id">基礎となる武器のID</param>
		/// <returns>進化テーブル情報</returns>
		public static EquipmentEvolutionTable.EquipmentEvolutionData GetEvolutionData(int base_equipment_id)
		{
			var table = GetTable();
			if(table == null)
				return null;

			// Several live rows may share a base equipment id; only the first in list order is
			// returned by this method.
			var data = table.GetAllData.Where(n => n.BaseEquipmentId == base_equipment_id && n.DeleteFlg == 0);
			if(!data.Any()){
				return null;
			}
			
			return data.First ();
		}

	}
}
