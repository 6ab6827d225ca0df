/*
 * Shows one to three choice buttons stacked vertically and records which one was picked.
 * SetChoiceNum fixes the count and SetChoiceMessage fills the texts; Show positions and activates
 * the buttons and resets the picked flag; ChoiceA to ChoiceC store the picked index and close all
 * buttons.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 選択肢処理
	/// </summary>
	[CpLuaClass]
	public class CpChoiceObject : MonoBehaviour
	{
		/// <summary> 選択肢オブジェクト </summary>
		[SerializeField]
		private List<GameObject> choice_gobject_list_ = null;
		/// <summary> 選択肢テキスト </summary>
		[SerializeField]
		private List<Text> choice_text_list_ = null;
		/// <summary> 選択肢個数 </summary>
		private int choice_num_ = 0;
		/// <summary> 選択肢のID </summary>
		private int choice_id_ = 0;
		/// <summary> 選択肢フラグ </summary>
		private bool is_choice_ = false;

		/// <summary>
		/// 選択肢個数設定
		/// </summary>
		public int SetChoiceNum {
			set {
				choice_num_ = value;
				// The count is clamped to 1..3, e.g. 5 becomes 3 and 0 or -2 becomes 1, which
				// keeps the index used in Show inside its three-entry tables.
				if (3 < choice_num_)
				{
					choice_num_ = 3;
				}
				if (choice_num_ <= 0) {
					choice_num_ = 1;
				}
			}
		}

		/// <summary> 選択肢を選択しているか</summary>
		public bool IsChoice { get { return is_choice_; } }
		public int GetChoiceIndex { get { return choice_id_; } }
		/// <summary>
		/// 選択肢メッセージ設定
		/// </summary>
		public void SetChoiceMessage(int index, string msg) {
			if (choice_text_list_.Count <= index || index < 0)
			{
				return;
			}
			choice_text_list_[index].text = msg;

		}
		/// <summary>
		/// 選択肢表示
		/// </summary>
		public void Show() {
			//中央位置からオフセットずらす配列
			float[] center = new float[] { +180f, +230f, +270f };
			//選択肢のオフセット配列
			float[] offset = new float[] { 100f, 100f, 80f };
			is_choice_ = false;
			// choice_num_ starts at 0, so Show does nothing until SetChoiceNum has been assigned.
			if (choice_num_ <= 0) {
				return;
			}
			int num = choice_num_ - 1;
			float pos_y = center[num];
			for (int i = 0; i < choice_gobject_list_.Count; ++i)
			{
				if (i <= num)
				{
					//ON
					choice_gobject_list_[i].SetActive(true);
					//位置を設定
					choice_gobject_list_[i].transform.localPosition = new Vector3(0, pos_y, 0);
					// Each shown button sits one spacing step below the last; e.g. three choices
					// land at 270, 190 and 110, two at 230 and 130, one at 180.
					pos_y -= offset[num];
				}
				else {
					//OFF
					choice_gobject_list_[i].SetActive(false);
				}
			}
		}

		/// <summary>
		/// 選択肢消去
		/// </summary>
		public void Close() {
			for (int i = 0; i < choice_gobject_list_.Count; ++i)
			{
				//OFF
				choice_gobject_list_[i].SetActive(false);
			}
		}

		/// <summary>
		/// 一番上のイベントが発動したお
		/// </summary>
		[CpLuaIgnoreBind]
		private void ChoiceA() {
			// Selecting raises the flag read by IsChoice and stores the index read by
			// GetChoiceIndex; the next Show clears the flag again.
			is_choice_ = true;
			choice_id_ = 0;
			Close();
		}

		/// <summary>
		/// 真ん中のイベントが発動したお
		/// </summary>
		[CpLuaIgnoreBind]
		private void ChoiceB() {
			is_choice_ = true;
			choice_id_ = 1;
			Close();
		}

		/// <summary>
		/// 一番下のイベントが発動したお
		/// </summary>
		[CpLuaIgnoreBind]
		private void ChoiceC() {
			is_choice_ = true;
			choice_id_ = 2;
			Close();
		}
	}
}
