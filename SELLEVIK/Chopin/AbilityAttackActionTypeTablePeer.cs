/*
 * Finds one row of the table that sets when and how a condition is checked, by id. When no row has
 * that id it returns a new empty row.
 */
using System.Linq;

namespace SELLEVIK.Chopin
{
	public static class AbilityAttackActionTypeTablePeer
	{
		/// <summary>
		/// 参照系:条件判定のタイミング、種類を特定するマスタを取得
		/// </summary>
		public static AbilityAttackActionTypeTable GetTable () {
			return MasterDataPeer.GetMasterData().AbilityAttackActionTypeTable;
		}

		/// <summary>
		/// 参照系:条件判定のタイミング、種類を特定するマスタをID指定で取得
		/// </summary>
		public static AbilityAttackActionTypeTable.AbilityAttackActionTypeData GetByPrimaryKey(int id){
			// Where is lazy, so Any and First each run the filter, and First takes the earliest
			// match in table order.
			var result_obj = GetTable().GetAllData.Where(n => n.AbilityAttackActionTypeId == id);
			return result_obj.Any() ? result_obj.First() : new AbilityAttackActionTypeTable.AbilityAttackActionTypeData();
		}

	}
}
