/*
 * Receives the EquipmentChangeResponse when the equipment change request succeeds.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// EquipmentChangeRequestの結果が返ってきます。
    /// </summary>
    public interface ICpEquipmentChangeClientListener
    {
        void OnSucceeded_EquipmentChange(EquipmentChangeResponse response);
    }
}
