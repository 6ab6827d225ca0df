/*
 * Shows a report entry popup with a title, an editable text field and post and cancel buttons, and
 * turns button presses into OnClickPostEvent and OnClickCancelEvent. SetUp fills the fields and
 * wires the buttons, so it must run before either event can fire. The events carry no arguments,
 * and subscribers read the typed text through InputedString.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary> 報告の入力ポップアップ</summary>
    public class CpUserAlertReportInputPopup : CpApplicationPopupUIBase
    {
        public event Action OnClickPostEvent;

        public event Action OnClickCancelEvent;

        [SerializeField]
        [Tooltip("TIPS_STRING")]
        private Text title_var;
        [SerializeField]
        [Tooltip("TIPS_STRING")]
        private InputField input_var;
        [SerializeField]
        [Tooltip("TIPS_STRING")]
        private Button post_btn_var;
        [SerializeField]
        [Tooltip("TIPS_STRING")]
        private Button cancel_btn_var;

        /// <summary> セットアップ</summary>
        public void SetUp(string title, string inputted)
        {
            title_var.text = title;
            input_var.text = inputted;
            // Clearing the existing listeners first keeps repeated SetUp calls from stacking
            // handlers, so each press raises its event once.
            post_btn_var.onClick.RemoveAllListeners();
            cancel_btn_var.onClick.RemoveAllListeners();
            post_btn_var.onClick.AddListener(OnClickPost);
            cancel_btn_var.onClick.AddListener(OnClickCancel);
        }

        /// <summary> 投稿ボタン押下</summary>
        private void OnClickPost()
        {
            if (OnClickPostEvent != null)
            {
                OnClickPostEvent();
            }
        }

        /// <summary> キャンセルボタン押下</summary>
        private void OnClickCancel()
        {
            if (OnClickCancelEvent != null)
            {
                OnClickCancelEvent();
            }
        }

        /// <summary> 入力されてる文字列</summary>
        public string InputedString
        {
            // Reads the field live, so the value includes any edits made after SetUp.
            get {return input_var.text; }
        }

        /// <summary> 入力できる文字数を制限</summary>
        public void SetCharacterLimit(int limit)
        {
            // A limit of 0 lets the Unity InputField accept text of any length.
            input_var.characterLimit = limit;
        }
        
        /// <summary> 破棄時</summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
