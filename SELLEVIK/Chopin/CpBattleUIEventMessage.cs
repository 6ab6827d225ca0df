/*
 * Shows queued battle event messages one after another in a single window, each for its own
 * duration and with an optional boss icon. EnqMessage adds entries, and Update starts a display
 * chain only when the queue has entries and lock_ is clear. Exec dequeues an entry, shows it, sets
 * lock_ and schedules itself again by name after that entry's time, so later entries are shown
 * without going back through Update. When the queue is empty, Exec hides the window and clears
 * lock_.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// バトルシーン中に出てくるイベントメッセージ
    /// </summary>
    public class CpBattleUIEventMessage : CpBattleUIBase
    {
        [SerializeField]
        private GameObject window_;
        [SerializeField]
        private Text message_;
        [SerializeField]
        private Image icon_;
        /// <summary>
        /// Seconds each message stays up when it is enqueued without an explicit time.
        /// </summary>
        [SerializeField]
        private float default_message_time_ = 1.0f;
        [SerializeField]
        private CpBattleSystemMessage system_message_;

        public CpBattleSystemMessage BattleSystemMessage
        {
            get
            {
                return this.system_message_;
            }
        }

        public class EventMessageData
        {
            /// <summary>
            /// メッセージ取得
            /// </summary>
            public string Message
            {
                get { return message_; }
            }
            private string message_ = string.Empty;

            /// <summary>
            /// 表示時間
            /// </summary>
            public float Time
            {
                get { return time_; }
            }
            private float time_;

            /// <summary>
            /// エネミーID
            /// </summary>
            public int EnemyCharacterId
            {
                get { return enemy_character_id_; }
            }
            private int enemy_character_id_;

            /// <summary>
            /// メッセージデータの設定
            /// </summary>
            /// <param name="mes">メッセージ</param>
            /// <param name="t">時間</param>
            /// <param name="enemy_id">エネミーID</param>
            public void SetMessage(string mes, float t, int enemy_id)
            {
                this.message_ = mes.Clone() as string;
                this.time_ = t;
                this.enemy_character_id_ = enemy_id;
            }
        }

        private Queue<EventMessageData> message_queue_ = new Queue<EventMessageData>();

        /// <summary>
        /// True while a chain of Exec calls is running; this keeps Update from starting a second
        /// chain alongside it.
        /// </summary>
        private bool lock_ = false;

        /// <summary>
        /// メッセージのエンキュー
        /// </summary>
        /// <param name="message">メッセージキューに追加</param>
        public void EnqMessage(string message)
        {
            // Passes -1 as the enemy id, so an icon appears only if the parent returns a sprite
            // for -1.
            this.EnqMessage(message, this.default_message_time_, -1);
        }

        /// <summary>
        /// メッセージのエンキュー
        /// </summary>
        /// <param name="message">メッセージキューに追加</param>
        /// <param name="time">表示時間</param>
        /// <param name="eid">エネミーID</param>
        public void EnqMessage(string message, float time, int eid)
        {
            EventMessageData data = new EventMessageData();
            data.SetMessage(message, time, eid);

            this.message_queue_.Enqueue(data);
        }

        /// <summary>
        /// 更新
        /// </summary>
        void Update()
        {
            if (this.message_queue_.Count <= 0)
            {
                return;
            }

            if (this.lock_)
            {
                return;
            }

            this.Exec();
        }

        /// <summary>
        /// 処理実行
        /// </summary>
        private void Exec()
        {
            if (this.message_queue_.Count <= 0)
            {
                this.OnHide();
                return;
            }

            EventMessageData data = this.message_queue_.Dequeue();
            this.OnShow(data);

            // Invoke calls the method by name, so renaming Exec breaks the chain. With the default
            // 1.0 seconds, three queued messages each stay up about one second, and the window
            // hides on the fourth call.
            this.Invoke("Exec", data.Time);
        }

        /// <summary>
        /// 表示
        /// </summary>
        private void OnShow(EventMessageData data)
        {
            if (this.window_ != null)
            {
                this.window_.SetActive(true);
            }

            if (this.message_ != null)
            {
                this.message_.text = data.Message;
            }

            this.SetUpSprite(data.EnemyCharacterId);

            this.lock_ = true;
        }

        /// <summary>
        /// 非表示
        /// </summary>
        private void OnHide()
        {
            // Clearing the lock lets Update start a new chain when more messages arrive later.
            this.lock_ = false;
            if (this.window_ != null)
            {
                this.window_.SetActive(false);
            }

            if (this.message_ != null)
            {
                this.message_.text = string.Empty;
            }
        }

        /// <summary>
        /// 状態のリセット
        /// </summary>
        public override void Reset()
        {
            if (this.window_ != null)
            {
                this.window_.SetActive(false);
            }

            if (this.message_ != null)
            {
                this.message_.text = string.Empty;
            }

            if(this.icon_ != null)
            {
                this.icon_.enabled = false;
            }

            // Reset empties the queue and clears the lock, so messages that are still pending are
            // never shown.
            this.message_queue_.Clear();

            this.lock_ = false;
        }

        private void SetUpSprite(int enemy_id)
        {
            if (this.icon_ == null)
            {
                return;
            }

            // The icon is disabled first, so a previous message's icon does not carry over when
            // this message has none.
            this.icon_.enabled = false;

            // parent_ comes from CpBattleUIBase; a null parent or a null sprite leaves the icon
            // hidden.
            if (this.parent_ == null)
            {
                return;
            }

            Sprite sprite = this.parent_.GetBossIcon(enemy_id);
            if (sprite == null)
            {
                return;
            }

            this.icon_.sprite = sprite;

            this.icon_.enabled = true;
        }
    }
}
