/*
 * Finds the equipment element row for a group and an element. When no row matches, a new default
 * row is returned.
 */
namespace SELLEVIK.Chopin {
    public static class EquipmentElementTablePeer
    {
        public static EquipmentElementTable GetTable()
        {
            return MasterDataPeer.GetMasterData().EquipmentElementTable;
        }
        public static EquipmentElementTable.EquipmentElementData GetElementData(int group_id, EnumDefine.Element element)
        {
            // The enum is cast to int to compare with ElementId; both the group and the element
            // must match on the same row.
            return GetTable().GetAllData.Find(e => (e.EquipmentElementGroup == group_id && e.ElementId == (int)element))
                ?? new EquipmentElementTable.EquipmentElementData();
        }
    }
}
