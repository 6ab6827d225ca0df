/*
 * Gives access to the report kind rows of the cached master data through the table's AllData list.
 * GetData returns the first row with the given id, or a new default row when none has it.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// レポート設定テーブル接続系
    /// </summary>
    public static class ReportKindTablePeer
    {
        public static ReportKindTable GetTable()
        {
            return MasterDataPeer.GetMasterData().ReportKindTable;
        }

        /// <summary>
        /// 指定したものを返す
        /// </summary>
        /// <param name="report_kind_id"></param>
        /// <returns></returns>
        public static ReportKindTable.ReportKindData GetData(int report_kind_id)
        {
            return GetTable().AllData.Find(data => data.ReportKindId == report_kind_id) ?? new ReportKindTable.ReportKindData();
        }

        /// <summary>
        /// 全部返す
        /// </summary>
        /// <returns></returns>
        public static List<ReportKindTable.ReportKindData> GetAll()
        {
            // Returns the table's AllData list as it is, with no filtering or sorting here.
            return GetTable().AllData;
        }
    }
}
