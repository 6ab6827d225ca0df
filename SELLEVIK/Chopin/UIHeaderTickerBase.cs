/*
 * Keeps the shared message queue and open state for header tickers. Messages are queued, and
 * SetNextMessage shows the oldest one only while the ticker is Closed. Setup must run first,
 * because it looks up the chat client FSM to register the derived listener and creates the queue.
 * Showing sets the state to Opened, and only OnDisable sets it back to Closed, so a later
 * SetNextMessage shows another message only after the object has been disabled. Pause and Restart
 * move between Opened and Pause, keeping the earlier state in before_open_state_.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	using System;
	using UI = UnityEngine.UI;

    /// <summary>ヘッダー　ティッカー</summary>
    public class UIHeaderTickerBase : CpApplicationUIBase
    {
        //==============================================================================
        /// <summary>メッセージ表示状態</summary>
        protected enum State
        {
            Opened,
            Closed,
            Pause,
        }

        //==============================================================================
        /// <summary>メッセージを表示するテキスト</summary>
        [SerializeField]
        protected global::UnityEngine.UI.Text txt_message_;
        /// <summary>チャットクライアントのFSM</summary>
        private CpChatClientFsm chatclient_fsm_;
        /// <summary>表示するメッセージのキュー</summary>
        private Queue<string> message_queue_;

        /// <summary> 表示状態 </summary>
        protected State open_state_;
        /// <summary> 一時停止前の表示状態 </summary>
        protected State before_open_state_;

        /// <summary> 開き終わったあとアクション </summary>
        private Action opened_action_;

        //==============================================================================
        // property
        //==============================================================================
        /// <summary> メッセージのキュー </summary>
        protected Queue<string> MessageQueue { get { return message_queue_; } }
        /// <summary> 開き終わったあとのアクション </summary>
        public Action OpenedAction { set { opened_action_ = value; } }

        //==============================================================================
        // unity method
        //==============================================================================
        void Awake()
        {
            open_state_ = State.Closed;
            before_open_state_ = State.Closed;
        }

        /// <summary> 破棄時</summary>
        protected override void OnDestroy()
        {
            // Relies on Setup having created the queue.
            message_queue_.Clear();

            base.OnDestroy();
        }

        //==============================================================================
        // function
        //==============================================================================

        /// <summary> 表示</summary>
        public void Show(Action action)
        {
            // Wraps the action in a null check, so passing null is allowed.
            OpenAnimation(()=>
                {
                    if (action != null)
                    {
                        action();
                    }
                });
        }

        /// <summary> 非表示</summary>
        public void Hide(Action action)
        {
            CloseAnimation(()=>
                {
                    if (action != null)
                    {
                        action();
                    }
                });
        }

        /// <summary> 一時停止</summary>
        virtual public void Pause()
        {
            // Only an opened ticker can be paused, and in any other state Pause does nothing.
            if (open_state_ == State.Opened)
            {
                before_open_state_ = open_state_;
                open_state_ = State.Pause;
                SetActive(false);
            }
        }

        /// <summary> 再起動</summary>
        virtual public void Restart()
        {
            if (open_state_ == State.Pause)
            {
                // Returns to the state that Pause stored, which it saved as Opened.
                open_state_ = before_open_state_;
            }
            // After restoring, a closed ticker with waiting messages starts the next one, while an
            // opened one is made active again.
            if (open_state_ == State.Closed && message_queue_.Count > 0)
            {
                SetNextMessage();
            }
            else if (open_state_ == State.Opened)
            {
                SetActive(true);
            }
        }

        void OnDisable()
        {
            // This is the only place the state moves back to Closed, which lets the next queued
            // message be shown.
            if (open_state_ == State.Opened)
            {
                open_state_ = State.Closed;
            }
        }

        //==============================================================================
        // protected function
        //==============================================================================

        /// <summary> UIを初期化</summary>
        protected void Setup(ITickerListener receiver)
        {
            GetChatClientFsm();

            // Without a CpChatClientFsm in the scene no listener is registered, but the queue is
            // still created.
            if (chatclient_fsm_ != null)
            {
                chatclient_fsm_.AddListener(receiver);
            }

            if (message_queue_ == null)
            {
                message_queue_ = new Queue<string>();
            }

            open_state_ = State.Closed;
        }

        /// <summary>
        /// Same as the ticker overload, except that the receiver is registered as a maintenance
        /// alert listener.
        /// </summary>
        protected void Setup(IMaintenanceAlertListener receiver)
        {
            GetChatClientFsm();

            if (chatclient_fsm_ != null)
            {
                chatclient_fsm_.AddListener(receiver);
            }

            if (message_queue_ == null)
            {
                message_queue_ = new Queue<string>();
            }

            open_state_ = State.Closed;
        }

        /// <summary> メッセージキューにメッセージを追加</summary>
        public void AddTextMessage(string message)
        {
            message_queue_.Enqueue(message);
        }

        /// <summary> メッセージを表示</summary>
        protected void SetNextMessage()
        {
            if (open_state_ == State.Closed && message_queue_.Count > 0)
            {
                // Marking Opened before the animation starts means messages that arrive meanwhile
                // wait in the queue instead of starting a second show.
                open_state_ = State.Opened;

				// テキストを設定
                string message = message_queue_.Dequeue();
                if (txt_message_ != null)
                {
                    txt_message_.text = message;
                }

                // opened_action_ is read when the open animation completes, so the value set by
                // then is the one used.
                Show(()=>
                    {
                        if (opened_action_ != null)
                        {
                            opened_action_();
                        }
                    });
            }
        }

        protected CpChatClientFsm GetChatClientFsm()
        {
            if (null == chatclient_fsm_)
            {
                // A found FSM is cached, and while none is found each call searches again.
                chatclient_fsm_ = UnityEngine.Object.FindObjectOfType<CpChatClientFsm>();
            }
            return chatclient_fsm_;
        }
	}
}
