/*
 * Asks the server for its current time and passes serverTime to every registered listener. The
 * constructor creates the listener list and registers this resolver once, so DoRequest only builds
 * a fresh request and sends it. DoRequest returns false without sending when VenusClient is not
 * ready. OnStateChanged ignores every state and resends nothing, and OnResponse skips the
 * listeners when the response result is non-zero.
 */
using System;
using System.Collections.Generic;

using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
    public class CpServerTimeUpdateClient : CpClientBase, ICpWebApiResponseResolver
    {
        private List<ICpServerTimeUpdateListener> listener_list_;

        /// <summary>
        /// コンストラクタ<br />
        /// </summary>
        public CpServerTimeUpdateClient()
            : base()
        {
            listener_list_ = new List<ICpServerTimeUpdateListener>();

            // 関連コマンドの初期化
            VenusClient.AddResolver(this);
        }

        /// <summary>
        /// リクエスト機能<br />
        /// </summary>
        public bool DoRequest()
        {
            if (!VenusClient.IsReady)
            {
                return false;
            }

            // コマンドの初期化
            GetServerTimeRequest request = new GetServerTimeRequest();
            request.commandkey = CpTcpClientUtil.GetCommandKey();

            // コマンドの送信発行
            VenusClient.Request<GetServerTimeResponse>(GetServerTimeRequest.CommandID, request, null);

            // true only means that the request was sent, not that a time arrived.
            return true;
        }

        /// <summary>
        /// リスナーを登録する
        /// </summary>
        /// <param name="listener"></param>
        public void AddListener(ICpServerTimeUpdateListener listener)
        {
            // Null and duplicate listeners are ignored.
            if (listener == null || listener_list_.Contains(listener))
            {
                return;
            }

            listener_list_.Add(listener);
        }

        /// <summary>
        /// リスナーを削除する
        /// </summary>
        /// <param name="listener"></param>
        public void RemoveListener(ICpServerTimeUpdateListener listener)
        {
            listener_list_.Remove(listener);
        }

        /// <summary>
        /// ネットワーク状態のチェック<br />
        /// </summary>
        public bool OnStateChanged(CpWebApiPeerState state)
        {
            return false;
        }

        /// <summary>
        /// レスポンス時に呼ばれるメソッド<br />
        /// </summary>
        public bool OnResponse(CpWebApiCommand command)
        {
            // nullだったらreturn
            if (command == null || command.Id != GetServerTimeRequest.CommandID)
            {
                return false;
            }

            GetServerTimeResponse response = command.Parameter as GetServerTimeResponse;
            // 万が一エラーだったらreturn
            if (response.result != 0)
            {
                // A non-zero result returns true, the same value as a delivered update, but no
                // listener is called.
                return true;
            }

            // サーバ時刻の更新
            for (int i = 0; i < listener_list_.Count; i++)
            {
                // Walks listener_list_ itself by index, so when a listener is removed during the
                // loop, the later ones shift down and the next one is skipped in this pass.
                listener_list_[i].OnServerTimeUpdate(response.serverTime);
            }

            return true;
        }
    }
}
