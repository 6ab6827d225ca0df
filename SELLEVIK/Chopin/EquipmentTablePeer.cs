/*
 * Looks up equipment rows by id, by rarity and kind, or by rarity and position, and decides
 * whether an item can be equipped for a tribe and gender. GetTable returns a new empty table when
 * the master data has none.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    public static class EquipmentTablePeer
    {
        public static EquipmentTable GetTable()
        {
            var master_data = MasterDataPeer.GetMasterData().EquipmentTable;
            return master_data != null ? master_data : new EquipmentTable();
        }

        public static EquipmentTable.EquipmentData GetByPk(int id)
        {
            // An unknown id gives a new default EquipmentData instead of null.
            return GetTable().GetAllData.Find(e => (e.EquipmentId == id))
                ?? new EquipmentTable.EquipmentData();
        }

        public static List<EquipmentTable.EquipmentData> GetByEquipmentKind(int rarity, int kind)
        {
            // Both the rarity and the kind must match; the result is a new list in table order.
            return GetTable().GetAllData.FindAll(e => (e.RarityId == rarity && e.EquipmentKind == kind));
        }

        public static List<EquipmentTable.EquipmentData> GetByEquipmentPos(int rarity, int pos)
        {
            // Same filter as the kind query, but on EquipmentPosition.
            return GetTable().GetAllData.FindAll(e => (e.RarityId == rarity && e.EquipmentPosition == pos));
        }

        public static bool CheckEquipped(int id, int tribe, int gender)
        {
            var equipment_data = GetByPk(id);
            if(equipment_data != null)
            {
                // tribe 0 allows any equipment. Otherwise the tribe must match, and the
                // equipment gender must be 0 or match the given gender.
                return (tribe == 0) || (equipment_data.TribeId == tribe && (equipment_data.GenderId == 0 || equipment_data.GenderId == gender));
            }

            // Returned only when the lookup gives null, so a missing row counts as equippable.
            return true;
        }
    }
}
