/*
 * Serves lookups on the ability install master in two ways. GetByPrimaryKey finds one row by
 * install id, with a new empty row when none matches. GetJobIdsByInstallGroup collects the job id
 * of every row in an install group.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public static class AbilityInstallTablePeer
	{
		/// <summary>
		/// 参照系:特性IDを取得するマスタ取得
		/// </summary>
		public static AbilityInstallTable GetTable () {
			return MasterDataPeer.GetMasterData().AbilityInstallTable;
		}

		/// <summary>
		/// 参照系:特性IDを取得するマスタをIDから取得
		/// </summary>
		public static AbilityInstallTable.AbilityInstallData GetByPrimaryKey(int id){
			var result = GetTable().GetAllData.Find(delegate(AbilityInstallTable.AbilityInstallData data) {
                return data.AbilityInstallId == id;
            });

			if(result != null) {
				return result;
			}
			else {
				return new AbilityInstallTable.AbilityInstallData();
			}
		}

		/// <summary>
		/// 参照系:特性IDを取得するマスタからその特性ID取得できる職業リストを取得
		/// </summary>
		public static List<int> GetJobIdsByInstallGroup(int ability_install_group){
			// Filled in table order. A job that is listed in several rows of the group appears
			// once per row, and an unknown group gives an empty list, not null.
			List<int> job_ids = new List<int>();
			GetTable().GetAllData.ForEach(delegate(AbilityInstallTable.AbilityInstallData data) {
				if (data.AbilityInstallGroup == ability_install_group){job_ids.Add(data.JobId);}
			});

			return job_ids;
		}

	}
}
