/*
 * Queries job ability rows of the cached master data by job ability id, by ability id and asset
 * category, and by job with level bounds. The single-row lookups return a new empty row instead of
 * null when nothing matches. The per-job queries order rows by ascending JobLevel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ジョブ能力テーブルピア.
    /// </summary>
    public static class JobAbilityTablePeer
    {
        /// <summary>
        ///ジョブ能力テーブルの取得
        /// </summary>
        /// <returns>The table.</returns>
        public static JobAbilityTable GetTable()
        {
            return MasterDataPeer.GetMasterData().JobAbilityTable;
        }

        /// <summary>
        /// ジョブ能力IDからジョブ能力を取得
        /// </summary>
        /// <returns>The by pk.</returns>
        /// <param name="job_ability_id">Job ability identifier.</param>
        public static JobAbilityTable.JobAbilityData GetByPrimaryKey(int job_ability_id)
        {
            return GetTable().GetAllData.Find(data => data.JobAbilityId == job_ability_id) ?? new JobAbilityTable.JobAbilityData();
        }

        /// <summary>
        /// 能力IDからジョブ能力を取得
        /// </summary>
        /// <returns>The by ability identifier.</returns>
        /// <param name="ability_id">Ability identifier.</param>
        /// <param name="asset_category">Asset category.</param>
        public static JobAbilityTable.JobAbilityData GetByAbilityId(int ability_id, EnumDefine.ASSET_CATEGORY asset_category)
        {
            // The row's AbilityType is cast to ABILITY_TYPE and converted to an asset category. A
            // row matches only when both the id and that category agree, and the first such row in
            // table order wins.
            return GetTable().GetAllData.Find(data => data.AbilityId == ability_id && EnumDefine.ConvertToAssetCategory((EnumDefine.ABILITY_TYPE)data.AbilityType) == asset_category) ?? new JobAbilityTable.JobAbilityData();
        }

        /// <summary>
        /// ジョブIDからジョブ能力を引いて結合テーブル データを取得する
        /// </summary>
        /// <returns>The by job identifier join ability.</returns>
        public static JobAbilityTable.JobAbilityData[] GetByJobIdJoinAbility(int job_id)
        {
            // ToArray takes a snapshot, so rows added to or removed from the table later do not
            // change the result.
            return GetTable().GetAllData.Where(n => n.JobId == job_id).OrderBy(n => n.JobLevel).ToArray();
        }

        /// <summary>
        /// This query is lazy and runs against the table each time it is enumerated. The bound is
        /// inclusive: with levels 1, 5 and 10 and job_level 5, it yields 5 and 10.
        /// </summary>
        public static IEnumerable<JobAbilityTable.JobAbilityData> GetByAndOverLevel(int job_id, int job_level)
        {
            return GetTable().GetAllData.Where(n => n.JobId == job_id && n.JobLevel >= job_level).OrderBy(n => n.JobLevel);
        }

        /// <summary>
        /// The upper bound is inclusive: the same rows with job_level 5 yield 1 and 5. Rows with
        /// equal JobLevel keep table order, because OrderBy is stable.
        /// </summary>
        public static IEnumerable<JobAbilityTable.JobAbilityData> GetByAndLessLevel(int job_id, int job_level)
        {
            return GetTable().GetAllData.Where(n => n.JobId == job_id && n.JobLevel <= job_level).OrderBy(n => n.JobLevel);
        }
    }
}
