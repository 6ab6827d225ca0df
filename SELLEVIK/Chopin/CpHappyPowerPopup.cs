/*
 * Builds the popup that lists the gem bonuses. SetUp picks the normal or the beginner title and
 * fills one cell per bonus entry. It also writes the level text, resizes the panel to fit the rows
 * and rebinds the close button. Cells are cloned from a template when first needed, stacked
 * downward by the template's height, and kept in cells_ for reuse on later SetUp calls. The close
 * button only raises CloseCallbackEvent; the subscriber decides what closing does.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Unity5;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// しあわせ効果説明ポップアップ
	/// </summary>
	public class CpHappyPowerPopup: CpApplicationPopupUIBase
	{
		/// <summary>
		/// タイトル
		/// </summary> 
		[SerializeField, Tooltip("タイトル")]
		private RectTransform title_var;
		
		/// <summary>
		/// タイトル(初心者ボーナス用)
		/// </summary> 
		[SerializeField, Tooltip("タイトル(初心者ボーナス用)")]
		private RectTransform title_beginner_var;

		/// <summary>
		/// タイトルレベルテキスト
		/// </summary>
		[Tooltip("タイトルレベルテキスト")]
		[SerializeField]
		private Text text_lv_var;

		/// <summary>
		/// 閉じるボタン
		/// </summary>
		[SerializeField, Tooltip("閉じるボタン")]
		private Button close_btn_var;

		/// <summary>
		/// セルを配置するコンテナ
		/// </summary>
		[SerializeField, Tooltip("TIPS_STRING")]
		private RectTransform container_var;
		
		[SerializeField, Tooltip("TIPS_STRING")]
		private CpHappyPowerPopupCell base_cell_var;
		
		[SerializeField, Tooltip("TIPS_STRING")]
		private RectTransform pop_l_;
		
		
		/// <summary>
		/// Cells built so far, in row order. The list grows as needed and nothing here removes from
		/// it.
		/// </summary>
		List<CpHappyPowerPopupCell> cells_ = null;
			
		/// <summary>
		/// Raised by the close button; the popup does not close itself.
		/// </summary>
		public event Action CloseCallbackEvent;

		/// <summary>セットアップ</summary>
		public void SetUp( GemBonusTable.GemBonusData[] datas, int current_gem, int level = 0, bool is_beginner_bonus = false )
		{
			if ( !is_beginner_bonus )
			{
				this.title_var.gameObject.SetActive(true);
				this.title_beginner_var.gameObject.SetActive(false);
			}
			else
			{
				this.title_var.gameObject.SetActive(false);
				this.title_beginner_var.gameObject.SetActive(true);
			}
			
			if ( cells_ == null )
			{
				cells_ = new List< CpHappyPowerPopupCell >();
			}
			// Every cell is hidden first and only the first datas.Length are opened again below,
			// so cells left over from a longer list stay hidden.
			foreach (var drop_cell in cells_) {
				drop_cell.gameObject.SetActive(false);
			}
			for (int i = 0; i < datas.Length; i++) 
			{
				CpHappyPowerPopupCell cell;
				
				if ( cells_.Count > i )
				{
					cell = cells_[ i ];
				}	
				else
				{
					cell = GameObject.Instantiate(base_cell_var);
					cell.transform.SetParent(container_var.transform, false);
					var pos = cell.GetComponent<RectTransform>().anchoredPosition;
					// Row i is placed at y = -(template height × i); with an 80-unit template, row
					// 2 goes to -160.
					pos.y = -(base_cell_var.GetComponent<RectTransform>().sizeDelta.y * i);
					cell.GetComponent<RectTransform>().anchoredPosition = pos;
					cells_.Add(cell);
				}
				
				var data = datas[i];
				// For the beginner bonus each cell gets its own threshold as the gem count, so
				// every cell shows as active. Otherwise the real crystal count decides for each
				// cell.
				int gem = is_beginner_bonus ? data.GemCount : current_gem;
				cell.SetUp(data, gem);
				
				cell.Open();
			}
			
			this.text_lv_var.text = string.Empty + level;
			
			var s = base_cell_var.GetComponent<RectTransform>();
			// Panel height is rows × template height + 191; for example, 4 rows of 80 give 511.
			var h = datas.Length * s.sizeDelta.y + 191;
			var t = this.pop_l_.sizeDelta;
			t.y = h;
			pop_l_.sizeDelta = t;
				
			// Clearing first keeps exactly one listener however often SetUp runs.
			this.close_btn_var.onClick.RemoveAllListeners ();
			this.close_btn_var.onClick.AddListener (OnClickClose);
		}
			
		private void OnClickClose()
		{
			if ( CloseCallbackEvent != null )
			{
				CloseCallbackEvent();
			}
		}
		
		private void OnDestroy()
		{
		}

		public override void Open()
		{
			base.Open();
		}

		public override void Close()
		{
			base.Close();
		}
	}
}
