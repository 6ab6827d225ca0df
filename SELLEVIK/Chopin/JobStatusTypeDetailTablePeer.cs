/*
 * Looks up job status type detail rows, each with a parameter type, growth type, level and growth
 * value. GetByExp finds the highest level that a given amount of experience reaches. GetByLevel
 * finds the row for an exact level. All lookups return a new default row instead of null when
 * nothing matches.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ジョブステータスタイプ詳細テーブルピア.
    /// </summary>
    public static class JobStatusTypeDetailTablePeer
    {
        /// <summary>
        /// ジョブステータスタイプ詳細テーブルの取得
        /// </summary>
        /// <returns>The table.</returns>
        public static JobStatusTypeDetailTable GetTable()
        {
            // When master data has no table, each call creates a new ScriptableObject instance,
            // and that instance is not cached.
            return MasterDataPeer.GetMasterData().JobStatusTypeDetailTable ?? ScriptableObject.CreateInstance<JobStatusTypeDetailTable>();
        }

        /// <summary>
        /// ジョブステータスタイプ詳細IDからジョブステータスタイプ詳細情報を取得
        /// </summary>
        /// <returns>The by pk.</returns>
        /// <param name="job_status_type_detail_id">Job status type detail identifier.</param>
        public static JobStatusTypeDetailTable.JobStatusTypeDetailData GetByPk(int job_status_type_detail_id)
        {
            return GetTable().GetAllData.Find(data => data.JobStatusTypeDetailId == job_status_type_detail_id) ?? new JobStatusTypeDetailTable.JobStatusTypeDetailData();
        }

        /// <summary>
        /// 経験値からジョブステータスタイプを取得
        /// </summary>
        /// <returns>The by exp.</returns>
        /// <param name="job_exp">Job exp.</param>
        /// <param name="growth_type">Growth type.</param>
        /// <param name="parameter_type">Parameter type.</param>
        public static JobStatusTypeDetailTable.JobStatusTypeDetailData GetByExp(int job_exp, EnumDefine.JOB_GROWTH_TYPE growth_type, EnumDefine.JOB_STATUS_PARAMETER_TYPE parameter_type)
        {
            // The search starts from a new default row. A candidate is chosen only if its Level is
            // above that row's Level, and the default row is returned when no candidate qualifies.
            var return_data = new JobStatusTypeDetailTable.JobStatusTypeDetailData();
            GetTable().GetAllData.ForEach(
                data =>
                {
                    // Keeps the highest-Level row whose GrowthValue has been reached. For rows
                    // with Level 1, 2 and 3 and GrowthValue 0, 100 and 250, a job_exp of 120
                    // yields Level 2. On equal Levels the first row in table order stays, because
                    // the Level test is strict.
                    if (data.ParameterType == (int)parameter_type &&
                        data.GrowthType == (int)growth_type &&
                        data.GrowthValue <= job_exp &&
                        return_data.Level < data.Level)
                    {
                        return_data = data;
                    }
                    return;
                }
            );

            return return_data;
        }

        /// <summary>
        /// レベルからジョブステータスタイプを取得
        /// </summary>
        /// <returns>The by level.</returns>
        /// <param name="level">Level.</param>
        /// <param name="growth_type">Growth type.</param>
        /// <param name="parameter_type">Parameter type.</param>
        public static JobStatusTypeDetailTable.JobStatusTypeDetailData GetByLevel(int level, EnumDefine.JOB_GROWTH_TYPE growth_type, EnumDefine.JOB_STATUS_PARAMETER_TYPE parameter_type)
        {
            var return_data = new JobStatusTypeDetailTable.JobStatusTypeDetailData();
            GetTable().GetAllData.ForEach(
                data =>
                {
                    // Only rows with exactly this Level pass, so the strict Level test keeps the
                    // first such row in table order.
                    if (data.ParameterType == (int)parameter_type &&
                        data.GrowthType == (int)growth_type &&
                        data.Level == level &&
                        return_data.Level < data.Level)
                    {
                        return_data = data;
                    }
                    return;
                }
            );

            return return_data;
        }
    }
}
