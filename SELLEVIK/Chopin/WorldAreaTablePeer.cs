/*
 * Looks up world area rows in the table from MasterDataPeer by area id, by world and area id, or
 * by all three ids. From a found row it derives the banner, the holding period as local date
 * strings, and whether that period covers the current time.
 */
namespace SELLEVIK.Chopin
{
    public static class WorldAreaTablePeer
    {
        public static WorldAreaTable GetTable()
        {
            return MasterDataPeer.GetMasterData().WorldAreaTable;
        }
        public static WorldAreaTable.WorldAreaData GetData(int world_area_id)
        {
            // Both GetData overloads fall back to a new empty record when nothing matches, so they
            // never return null; among duplicates the first match wins.
            return GetTable().AllData.Find(data => data.WorldAreaId == world_area_id) ?? new WorldAreaTable.WorldAreaData();
        }

        public static WorldAreaTable.WorldAreaData GetData(int world_id, int area_id)
        {
            return GetTable().AllData.Find(data => data.WorldId == world_id && data.AreaId == area_id) ?? new WorldAreaTable.WorldAreaData();
        }

        public static BannerTable.BannerData GetBannerData(int world_id, int area_id)
        {
            var world_area_data = GetData(world_id, area_id);
            return world_area_data.BannerData;
        }

        public static bool TryGetBannerData(int world_id, int area_id, out BannerTable.BannerData banner_data)
        {
            banner_data = GetBannerData(world_id, area_id);
            // banner_data is assigned even when the result is false, and holds whatever the found
            // or empty area record gives.
            return banner_data.IsValid();
        }

        /// <summary>
        /// Holding period of an event area, as date strings.
        /// </summary>
        public class AreaIdtoDateTime
        {
            public string open_time_;
            public string close_time_;
        }

        /// <summary>
        /// Adds the server's area list to the loaded table.
        /// </summary>
        public static void ImportData(System.Collections.Generic.List<OpenedWorldAreaData> list)
        {
            GetTable().ImportData(list);
        }

        /// <summary>
        /// Null when no area has the three ids.
        /// </summary>
        public static AreaIdtoDateTime GetDateTimeData(int world_area_id, int area_id, int world_id)
        {
            var data = GetTable().AllData.Find(x => x.WorldAreaId == world_area_id && x.AreaId == area_id && x.WorldId == world_id);
            if (data == null) return null;
            var result = new AreaIdtoDateTime();
            // Adds OpenDateTime seconds to CpGlobalTime.kUnixEpoch, converts the result to local
            // time and formats it with the sortable "s" pattern, yyyy-MM-ddTHH:mm:ss.
            result.open_time_ = CpGlobalTime.kUnixEpoch.AddSeconds(data.OpenDateTime).ToLocalTime().ToString("s");
            result.close_time_ = CpGlobalTime.kUnixEpoch.AddSeconds(data.CloseDateTime).ToLocalTime().ToString("s");
            return result;
        }

        /// <summary>
        /// True while the area's holding period runs.
        /// </summary>
        public static bool CheckOpenRanking(int world_area_id, int area_id, int world_id)
        {
            var data = GetTable().AllData.Find(x => x.WorldAreaId == world_area_id && x.AreaId == area_id && x.WorldId == world_id);
            long now = CpGlobalTime.getUtcNowTimeSec();
            // The open time is inclusive and the close time exclusive. With open 100 and close
            // 200, now 100 gives true and now 200 gives false, and a missing row gives false.
            return data != null && data.OpenDateTime <= now && now < data.CloseDateTime;
        }
    }
}
