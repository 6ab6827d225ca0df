/*
 * Finds one ability level row, either by its own id or by the pair of rarity id and ability kind.
 * Both overloads return the first match, or a new empty row when none exists.
 */
namespace SELLEVIK.Chopin
{
	public static class AbilityLevelTablePeer
	{
		/// <summary>
		/// 参照系:特性がどのレベルかを管理するマスターデータを取得
		/// </summary>
		public static AbilityLevelTable GetTable () {
			return MasterDataPeer.GetMasterData().AbilityLevelTable;
		}

		/// <summary>
		/// 参照系:特性レベルIDから特性レベル情報を取得する
		/// </summary>
		public static AbilityLevelTable.AbilityLevelData GetAbilityLevelData(int ability_level_id){
			var result = GetTable().GetAllData.Find(delegate(AbilityLevelTable.AbilityLevelData n) {
				return n.AbilityLevelId == ability_level_id;
			});
			if(result != null) {
				return result;
			}
			else {
				return new AbilityLevelTable.AbilityLevelData();
			}
		}
		/// <summary>
		/// 参照系:レアリティIDと特性種類から特性レベル情報を取得する
		/// </summary>
		public static AbilityLevelTable.AbilityLevelData GetAbilityLevelData(int rarity_id, int ability_kind){
			// Both fields must match. If several rows share the pair, only the earliest in table
			// order is returned.
			var result = GetTable().GetAllData.Find(delegate(AbilityLevelTable.AbilityLevelData n) {
				return n.RarityId == rarity_id && n.AbilityKind == ability_kind;
			});
			if(result != null) {
				return result;
			}
			else {
				return new AbilityLevelTable.AbilityLevelData();
			}
		}

	}
}
