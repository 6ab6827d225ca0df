/*
 * Fetches the gacha history. The request takes no parameters, the response goes to the callback
 * when one is given, and Destruct has nothing to release.
 */
using System;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ガチャ履歴情報取得クライアント
    /// </summary>
    public class CpGachaHistoryClient
    {
        /// <summary>
        /// 要求を行う.
        /// </summary>
        public void DoRequest( Action<GachaHistoryResponse> callback )
        {
   			GenericClient<GachaHistoryRequest, GachaHistoryResponse>.DoRequest( ( request ) => {
			}, ( response ) => {
				if( callback != null ) callback( response );
			}, true );
        }

        /// <summary>
        /// 後始末.
        /// </summary>
        public void Destruct()
        {
        }
    }
}
