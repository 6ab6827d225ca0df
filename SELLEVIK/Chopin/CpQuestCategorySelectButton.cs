/*
 * Watches a group of toggles and reports which one became active, using the number in the toggle's
 * GameObject name. Awake collects the toggles under the group once. SetAllToggleInteractable
 * switches all of them together, and only when the flag actually changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// イベントマップ_ボタンコントローラー.
	/// </summary>
	public class CpQuestCategorySelectButton : Graphic.ICpUIBase
	{
		/// <summary>
		/// フィルター用ToggleGroup.
		/// </summary>
		[SerializeField] private ToggleGroup toggle_list_change_ = null;

		/// <summary>
		/// ボタンが押された時の処理.
		/// </summary>
		private System.Action<int> on_click_toggle_ = null;

		/// <summary>
		/// 有効化になっているToggleを記憶.
		/// </summary>
		private int active_toggle_id_ = 1;

		/// <summary>
		/// 切替ボタンリスト.
		/// </summary>
		private Toggle[] toggles_ = null;

		/// <summary>
		/// 全くボタンが押せないように設定されるか.
		/// </summary>
		private bool is_all_toggle_interactable = true;

		/// <summary>
		/// ボタンが押された時の処理.
		/// </summary>
		public System.Action<int> OnClickToggle
		{
			get
			{
				return on_click_toggle_;
			}
			set
			{
				on_click_toggle_ = value;
			}
		}

		/// <summary>
		/// Toggleを取得.
		/// </summary>
		public ToggleGroup Toggle
		{
			get
			{
				return toggle_list_change_;
			}
		}

		private void Awake()
		{
			// Only toggles present at Awake are later switched by SetAllToggleInteractable.
			this.toggles_ = toggle_list_change_.gameObject.GetComponentsInChildren<Toggle>();
		}

		/// <summary>
		/// 全トグルのインタラクト.
		/// </summary>
		/// <param name="flag"></param>
		public void SetAllToggleInteractable(bool flag)
		{
			if (this.is_all_toggle_interactable == flag)
			{
				return;
			}

			this.is_all_toggle_interactable = flag;

			// 全く押せないようにする.
			for (int i = 0; i < toggles_.Length; ++i)
			{
				toggles_[i].interactable = this.is_all_toggle_interactable;
			}
		}

		/// <summary>
		/// トグルボタンを押下した際の挙動.
		/// </summary>
		public void OnClickToggleBtn()
		{
			// Stays 0 when no toggle is active; if several are active, the last one enumerated
			// wins.
			int toggle_ID = 0;
			foreach (var toggle in toggle_list_change_.ActiveToggles())
			{
				// Convert.ToInt32 throws if a toggle's name is not a number.
				toggle_ID = Convert.ToInt32(toggle.name);
			}

			// Example: with 1 remembered and the toggle named "2" active, the callback gets 2 and
			// 2 is remembered; pressing "2" again calls nothing.
			if (this.active_toggle_id_ != toggle_ID)
			{
				if (on_click_toggle_ != null)
				{
					on_click_toggle_(toggle_ID);
				}
			}

			// 現在のToggleを記憶.
			this.active_toggle_id_ = toggle_ID;
		}
	}
}
