/*
 * Shows a popup with the number of successful invitations and reports its OK and close buttons
 * through two events. SetUp must run before the buttons do anything, because it is where their
 * listeners are attached.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace SELLEVIK.Chopin
{
    public class CpFriendInvitationConfirm : CpApplicationPopupUIBase
    {
        #region プロパティ
        //OKボタン
        public event Action OnClickOkEvent;
        //×ボタン
        public event Action OnClickCloseEvent;
        #endregion プロパティ

        #region パブリック変数
        [SerializeField]
        [Tooltip("招待成功人数Text")]
        private Text num_text_;

        [SerializeField]
        [Tooltip("OKボタン")]
        private Button ok_btn_;
        #endregion Unityエディタで設定

        #region プライベート変数
        [SerializeField]
        [Tooltip("×ボタン")]
        private Button close_btn_;
        #endregion プライベート変数

        #region アクセッサ
        public void SetUp(int invite_count)
        {
            // For an invite_count of 3 the text is the label, a run of spaces, then "3人".
            num_text_.text = "招待成功人数      " + invite_count + "人";
            // Listeners are cleared before each add, so reusing the popup and calling SetUp again
            // still binds each button exactly once.
            ok_btn_.onClick.RemoveAllListeners();
			ok_btn_.onClick.AddListener(OnClickOkBtn);

			close_btn_.onClick.RemoveAllListeners();
            close_btn_.onClick.AddListener(OnClickCloseBtn);
        }
        #endregion アクセッサ

        #region implements CpApplicationUIBase

        private void Update()
        {
        }

        public void OnClickOkBtn()
        {
            if (OnClickOkEvent != null)
            {
                OnClickOkEvent();
            }
        }

        public void OnClickCloseBtn()
        {
            if (OnClickCloseEvent != null)
            {
                OnClickCloseEvent();
            }
        }
        #endregion CpApplicationUIBase
    }
}
