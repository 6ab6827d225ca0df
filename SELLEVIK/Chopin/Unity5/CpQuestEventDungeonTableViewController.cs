/*
 * Table view controller for the dungeons of one event area. AddComponentTo binds it to the child
 * CpTableView and ScrollRect, and CreateCell builds cells from the prefab. CellForRowAtIndexPath
 * and DidEndDisplayingCellForRowAtIndexPath attach and detach tap handlers as cells come and go.
 * Open shows the view and fills the parent area item and the cells in reverse data order. Close
 * only clears the open flag, and OnTweenComplete hides the view once a tween finishes after Close.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin.Unity5
{
	public class CpQuestEventDungeonTableViewController : CpTableViewController, ICpGalsalorTweenListener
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

		/// <summary>
		/// Only its Count is read here, as the row count, so it must be set before the table view
		/// asks for rows.
		/// </summary>
		public List<int> IndexSortList { get { return index_sort_list_; } set { index_sort_list_ = value; } }


		// セルサイズのUpdateLayoutがScrollRectとタイミングが惜しいので、ScrollRectへの代入を行う必要があるかもしれません。
		protected ScrollRect scroll_rect_script_;

		public static CpQuestEventDungeonTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab)
		{
			CpQuestEventDungeonTableViewController script = target.AddComponent<CpQuestEventDungeonTableViewController>();
			// The target needs a CpTableView child; that table view gets this controller as its
			// ViewController.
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
			// The prefab must instantiate as a GameObject, and the cell component is added to
			// every new instance here.
			GameObject source_cell = UnityEngine.Object.Instantiate(cell_prefab_) as GameObject;
			
			var cell_script = CpQuestEventDungeonTableViewCell.AddComponentTo(source_cell);
			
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
			// With one icon per line the row count equals the list length, and a null list yields
			// zero rows.
			return index_sort_list_.Count / kNumberOfIconsInLine;
		}

		
		override public void DidEndDisplayingCellForRowAtIndexPath(int index)
		{
			var cell_script = GetCellAtIndex(index) as CpQuestEventDungeonTableViewCell;
			if (null == cell_script) {
				return;
			}
			cell_script.OnTapCell -= OnCellTaped;
			cell_script.OnLongTapCell -= OnCellLongTaped;
		}

		override public ICpTableViewCell CellForRowAtIndexPath(int index)
		{
			var cell_script = GetCellAtIndex(index) as CpQuestEventDungeonTableViewCell;
			if( null == cell_script ) {
				return null;
			}

			cell_script.CellIndex = index;
			// Removing before adding keeps a reused cell from holding the same handler twice and
			// reporting one tap twice.
			cell_script.OnTapCell -= OnCellTaped;
			cell_script.OnLongTapCell -= OnCellLongTaped;
			cell_script.OnTapCell += OnCellTaped;
			cell_script.OnLongTapCell += OnCellLongTaped;

			return cell_script;
		}
		
		public void ReSizeContentLength()
		{
		}
		
		private void OnScroll()
		{
		}
		
		public void Open(List<WorldDungeonTable.WorldDungeonData> data, WorldAreaTable.WorldAreaData area_data, CpMasterData master_data)
		{
			this.is_open_ = true;
			//委譲
			this.gameObject.SetActive(true);
			this.gameObject.GetComponent<CpTableView>().Setup();
			this.gameObject.GetComponent<CpTableView>().UpdateLayout();
			this.transform.parent.GetComponent<CpEventAreaItem>().SetUp(area_data,master_data.CheckClearArea(area_data.ProgresId,area_data.WorldId,area_data.AreaId),master_data);
			// Cells are filled from the end of the data: with three dungeons, cell 0 gets data[2],
			// cell 1 gets data[1] and cell 2 gets data[0].
			var count = data.Count - 1;
			for(var i = 0;data.Count>i;i+=1)
			{
				CpTableViewController.CpCellManageInfo info = this.GetCellManageInfoAtIndex(i);
				// Clear state is checked per dungeon against the area's ProgresId, the same value
				// the area item receives above.
				var clear = master_data.CheckClearDungeon(area_data.ProgresId, data[count - i].WorldDungeonId);
				CpEventDungeonItem item = info.CellScript.gameObject.GetComponent<CpEventDungeonItem>();
				if(item != null)
				{
					item.SetUp(data[count - i],clear);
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
			// A tap is ignored while is_scrolled_ is set. The flag is cleared afterward in either
			// case, so it suppresses only one tap.
			if( !is_scrolled_ && this.OnTapCell != null ) {
				var cell_info = GetCellManageInfoAtIndex(index);
				((GameObject)cell_info.CellScript.gameObject).SetActive(false);
				// The tapped cell is hidden and its index is passed one-based, so cell 0 reports
				// 1.
				this.OnTapCell (index + 1, cell_info.CellScript.gameObject);
			}
			is_scrolled_ = false;
		}

		void OnCellLongTaped(int index)
		{
			if( !is_scrolled_ && this.OnLongTapCell != null ) {
				// Long taps pass the row index unchanged.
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
			// Close only clears is_open_, so deactivating the view waits until the running tween
			// completes here.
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
