/*
 * Shows timed battle system messages one at a time in a Text and queues any that arrive while one
 * is showing. ShowMessage displays the first message at once and activates the object. Update then
 * counts down the current message's time and, when it runs out, shows the next queued message or
 * hides the object if none is left. Hiding or disabling the object clears both the queue and the
 * text, so queued messages are dropped instead of shown later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpBattleSystemMessage : MonoBehaviour
    {
        /// <summary>
        /// バトルシステムメッセージのテキスト用GameObject
        /// </summary>
        [SerializeField, Tooltip("バトルシステムメッセージのテキスト用GameObjectを指定")]
        Text battle_system_message_text_;

        /// <summary>
        /// Time left for the current message; SetupMessage loads it and UpdateDisplayTime counts it
        /// down to 0.
        /// </summary>
        private float display_time_second_;
        /// <summary>
        /// Null means nothing is showing, which is how ShowMessage decides between showing a
        /// message at once and queueing it.
        /// </summary>
        private MessageData current_message_data_;
        private Queue<MessageData> message_data_queue_ = new Queue<MessageData>();

        void OnDisable()
        {
            ClearMessage();
        }

        void Update()
        {
            if (!this.gameObject.GetActive())
            {
                return;
            }

            // Waits until the time runs out. Two 2-second messages, for example, show about 2 s
            // each, and the object hides at about 4 s.
            if (!this.UpdateDisplayTime())
            {
                return;
            }

            if (this.UpdateMessage())
            {
                return;
            }

            this.HideMessage();
        }

        /// <summary>
        /// メッセージを表示する<br/>
        /// 表示中に再度コールするとキューに追加させていく<br/>
        /// </summary>
        /// <param name="text">表示するテキスト</param>
        /// <param name="display_time_second">表示時間</param>
        public bool ShowMessage(string text, float display_time_second)
        {
            if (battle_system_message_text_ == null)
            {
                return false;
            }

            var message_data = new MessageData();
            message_data.Text = text;
            message_data.DisplayTimeSecond = display_time_second;

            if (this.current_message_data_ == null)
            {
                this.SetupMessage(message_data);
            }
            else
            {
                // 表示中ならキューに追加、表示中に別のメッセージの表示が来たら直ぐ置き換わると思われるので、
                // 一つのメッセージ切り替え時間と同じならあまり待たされないとおもう。
                this.message_data_queue_.Enqueue(message_data);
            }

            // Activated on every accepted call, including queued ones, so that Update keeps
            // running.
            this.gameObject.SetActive(true);
            return true;
        }

        /// <summary>
        /// メッセージを非表示にする
        /// </summary>
        public void HideMessage()
        {
            this.ClearMessage();
            // Deactivating calls OnDisable, which clears the message a second time; this does no
            // harm.
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// テキストを設定
        /// </summary>
        bool SetText(string text)
        {
            if (battle_system_message_text_ == null)
            {
                return false;
            }
            battle_system_message_text_.text = text;

            return true;
        }

        /// <summary>
        /// メッセージを更新<br/>
        /// キューに残ってるメッセージがあるなら表示する
        /// </summary>
        /// <returns>次メッセージの表示が成功したか</returns>
        bool UpdateMessage()
        {
            if (this.message_data_queue_.Count == 0)
            {
                // 次のメッセージがない
                return false;
            }

            MessageData message_data = this.message_data_queue_.Dequeue();
            if (message_data == null)
            {
                this.ClearMessage();
                return false;
            }

            this.SetupMessage(message_data);
            return true;
        }

        /// <summary>
        /// 表示時間更新
        /// </summary>
        /// <returns>更新が必要か<br/>
        /// true:表示時間が経過している<br/>
        /// false:まだ表示時間が経過していない</returns>
        bool UpdateDisplayTime()
        {
            this.display_time_second_ -= Time.deltaTime;
            if (this.display_time_second_ > 0.0f)
            {
                return false;
            }

            // Clamped at 0, and the next SetupMessage overwrites it, so leftover frame time never
            // carries into the next message.
            this.display_time_second_ = 0.0f;
            return true;
        }

        /// <summary>
        /// メッセージ情報をクリア
        /// </summary>
        void ClearMessage()
        {
            this.message_data_queue_.Clear();
            // Passing null blanks the text and zeroes the timer.
            this.SetupMessage(null);
        }

        /// <summary>
        /// 次のメッセージの設定
        /// </summary>
        void SetupMessage(MessageData message_data)
        {
            // A message with zero or negative time still shows until the next Update, which then
            // moves on at once.
            this.current_message_data_ = message_data;
            if (this.current_message_data_ != null)
            {
                if (this.battle_system_message_text_ != null)
                {
                    this.SetText(this.current_message_data_.Text);
                }
                this.display_time_second_ = this.current_message_data_.DisplayTimeSecond;
            }
            else
            {
                if (this.battle_system_message_text_ != null)
                {
                    this.SetText(string.Empty);
                }
                this.display_time_second_ = 0.0f;
            }
        }

        /// <summary>
        /// 表示メッセージ情報<br/>
        /// 現在表示しているメッセージ、表示待ちのメッセージに利用する
        /// </summary>
        private class MessageData
        {
            /// <summary>
            /// 表示するテキスト
            /// </summary>
            public string Text = string.Empty;

            /// <summary>
            /// 表示時間(秒)
            /// </summary>
            public float DisplayTimeSecond;
        }
    }
}
