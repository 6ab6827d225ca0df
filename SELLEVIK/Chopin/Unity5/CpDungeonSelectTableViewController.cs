/*
 * Controls a vertically scrolling dungeon list with one cell per row, 110 units high by default.
 * The row count comes from IndexSortList, while Setup and Open(list, ...) push dungeon data into
 * the cached cell objects in reverse order, together with clear state and enemy event data. Open()
 * lays the table out, disables the table view until OnCompleteOpen re-enables it, and shows only
 * cells whose index is below the dungeon count. Tap handlers are rewired each time a row is
 * displayed, and taps are forwarded to listeners unless the touch ended a scroll.
 */
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Unity5;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin.Unity5 {
	/// <summary>
	/// Table view controller.
	/// </summary>
	public class CpDungeonSelectTableViewController : CpTableViewController,ICpGalsalorTweenListener {
		private const int kNumberOfIconsInLine = 1;								//!< １行あたりに表示するアイコンの数を定義:1行１アイコンのまま

		[SerializeField]
		private UnityEngine.Object		cell_prefab_;									//!< セル用のプレハブを参照するための変数
		private List<int>					index_sort_list_;

		[SerializeField] private float 	item_height_ = 110.0f ;									//!< １セルあたりの長さ（タテ スクロール固定なので高さでOK）
		
		protected ScrollRect			scroll_rect_script_;						//!< スクロールビューのスクリプト参照

		private bool is_open_ = false;
		/// <summary>
		/// Set by Open(list, ...); Open() hides cells at or beyond this index.
		/// </summary>
		private int world_dungeon_count_ = 0;

		public event Action<int, GameObject> OnTapCell;
		public event Action<int> OnLongTapCell;

		public List<int> IndexSortList
		{
			get{ return index_sort_list_; }
			set{ index_sort_list_ = value; }
		}

		/// <summary>
		/// Links the controller and the CpTableView found under target to each other and stores the
		/// prefab that CreateCell instantiates.
		/// </summary>
		public static CpDungeonSelectTableViewController AddComponentTo( GameObject target, UnityEngine.Object prefab )
		{
			CpDungeonSelectTableViewController controller = target.AddComponent<CpDungeonSelectTableViewController>();
			controller.table_view_ = target.GetComponentInChildren<CpTableView>();
			controller.table_view_.ViewController = controller;
			controller.cell_prefab_ = prefab;

			controller.scroll_rect_script_ = target.GetComponentInChildren<ScrollRect>();
			
			return controller;
		}

		protected override GameObject CreateCell()
		{
			// No cell component is added here, so the prefab itself must carry
			// CpDungeonSelectTableViewCell for the casts in the row callbacks to succeed.
			return UnityEngine.Object.Instantiate( cell_prefab_ ) as GameObject;
		}

		public override float CellSizeForRowAtIndexPath( int index )
		{
			return item_height_;
		}

		public override int NumberOfRowsInSection()
		{
			if(index_sort_list_==null){
				return 0;
			}
			return(index_sort_list_.Count/kNumberOfIconsInLine);
		}

		/// <summary>
		/// Unhooks the tap handlers when a row leaves the view, so a recycled cell does not report
		/// taps to this controller twice.
		/// </summary>
		public override void DidEndDisplayingCellForRowAtIndexPath( int index )
		{
			CpDungeonSelectTableViewCell cell = GetCellAtIndex( index ) as CpDungeonSelectTableViewCell;
			if ( null == cell ) {
				return;
			}
			cell.OnTapCell -= OnCellTaped;
			cell.OnLongTapCell -= OnCellLongTaped;
		}

		public override ICpTableViewCell CellForRowAtIndexPath( int index )
		{
			CpDungeonSelectTableViewCell cell = GetCellAtIndex( index ) as CpDungeonSelectTableViewCell;
			if ( null == cell ) {
				return null;
			}

			cell.CellIndex = index;

			// Removing before adding leaves exactly one subscription per handler even when the
			// same cell is displayed again.
			cell.OnTapCell -= OnCellTaped;
			cell.OnLongTapCell -= OnCellLongTaped;
			cell.OnTapCell += OnCellTaped;
			cell.OnLongTapCell += OnCellLongTaped;
			
			return cell;
		}
		
		public void ReSizeContentLength()
		{
		}

		private void OnScroll()
		{
			
		}

		/// <summary>
		/// ダンジョン情報の更新
		/// </summary>
		public void Setup( List<WorldDungeonTable.WorldDungeonData> world_dungeon_data, CpMasterData master_data, int progress_id, CpQuestSceneFsm base_fsm)
		{
			// Cell i receives data[count - i]: with three dungeons, cell 0 shows data[2] and cell
			// 2 shows data[0]. Cells without a CpQuestDungeonListItem are skipped.
			int count = world_dungeon_data.Count-1;
			for(int i=0;i<world_dungeon_data.Count;i++)
			{
				CpCellManageInfo info = GetCellManageInfoAtIndex(i);
				CpQuestDungeonListItem cs = info.CellScript.gameObject.GetComponent<CpQuestDungeonListItem>();
				if(cs != null)
				{
					bool isClear = master_data.CheckClearDungeon(progress_id, world_dungeon_data[count-i].WorldDungeonId);
					cs.SetUp(world_dungeon_data[count-i], isClear, base_fsm.GetEnemyEventData(world_dungeon_data[count-i].WorldDungeonId));
				}
			}
		}

		public void Open( List<WorldDungeonTable.WorldDungeonData> world_dungeon_data, CpMasterData master_data, int progress_id, CpQuestSceneFsm base_fsm)
		{
			// Remembered so that Open() can hide cells past the last dungeon; the filling below
			// uses the same reversed order as Setup.
			world_dungeon_count_ = world_dungeon_data.Count;
			int count = world_dungeon_data.Count-1;
			for(int i=0;i<world_dungeon_data.Count;i++)
			{
				CpCellManageInfo info = GetCellManageInfoAtIndex(i);
				CpQuestDungeonListItem cs = info.CellScript.gameObject.GetComponent<CpQuestDungeonListItem>();
				if(cs != null)
				{
					bool isClear = master_data.CheckClearDungeon(progress_id, world_dungeon_data[count-i].WorldDungeonId);
					cs.SetUp(world_dungeon_data[count-i], isClear, base_fsm.GetEnemyEventData(world_dungeon_data[count-i].WorldDungeonId));
				}
			}
			Open();
		}
		
		/// <summary>
		/// The layout is refreshed first, then the table view is disabled until OnCompleteOpen.
		/// With 4 dungeons and 6 sort entries, cells 0 to 3 are shown and cells 4 and 5 are hidden.
		/// </summary>
		public void Open()
		{
			gameObject.SetActive( true );

			gameObject.GetComponent<CpTableView>().UpdateLayout();
			gameObject.GetComponent<CpTableView>().enabled = false;

			for(int i=0; i < index_sort_list_.Count; ++i){

					CpCellManageInfo info = GetCellManageInfoAtIndex(i);

				if(world_dungeon_count_ <= i)
				{
					//表示されないアイテム
					info.CellScript.gameObject.SetActive(false);
				}
				else
				{
					info.CellScript.gameObject.SetActive(true);
				}
			}
		}

		public void Close()
		{
		}

		public void OnCompleteOpen()
		{
			gameObject.GetComponent<CpTableView>().enabled = true;
		}

		/// <summary>
		/// is_scrolled_ comes from the base controller. A tap that ended a scroll is swallowed, and
		/// the flag is cleared after every tap so the next one is judged afresh. The row index is
		/// forwarded unchanged.
		/// </summary>
		private void OnCellTaped( int index )
		{
			if ( false == is_scrolled_ ) {
				if ( null != OnTapCell ) {
					CpCellManageInfo info = GetCellManageInfoAtIndex( index );
					OnTapCell( index, info.CellScript.gameObject );
				}
			}
			is_scrolled_ = false;
		}		

		private void OnCellLongTaped( int index )
		{
			if ( false == is_scrolled_ ) {
				if ( null != OnLongTapCell ) {
					OnLongTapCell( index );
				}
			}
			is_scrolled_ = false;
		}
		
		public void OnTweenStart( CpGalsalorTween context )
		{
		
		}
		
		public void OnTweenUpdate( float value, CpGalsalorTween context )
		{
		
		}
		
		/// <summary>
		/// Deactivates the list when a tween finishes while is_open_ is false.
		/// </summary>
		public void OnTweenComplete( CpGalsalorTween context )
		{
			if (!is_open_) {
				gameObject.SetActive( false );
			}
		}
		
		public void OnTweenPause( CpGalsalorTween context )
		{
		
		}
		
		//END
	}
}
/* end of file */
