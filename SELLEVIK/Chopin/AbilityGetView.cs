/*
 * Shows obtained abilities in pages of up to ten AbilityGetCell rows and drives them with one
 * button on the view. Each page slides its cells in from the right one after another and starts
 * each cell's gauge when its slide ends. When every gauge has finished, or on a tap, the page is
 * stopped with each cell snapped to its final values. A tap on a stopped page removes its cells
 * and opens the next page, or calls the end callback after the last page; every tap also calls the
 * first callback given to SetUp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Audio;

namespace SELLEVIK.Chopin
{
	public class AbilityGetView : CpApplicationUIBase, ICpGalsalorTweenListener
	{
		/// <summary>
		/// Page size: the number of cells shown at once.
		/// </summary>
		static readonly int CELL_MAX_COUNT_RATE = 10;

		private Components components_ = new Components();
		private Button cell_list_change_button_;
		private AbilityContainer ability_container_;
		private List<AbilityGetData> ability_get_data_list_;
		/// <summary>
		/// The 1-based number of the page on screen; it is incremented before that page's cells are
		/// built.
		/// </summary>
		private int cell_list_start_count_;
		private bool is_start_cell_list_;
		private int cell_animation_max_count_;
		private int cell_animation_end_count_;
		private List<AbilityGetCell> cell_list_ = new List<AbilityGetCell>();
		private IEnumerator start_cell_animation_;

		private Action go_next_get_ability_list_callback_;
		private Action end_callback_;

		private void Awake() {
			components_.Bind(transform);
			cell_list_change_button_ = gameObject.GetComponent<Button>();
		}

		/// <summary>
		/// Clears the tap handler registered in SetUp.
		/// </summary>
		protected override void OnDestroy() {
			// ボタン解除が必須
			if(cell_list_change_button_ != null) {
				cell_list_change_button_.onClick.RemoveAllListeners();
			}
		}

		public void SetUp(
			AbilityContainer ability_container,
			List<AbilityGetData> ability_get_data_list,
			Action go_next_get_ability_list_callback,
			Action end_callback) {
			ability_container_ = ability_container;
			ability_get_data_list_ = ability_get_data_list;
			go_next_get_ability_list_callback_ = go_next_get_ability_list_callback;
			end_callback_ = end_callback;

			cell_list_change_button_.onClick.RemoveAllListeners();
			cell_list_change_button_.onClick.AddListener(OnClick_CellListChangeButton);

			StartCellList();
		}

		private void StartCellList() {
			is_start_cell_list_ = true;
			cell_list_start_count_++;
			// Full pages take ten cells and only the last partial page takes the remainder. With
			// 23 entries pages 1 and 2 get 10 and page 3 gets 23 % 10 = 3; 20 entries give two
			// pages of 10 because 20 < 20 is false.
			cell_animation_max_count_ = ability_get_data_list_.Count < CELL_MAX_COUNT_RATE * cell_list_start_count_ ?
				ability_get_data_list_.Count % CELL_MAX_COUNT_RATE : CELL_MAX_COUNT_RATE;
			for(int i = 0; i < cell_animation_max_count_; ++i) {
				int existCount = CELL_MAX_COUNT_RATE * (cell_list_start_count_ - 1);
				int index = existCount + i;
				AbilityGetCell ability_get_cell = AbilityGetCell.Create(components_.ability_get_cell_container.gameObject);
				ability_get_cell.SetUp(ability_container_, ability_get_data_list_[index]);
				cell_list_.Add(ability_get_cell);
			}

			start_cell_animation_ = StartCellAnimation();
			StartCoroutine(start_cell_animation_);
		}

		/// <summary>
		/// The page is marked stopped first so OnTweenComplete will not start a gauge for cells
		/// whose slide was still running. Each cell is then set to full scale and its final values,
		/// and the remaining staggered starts are cancelled.
		/// </summary>
		private void StopCellList() {
			is_start_cell_list_ = false;
			cell_animation_end_count_ = 0;
			for(int i = 0, len = cell_list_.Count; i < len; ++i) {
				AbilityGetCell cell = cell_list_[i];

				cell.GetComponent<RectTransform>().localScale = Vector3.one;
				if(cell.GetComponent<CpGalsalorTween>() != null) {
					cell.GetComponent<CpGalsalorTween>().Stop();
				}
				cell.GetComponent<AbilityGetCell>().EndAnimation();
			}

			if(start_cell_animation_ != null) {
				StopCoroutine(start_cell_animation_);
			}
		}

		private void RemoveCellList() {
			foreach(AbilityGetCell cell in cell_list_) {
				GameObject.DestroyObject(cell.gameObject);
			}
			cell_list_.Clear();
		}

		/// <summary>
		/// Cells start hidden at zero scale, and one frame passes before their anchoredPosition is
		/// read as the resting position.
		/// </summary>
		private IEnumerator StartCellAnimation() {
			foreach(AbilityGetCell cell in cell_list_) {
				cell.GetComponent<RectTransform>().localScale = Vector3.zero;
			}

			// 余計なタイミングで表示されないように、1フレーム待つ
			yield return null;

			Queue<AbilityGetCell> cell_animation_queue = new Queue<AbilityGetCell>();
			foreach(AbilityGetCell cell in cell_list_) {
				RectTransform rect = cell.GetComponent<RectTransform>();

				Vector2 center_position = rect.anchoredPosition;
				// Each cell begins 750 units right of its resting x and eases to it over 0.3 s;
				// cells start 0.1 s apart and appear only when their own slide starts.
				Vector2 left_start_position = new Vector2(center_position.x + 750, center_position.y);
				Vector2 right_end_position = new Vector2(center_position.x, center_position.y);
				rect.anchoredPosition = left_start_position;

				CpGalsalorTween tween = cell.gameObject.AddComponent<CpGalsalorTween>();
				CpGalsalorTweenValueTo value = new CpGalsalorTweenValueTo();
				value.From = left_start_position.x;
				value.To = right_end_position.x;
				tween.Tween = value;
				tween.DurationTime = 0.3f;
				tween.Ease = new CpEaseQuartOut();
				tween.Listener = this;

				cell_animation_queue.Enqueue(cell);
			}

			while(cell_animation_queue.Count > 0) {
				AbilityGetCell cell = cell_animation_queue.Dequeue();
				cell.GetComponent<RectTransform>().localScale = Vector3.one;
				cell.GetComponent<CpGalsalorTween>().Play();
				yield return new WaitForSeconds(0.1f);
			}
		}

		public void OnTweenStart(CpGalsalorTween context) {
		}

		/// <summary>
		/// Only x follows the tween value; y keeps the layout position.
		/// </summary>
		public void OnTweenUpdate(float value, CpGalsalorTween context) {
			RectTransform rect = context.GetComponent<RectTransform>();
			var cell_position = rect.anchoredPosition;
			cell_position.x = ((CpGalsalorTweenValueTo)context.Tween).Value;
			rect.anchoredPosition = cell_position;
		}

		public void OnTweenComplete(CpGalsalorTween context) {
			// Snaps x to the tween's end value so the cell rests exactly at its layout position.
			RectTransform rect = context.GetComponent<RectTransform>();
			var pos = rect.anchoredPosition;
			pos.x = ((CpGalsalorTweenValueTo)context.Tween).To;
			rect.anchoredPosition = pos;

			// セルリストがストップしていた場合は動かさない
			if(!is_start_cell_list_) {
				return;
			}

			// Counts finished gauges; when the count reaches this page's cell count, the page
			// stops on its own.
			context.GetComponent<AbilityGetCell>().StartAnimation(() => {
				cell_animation_end_count_ += 1;

				if(cell_animation_end_count_ >= cell_animation_max_count_) {
					StopCellList();
				}
			});
		}

		public void OnTweenPause(CpGalsalorTween context) {
		}

		/// <summary>
		/// A first tap on a running page finishes it, and the next tap advances. With 23 entries
		/// there are ceil(23 / 10) = 3 pages, so the tap after page 3 calls the end callback.
		/// </summary>
		private void OnClick_CellListChangeButton() {
			if(go_next_get_ability_list_callback_ != null) go_next_get_ability_list_callback_();

			if(is_start_cell_list_) {
				StopCellList();
			} else {
				RemoveCellList();
				var max_list_count = (int)Math.Ceiling((double)ability_get_data_list_.Count / (double)CELL_MAX_COUNT_RATE);
				if(cell_list_start_count_ >= max_list_count) {
					// 全て表示し終えたら終了パスを呼ぶ
					if(end_callback_ != null) end_callback_();
				} else {
					StartCellList();
				}
			}
		}

		private class Components : ITransformToClassBinder
		{
			public Transform ability_get_cell_container;
		}
	}
}
