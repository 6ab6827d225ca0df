/*
 * Popup that displays a code with a title and optional body, exposes the displayed code through
 * Code, and reports copy and close button clicks through two events for the caller to handle.
 */
using UnityEngine;
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpOtherContactCordPop : CpApplicationPopupUIBase
    {
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        Button copy_btn_var = null;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        Button close_btn_var = null;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        Text code_text_var = null;
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        Text title_text_var = null;
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        Text body_text_var = null;


        public event Action OnClickCloseEvent = null;
        public event Action OnClickCopyEvent = null;

        public void SetUp(string code, string title, string body="")
        {
            title_text_var.text = title;
            body_text_var.text = body;

            // An empty body, which is the default, hides the body text object, and any other text
            // shows it again, so a reused popup does not keep the previous visibility.
            if (body_text_var.text.Length <= 0)
            {
                body_text_var.gameObject.SetActive(false);
            }
            else
            {
                body_text_var.gameObject.SetActive(true);
            }

            // Listeners are cleared before being added, so calling SetUp more than once leaves
            // exactly one handler on each button.
            close_btn_var.onClick.RemoveAllListeners();
            copy_btn_var.onClick.RemoveAllListeners();

            close_btn_var.onClick.AddListener(OnClickCloseBtn);
            copy_btn_var.onClick.AddListener(OnClickCopy);

            code_text_var.text = code;
        }

        /// <summary>
        /// Returns whatever text was last set by SetUp, not a separately stored value.
        /// </summary>
        public string Code
        {
            get { return code_text_var.text; }
        }

        void Update ()
        {
	
        }

        void OnClickCopy()
        {
            if (OnClickCopyEvent != null)
            {
                OnClickCopyEvent();
            }
        }
    
        void OnClickCloseBtn()
        {
            if (OnClickCloseEvent != null)
            {
                OnClickCloseEvent();
            }
        }


    }
}
