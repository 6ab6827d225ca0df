/*
 * Finds ability status rows by status id or by ability id, in each case paired with an asset
 * category. Both the id and the category must match, and a miss gives a new empty row.
 */
namespace SELLEVIK.Chopin
{
	public static class AbilityStatusTablePeer
	{
		/// <summary>
		/// 参照系:特性IDからステータスを取得するマスタを取得
		/// </summary>
		public static AbilityStatusTable GetTable () {
			return MasterDataPeer.GetMasterData().AbilityStatusTable;
		}
		/// <summary>
		/// 参照系:ステータスIDとアセットカテゴリから特性ステータステーブル情報を取得する
		/// </summary>
		public static AbilityStatusTable.AbilityStatusData GetAbilityStatusData(int ability_status_id, EnumDefine.ASSET_CATEGORY asset_category){
			// The null-coalescing operator swaps a missing match for a fresh empty row, so the
			// result is never null.
			return GetTable().AllData.Find(data =>
				data.AbilityStatusId == ability_status_id &&
				data.AssetCategory == asset_category
			) ?? new AbilityStatusTable.AbilityStatusData();
		}

		/// <summary>
		/// 参照系:特性IDとアセットカテゴリから特性ステータステーブル情報を取得する
		/// </summary>
		public static AbilityStatusTable.AbilityStatusData GetAbilityStatusDataByAbilityId(int ability_id, EnumDefine.ASSET_CATEGORY asset_category){
			return GetTable().AllData.Find(data =>
				data.AbilityId == ability_id &&
				data.AssetCategory == asset_category
			) ?? new AbilityStatusTable.AbilityStatusData();
		}
	}
}
