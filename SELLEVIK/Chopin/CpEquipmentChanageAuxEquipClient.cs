/*
 * Sends the full set of auxiliary equipment assignments to the server. DoRequest fills the
 * request's auxList through GetChangeAuxiliaryEquipmentData, which turns each auxiliary entry of
 * the CpEquipmentInfo into a slot and user-equipment-ID pair. The response goes to the listener
 * when one is given.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 補助装備変更クライアント
    /// </summary>
    public class CpEquipmentChanageAuxEquipClient
    {
        /// <summary>
        /// 要求を行う.
        /// </summary>
        public void DoRequest( CpEquipmentInfo equipment_info, ICpEquipmentChangeAuxEquipClientListener listener )
        {
   			GenericClient<EquipmentChangeAuxEquipRequest, EquipmentChangeAuxEquipResponse>.DoRequest(( request ) => {
				request.auxList = this.GetChangeAuxiliaryEquipmentData( equipment_info );
			}, ( response ) => {
                if( listener != null ) listener.OnSucceeded_EquipmentChangeAuxEquip( response );
			}, true );
        }

        /// <summary>
        /// 補助装備情報データの作成.
        /// </summary>
        private List<ChangeAuxiliaryEquipmentData> GetChangeAuxiliaryEquipmentData( CpEquipmentInfo equipment_info )
        {
            int equipment_count = equipment_info.AuxiliaryEquipmentInfoList.Count;

            // 10 is only the starting capacity, so more entries still fit; an empty
            // AuxiliaryEquipmentInfoList yields an empty auxList.
            List<ChangeAuxiliaryEquipmentData> equipment_list = new List<ChangeAuxiliaryEquipmentData>( 10 );
            for ( int eidx = 0; eidx < equipment_count; eidx++ )
            {
                ChangeAuxiliaryEquipmentData equipment_data =  new ChangeAuxiliaryEquipmentData();

                // Entries keep their source order, so auxList index i mirrors
                // AuxiliaryEquipmentInfoList index i.
                equipment_data.slot = equipment_info.AuxiliaryEquipmentInfoList[eidx].SlotId;
                equipment_data.ueid = equipment_info.AuxiliaryEquipmentInfoList[eidx].UserEquipmentId;

                equipment_list.Add( equipment_data );
            }

            return equipment_list;
        }
    }
}
