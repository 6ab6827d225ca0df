/*
 * Static shortcuts to the tribe tables in the current master data, fetched anew on each access,
 * plus a tribe lookup by id.
 */
namespace SELLEVIK.Chopin
{
	public static class TribeTableAccessor
	{
		public static TribeTable TribeTable
		{
			get { return MasterDataPeer.GetMasterData().TribeTable; }
		}
		public static TribeSurfaceTable TribeSurfaceTable
		{
			get { return MasterDataPeer.GetMasterData().TribeSurfaceTable; }
		}
		public static TribePresetTable TribePresetTable
		{
			get { return MasterDataPeer.GetMasterData().TribePresetTable; }
		}

		/// <summary>
		/// Returns the first row with the given id. If none matches, a newly constructed TribeData
		/// is returned instead of null.
		/// </summary>
		public static TribeTable.TribeData GetTribeInfoAtTribeId(int tribe_id)
		{
			return TribeTable.GetAllData.Find(data => 
				data.TribeId == tribe_id
			) ?? (new TribeTable.TribeData());
		}
	}
}
