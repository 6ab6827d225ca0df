/*
 * Finds a treasure box row by TreasureboxId in the master data, returning a new default row
 * instead of null when none matches.
 */
namespace SELLEVIK.Chopin 
{
	public static class TreasureboxTablePeer
	{
		public static TreasureboxTable GetTable()
		{
			return MasterDataPeer.GetMasterData().TreasureboxTable;
		}

		public static TreasureboxTable.TreasureboxData GetByPrimaryKey(int treasurebox_id)
		{
			return GetTable().GetAllData.Find(data => data.TreasureboxId == treasurebox_id) ??
				new TreasureboxTable.TreasureboxData();
		}
	}
}
