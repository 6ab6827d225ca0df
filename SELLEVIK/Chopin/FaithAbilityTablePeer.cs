/*
 * Groups faith ability rows by FaithAbilityGroup into a static cache that Initialize builds, then
 * serves each group's list from that cache. GetDatas gives empty lists until Initialize has run.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin {
	public static class FaithAbilityTablePeer
    {
		public static void Initialize(FaithAbilityTable table)
        {
			if ( table == null ) {
				return;
			}
			cache_.Clear ();
			// On a group's first row, the new list from GetDatas is stored in the cache, and later
			// rows are added into that same list.
			table.GetAllData.ForEach ((data) => {
				var datas = GetDatas(data.FaithAbilityGroup) ;
				if ( datas.Count <= 0 ) {
					cache_.Add ( data.FaithAbilityGroup, datas );
				}
				datas.Add ( data );
			} );
			// Clears the source table, so the rows remain only in the cache.
			table.GetAllData.Clear ();
			table = null;
		}
		
		public static List<FaithAbilityTable.FaithAbilityData> GetDatas(int faith_ability_group)
        {
			List<FaithAbilityTable.FaithAbilityData> data_list ;
			if ( cache_.TryGetValue ( faith_ability_group, out data_list ) ) {
				return data_list ;
			}
			// An unknown group gets a new empty list that is not stored in the cache.
			return new List<FaithAbilityTable.FaithAbilityData> ();
		}

        private static readonly Dictionary<int, List<FaithAbilityTable.FaithAbilityData>> cache_ = new Dictionary<int, List<FaithAbilityTable.FaithAbilityData>> ();
	}
}
