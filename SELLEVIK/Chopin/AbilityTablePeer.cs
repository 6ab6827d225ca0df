/*
 * Gives access to three ability tables in the shared master data: basic ability rows, command rows
 * for activation timing, and passive rows. Each lookup returns the first row matching its key, or
 * a new empty row when none matches, so results are never null. The class also builds placeholder
 * rows for a hidden ability slot, marked by the id -1.
 */
namespace SELLEVIK.Chopin
{
	public static class AbilityTablePeer
	{
		/// <summary>
		/// 参照系:特性の基本情報を取得するマスター
		/// </summary>
		public static AbilityTable GetTable () {
			return MasterDataPeer.GetMasterData().AbilityTable;
		}

		/// <summary>
		/// 参照系:特性の基本情報を取得
		/// </summary>
		public static AbilityTable.AbilityData GetAbilityData (int ability_id, EnumDefine.ASSET_CATEGORY asset_category){
			// Ability id and asset category must both match; the same id under another category is
			// not returned.
			var result = GetTable().AllData.Find (delegate (AbilityTable.AbilityData data) {
				return data.AbilityId == ability_id && data.AssetCategory == asset_category;
			});
			return (result != null) ? result : new AbilityTable.AbilityData();
		}

		/// <summary>
		/// 参照系:特性の発動タイミングを取得するマスター
		/// </summary>
		public static AbilityCommandTable GetCommandTable () {
			return MasterDataPeer.GetMasterData().AbilityCommandTable;
		}

		/// <summary>
		/// 参照系:特性の常時発動を取得するマスター
		/// </summary>
		public static AbilityPassiveTable GetPassiveTable () {
			return MasterDataPeer.GetMasterData().AbilityPassiveTable;
		}

		/// <summary>
		/// 参照系:特性の発動タイミング情報を取得
		/// </summary>
		public static AbilityCommandTable.AbilityCommandData GetCommandData (int ability_command_id){
			var result = GetCommandTable().GetAllData.Find (delegate (AbilityCommandTable.AbilityCommandData data) {
				return data.AbilityCommandId == ability_command_id;
			});
			return (result != null) ? result : new AbilityCommandTable.AbilityCommandData();
		}

		/// <summary>
		/// 参照系:特性の常時発動情報を取得
		/// </summary>
		public static AbilityPassiveTable.AbilityPassiveData GetPassiveData (int ability_passive_id){
			var result = GetPassiveTable().GetAllData.Find (delegate (AbilityPassiveTable.AbilityPassiveData data) {
				return data.AbilityPassiveId == ability_passive_id;
			});
			return (result != null) ? result : new AbilityPassiveTable.AbilityPassiveData();
		}

		// The hidden ability: a slot whose ability is not shown yet.
		public const int HiddenAbilityStatusId = -1;
		public const int HiddenAbilityId = -1;
		/// <summary>
		/// Kept as a string rather than a number so that a question mark can stand in for the
		/// level.
		/// </summary>
		public const string HiddenAbilityLevel = "?";

		public static AbilityStatusTable.AbilityStatusData GetHiddenAbilityStatus () {
			// Builds a new row on each call. Only the two ids are set to -1, and all other fields
			// keep their defaults.
			return new AbilityStatusTable.AbilityStatusData { AbilityStatusId = HiddenAbilityStatusId, AbilityId = HiddenAbilityId };
		}

		public static AbilityTable.AbilityData GetHiddenAbility (EnumDefine.ABILITY_COMMAND_TYPE command_type) {
			// Stores the caller's command type as an int, so the placeholder still carries a
			// command kind. Its name is three question marks.
			return new AbilityTable.AbilityData { AbilityId = HiddenAbilityId, Name = "???", AbilityCommandTypeId = (int)command_type };
		}
	}
}
