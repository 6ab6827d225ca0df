/*
 * Receives the EquipmentChangeAuxEquipResponse on success; this interface declares no failure
 * callback.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// EquipmentChangeAuxEquipRequestの結果が返ってきます。
    /// </summary>
    public interface ICpEquipmentChangeAuxEquipClientListener
    {
        void OnSucceeded_EquipmentChangeAuxEquip(EquipmentChangeAuxEquipResponse response);
    }
}
