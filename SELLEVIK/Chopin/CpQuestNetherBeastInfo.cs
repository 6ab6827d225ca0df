/*
 * Gathers what the area and dungeon screens show for one area into one object, all filled in at
 * construction. The constructor keeps the area row and picks the user's stamina info for the
 * area's beast type. It turns the open and close times from Unix seconds into local DateTime
 * values and asks master data and the table helpers whether the area is cleared and its ranking
 * open. It then loads the page data, builds a CpQuestNbDungeonInfo for each selectable dungeon,
 * and starts an empty banner list.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 未開催神獣情報
    /// </summary>
    public class CpQuestNetherBeastInfo
    {
        /// <summary>
        /// 未開催神獣エリア情報
        /// </summary>
        public WorldAreaTable.WorldAreaData AreaData { get; set; }

        /// <summary>
        /// 神獣スタミナ情報
        /// </summary>
        public CpUserStaminaInfo UserStaminaInfo { get; set; }

        /// <summary>
        /// 開催日時
        /// </summary>
        public System.DateTime OpenDateTime { get; set; }

        /// <summary>
        /// 終了日時
        /// </summary>
        public System.DateTime CloseDateTime { get; set; }

        /// <summary>
        /// 神獣エリアクリアフラグ
        /// </summary>
        public bool IsAreaCleared { get; set; }

        /// <summary>
        /// 神獣エリア内ランキング公開フラグ
        /// </summary>
        public bool IsAreaRankingOpen { get; set; }

        /// <summary>
        /// 未開催神獣ページ情報
        /// </summary>
        public NetherBeastPageTable.NetherBeastPageData PageData { get; set; }

        /// <summary>
        /// 神獣ダンジョン情報リスト
        /// </summary>
        public System.Collections.Generic.List<CpQuestNbDungeonInfo> DungeonInfoList { get; set; }

        /// <summary>
        /// バナー情報リスト
        /// </summary>
        public System.Collections.Generic.List<NbBannerData> BannerDataList { get; set; }

        /// <summary>
        /// ダンジョンセル情報定義クラス
        /// </summary>
        public class CpQuestNbDungeonInfo
        {
            /// <summary>
            /// Looks up the dungeon's opening conditions and cleared flag from master data once,
            /// when the entry is built.
            /// </summary>
            public CpQuestNbDungeonInfo(WorldDungeonTable.WorldDungeonData dungeon_data)
            {
                var master_data = MasterDataPeer.GetMasterData();

                DungeonData = dungeon_data;
                DungeonConditionList = master_data.GetDungeonConditionList(dungeon_data.WorldDungeonId);
                IsDungeonCleared = master_data.CheckClearedDungeon(DungeonData.WorldDungeonId);
            }

            /// <summary>
            /// ダンジョン情報
            /// </summary>
            public WorldDungeonTable.WorldDungeonData DungeonData { get; set; }

            /// <summary>
            /// ダンジョンの開放条件情報
            /// </summary>
            public System.Collections.Generic.List<DungeonCondition> DungeonConditionList { get; set; }

            /// <summary>
            /// ダンジョンクリアフラグ
            /// </summary>
            public bool IsDungeonCleared { get; set; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="world_area_data">未開催神獣エリア情報</param>
        /// <param name="user_info">ユーザー情報</param>
        public CpQuestNetherBeastInfo(
            WorldAreaTable.WorldAreaData world_area_data, CpUserInfo user_info)
        {
            var master_data = MasterDataPeer.GetMasterData();

            AreaData = world_area_data;

            // Stamina info is looked up by the area's beast type id, not by the area id.
            UserStaminaInfo = user_info.StaminaContainer.GetStaminaInfo(AreaData.NetherBeastTypeId);

            // The fields hold seconds since the Unix epoch. A value of 86400 gives one day after
            // the epoch in UTC, and ToLocalTime then shifts it to the device's time zone.
            OpenDateTime = CpGlobalTime.kUnixEpoch.AddSeconds((double)world_area_data.OpenDateTime).ToLocalTime();
            CloseDateTime = CpGlobalTime.kUnixEpoch.AddSeconds((double)world_area_data.CloseDateTime).ToLocalTime();

            IsAreaCleared = master_data.CheckClearedArea(AreaData.WorldAreaId, AreaData.ViewType);
            IsAreaRankingOpen = WorldAreaTablePeer.CheckOpenRanking(AreaData.WorldAreaId, AreaData.AreaId, AreaData.WorldId);

            PageData = NetherBeastPageTablePeer.GetDataByWorldAreaId(AreaData.WorldAreaId);

            DungeonInfoList = new System.Collections.Generic.List<CpQuestNbDungeonInfo>();
            // ViewType is cast to the selectable-type enum to decide which dungeons are returned.
            var ws_list = master_data.GetSelectableDungeonList(AreaData.WorldId, AreaData.AreaId, AreaData.CategoryType, AreaData.ProgresId, (EnumDefine.QUEST_AREA_DUNGEON_SELECTABLE_TYPE)AreaData.ViewType);
            int ws_cnt = ws_list.Count;
            // Walks backwards, so DungeonInfoList is the reverse of ws_list: A, B, C becomes C, B,
            // A, and the cell with DataIndex 0 shows C.
            for (int i = ws_cnt - 1; i >= 0; i--)
            {
                DungeonInfoList.Add(new CpQuestNbDungeonInfo(ws_list[i]));
            }

            // Starts empty; CpQuestNetherBeastDungeonSelect takes its first entry, which is null
            // while the list stays empty.
            BannerDataList = new System.Collections.Generic.List<NbBannerData>();
        }
    }
}
