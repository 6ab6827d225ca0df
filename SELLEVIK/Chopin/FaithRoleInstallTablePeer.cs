/*
 * Groups faith role install rows by FaithRoleInstallGroup into a static cache that Initialize
 * fills, then answers per-group queries from it. Lookups return empty lists until Initialize has
 * run with a non-null table.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin {
	public static class FaithRoleInstallTablePeer
    {
		public static void Initialize(FaithRoleInstallTable table)
        {
			if ( table == null ) {
				return;
			}
			cache_.Clear ();
			// The first row of a group registers the new list returned by GetDatas in the cache,
			// so later rows are appended to the cached list.
			table.GetAllData.ForEach ((data) => {
				var datas = GetDatas(data.FaithRoleInstallGroup) ;
				if ( datas.Count <= 0 ) {
					cache_.Add ( data.FaithRoleInstallGroup, datas );
				}
				datas.Add ( data );
			} );
			// The source table is emptied after copying, so a second Initialize with it would
			// clear the cache.
			table.GetAllData.Clear ();
			table = null;
		}
		
		public static List<FaithRoleInstallTable.FaithRoleInstallData> GetDatas(int faith_role_install_group)
        {
			List<FaithRoleInstallTable.FaithRoleInstallData> data_list ;
			if ( cache_.TryGetValue ( faith_role_install_group, out data_list ) ) {
				return data_list ;
			}
			// An unknown group gets a new, uncached empty list.
			return new List<FaithRoleInstallTable.FaithRoleInstallData> ();
		}

        private static readonly Dictionary<int, List<FaithRoleInstallTable.FaithRoleInstallData>> cache_ = new Dictionary<int, List<FaithRoleInstallTable.FaithRoleInstallData>> ();
	}
}
