/*
 * Looks up one ability action row by id in the shared master data. When no row matches it returns
 * a new empty row instead of null, so callers can read fields without a null check.
 */
namespace SELLEVIK.Chopin
{
	public static class AbilityActionTablePeer
	{
		/// <summary>
		/// 参照系:特性アクションのマスタを取得
		/// </summary>
		public static AbilityActionTable GetTable () {
			return MasterDataPeer.GetMasterData().AbilityActionTable;
		}

		/// <summary>
		/// 参照系:特性アクションIDに合わせて情報取得
		/// </summary>
		public static AbilityActionTable.AbilityActionData GetByPrimaryKey(int id){
			// Find returns the first match, so when ids repeat, the earliest row in the table
			// wins.
			var result = GetTable().GetAllData.Find(delegate(AbilityActionTable.AbilityActionData data) {
				return data.AbilityActionId == id;
			});
			if(result != null) {
				return result;
			}
			else {
				return new AbilityActionTable.AbilityActionData();
			}
		}
	}
}
