/*
 * Reads model-linked equipment rows. When master data holds no table, a new ModelEquipmentTable is
 * used, so callers can query without checking the table for null.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// モデル紐付き装備テーブルピア.
    /// </summary>
    public class ModelEquipmentTablePeer
    {
        /// <summary>
        /// モデル紐付き装備テーブルの取得
        /// </summary>
        /// <returns>The table.</returns>
        public static ModelEquipmentTable GetTable()
        {

            if ( MasterDataPeer.GetMasterData().ModelEquipmentTable != null )
            {
                return MasterDataPeer.GetMasterData().ModelEquipmentTable;
            }
            return new ModelEquipmentTable();
        }

        /// <summary>
        /// IDからモデル紐付き装備データを取得
        /// </summary>
        /// <returns>The by pk.</returns>
        /// <param name="id">Identifier.</param>
        public static ModelEquipmentTable.ModelEquipmentData GetByPk(int id)
        {
            // Returns null, not a default row, when no row has the id.
            return GetTable().GetAllData.Find(e => e.ModelEquipmentId == id);
        }
    }
}
