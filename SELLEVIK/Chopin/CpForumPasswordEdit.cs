/*
 * A popup view that shows an inquiry code and a password and turns its copy, edit and close button
 * clicks into plain C# events for its owner. SetUp fills both texts and rebinds each button, so it
 * is the call that makes the view usable. OnDestroy strips the button listeners before running the
 * base cleanup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpForumPasswordEdit : CpApplicationPopupUIBase
	{
		[Tooltip("TIPS_STRING")]
		[SerializeField]
		private Text                inquiry_code_txt_var;

		[Tooltip("TIPS_STRING")]
		[SerializeField]
		private Text                password_txt_var;

		[Tooltip("TIPS_STRING")]
		[SerializeField]
		private Button              btn_copy_var;

		[Tooltip("TIPS_STRING")]
		[SerializeField]
		private Button              btn_edit_var;

		[Tooltip("TIPS_STRING")]
		[SerializeField]
		private Button              close_btn_var;

		/// <summary>
		/// Each event is raised with no arguments, and a click with no subscriber is simply ignored
		/// by the null checks below.
		/// </summary>
		public event System.Action OnClickCloseEvent;
		public event System.Action OnClickEditEvent;
		public event System.Action OnClickCopyEvent;

		private void OnClickCopy()
		{
			if( OnClickCopyEvent != null )
			{
				OnClickCopyEvent();
			}
		}

		private void OnClickEdit()
		{
			if( OnClickEditEvent != null )
			{
				OnClickEditEvent();
			}
		}

		private void OnClickClose()
		{
			if( OnClickCloseEvent != null )
			{
				OnClickCloseEvent();
			}
		}

		protected override void OnDestroy()
		{
			// 全てのイベントを削除
			btn_copy_var.onClick.RemoveAllListeners();
			btn_edit_var.onClick.RemoveAllListeners();
			close_btn_var.onClick.RemoveAllListeners();

			base.OnDestroy();
		}

		/// <summary>
		/// Safe to call again on a live view: clearing the listeners before adding keeps each
		/// button at one handler, even when the owner calls this on every state entry.
		/// </summary>
		public void SetUp(string inquiry_code, string password)
		{
			inquiry_code_txt_var.text = inquiry_code;
			password_txt_var.text = password;

			// 全てのイベントを削除
			btn_copy_var.onClick.RemoveAllListeners();
			btn_edit_var.onClick.RemoveAllListeners();
			close_btn_var.onClick.RemoveAllListeners();
			btn_copy_var.onClick.AddListener(OnClickCopy);
			btn_edit_var.onClick.AddListener(OnClickEdit);
			close_btn_var.onClick.AddListener(OnClickClose);
		}
	}
}
