/*
 * Shows a quest invite code and a room capacity note, and turns clicks on its copy, send and
 * cancel buttons into three public events for whoever owns the popup. SetUp must run before the
 * buttons do anything, since it attaches the button listeners. The popup makes no decisions itself
 * and only forwards clicks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    ///　クエスト招待コード確認ポップアップ
    /// </summary>
    public class CpQuestInviteCodeConfirmPopup : CpApplicationPopupUIBase
    {
        [Tooltip("クエスト招待コード")]
        [SerializeField] Text invite_code_text_ = null;

        [Tooltip("コピーボタン")]
        [SerializeField] Button copy_btn_ = null;

        [Tooltip("ルーム入室限界人数テキスト")]
        [SerializeField] Text room_limit_number_text_ = null;

        [Tooltip("送信ボタン")]
        [SerializeField] Button send_btn_ = null;

        [Tooltip("キャンセルボタン")]
        [SerializeField] Button cancel_btn_ = null;

        /// <summary>
        /// Format string for the capacity note; its single {0} slot receives room_limit_number in
        /// SetUp.
        /// </summary>
        readonly string kRoomLimitNumberText = "※ルームは最大{0}名まで参加できます";

        public event Action OnClickCopyButtonEvent;
        public event Action OnClickSendButtonEvent;
        public event Action OnClickCancelButtonEvent;

        /// <summary>
        /// Detaches the button listeners after the base cleanup and drops the references; the null
        /// checks cover buttons that are not set in the inspector.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (copy_btn_ != null)
            {
                copy_btn_.onClick.RemoveAllListeners();
                copy_btn_ = null;
            }

            if (send_btn_ != null)
            {
                send_btn_.onClick.RemoveAllListeners();
                send_btn_ = null;
            }

            if (cancel_btn_ != null)
            {
                cancel_btn_.onClick.RemoveAllListeners();
                cancel_btn_ = null;
            }
        }

        /// <summary>
        /// ダイアログセットアップ処理.
        /// </summary>
        /// <param name="invite_code">招待確認コード.</param>
        /// <param name="room_limit_number">ルーム制限人数.</param>
        public void SetUp(string invite_code, int room_limit_number)
        {
            // Listeners are cleared before being added because the owner calls SetUp each time it
            // shows the popup; without this, each call would add another handler and one click
            // would raise the event several times.
            copy_btn_.onClick.RemoveAllListeners();
            send_btn_.onClick.RemoveAllListeners();
            cancel_btn_.onClick.RemoveAllListeners();

            copy_btn_.onClick.AddListener(OnClick_CopyButton);
            send_btn_.onClick.AddListener(OnClick_SendButton);
            cancel_btn_.onClick.AddListener(OnClick_CancelButton);

            invite_code_text_.text = invite_code;
            // For example, a limit of 4 puts 4 in place of {0} in the capacity note.
            room_limit_number_text_.text = string.Format(kRoomLimitNumberText, room_limit_number);
        }

        void OnClick_CopyButton()
        {
            // The event is raised only when something is subscribed; with no subscriber the click
            // does nothing.
            if (OnClickCopyButtonEvent != null)
            {
                OnClickCopyButtonEvent();
            }
        }

        void OnClick_SendButton()
        {
            if (OnClickSendButtonEvent != null)
            {
                OnClickSendButtonEvent();
            }
        }

        void OnClick_CancelButton()
        {
            if (OnClickCancelButtonEvent != null)
            {
                OnClickCancelButtonEvent();
            }
        }
    }
}
