/*
 * Holds one log message string and shows it in a Text component; Size returns that Text's
 * preferred height, which follows whichever text was set last.
 */
using UnityEngine;
using SELLEVIK.Chopin.Graphic;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
    public class CpLogMessageItem : ICpUIBase {
        /// @note ログメッセージ
        [Tooltip("ログメッセージ")]
        [SerializeField]
        private Text Adv_log_message;

        private string message_ = string.Empty;

        public string LogMessage {
            get { return message_; }
            set { message_ = value; }
        }

        /// <summary>
        /// 初期化用
        /// </summary>
        public void SetUp() {
            Adv_log_message.text = message_;
        }

        /// <summary>
        /// Shows message_ and msg separated by a blank line, or msg alone when message_ is empty;
        /// message_ itself is not changed, so repeated calls do not accumulate text.
        /// </summary>
        public void SetUp(string msg) {
            if (message_ == string.Empty) {
                Adv_log_message.text = msg;
            }
            else {
                Adv_log_message.text = string.Format("{0}\n\n{1}", message_, msg);
            }
        }

        public float Size() {
            return Adv_log_message.preferredHeight;
        }

        /// <summary>
        /// 破棄
        /// </summary>
        new void OnDestroy() {

        }
    }
}
