/*
 * Reads the ability action group rows from the shared master data and returns the rows of one
 * group, sorted by order number. Each call filters and sorts its own list.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public static class AbilityActionGroupTablePeer
	{
		/// <summary>
		/// 参照系:特性アクショングループのマスタを取得
		/// </summary>
		public static AbilityActionGroupTable GetTable () {
			return MasterDataPeer.GetMasterData().AbilityActionGroupTable;
		}

		/// <summary>
		/// 参照系:特性IDに合わせて発動ユーザーアクション一覧取得
		/// </summary>
		public static List<AbilityActionGroupTable.AbilityActionGroupData> GetListByAbilityGroup(int ability_group){
			List<AbilityActionGroupTable.AbilityActionGroupData> list = GetTable().GetAllData.FindAll(delegate (AbilityActionGroupTable.AbilityActionGroupData data) {
				return data.ActionGroup == ability_group;
            });

			// 並び替え
			list.Sort((x, y) => x.OrderNo - y.OrderNo);

			return list;
		}

	}
}
