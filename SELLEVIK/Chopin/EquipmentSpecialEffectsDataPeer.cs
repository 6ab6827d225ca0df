/*
 * Finds the special-effect entry for an equipment id in the master data's enchant list,
 * substituting new empty objects when the response or the entry is absent.
 */
namespace SELLEVIK.Chopin
{
    public static class EquipmentSpecialEffectsDataPeer
    {
        public static SpecialEffectsResponse GetTable()
        {
            return MasterDataPeer.GetMasterData().EquipmentSpecialEffectsData ?? new SpecialEffectsResponse();
        }

        public static EquipmentSpecialEffectData GetData(int equipment_id)
        {
            // Matches on equipment_id and returns the first entry in list order.
            return (GetTable().enchantEquipmentList.Find(n => n.equipment_id == equipment_id))
                ?? new EquipmentSpecialEffectData();
        }
    }
}
