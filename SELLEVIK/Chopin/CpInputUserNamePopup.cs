/*
 * Collects a user name in a popup that can open for first-time entry or for changing an existing
 * name. SetUp must run first: it sets the labels for the chosen mode, seeds the input field and
 * attaches every listener. While the user types, line breaks are removed and emoji or 4-byte
 * characters become '?'; the length limit is applied only when editing ends. OK copies the field
 * text into InputedUserName and raises OnClickCloseEvent, while Cancel sets it to null and raises
 * OnClickCalcelEvent, so a handler can tell the two cases apart by reading InputedUserName.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpInputUserNamePopup : CpApplicationPopupUIBase
	{
		[Tooltip("インプットフィールド")]
		[SerializeField]
		private InputField input_field_var;
		[Tooltip("OKボタン")]
		[SerializeField]
		private Button btn_ok_var;
		[Tooltip("TIPS_STRING")]
		[SerializeField]
		private Button btn_cancel_var;
		[Tooltip("TIPS_STRING")]
		[SerializeField]
		private Text cancel_txt_var;
		[Tooltip("TIPS_STRING")]
		[SerializeField]
		private Text ok_txt_var;
		[Tooltip("TIPS_STRING")]
		[SerializeField]
		private Text title_var;
		[Tooltip("TIPS_STRING")]
		[SerializeField]
		private int character_limit = 8;
		/// <summary>
		/// Holds the sanitized text; it is null only after Cancel, which lets callers tell a cancel
		/// from an empty name.
		/// </summary>
		private string input_user_name_ = string.Empty;
		public event Action OnClickCloseEvent;
		public event Action OnClickCalcelEvent;
		public string InputedUserName
		{
			get
			{
				return input_user_name_;
			}
		}
		protected override void OnDestroy()
		{
			btn_ok_var.onClick.RemoveAllListeners();
			btn_cancel_var.onClick.RemoveAllListeners();
			input_field_var.onEndEdit.RemoveAllListeners();
			input_field_var.onValueChanged.RemoveAllListeners();
			base.OnDestroy();
		}
		/// <summary>
		/// If is_active_change_mode is false, the cancel button is hidden, so the user can leave
		/// only by pressing OK.
		/// </summary>
		public void SetUp(string now_user_name = "", bool is_active_change_mode = false)
		{
			if (!is_active_change_mode)
			{
				title_var.text = TextTablePeer.GetText(TextTablePeer.KEY.SET_USER_NAME_TITLE_INIT);
				ok_txt_var.text = TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10000);
				btn_cancel_var.gameObject.SetActive(false);
			}
			else
			{
				title_var.text = TextTablePeer.GetText(TextTablePeer.KEY.SET_USER_NAME_TITLE_CHANGE);
				ok_txt_var.text = TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10018);
				cancel_txt_var.text = TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10001);
				btn_cancel_var.gameObject.SetActive(true);
			}
			// A null name becomes empty, so neither the field nor InputedUserName starts out null.
			if (now_user_name == null)
			{
				now_user_name = string.Empty;
			}
			input_user_name_ = now_user_name;
			// Listeners are removed before the seed text is assigned, so that assignment does not
			// pass through OnChange, and repeated SetUp calls do not stack handlers.
			input_field_var.onEndEdit.RemoveAllListeners();
			input_field_var.onValueChanged.RemoveAllListeners();
			input_field_var.text = input_user_name_;
			input_field_var.onEndEdit.AddListener(OnEndEdit);
			input_field_var.onValueChanged.AddListener(OnChange);
			btn_ok_var.onClick.RemoveAllListeners();
			btn_ok_var.onClick.AddListener(OnClickOk);
			btn_cancel_var.onClick.RemoveAllListeners();
			btn_cancel_var.onClick.AddListener(OnClickCancel);
		}
		/// <summary>
		/// No length check is done here, so the text can pass character_limit until editing ends.
		/// </summary>
		private void OnChange(string value)
		{
			value = value.Replace("\n", string.Empty).Replace("\r", string.Empty);
			Mojiko mojiko = new Mojiko(value);
			input_field_var.text = mojiko.ReplaceEmojiAnd4Byte('?');
			input_user_name_ = input_field_var.text;
		}
		private void OnEndEdit(string value)
		{
			value = value.Replace("\n", string.Empty).Replace("\r", string.Empty);
			Mojiko mojiko = new Mojiko(value);
			input_field_var.text = mojiko.ReplaceEmojiAnd4Byte('?');
			// The length is measured in UTF-16 chars after emoji and 4-byte characters have been
			// replaced.
			if (character_limit > 0 && input_field_var.text.Length > character_limit)
			{
				input_field_var.text = input_field_var.text.Substring(0, character_limit);
			}
			input_user_name_ = input_field_var.text;
		}
		public void SetCharacterLimit(int length)
		{
			character_limit = length;
		}
		public override void Open()
		{
			base.Open();
		}
		private void OnClickOk()
		{
			input_user_name_ = input_field_var.text;
			if (this.OnClickCloseEvent != null)
			{
				this.OnClickCloseEvent();
			}
		}
		private void OnClickCancel()
		{
			input_user_name_ = null;
			if (this.OnClickCalcelEvent != null)
			{
				this.OnClickCalcelEvent();
			}
		}
	}
}
