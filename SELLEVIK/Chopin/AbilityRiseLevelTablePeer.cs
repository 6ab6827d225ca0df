/*
 * Returns every ability rise level row in one level group as a new list in table order. A group
 * with no rows gives an empty list.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public static class AbilityRiseLevelTablePeer
	{
		/// <summary>
		/// 参照系:特性レベル上昇のマスタを取得
		/// </summary>
		public static AbilityRiseLevelTable GetTable () {
			return MasterDataPeer.GetMasterData().AbilityRiseLevelTable;
		}
		/// <summary>
		/// 参照系:特性レベルグループ情報からの情報を取得。
		/// </summary>
		public static List<AbilityRiseLevelTable.AbilityRiseLevelData> GetListByLevelGroup(int level_group){
			return GetTable().GetAllData.FindAll(delegate(AbilityRiseLevelTable.AbilityRiseLevelData data) {
				return data.LevelGroup == level_group;
            });
		}
	}
}
