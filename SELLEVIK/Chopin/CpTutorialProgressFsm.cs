/*
 * Sends tutorial progress posts one at a time. Request queues a progress value with an optional
 * callback. The start state, Initialize, does nothing until the first Request fires StartIdle.
 * IdleState then polls the queue on every Update and moves to PostProgressState once any entry is
 * waiting. That state dequeues one entry, waits for one end of frame, creates a fresh client and
 * posts; success runs the entry's callback and returns to idle, while failure reposts the same
 * entry. Awake must create the queue before any Request or Update touches it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    /// <summary> チュートリアルの進行度 </summary>
    public class CpTutorialProgressFsm : CpStateMachineBehaviourBase
    {
        /// <summary> ステートイベント</summary>
        protected enum StateEvent
        {
            /// <summary> 終了 </summary>
            Finished = 0,

            /// <summary> 待機状態への変化</summary>
            StartIdle = 1,
        }

        #region State
        /// <summary> リクエスト情報 </summary>
        protected class RequestInfo
        {
            private TutorialProgress progress_;
            private Action callback_;

            /// <summary>
            /// The parameterless constructor is private, so every instance carries the progress and
            /// callback given to the public constructor.
            /// </summary>
            private RequestInfo() { }

            /// <summary> コンストラクタ </summary>
            public RequestInfo(TutorialProgress progress, Action callback)
            {
                this.progress_ = progress;
                this.callback_ = callback;
            }

            /// <summary> 進行度 </summary>
            public TutorialProgress Progress { get { return progress_; } }

            /// <summary> コールバックするメソッド </summary>
            public System.Action CallbackTarget { get { return callback_; } }
        }

        /// <summary> 待機中ステート </summary>
        protected class IdleState : CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase
        {
            private CpTutorialProgressFsm tutorial_progress_fsm_;

            public override void Enter()
            {
                // The owner is cached on entry because Update reads its queue every frame.
                this.tutorial_progress_fsm_ = Owner as CpTutorialProgressFsm;
            }

            public override void Update()
            {
                // Any waiting entry ends idling, and the transition table maps Finished from
                // IdleState to PostProgressState.
                if (0 < tutorial_progress_fsm_.queue_.Count)
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                }
            }
        }


        /// <summary>初期化ステート</summary>
        protected class Initialize : CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase
        {
            public override void Enter()
            {
            }
        }

        /// <summary>チュートリアル進行度POST中</summary>
        protected class PostProgressState : CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase, ICpTutorialProgressClientListener
        {
            private CpTutorialProgressFsm tutorial_progress_fsm_;
            private RequestInfo info_;
            private IEnumerator delay_enter_;

            public override void Enter()
            {
                this.tutorial_progress_fsm_ = Owner as CpTutorialProgressFsm;
                // The dequeue happens on entry, so each visit consumes exactly one request. Only
                // IdleState leads here, and it leaves only when the queue is non-empty.
                info_ = tutorial_progress_fsm_.queue_.Dequeue();
                // The routine is kept so that Exit can stop a post that has not started yet.
                delay_enter_ = DelayEnter();
                tutorial_progress_fsm_.StartCoroutineCall(delay_enter_);
            }

            public override void Exit()
            {
                // This stops a delayed post that is still pending, so it cannot create a client
                // after the state has been left.
                if (null != delay_enter_)
                {
                    tutorial_progress_fsm_.StopCoroutine(delay_enter_);
                }
                if (null != tutorial_progress_fsm_.Client)
                {
                    // The client reference is dropped so the next visit starts from a new one.
                    tutorial_progress_fsm_.Client = null;
                }
            }

            /// <summary>
            /// DelayEnter
            /// </summary>
            /// <returns></returns>
            protected IEnumerator DelayEnter()
            {
                // 1フレーム待機
                for (int i = 0; i < 1; i++)
                {
                    // The loop runs once, deferring the post by one end of frame.
                    yield return new UnityEngine.WaitForEndOfFrame();
                }
                // A new client is created on every attempt, retries included.
                tutorial_progress_fsm_.Client = new CpTutorialProgressClient();
                // This state is passed as the listener for the outcome of the request.
                tutorial_progress_fsm_.Client.DoRequest(info_.Progress, this);
            }

            public void OnSucceededRequest(TutorialProgressResponse response)
            {
                // The callback is optional; Request defaults it to null, and a null is skipped.
                if (null != info_ && null != info_.CallbackTarget)
                {
                    info_.CallbackTarget();     //任意の処理呼び出し
                }
                // Finished from PostProgressState returns to IdleState, which picks up the next
                // queued entry.
                Fsm.SendEvent((int)StateEvent.Finished);
            }

            public void OnFailedRequest()
            {
                // リトライ
                delay_enter_ = DelayEnter();
                // A retry reuses info_, so the same progress is posted again with no attempt
                // limit, and later entries wait behind it.
                tutorial_progress_fsm_.StartCoroutineCall(delay_enter_);
            }
        }
        #endregion

        #region メンバ変数・プロパティ

        /// <summary>リクエストバックアップ</summary>
        protected Queue<RequestInfo> queue_;

        /// <summary>クライアント</summary>
        private CpTutorialProgressClient client_;
        private CpTutorialProgressClient Client { get { return this.client_; } set { this.client_ = value; } }

        #endregion

        #region メソッド

        /// <summary>
        /// Awake
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // The queue is created after base.Awake and before any Request can enqueue into it.
            this.queue_ = new Queue<RequestInfo>();
        }

        /// <summary>
        /// ステート初期化
        /// </summary>
        protected override void InitStateTable()
        {
            // StartIdle moves to IdleState from any state, including Initialize.
            state_machine_.AddAnyTransition<IdleState>((int)StateEvent.StartIdle);
            // These two Finished transitions form the idle → post → idle loop.
            state_machine_.AddTransition<IdleState, PostProgressState>((int)StateEvent.Finished);
            state_machine_.AddTransition<PostProgressState, IdleState>((int)StateEvent.Finished);
            // Initialize has no exits of its own, so the machine stays there until StartIdle.
            state_machine_.SetStartState<Initialize>();
        }

        /// <summary>リクエストする</summary>
        public void Request(TutorialProgress progress, Action callback = null)
        {
            // Only a call made while still in Initialize starts idling; later calls only enqueue.
            if (state_machine_.CurrentState is Initialize)
            {
                StartIdle();
            }
            // Entries are served in FIFO order.
            this.queue_.Enqueue(new RequestInfo(progress, callback));
        }

        /// <summary>待機状態スタートする</summary>
        public void StartIdle()
        {
            // This is public, so polling can also begin without a Request.
            state_machine_.SendEvent((int)StateEvent.StartIdle);
        }
        #endregion
    }
}
