/*
 * Sends a ten-slot equipment loadout, the six main slots plus four sub-weapon slots. Each ID is
 * copied from CpEquipmentInfo into its short request field, and the response is passed to the
 * listener when one is present.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 装備変更クライアント
    /// </summary>
    public class CpEquipmentChanageClient
    {
        /// <summary>
        /// 要求を行う.
        /// </summary>
        public void DoRequest( CpEquipmentInfo equipment_info, ICpEquipmentChangeClientListener listener )
        {
   			GenericClient<EquipmentChangeRequest, EquipmentChangeResponse>.DoRequest(( request ) => {
                request.he = equipment_info.HeadId;
                request.ae = equipment_info.ArmorId;
                request.be = equipment_info.BootsId;
                request.ge = equipment_info.GauntletId;
                request.lw = equipment_info.ShieldId;
                request.rw = equipment_info.MainWeaponId;
                // Sub-weapon slots 1 to 4 map to request fields s1 to s4.
                request.s1 = equipment_info.SubWeapon1Id;
                request.s2 = equipment_info.SubWeapon2Id;
                request.s3 = equipment_info.SubWeapon3Id;
                request.s4 = equipment_info.SubWeapon4Id;
			}, ( response ) => {
                if( listener != null ) listener.OnSucceeded_EquipmentChange( response );
			}, true );
        }
    }
}
