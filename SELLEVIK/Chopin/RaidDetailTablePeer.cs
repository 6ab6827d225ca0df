/*
 * Looks up raid detail rows of the cached master data by raid detail id, by arrival world dungeon
 * id or by world dungeon id. Each lookup takes the first row in table order whose key matches.
 * When none matches, it returns a new default row instead of null, so callers must check the
 * result's fields to detect a miss.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// raidテーブルの読み込み.
    /// </summary>
    public static class RaidDetailTablePeer
    {
        /// <summary>
        /// raidテーブルの取得
        /// </summary>
        /// <returns>The table.</returns>
        public static RaidDetailTable GetTable()
        {
            return MasterDataPeer.GetMasterData().RaidDetailTable;
        }

        /// <summary>
        /// raid詳細IDからraid詳細データを取得
        /// </summary>
        /// <param name="raid_detail_id"></param>
        /// <returns></returns>
        public static RaidDetailTable.RaidDetailData GetData(int raid_detail_id)
        {
            return GetTable().GetAllData.Find(data => data.RaidDetailId == raid_detail_id) ?? new RaidDetailTable.RaidDetailData();
        }

        /// <summary>
        /// 条件遷移先ダンジョンIDを用いて、workdungeonに個別紐付いているunpcのポップ祭壇を取得する
        /// </summary>
        /// <param name="dungeon_id"></param>
        /// <returns></returns>
        public static RaidDetailTable.RaidDetailData GetDataByArrivalWorldDungeonId(int dungeon_id)
        {
            // Matches on the row's ArrivalWorldDungeonId, not its WorldDungeonId, so the same
            // dungeon id can give a different row than GetDataByWorldDungeonId.
            return GetTable().GetAllData.Find(data => data.ArrivalWorldDungeonId == dungeon_id) ?? new RaidDetailTable.RaidDetailData();
        }

        /// <summary>
        /// ワールドダンジョンIDからポップ祭壇を取得する
        /// </summary>
        /// <param name="dungeon_id"></param>
        /// <returns></returns>
        public static RaidDetailTable.RaidDetailData GetDataByWorldDungeonId(int dungeon_id)
        {
            return GetTable().GetAllData.Find(data => data.WorldDungeonId == dungeon_id) ?? new RaidDetailTable.RaidDetailData();
        }
    }
}
