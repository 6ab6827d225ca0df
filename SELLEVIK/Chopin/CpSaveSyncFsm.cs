/*
 * Runs queued save-data sync requests one at a time. The Request overloads enqueue a RequestInfo.
 * Idle checks the queue on every update and moves to Execute, which dequeues one request and runs
 * it. On completion, Execute stores the response in the user's save data, calls the request's
 * callback and returns to Idle. CleaeAllRequest cancels the queued requests, forgets the running
 * one and forces Idle from any state. The queue is created only when Initialize is entered, so
 * Request cannot be used before that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpSaveSyncFsm : CpStateMachineBehaviourBase
    {
        //------------------------------------------------------------
        // クラス定義
        //------------------------------------------------------------

        protected enum StateEvent
        {
            /// <summary>
            /// Finished ends Initialize and Execute, Execute leaves Idle, and ForceReset moves any
            /// state to Idle.
            /// </summary>
            Finished    = 0,
            Execute     = 1,
            ForceReset  = 2,
        }

        //------------------------------------------------------------
        // プロパティ
        //------------------------------------------------------------

        protected Queue<RequestInfo> RequestQueue
        {
            get;
            set;
        }

        /// <summary>
        /// The request Execute last started. It is cleared when that request completes or by
        /// CleaeAllRequest, and its completion handler uses it to decide whether to send Finished.
        /// </summary>
        private RequestInfo running_request_;

        //------------------------------------------------------------
        // ステート
        //------------------------------------------------------------

        protected class Idle : StateBase
        {
            private CpSaveSyncFsm fsm_;

            public override void Enter()
            {
                fsm_ = Owner as CpSaveSyncFsm;
            }
            /// <summary>
            /// Checked on every update, so a request queued while Idle starts on the next update.
            /// </summary>
            public override void Update()
            {
                if (0 < fsm_.RequestQueue.Count) {
                    Fsm.SendEvent((int)StateEvent.Execute);
                }
            }
        }

        private class Initialize : StateBase
        {
            public override void Enter()
            {
                CpSaveSyncFsm fsm    = Owner as CpSaveSyncFsm;
                // Creates the queue and then moves straight on to Idle.
                fsm.RequestQueue = new Queue<CpSaveSyncFsm.RequestInfo>();
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        private class Execute : StateBase
        {
            public override void Enter()
            {
                CpSaveSyncFsm fsm = (CpSaveSyncFsm)this.Owner;
                // Idle sends Execute only when the queue is non-empty, so there is always an item
                // to dequeue here.
                CpSaveSyncFsm.RequestInfo request_info = fsm.RequestQueue.Dequeue();
                fsm.running_request_ = request_info;
                request_info.ExecuteRequest((is_succeede, message, response) => {
                    // The response is saved before the caller's callback runs, whatever the
                    // success flag.
                    fsm.GetGameMain().UserInfo.SetUserSaveData(response);
                    request_info.CompleteCallback(is_succeede, message, request_info.GenericData);
                    // After CleaeAllRequest has cleared running_request_, a late completion still
                    // saves the response and calls the callback, but it sends no Finished, because
                    // the machine was already forced to Idle.
                    if (fsm.running_request_ == request_info) {
                        fsm.running_request_ = null;
                        Fsm.SendEvent((int)StateEvent.Finished);
                    }
                });
            }
        }

        //------------------------------------------------------------
        // リクエスト
        //------------------------------------------------------------

        /// <summary>Kinds of save-sync request the listeners are told of.</summary>
        public enum RequestType
        {
            TcpGetAll,
            TcpPostAll,
            POST_UPDATED_PREV_VERSION,
        }

        /// <summary>
        /// Wraps one SaveDataSyncRequest together with the caller's callback and the data handed
        /// back as that callback's third argument.
        /// </summary>
        public class RequestInfo
        {
            private SaveDataSyncRequest request_;

            public RequestInfo()
            {
                // The parameterless constructor sets a no-op callback and a fresh object. The
                // two-argument constructor then overwrites both with the values given.
                CompleteCallback = (is_succeede, message, generic_data) => {};
                GenericData      = new object();
                request_         = new SaveDataSyncRequest();
            }
            public RequestInfo(Action<bool, string, object> complete_callback, object generic_data)
                :this()
            {
                CompleteCallback = complete_callback;
                GenericData      = generic_data;
            }

            public Action<bool, string, object> CompleteCallback
            {
                get;
                private set;
            }
            public object GenericData
            {
                get;
                private set;
            }
            /// <summary>
            /// The response callback is set on the inner request just before it runs.
            /// </summary>
            public void ExecuteRequest(Action<bool, string, SaveDataSyncResponse> complete_callback)
            {
                request_.CompleteCallback = complete_callback;
                request_.ExecuteRequest();
            }
            public void CancelRequest()
            {
                request_.CancelRequest();
            }
        }

        //------------------------------------------------------------
        // パブリック
        //------------------------------------------------------------

        public void Request(Action<bool, string, object> complete_callback, object generic_data)
        {
            // Only enqueues the request; Idle picks it up on a later update.
            RequestQueue.Enqueue(new RequestInfo(complete_callback, generic_data));
        }
        public void Request(Action<bool, string, object> complete_callback)
        {
            Request(complete_callback, new object());
        }
        /// <summary>
        /// Queues a request whose end is told to the listener: the get events for TcpGetAll, the
        /// post events for the other types.
        /// </summary>
        public void Request(RequestType type, ICpSaveSyncListener listener)
        {
            // For example, TcpPostAll ending in failure calls OnFailed_PostSaveSync(type,
            // user_data), where user_data is the fresh object supplied by the one-argument
            // overload.
            Request((is_succeede, message, user_data) => {
                bool is_get = type == RequestType.TcpGetAll;
                if (is_succeede) {
                    if (is_get) listener.OnSuccessed_GetSaveSync(type, user_data); else listener.OnSuccessed_PostSaveSync(type, user_data);
                } else {
                    if (is_get) listener.OnFailed_GetSaveSync(type, user_data); else listener.OnFailed_PostSaveSync(type, user_data);
                }
            });
        }
        public void CleaeAllRequest()
        {
            // Only queued requests are cancelled here; the running one was already dequeued by
            // Execute.
            foreach (var info in RequestQueue)
            {
                info.CancelRequest();
            }
            RequestQueue.Clear();
            running_request_ = null;
            // ForceReset uses the any-state transition, so Idle is entered from whatever state is
            // current.
            state_machine_.SendEvent((int)StateEvent.ForceReset);
        }

        /// <summary>
        /// 初期化を行います
        /// </summary>
        protected override void InitStateTable()
        {
            AddTransition<Initialize, Idle>((int)StateEvent.Finished);
            AddTransition<Idle, Execute>((int)StateEvent.Execute);
            AddTransition<Execute, Idle>((int)StateEvent.Finished);

            // ForceReset applies from every state, unlike the other events, which each apply to
            // one source state.
            AddAnyTransition<Idle>((int)StateEvent.ForceReset);

            SetStartState<Initialize>();
        }
    }
}
