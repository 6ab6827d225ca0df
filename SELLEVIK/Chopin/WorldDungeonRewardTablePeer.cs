/*
 * Filters the world dungeon reward table from MasterDataPeer down to rows whose DeleteFlg is 0. It
 * does this by id, for the whole table, or by dungeon id and reward type.
 */
using System.Collections.Generic;
using System.Linq;

namespace SELLEVIK.Chopin
{
    public static class WorldDungeonRewardTablePeer
    {
        public static WorldDungeonRewardTable GetTable()
        {
            return MasterDataPeer.GetMasterData().WorldDungeonRewardTable;
        }

        public static WorldDungeonRewardTable.WorldDungeonRewardData GetByPrimaryKey(int id)
        {
            var records = GetTable().GetAllData.Where(n => n.WorldDungeonRewardId == id && n.DeleteFlg == 0);
            // Unlike the lookups in the other peers, a missing or flagged id yields null here, not
            // an empty record.
            if (!records.Any()) return null;
            return records.First();
        }

        public static List<WorldDungeonRewardTable.WorldDungeonRewardData> GetRecords()
        {
            var records = GetTable().GetAllData.Where(n => n.DeleteFlg == 0);
            // ToList copies the matching rows into a new list, so changing that list leaves the
            // table untouched.
            return records.ToList();
        }

        public static List<WorldDungeonRewardTable.WorldDungeonRewardData> GetWorldDungeonRecords(int world_dungeon_id, int world_dungeon_reward_type)
        {
            var records = GetTable().GetAllData.Where(n => n.DeleteFlg == 0
                                                         && n.WorldDungeonId == world_dungeon_id
                                                         && n.WorldDungeonRewardType == world_dungeon_reward_type);
            return records.ToList();
        }
    }
}
