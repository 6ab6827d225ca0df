using UnityEngine;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ガチャチケットテーブルピア.
    /// </summary>
    public static class GachaTicketTablePeer
    {
        /// <summary>
        ///ガチャチケットテーブルの取得
        /// </summary>
        /// <returns>The table.</returns>
        public static GachaTicketTable GetTable()
        {
            return MasterDataPeer.GetMasterData().GachaTicketTable;
        }

        /// <summary>
        /// IDからガチャチケット情報を取得
        /// </summary>
        /// <returns>The by pk.</returns>
        /// <param name="id">Identifier.</param>
        public static GachaTicketTable.GachaTicketData GetByPk(int id)
        {
            // A missing id yields a fresh default record rather than null, so callers must not
            // treat non-null as found. Deleted rows are not filtered here.
            return GetTable().GetAllData.Find(data => data.GachaTicketId == id) ?? new GachaTicketTable.GachaTicketData();
        }
    }
}
