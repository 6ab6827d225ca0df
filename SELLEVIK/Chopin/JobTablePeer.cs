using UnityEngine;
using System.Collections;

using System.Linq;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ジョブテーブルピア.
    /// </summary>
    public static class JobTablePeer
    {
        /// <summary>
        ///ジョブテーブルの取得
        /// </summary>
        /// <returns>The table.</returns>
        public static JobTable GetTable()
        {
            return MasterDataPeer.GetMasterData().JobTable;
        }

        /// <summary>
        /// ジョブIDからジョブ情報を取得
        /// </summary>
        /// <returns>The by pk.</returns>
        /// <param name="id">Identifier.</param>
        public static JobTable.JobData GetByPrimaryKey(int id)
        {
            return GetTable().GetAllData.Find(data => data.JobId == id) ?? new JobTable.JobData();
        }

        public static JobTable.JobData GetByPk(int id)
        {
            return GetByPrimaryKey(id);
        }

        /// <summary>
        /// プレイ可能なジョブデータを、ジョブソートIDでソートしたものを返す
        /// </summary>
        /// <returns>The sorted job list.</returns>
        public static System.Collections.Generic.IEnumerable<JobTable.JobData> GetSortedJobList()
        {
            // Only Playable == 1 jobs, ascending JobSortId. The query is deferred and re-evaluated
            // on each enumeration.
            return GetTable().GetAllData.Where(n => n.Playable == 1).OrderBy(n => n.JobSortId);
        }
    }
}
