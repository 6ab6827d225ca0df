/*
 * Sends a SendSecurityKeyRequest that carries only a command key and reports the
 * SendSecurityKeyResponse to every registered listener. DoRequest registers this resolver, stores
 * the request in request_param_, sends it, and then sets IsDetectConnectError to true.
 * OnStateChanged resends the stored request each time the peer reports Connected. OnResponse
 * handles only this command id: it resets the flag and dispatches the response, or null for a
 * non-zero ErrorCode. Destruct resets the flag and removes the resolver without touching the
 * listeners.
 */
using System;
using System.Collections.Generic;

using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
    public class CpSendSecurityKeyClient : CpClientBase, ICpWebApiResponseResolver
    {
        private SendSecurityKeyRequest request_param_;

        private List<ICpSendSecurityKeyListener> listener_list_ = new List<ICpSendSecurityKeyListener>();

        public CpSendSecurityKeyClient()
            : base()
        {
        }

        public void DoRequest()
        {
            // コマンドの初期化
            VenusClient.AddResolver(this);

            request_param_ = new SendSecurityKeyRequest();
            request_param_.commandkey = CpTcpClientUtil.GetCommandKey();

            // コマンドの送信発行
            VenusClient.Request<SendSecurityKeyResponse>(SendSecurityKeyRequest.CommandID, request_param_, null);

            // 通信エラーが起こっても，ダイアログを表示しない
            VenusClient.IsDetectConnectError = true;
        }

        public void Destruct()
        {
            if (VenusClient != null)
            {
                VenusClient.IsDetectConnectError = false;

                VenusClient.RemoveResolver(this);
            }
        }

        public void AddListener(ICpSendSecurityKeyListener listener)
        {
            // A listener that is already present is not added again, so each listener is called
            // once per dispatch.
            if (listener_list_.Contains(listener))
            {
                return;
            }

            listener_list_.Add(listener);
        }

        public void RemoveListener(ICpSendSecurityKeyListener listener)
        {
            // Removing an absent listener does nothing.
            listener_list_.Remove(listener);
        }

        // CpWebApiCommandResolver.OnStateChanged()の実装
        public bool OnStateChanged(CpWebApiPeerState state)
        {
            switch (state)
            {
                case CpWebApiPeerState.Disconnected:
                    break;

                case CpWebApiPeerState.Connecting:
                    break;

                case CpWebApiPeerState.Connected:
                    // 接続完了してたら発行
                    VenusClient.Request<SendSecurityKeyResponse>(SendSecurityKeyRequest.CommandID, request_param_, null);
                    break;

                case CpWebApiPeerState.Disconnecting:
                    break;
            }

            // Returns false for every state.
            return false;
        }


        // CpWebApiCommandResolver.OnResponse()の実装
        public bool OnResponse(CpWebApiCommand command)
        {
            if (command == null)
            {
                return false;
            }

            if (SendSecurityKeyRequest.CommandID == command.Id)
            {
                //　成功したら、通信エラー抑止を解除
                VenusClient.IsDetectConnectError = false;
                
                if (command.ErrorCode != 0)
                {
                    // Listeners must cope with null here, since an error reply carries no response
                    // to them.
                    this.DispatchListenerEvent(null);
                    return true;
                }

                if (command.Parameter == null)
                {
                }

                // The explicit cast lets a null Parameter through as null.
                this.DispatchListenerEvent((SendSecurityKeyResponse)command.Parameter);

                return true;
            }

            return false;
        }

        /// <summary>
        /// The list is copied once. Listeners added during dispatch are skipped, and a listener
        /// may remove itself during dispatch.
        /// </summary>
        private void DispatchListenerEvent(SendSecurityKeyResponse response)
        {
            // A listener removed by an earlier one during this pass is still called, because the
            // loop walks the copied array.
            var listeners = listener_list_.ToArray();
            for (int i = 0, unsafe_list_length = listeners.Length; i < unsafe_list_length; i++)
             {
                listeners[i].OnSendSecurityKeyResponse(response);
             }
        }
    }
}
