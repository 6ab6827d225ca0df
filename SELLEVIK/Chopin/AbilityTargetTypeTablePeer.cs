/*
 * Finds one target-range definition row by id. It returns the first match, or a new empty row when
 * the id is absent.
 */
using System.Linq;

namespace SELLEVIK.Chopin
{
	public static class AbilityTargetTypeTablePeer
	{
		/// <summary>
		/// 参照系:技有効範囲指定方法を定義する
		/// </summary>
		public static AbilityTargetTypeTable GetTable () {
			return MasterDataPeer.GetMasterData().AbilityTargetTypeTable;
		}

		/// <summary>
		/// 参照系:技有効範囲情報をIDから取得する
		/// </summary>
		public static AbilityTargetTypeTable.AbilityTargetTypeData GetByPrimaryKey(int id){
			// Where is lazy, so the filter runs once for Any and again for First.
			var result_obj = GetTable().GetAllData.Where(n => n.AbilityTargetTypeId == id);
			return result_obj.Any() ? result_obj.First() : new AbilityTargetTypeTable.AbilityTargetTypeData();
		}
		
	}
}
