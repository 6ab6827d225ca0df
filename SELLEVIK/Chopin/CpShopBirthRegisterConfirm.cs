/*
 * Shows a confirmation popup for an entered birth year and month, and passes OK and Cancel clicks
 * on to subscribers through two events. A caller subscribes to OnClickOkEvent and
 * OnClickCancelEvent, then calls SetUp, which fills in the label and wires up both buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace SELLEVIK.Chopin
{
    /// <summary>生年月日登録確認ダイアログ</summary>
    public class CpShopBirthRegisterConfirm : CpApplicationPopupUIBase
    {
        [Tooltip("OKボタン")]
        [SerializeField]
        private Button ok_btn_;

        [Tooltip("キャンセルボタン")]
        [SerializeField]
        private Button cancel_btn_;

        [Tooltip("年月テキスト")]
        [SerializeField]
        private Text year_month_text_;

        #region use action
        public event Action OnClickOkEvent;

        public event Action OnClickCancelEvent;
        #endregion

        public void SetUp(int birth_year, int birth_month)
        {
            year_month_text_.text = birth_year + "年" + birth_month + "月　生まれ";

            // Clearing the listeners first means that calling SetUp again on the same popup leaves
            // one handler per button, not one per call.
            ok_btn_.onClick.RemoveAllListeners();
            ok_btn_.onClick.AddListener(OnClickOkBtn);
            cancel_btn_.onClick.RemoveAllListeners();
            cancel_btn_.onClick.AddListener(OnClickCancelBtn);
        }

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

        public void OnClickCancelBtn()
        {
            if (OnClickCancelEvent != null)
            {
                OnClickCancelEvent();
            }
        }
    }
}
