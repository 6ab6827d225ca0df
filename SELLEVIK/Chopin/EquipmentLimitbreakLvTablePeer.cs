/*
 * Reads equipment limit-break level rows by rarity and limit-break count, and turns a matching row
 * into a level cap.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    public static class EquipmentLimitbreakLvTablePeer
    {
        public static EquipmentLimitbreakLvTable GetTable()
        {
            return MasterDataPeer.GetMasterData().EquipmentLimitbreakLvTable;
        }

        public static List<EquipmentLimitbreakLvTable.EquipmentLimitbreakLvData> GetDatas(int rarity_id)
        {
            // Returns every row for the rarity, in table order; an unknown rarity gives an empty
            // list.
            return GetTable().GetAllData.FindAll((data) =>
            {
                return (data.RarityId == rarity_id);
            });
        }

        public static EquipmentLimitbreakLvTable.EquipmentLimitbreakLvData GetData(int rarity_id, int limitbreak_count)
        {
            // Both the rarity and the limit-break count must match on one row. A miss yields a new
            // default row instead of null.
            return GetTable().GetAllData.Find((data) => { return (data.RarityId == rarity_id && data.LimitbreakCount == limitbreak_count); })
                ?? new EquipmentLimitbreakLvTable.EquipmentLimitbreakLvData();
        }

        /// <summary>
        /// レベル上限算出
        /// </summary>
        public static int CalculateMaxLevel(int rarity_id, int limitbreak_count)
        {
            // When no row exists, the cap is the EquipmentLimitbreakLvMax of a freshly constructed
            // data object.
            return GetData(rarity_id, limitbreak_count).EquipmentLimitbreakLvMax;
        }
    }
}
