using UnityEngine;



namespace SELLEVIK.Chopin
{
    /// <summary>
    /// マテリアテーブルピア.
    /// </summary>
    public static class MaterialTablePeer
    {
        /// <summary>
        ///マテリアテーブルの取得
        /// </summary>
        /// <returns>The table.</returns>
        public static MaterialTable GetTable()
        {
            return MasterDataPeer.GetMasterData().MaterialTable;
        }

        /// <summary>
        /// マテリアIDからマテリア情報を取得
        /// </summary>
        /// <returns>The by pk.</returns>
        /// <param name="id">Identifier.</param>
        public static MaterialTable.MaterialData GetByPk(int id)
        {
            // A missing id yields a default record, never null.
            return GetTable().GetAllData.Find(data => data.MaterialId == id) ?? new MaterialTable.MaterialData();
        }

    }
}
