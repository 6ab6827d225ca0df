/*
 * Posts a batch of game event flags to the server. Each entry of the given
 * CpPostFormat_GameEventFlag becomes a GameEventFlgData, and the response is passed to the
 * callback.
 */
using System.Collections.Generic;
using System;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// イベントフラグPOST 接続クラス
    /// </summary>
    public class CpGameEventFlgChangeClient
    {
        /// <summary>
        /// 要求を行う
        /// </summary>
        /// <param name="data">送信するイベントフラグデータ</param>
        /// <param name="callback">完了時に呼ばれるコールバック</param>
        public void DoRequest( CpPostFormat_GameEventFlag data, Action<GameEventFlgChangeResponse> callback )
        {
   			GenericClient<GameEventFlgChangeRequest, GameEventFlgChangeResponse>.DoRequest(( request ) => {
				// A fresh list is built in FlagInfoList order, with i taken from container_id_ and
				// v from value_; an empty FlagInfoList sends an empty list.
				request.list = new List<GameEventFlgData>();
				foreach( var info in data.FlagInfoList )
				{
					GameEventFlgData tcp_type = new GameEventFlgData();
					tcp_type.i = info.container_id_;
					tcp_type.v = info.value_;
					request.list.Add( tcp_type );
				}
			}, ( response ) => {
				if( callback != null ) callback( response );
			}, true );
        }
    }
}
