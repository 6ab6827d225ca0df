/*
 * Tells the server to retire the quest identified by quest_status_id and reports the
 * QuestRetireResponse to every registered listener. DoRequest registers this resolver, keeps the
 * built request in request_param_, sends it, and then sets IsDetectConnectError. OnStateChanged
 * resends the kept request on each Connected state, and OnResponse clears the flag for any reply
 * that carries this command id. Replies go through DispatchListenerEvent, with null standing in
 * for an error reply. Destruct resets the flag and removes the resolver, and it leaves the
 * listener list as it is.
 */
using System;
using System.Collections.Generic;

using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
    public class CpQuestRetireClient : CpClientBase, ICpWebApiResponseResolver
    {
        private QuestRetireRequest request_param_;

        private List<ICpQuestRetireListener> listener_list_ = new List<ICpQuestRetireListener>();

        public CpQuestRetireClient()
            : base()
        {
        }

        public void DoRequest(int quest_status_id)
        {
            // コマンドの初期化
            VenusClient.AddResolver(this);

            request_param_ = new QuestRetireRequest();
            request_param_.commandkey = CpTcpClientUtil.GetCommandKey();
            request_param_.quest_status_id = quest_status_id;

            // コマンドの送信発行
            VenusClient.Request<QuestRetireResponse>(QuestRetireRequest.CommandID, request_param_, null);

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

        public void AddListener(ICpQuestRetireListener listener)
        {
            // Duplicates are ignored, so a listener registered twice is still called only once per
            // reply.
            if (listener_list_.Contains(listener))
            {
                return;
            }

            listener_list_.Add(listener);
        }

        public void RemoveListener(ICpQuestRetireListener listener)
        {
            // List.Remove drops only the first match and does nothing when the listener is absent.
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
                    VenusClient.Request<QuestRetireResponse>(QuestRetireRequest.CommandID, request_param_, null);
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

            if (QuestRetireRequest.CommandID == command.Id)
            {
                //　成功したら、通信エラー抑止を解除
                VenusClient.IsDetectConnectError = false;

                if (command.ErrorCode != 0)
                {
                    // On a non-zero ErrorCode the listeners receive null instead of the response.
                    this.DispatchListenerEvent(null);
                    return true;
                }

                if (command.Parameter == null)
                {
                }

                // The explicit cast passes a null Parameter on as null.
                this.DispatchListenerEvent((QuestRetireResponse)command.Parameter);

                return true;
            }

            return false;
        }

        /// <summary>
        /// The listeners are copied before the loop, so a listener may remove itself inside its
        /// own handler.
        /// </summary>
        private void DispatchListenerEvent(QuestRetireResponse response)
        {
            // Because the loop walks the snapshot, a listener that another listener removed
            // earlier in the same pass still gets this response.
            var listeners = listener_list_.ToArray();
            for (int i = 0, unsafe_list_length = listeners.Length; i < unsafe_list_length; i++)
             {
                listeners[i].OnQuestRetireResponse(response);
             }
        }
    }
}
