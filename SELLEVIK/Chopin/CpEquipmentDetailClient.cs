/*
 * Fetches the details of one user's equipment item and, as a separate request, the equipment
 * special-effects data. DoRequestSpecialEffects also caches its response in the master data before
 * it calls the callback.
 */
using System;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 装備情報取得クライアント
    /// </summary>
    public class CpEquipmentDetailClient
    {
        /// <summary>
        /// 要求を行う.
        /// </summary>
        public void DoRequest( long user_id, ulong user_equipment_id, Action<EquipmentDetailResponse> callback )
        {
   			GenericClient<EquipmentDetailRequest, EquipmentDetailResponse>.DoRequest( ( request ) =>
            {
				request.userId = user_id;
				request.ueid = user_equipment_id;
			}, ( response ) =>
            {
				if( callback != null ) callback( response );
			}, true );
        }

        /// <summary>
        /// 装備特殊効果情報を取得します。
        /// </summary>
        public void DoRequestSpecialEffects( Action<SpecialEffectsResponse> callback )
        {
            GenericClient<SpecialEffectsRequest, SpecialEffectsResponse>.DoRequest((request) =>
            {
            }, ( response ) =>
            {
                // The cache is written before the callback runs, even when the callback is null,
                // so the callback already sees the new data through MasterDataPeer.
                MasterDataPeer.GetMasterData().EquipmentSpecialEffectsData = response;
                if( callback != null ) callback( response );
            }, true);
        }
    }
}
