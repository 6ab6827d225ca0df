/*
 * Switches between list views through a toggle group and reports each switch by the toggle's
 * number. OnClickToggleBtn reads the active toggle's object name as an integer and calls
 * OnClickToggle only when it differs from the number last seen. Other methods grey out, lock,
 * unlock or disable toggles. Awake collects every toggle under the group, so
 * SetAllToggleInteractable relies on Awake having run.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	/// @ingroup CpQuestListChange
	/// @brief クエストリスト変更クラス
	///
	/// クエストリストからチャプターリストへ、チャプターリストからクエストリストへの切替操作ボタンクラス
	///
	public class CpQuestListChangeButton : ICpUIBase
	{
		[SerializeField] private ToggleGroup			toggle_list_change_;
		[SerializeField] private Toggle					toggle3_;						//!< 仕事Toggle
		[SerializeField] private Animator				toggle3_lock_anim_;						//!< 仕事Toggle
		[SerializeField] private GameObject				toggle3_black_;					//!< 仕事Toggleを黒くする
		[SerializeField] private Toggle					toggle4_;						//!< 打ち合わせToggle
		[SerializeField] private GameObject				toggle4_black_;					//!< 打ち合わせToggleを黒くする

		private System.Action<int> on_click_toggle_ = null;
		public System.Action<int> OnClickToggle
		{
			set { on_click_toggle_ = value; }
			get { return on_click_toggle_; }
		}

		private Toggle[] toggles_ = null;
		/// <summary>
		/// Starts at 1, so a first click that leaves the toggle named "1" active raises no
		/// callback.
		/// </summary>
		private int active_toggle_id_ = 1;
		private bool is_all_toggle_interactable = true;
		public ToggleGroup Toggle{ get  { return toggle_list_change_; } }

		//--------------------------------------------------------------------------------------------------
		/// @brief 初期化
		/// @param[in] なし
		/// @retval なし
		//--------------------------------------------------------------------------------------------------
		void Awake()
		{
			toggles_ = toggle_list_change_.gameObject.GetComponentsInChildren<Toggle>();
		}
		public void SetAllToggleInteractable(bool flag)
		{
			// The field starts true, so a call with true before any call with false changes
			// nothing, whatever state the toggles start in.
			if (is_all_toggle_interactable == flag)
			{
				return;
			}
			is_all_toggle_interactable = flag;
			for (int i = 0; i < toggles_.Length; i++)
			{
				toggles_[i].interactable = is_all_toggle_interactable;
			}
		}
		public void SetEnableToggleToJob( bool flg )
		{
			// Disabling the component and showing the black overlay go together: false locks the
			// toggle and darkens it, true does the reverse.
			toggle3_.enabled = flg;
			toggle3_black_.SetActive(!flg);
		}
		public void SetEnableToggle( bool flg )
		{
			toggle4_.enabled = flg;
			toggle4_black_.SetActive(!flg);
		}
		public void UnlockToggleToJob()
		{
			toggle3_lock_anim_.SetTrigger("open");
		}

		public void OnClickToggleBtn()
		{
			// どの表示かを取得
			int open_id = 0;
			// If several toggles are active the last name read wins; with none active open_id
			// stays 0. A name that is not a number makes Convert.ToInt32 throw.
			foreach (var toggle in toggle_list_change_.ActiveToggles())
			{
				open_id = Convert.ToInt32(toggle.name);
			}
			// クエストリスト ←→ チャプターリストなどの表示物が変わる場合
			if (active_toggle_id_ != open_id)
			{
				if (null != on_click_toggle_)
				{
					on_click_toggle_(open_id);
				}
			}
			// Stored even with no subscriber, so a later click on the same toggle raises nothing.
			active_toggle_id_ = open_id;
		}
		public void ChangeActive( bool flg )
		{
		}

		public void RemoveAllListeners()
		{
		}
	}
}
