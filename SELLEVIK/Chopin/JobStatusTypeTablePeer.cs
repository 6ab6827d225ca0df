using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ジョブステータスタイプテーブルピア.
    /// </summary>
    public static class JobStatusTypeTablePeer
    {
        /// <summary>
        /// ジョブステータスタイプテーブルの取得
        /// </summary>
        /// <returns>The table.</returns>
        public static JobStatusTypeTable GetTable()
        {
            return MasterDataPeer.GetMasterData().JobStatusTypeTable;
        }

        /// <summary>
        /// ジョブステータスタイプIDからジョブステータスタイプ情報を取得
        /// </summary>
        /// <returns>The by pk.</returns>
        /// <param name="job_status_type_id">Job status type identifier.</param>
        public static JobStatusTypeTable.JobStatusTypeData GetByPk(int job_status_type_id)
        {
            // A missing id gives a default record rather than null.
            return GetTable().GetAllData.Find(data => data.JobStatusTypeId == job_status_type_id) ?? new JobStatusTypeTable.JobStatusTypeData();
        }
        /// <summary>
        /// ジョブIDと能力タイプからジョブステータスタイプを取得
        /// </summary>
        /// <returns>The by identifier and type.</returns>
        /// <param name="job_id">Job identifier.</param>
        /// <param name="parameter_type">Parameter type.</param>
        public static JobStatusTypeTable.JobStatusTypeData GetByIdAndType(int job_id, EnumDefine.JOB_STATUS_PARAMETER_TYPE parameter_type)
        {
			// The first row in table order matching both job and parameter type wins.
			return GetTable().GetAllData.Find(e => e.JobId == job_id && e.ParameterType == (int)parameter_type) ?? new JobStatusTypeTable.JobStatusTypeData();
        }
    }
}
