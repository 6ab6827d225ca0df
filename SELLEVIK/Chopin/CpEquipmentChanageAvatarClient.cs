/*
 * Sends the visible look of six equipment slots: head, armor, gauntlet, boots, main weapon and
 * shield. For each slot the request gets the chosen equipment ID and a hide flag. The response
 * goes to the listener when one is given.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 装備見た目変更クライアント
    /// </summary>
    public class CpEquipmentChanageAvatarClient
    {
        /// <summary>
        /// 要求を行う.
        /// </summary>
        public void DoRequest( CpEquipmentLooksInfo looks_info, ICpEquipmentChangeAvatarClientListener listener )
        {
   			GenericClient<EquipmentChangeAvatarRequest, EquipmentChangeAvatarResponse>.DoRequest(( request ) => {
                request.he = looks_info.HeadId;
                request.ae = looks_info.ArmorId;
                request.ge = looks_info.GauntletId;
                request.be = looks_info.BootsId;
                request.rw = looks_info.MainWeaponId;
                request.lw = looks_info.ShieldId;

                // Hide flags go out as ints: IsInvisibleHead true sends hhe 1 and false sends hhe
                // 0, and the slot's ID is sent either way.
                request.hhe = looks_info.IsInvisibleHead ? 1 : 0;
                request.hae = looks_info.IsInvisibleArmor ? 1 : 0;
                request.hge = looks_info.IsInvisibleGauntlet ? 1 : 0;
                request.hbe = looks_info.IsInvisibleBoots ? 1 : 0;
                request.hrw = looks_info.IsInvisibleMainWeapon ? 1 : 0;
                request.hlw = looks_info.IsInvisibleShield ? 1 : 0;
			}, ( response ) => {
                if( listener != null ) listener.OnSucceeded_EquipmentChangeAvatar( response );
			}, true );
        }
    }
}
