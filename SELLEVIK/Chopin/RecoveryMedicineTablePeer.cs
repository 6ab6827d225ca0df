/*
 * Reads recovery item rows from the cached master data. GetDataByPrimarykey returns the first row
 * whose RecoveryMedicineId matches, or a new default row when none does, and never returns null.
 */
using UnityEngine;



namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 回復アイテムテーブルピア.
    /// </summary>
    public static class RecoveryMedicineTablePeer
    {
        /// <summary>
        ///回復アイテムテーブルの取得
        /// </summary>
        /// <returns>The table.</returns>
        public static RecoveryMedicineTable GetTable()
        {
            return MasterDataPeer.GetMasterData().RecoveryMedicineTable;
        }

        /// <summary>
        /// 回復アイテムIDから回復アイテム情報を取得
        /// </summary>
        /// <param name="id">回復アイテムID</param>
        /// <returns>回復アイテム情報</returns>
        public static RecoveryMedicineTable.RecoveryMedicineData GetDataByPrimarykey(int id)
        {
            return GetTable().GetAllData.Find(data => data.RecoveryMedicineId == id) ?? new RecoveryMedicineTable.RecoveryMedicineData();
        }
    }
}
