/*
 * Sells the equipment items whose user equipment IDs are given and hands the response to the
 * callback.
 */
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 装備売却実行クライアント
    /// </summary>
    public class CpExecuteSellEquipClient
    {
        /// <summary>
        /// 装備売却要求を行う
        /// </summary>
        /// <param name="sell_item_indexes">売却するユーザー装備IDリスト</param>
        /// <param name="callback">応答を受け取るコールバック</param>
        public void DoRequest( List<ulong> sell_item_indexes, Action<ExecuteSellEquipResponse> callback )
        {
   			GenericClient<ExecuteSellEquipRequest, ExecuteSellEquipResponse>.DoRequest(( request ) => {
				// The request references the caller's list object itself rather than a copy.
				request.ueidList = sell_item_indexes;
			}, ( response ) => {
				if( callback != null ) callback( response );
			}, true );
        }
    }
}
