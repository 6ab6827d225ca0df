/*
 * Popup that exposes its close button as the OnClickCloseEvent event. Setup must be called before
 * the button does anything. Setup clears the listeners added from script before adding its own, so
 * repeated calls do not register duplicate handlers.
 */
using System;
using SELLEVIK.Chopin.Core;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ポップアップ
    /// </summary>
    public class CpAbilityListPopupAnimation : CpApplicationPopupUIBase
    {

        #region Editor Section...
        //
        /// <summary>
        /// 閉じるボタン
        /// </summary>
        [TooltipAttribute("TIPS_STRING"), SerializeField]
        private Button close_btn_var_ = null;

        //
        #endregion...


        #region Public Event
        //

        /// <summary>
        /// クローズボタン押下時
        /// </summary>
        public event Action OnClickCloseEvent;

        //
        #endregion...


        #region Public Function
        //
        public void Setup()
        {
            close_btn_var_.onClick.RemoveAllListeners();
            close_btn_var_.onClick.AddListener(OnClick_Close);
        }

        //
        #endregion...


        #region Private Function
        //
        private void OnClick_Close()
        {
            if (OnClickCloseEvent != null)
            {
                // Raised only when something has subscribed; with no subscriber a click does
                // nothing.
                OnClickCloseEvent();
            }
        }
        //
        #endregion...
    }
}
