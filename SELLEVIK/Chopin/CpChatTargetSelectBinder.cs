using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// プレイヤー指定モーダル.
	/// </summary>
	public class CpChatTargetSelectBinder : CpStatusPanelBinderBase
	{
		/// <summary>
		/// Each field pairs a serialized component with a CpPrefabVariableAttribute key.
		/// </summary>
		[CpPrefabVariableAttribute("chat_direct_btn_var")]
		[SerializeField] Button button_user_list_ = null;						// ボタン: ユーザーリスト.

		[CpPrefabVariableAttribute("chat_direct_txt_name_var")]
		[SerializeField] Text text_target_user_name_ = null;					// テキスト: 名前.

		[CpPrefabVariableAttribute("chat_direct_badge_num_var")]
		[SerializeField] Text text_user_badge_count_ = null;					// テキスト: 未読数.

		[CpPrefabVariableAttribute("chat_direct_badge_var")]
		[SerializeField] Image image_user_badge_ = null;						// イメージ: バッチ.

		/// <summary>
		/// ターゲットの名称を変更する.
		/// </summary>
		/// <param name="target_name">Target name.</param>
		public void ChangeTargetName(string target_name)
		{
			// text_target_user_name_ is used unchecked and must be assigned.
			text_target_user_name_.text = target_name;
		}


		#region -Accessor-

		/// <summary>
		/// リストボタンの取得.
		/// </summary>
		/// <value>ユーザーリスト</value>
		public Button ButtonUserList
		{
			// These accessors expose the raw components; this class never updates the badge or
			// count itself.
			get{ return(button_user_list_); }
		}

		/// <summary>
		/// ターゲットユーザーのテキスト.
		/// </summary>
		/// <value>ターゲットユーザー.</value>
		public Text TextTargetUserName
		{
			get{ return(text_target_user_name_); }
		}

		/// <summary>
		/// ユーザーに通知されている未読数を取得.
		/// </summary>
		/// <value>未読数.</value>
		public Text TextUserBadgeCount
		{
			get{ return(text_user_badge_count_); }
		}

		/// <summary>
		/// ユーザーに未読があるかを取得.
		/// </summary>
		/// <value>未読通知.</value>
		public Image ImageUserBadge
		{
			get{ return(image_user_badge_); }
		}
		#endregion
	}
}
