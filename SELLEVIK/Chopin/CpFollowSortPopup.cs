/*
 * Popup that lets the player pick a follow-list sort order with a toggle group and confirm or
 * cancel it. SetUp must run before the buttons work. It caches the toggles once, checks the one at
 * the position of the current sort type, and rewires the close, OK and cancel buttons. OK turns
 * the position of the first active toggle into a SORT_TYPE and raises OnClickOKEvent. Close and
 * cancel both raise OnClickCancelEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 並び替えポップアップ
    /// </summary>
    public class CpFollowSortPopup : CpApplicationPopupUIBase
    {
        /// <summary>
        /// ソートする際の条件
        /// ３Dランキングにある同じ定義と揃える必要があるため変更時にそちらを参照して下さい
        /// </summary>
        public enum SORT_TYPE
        {
            LAST_LOGIN, //!< 最終ログイン順
            TOTAL_POW   //!< Pow順
        }

        #region events

        public event Action<SORT_TYPE> OnClickOKEvent;
        public event Action OnClickCancelEvent;
        public event Action OnTapBtnEvent;

        #endregion

        [Tooltip("TIPS_STRING"), SerializeField]
        Button btn_close_var;
        [Tooltip("TIPS_STRING"), SerializeField]
        ToggleGroup toggles_var;
        [Tooltip("TIPS_STRING"), SerializeField]
        Button btn_ok_var;
        [Tooltip("TIPS_STRING"), SerializeField]
        Button btn_cancel_var;

        /// <summary>
        /// These are cached on the first SetUp. Their child order is what maps a toggle to a
        /// SORT_TYPE value.
        /// </summary>
        UnityEngine.UI.Toggle[] all_toggles;

        void Start()
        {
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="current_sort_type">初期表示するソートタイプ</param>
        public void SetUp(SORT_TYPE current_sort_type)
        {

            if (all_toggles == null)
            {
                all_toggles = toggles_var.GetComponentsInChildren<UnityEngine.UI.Toggle>();
            }

            // Toggle i stands for SORT_TYPE value i, so LAST_LOGIN is the first child and
            // TOTAL_POW the second. The listener is attached before isOn is set, so a change made
            // here also raises OnTapBtnEvent.
            for (int i = 0; i < all_toggles.Length; i++)
            {
                all_toggles[i].onValueChanged.RemoveAllListeners();
                all_toggles[i].onValueChanged.AddListener(this.OnChangeToggle);

                if ((int)current_sort_type == i)
                {
                    all_toggles[i].isOn = true;
                }
                else
                {
                    all_toggles[i].isOn = false;
                }
            }

            // Listeners are cleared before being added, so repeated SetUp calls leave exactly one
            // handler per button.
            this.btn_close_var.onClick.RemoveAllListeners();
            this.btn_ok_var.onClick.RemoveAllListeners();
            this.btn_cancel_var.onClick.RemoveAllListeners();

            this.btn_close_var.onClick.AddListener(this.OnClickClose);
            this.btn_ok_var.onClick.AddListener(this.OnClickOk);
            this.btn_cancel_var.onClick.AddListener(this.OnClickCancel);
        }

        void OnClickClose()
        {
            if (this.OnClickCancelEvent != null)
            {
                this.OnClickCancelEvent();
            }
        }
        void OnClickOk()
        {
            // LAST_LOGIN is used whenever the active toggle is not found in all_toggles.
            SORT_TYPE select_type = SORT_TYPE.LAST_LOGIN;

            // デフォルト
            if (toggles_var.ActiveToggles().Count() <= 0)
            {
                // With no active toggle, the method returns here and OnClickOKEvent is not raised.
                select_type = SORT_TYPE.LAST_LOGIN;
                return;
            }

            // Only the first active toggle counts. Its position in all_toggles becomes the enum
            // value, so a toggle at index 1 gives TOTAL_POW.
            UnityEngine.UI.Toggle current_toggle = toggles_var.ActiveToggles().First();

            for (int i = 0; i < all_toggles.Length; i++)
            {
                if (all_toggles[i] == current_toggle)
                {
                    select_type = (SORT_TYPE)i;
                    break;
                }
            }

            if (this.OnClickOKEvent != null)
            {
                this.OnClickOKEvent(select_type);
            }
        }
        void OnClickCancel()
        {
			if (this.OnClickCancelEvent != null)
			{
				this.OnClickCancelEvent();
			}
        }

		/// <summary>
		/// トグルが変更されたら.
		/// </summary>
		/// <param name="on">If set to <c>true</c> on.</param>
        void OnChangeToggle(bool on)
		{
			// ボタン押したイベント.
			if (this.OnTapBtnEvent != null)
			{
				// This fires for every toggle value change, switching on as well as off, and it
				// carries no value.
				this.OnTapBtnEvent();
			}
		}

		protected override void OnDestroy()
		{
            // Listeners are removed before the base OnDestroy runs.
            this.btn_close_var.onClick.RemoveAllListeners();
            this.btn_ok_var.onClick.RemoveAllListeners();
            this.btn_cancel_var.onClick.RemoveAllListeners();

            base.OnDestroy();
		}
    }
}
