/*
 * Receives the EquipmentChangeAvatarResponse on success; only the success case is declared.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// EquipmentChangeAvatarRequestの結果が返ってきます。
    /// </summary>
    public interface ICpEquipmentChangeAvatarClientListener
    {
        void OnSucceeded_EquipmentChangeAvatar(EquipmentChangeAvatarResponse response);
    }
}
