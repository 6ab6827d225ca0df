/*
 * Popup with a title, a body, an optional image and two buttons whose clicks are forwarded as
 * OnClickOkEvent and OnClickCancelEvent. SetUp fills the texts and rebinds both buttons, so it
 * must run before the popup is shown. SetSprite can be called separately.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SELLEVIK;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin{
    public class CpImagePop : CpApplicationPopupUIBase {

        #region プロパティ

        public event Action OnClickOkEvent;
        public event Action OnClickCancelEvent;

        #endregion

        #region 外部公開メソッド

        /// <summary>
        /// The labels fall back to the given OK and close captions when not passed. Listeners are
        /// cleared before adding, so a reused popup raises each event once per click.
        /// </summary>
        public void SetUp(string title, string body, string ok_btn_string = "ＯＫ", string cancel_btn_string = "閉じる") {
            body_text_var.text = body;
            btn_ok_text_var.text = ok_btn_string;
            btn_cancel_text_var.text = cancel_btn_string;
            title_text_var.text = title;

            btn_ok_var.onClick.RemoveAllListeners();
            btn_ok_var.onClick.AddListener(OnClickOk);

            btn_cancel_var.onClick.RemoveAllListeners();
            btn_cancel_var.onClick.AddListener(OnClickCancel);
        }

        private void OnClickOk() {
            if(OnClickOkEvent != null) {
                OnClickOkEvent();
            }
        }

        private void OnClickCancel() {
            if (OnClickCancelEvent != null) {
                OnClickCancelEvent();
            }
        }

        /// <summary>
        /// スプライトをセット
        /// </summary>
        /// <param name="image"></param>
        public void SetSprite(Sprite image) {
            // A null sprite hides the image object instead of showing an empty one. A non-null
            // sprite is assigned and then shown.
            if(image != null) {
                image_var.sprite = image;
                image_var.gameObject.SetActive(true);
            }else {
                image_var.gameObject.SetActive(false);
            }
        }

        #endregion

        #region ユーザーが設定できるパラメータ

        [Tooltip("タイトル")]
        [SerializeField]
        private Text title_text_var;
        [SerializeField]
        [Tooltip("本文テキスト")]
        private Text body_text_var;            //!<本文

        #region ボタン関係
        [SerializeField]
        [Tooltip("OKボタン")]
        private Button btn_ok_var;

        [SerializeField]
        [Tooltip("OKボタンの文言")]
        private Text btn_ok_text_var;
        [Tooltip("キャンセルボタン")]
        [SerializeField]
        private Button btn_cancel_var;

        [Tooltip("キャンセルボタンの文言")]
        [SerializeField]
        private Text btn_cancel_text_var;

        #endregion

        [SerializeField]
        private Image image_var;

        #endregion

        /// <summary>
        /// Clears the listeners that SetUp added.
        /// </summary>
        private void OnDestroy() {
            btn_ok_var.onClick.RemoveAllListeners();
            btn_cancel_var.onClick.RemoveAllListeners();
        }
    }

}
