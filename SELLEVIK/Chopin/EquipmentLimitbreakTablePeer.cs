/*
 * Queries equipment limit-break rows by rarity and element, and finds the highest rank defined for
 * a pair. GetTable falls back to a new empty table when the master data lacks one, so the list
 * queries return empty results instead of failing.
 */
using System.Collections.Generic;
using System.Linq;

namespace SELLEVIK.Chopin
{
    public static class EquipmentLimitbreakTablePeer
    {
        public static EquipmentLimitbreakTable GetTable()
        {
            var master_data = MasterDataPeer.GetMasterData().EquipmentLimitbreakTable;
            return master_data != null ? master_data : new EquipmentLimitbreakTable();
        }

        public static List<EquipmentLimitbreakTable.EquipmentLimitbreakData> GetDatasByRarityAndElement(int rarity_id, EnumDefine.Element element)
        {
            return GetTable().GetAllData.FindAll((data) =>
            {
                // The element enum is cast to int to compare with ElementId.
                return (data.RarityId == rarity_id) && (data.ElementId == (int)element);
            });
        }

        public static int GetMaxLimitbreak(int rarity_id, EnumDefine.Element element)
        {
            var datas = GetDatasByRarityAndElement(rarity_id, element);
            // With no rows for the pair, the maximum limit break is 0.
            if (datas.Count <= 0)
            {
                return 0;
            }

            // Sorts ascending by Rank so that Last holds the largest. For example, ranks 2, 0 and
            // 1 give 2.
            datas.Sort((x, y) => { return x.Rank - y.Rank; });
            return datas.Last().Rank;
        }

        public static EquipmentLimitbreakTable.EquipmentLimitbreakData GetByRarityAndElement(int rarity_id, EnumDefine.Element element, int limit_break_count)
        {
            // Unlike the other lookups in this group, there is no fallback object here. The result
            // is whatever Find gives when no row has this rarity, element and rank.
            return GetTable().GetAllData.Find((e) =>
            {
                return (e.RarityId == rarity_id) && (e.ElementId == (int)element) && (e.Rank == limit_break_count);
            });
        }
    }
}
