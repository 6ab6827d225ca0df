/*
 * Table view controller for the list of event areas, shaped like the dungeon controller but with
 * padding rows. Open first lays the cached cells out in a zigzag. It then marks the first and last
 * rows as unused and fills the rows between them from the area list, each through its
 * CpEventAreaItem. Cells marked unused are hidden again whenever the table view displays or
 * releases them. Taps report the area list index, one less than the row index, together with the
 * tapped cell.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin.Unity5
{
	public class CpQuestEventTableViewController : CpTableViewController, ICpGalsalorTweenListener
	{
		public event Action<int, GameObject> OnTapCell;
		public event Action<int> OnLongTapCell;

		private const int kNumberOfIconsInLine = 1;

		[SerializeField]
		private UnityEngine.Object cell_prefab_;

		[SerializeField]
		public float item_height_ = 134.0f;

		// 文字列でソート済みの添字リスト
		private List<int> index_sort_list_;

		[SerializeField]
		private GameObject info_target_locator_;

		public List<int> IndexSortList { get { return index_sort_list_; } set { index_sort_list_ = value; } }
		public GameObject InfoTargetLocator { get { return this.info_target_locator_; } }

		// セルサイズのUpdateLayoutがScrollRectとタイミングが惜しいので、ScrollRectへの代入を行う必要があるかもしれません。
		protected ScrollRect scroll_rect_script_;

		/// <summary>
		/// The target needs a CpTableView child; that table view gets this controller as its
		/// ViewController.
		/// </summary>
		public static CpQuestEventTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab)
		{
			CpQuestEventTableViewController script = target.AddComponent<CpQuestEventTableViewController>();
			script.table_view_ = target.GetComponentInChildren<CpTableView> ();
			script.table_view_.ViewController = script;

			script.cell_prefab_ = prefab;
			script.scroll_rect_script_ = target.GetComponentInChildren<ScrollRect>();

			return script;
		}
		
		
		// これ実装しときゃ短いスクロールでもサイズ取ってこれるだろ
		override public int GetReserveCacheCount()
		{
			return 16;
		}
		
		bool is_open_ = false;

		override protected GameObject CreateCell()
		{
			GameObject source_cell = UnityEngine.Object.Instantiate(cell_prefab_) as GameObject;
			
			var cell_script = CpQuestEventTableViewCell.AddComponentTo(source_cell);
			
			return cell_script.gameObject;
		}
		
		override public float CellSizeForRowAtIndexPath(int index)
		{
			return item_height_;
		}



		override public int NumberOfRowsInSection()
		{
			if (index_sort_list_ == null) {
				return 0;
			}
			// The row count comes from IndexSortList alone; Open sizes its own loop from the area
			// list plus two padding rows.
			return index_sort_list_.Count / kNumberOfIconsInLine;
		}

		
		override public void DidEndDisplayingCellForRowAtIndexPath(int index)
		{
			var cell_script = GetCellAtIndex(index) as CpQuestEventTableViewCell;
			if (null == cell_script) {
				return;
			}
			cell_script.OnTapCell -= OnCellTaped;
			cell_script.OnLongTapCell -= OnCellLongTaped;

			// DoUse false marks a padding row. Hiding it here and again in CellForRowAtIndexPath
			// keeps recycling from bringing it back.
			if( !cell_script.DoUse ) {
				cell_script.gameObject.SetActive(false);
			}
		}

		override public ICpTableViewCell CellForRowAtIndexPath(int index)
		{
			var cell_script = GetCellAtIndex(index) as CpQuestEventTableViewCell;
			if( null == cell_script ) {
				return null;
			}

			cell_script.CellIndex = index;
			cell_script.OnTapCell -= OnCellTaped;
			cell_script.OnLongTapCell -= OnCellLongTaped;
			cell_script.OnTapCell += OnCellTaped;
			cell_script.OnLongTapCell += OnCellLongTaped;
			// Handlers are still attached to padding cells, but they are deactivated so they
			// cannot be tapped.
			if( !cell_script.DoUse ) {
				cell_script.gameObject.SetActive(false);
				return cell_script;
			}
			return cell_script;
		}
		
		public void ReSizeContentLength()
		{
		}
		
		private void OnScroll()
		{
		}
		
		public void Open(List<WorldAreaTable.WorldAreaData> area_data_list, CpMasterData master_data)
		{
			this.is_open_ = true;
			//委譲
			this.gameObject.SetActive(true);
			this.gameObject.GetComponent<CpTableView>().Setup();
			this.gameObject.GetComponent<CpTableView>().UpdateLayout();
			// Even CellIndex values sit at x 60 and odd ones at x 0, with y kept. Rows 0, 1 and 2
			// therefore alternate 60, 0, 60.
			for( int i = 0; this.contents_cache_count_ > i; ++ i ) {
				CpTableViewController.CpCellManageInfo info = this.GetCellManageInfoAtIndex(i);
				CpQuestEventTableViewCell item = info.CellScript as CpQuestEventTableViewCell;
				if( (item.CellIndex + 1) % 2 == 0 ) {
					item.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, item.gameObject.GetComponent<RectTransform>().anchoredPosition.y);
				}
				else {
					item.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(60, item.gameObject.GetComponent<RectTransform>().anchoredPosition.y);
				}
			}
			// Covers one row before the areas and one after them: with three areas, rows 0 and 4
			// are hidden padding, and rows 1 to 3 get areas 0 to 2.
			for (int i = 0; area_data_list.Count + 2 > i; i+= 1)
			{
				CpTableViewController.CpCellManageInfo info = this.GetCellManageInfoAtIndex(i);
				CpQuestEventTableViewCell item = info.CellScript as CpQuestEventTableViewCell;
				if( i == 0 ) {
					item.DoUse = false;
					item.gameObject.SetActive(false);
				}
				else if( area_data_list.Count < i ) {
					item.DoUse = false;
					item.gameObject.SetActive(false);
				}
				else {
					item.DoUse = true;
					// A cell without CpEventAreaItem is still marked used but keeps its current
					// active state.
					var script = info.CellScript.gameObject.GetComponent<CpEventAreaItem>();
					if(script != null)
					{
						item.gameObject.SetActive(true);
						var data = area_data_list[i-1];
						script.SetUp(data, master_data.CheckClearArea(data.ProgresId, data.WorldId, data.AreaId), master_data);
					}
				}
			}
		}
		
		public void Close()
		{
			this.is_open_ = false;
		}
		
		/// <summary>
		/// 終了時
		/// </summary>
		public void OnCompleteOpen()
		{
		}

		void OnCellTaped(int index)
		{
			if( !is_scrolled_ && this.OnTapCell != null ) {
				var cell_info = GetCellManageInfoAtIndex(index);
				((GameObject)cell_info.CellScript.gameObject).SetActive(false);
				// Subtracting one undoes the leading padding row, so row 1 reports area index 0.
				this.OnTapCell (index - 1, cell_info.CellScript.gameObject);
			}
			is_scrolled_ = false;
		}

		void OnCellLongTaped(int index)
		{
			if( !is_scrolled_ && this.OnLongTapCell != null ) {
				// Long taps pass the row index unchanged, without the shift applied to taps.
				this.OnLongTapCell (index);
			}

			is_scrolled_ = false;
		}

		public void OnTweenStart (CpGalsalorTween context){
		}

		public void OnTweenUpdate(float value, CpGalsalorTween context)
		{
		}

		public void OnTweenComplete(CpGalsalorTween context)
		{
			this.gameObject.GetComponent<CpTableView>().UpdateLayout();
			// Close only clears is_open_; the view is deactivated here when a tween ends after
			// Close.
			if(!this.is_open_)
			{
				this.gameObject.SetActive(false);
			}
		}

		public void OnTweenPause(CpGalsalorTween context)
		{
		}
	}
}
