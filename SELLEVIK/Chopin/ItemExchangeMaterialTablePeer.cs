using UnityEngine;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 交換素材テーブルピア.
    /// </summary>
    public static class ItemExchangeMaterialTablePeer
    {
        /// <summary>
        /// 交換素材マスターテーブルの取得
        /// </summary>
        /// <returns>The table.</returns>
        public static ItemExchangeMaterialTable GetTable()
        {
            return MasterDataPeer.GetMasterData().ItemExchangeMaterialTable;
        }

        /// <summary>
        /// IDから交換素材情報を取得
        /// </summary>
        /// <returns>The by pk.</returns>
        /// <param name="id">Identifier.</param>
        public static ItemExchangeMaterialTable.ItemExchangeMaterialData GetByPk(int id)
        {
            // A missing id gives a default record, not null; the deletion flag is not checked.
            return GetTable().GetAllData.Find(data => data.ItemExchangeMaterialId == id) ?? new ItemExchangeMaterialTable.ItemExchangeMaterialData();
        }
    }
}
