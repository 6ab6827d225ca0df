/*
 * Finds an unlock help row by UnlockHelpId, returning a new default row instead of null when none
 * matches.
 */
namespace SELLEVIK.Chopin 
{
	public static class UnlockHelpTablePeer
	{
		/// <summary>
		/// GetByPrimaryKey takes an int, so these members have to be cast;
		/// (int)PrimaryKey.JOB_KNIGHT, for example, is 6.
		/// </summary>
		public enum PrimaryKey
		{
			CHARASET_AUXILIARY			= 2,
			CHARASET_SUB_JOB			= 5, 
			JOB_KNIGHT					= 6,
			JOB_RED						= 7,
			JOB_DARK					= 8,
			BLACKSMITH_LIMIT			= 9,
		}

		public static UnlockHelpTable GetTable()
		{
			return MasterDataPeer.GetMasterData().UnlockHelpTable;
		}

		public static UnlockHelpTable.UnlockHelpData GetByPrimaryKey(int unlock_help_id)
		{
			return GetTable().GetAllData.Find(data => data.UnlockHelpId == unlock_help_id) ??
				new UnlockHelpTable.UnlockHelpData();
		}
	}
}
