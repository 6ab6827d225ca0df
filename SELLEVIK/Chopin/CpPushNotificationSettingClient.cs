/*
 * Sends the device token and the push-notice setting to the server and reports the
 * PushNotificationSettingResponse to every registered listener instead of to a single callback.
 * DoRequest registers this resolver, builds and keeps request_param_, sends it, and only then
 * turns IsDetectConnectError on. OnResponse turns the flag off for any reply to this command,
 * whether it succeeded or not. The kept request is sent again whenever the peer reports Connected.
 * listener_list_ holds the listeners without duplicates, and Destruct resets the flag and removes
 * the resolver but leaves the listeners in place.
 */
using System;
using System.Collections.Generic;

using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
    public class CpPushNotificationSettingClient : CpClientBase, ICpWebApiResponseResolver
    {
        private PushNotificationSettingRequest request_param_;

        private List<ICpPushNotificationSettingListener> listener_list_ = new List<ICpPushNotificationSettingListener>();

        public CpPushNotificationSettingClient()
            : base()
        {
        }

        /// <summary>
        /// With no arguments, the request carries a null device token and a pushNotice of 0.
        /// </summary>
        public void DoRequest(string device_token = null, int is_push_notification = 0)
        {
            // コマンドの初期化
            VenusClient.AddResolver(this);

            request_param_ = new PushNotificationSettingRequest();
            request_param_.commandkey = CpTcpClientUtil.GetCommandKey();
            request_param_.deviceToken = device_token;
            request_param_.pushNotice = is_push_notification;

            // コマンドの送信発行
            VenusClient.Request<PushNotificationSettingResponse>(PushNotificationSettingRequest.CommandID, request_param_, null);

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

        public void AddListener(ICpPushNotificationSettingListener listener)
        {
            // Adding a listener that is already in the list does nothing, so each listener is
            // called at most once per reply.
            if (listener_list_.Contains(listener))
            {
                return;
            }

            listener_list_.Add(listener);
        }

        public void RemoveListener(ICpPushNotificationSettingListener listener)
        {
            // Removing a listener that is not in the list does nothing.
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
                    VenusClient.Request<PushNotificationSettingResponse>(PushNotificationSettingRequest.CommandID, request_param_, null);
                    break;

                case CpWebApiPeerState.Disconnecting:
                    break;
            }

            return false;
        }


        // CpWebApiCommandResolver.OnResponse()の実装
        public bool OnResponse(CpWebApiCommand command)
        {
            if (command == null)
            {
                return false;
            }

            if (PushNotificationSettingRequest.CommandID == command.Id)
            {
                //　成功したら、通信エラー抑止を解除
                VenusClient.IsDetectConnectError = false;

                if (command.ErrorCode != 0)
                {
                    // Listeners get null on an error reply, so their handler must accept a null
                    // response.
                    this.DispatchListenerEvent(null);
                    return true;
                }

                if (command.Parameter == null)
                {
                }

                // A null Parameter is dispatched as null through the explicit cast.
                this.DispatchListenerEvent((PushNotificationSettingResponse)command.Parameter);

                return true;
            }

            return false;
        }

        /// <summary>
        /// The list is copied once. Listeners added during dispatch are skipped, and one may be
        /// removed during dispatch.
        /// </summary>
        private void DispatchListenerEvent(PushNotificationSettingResponse response)
        {
            // A listener removed by an earlier listener in the same pass is still called, because
            // the loop walks the snapshot rather than listener_list_.
            var listeners = listener_list_.ToArray();
            for (int i = 0, unsafe_list_length = listeners.Length; i < unsafe_list_length; i++)
             {
                listeners[i].OnPushNotificationSettingResponse(response);
             }
        }
    }
}
