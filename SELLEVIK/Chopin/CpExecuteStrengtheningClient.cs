/*
 * Runs a smithing request on one base equipment item, using the listed items as materials, and
 * passes the response to the callback.
 */
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 鍛冶実行クライアント
    /// </summary>
    public class CpExecuteStrengtheningClient
    {
        /// <summary>
        /// 鍛冶要求を行う
        /// </summary>
        /// <param name="user_equipment_id">鍛冶対象装備のユーザー装備ID</param>
        /// <param name="materials_index">素材となる装備のユーザー装備IDリスト</param>
        /// <param name="callback">応答を受け取るコールバック</param>
        public void DoRequest( ulong user_equipment_id, List<ulong> materials_index, Action<ExecuteStrengtheningResponse> callback )
        {
   			GenericClient<ExecuteStrengtheningRequest, ExecuteStrengtheningResponse>.DoRequest(( request ) => {
				// baseUeid is the item being smithed, and materialUeidList holds the caller's list
				// object itself rather than a copy.
				request.baseUeid = user_equipment_id;
				request.materialUeidList = materials_index;
			}, ( response ) => {
				if( callback != null ) callback( response );
			}, true );
        }
    }
}
