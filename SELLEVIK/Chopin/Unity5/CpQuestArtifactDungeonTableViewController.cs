/*
 * Controls the dungeon list shown under an event area banner, one cell per row at 134 units each,
 * with 16 cells reserved in the cache. Open activates and lays out the table, refreshes the parent
 * CpEventAreaItem with the area's clear state, and fills each cell's CpEventDungeonItem in reverse
 * data order. Close only clears is_open_; the object is deactivated later in OnTweenComplete,
 * which also re-runs the layout. A tapped cell is hidden and its index is forwarded plus one,
 * unless the touch ended a scroll.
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
	public class CpQuestArtifactDungeonTableViewController : CpTableViewController,ICpGalsalorTweenListener {
		private const int kNumberOfIconsInLine = 1;								//!< １行あたりに表示するアイコンの数を定義:1行１アイコンのまま

		[SerializeField]
		private UnityEngine.Object		cell_prefab_;									//!< セル用のプレハブを参照するための変数
		private List<int>					index_sort_list_;

		[SerializeField] public float 	item_height_ = 134.0f ;									//!< １セルあたりの長さ（タテ スクロール固定なので高さでOK）
		
		protected ScrollRect			scroll_rect_script_;						//!< スクロールビューのスクリプト参照

		private bool is_open_ = false;

		public event Action<int, GameObject> OnTapCell;
		public event Action<int> OnLongTapCell;

		public List<int> IndexSortList
		{
			get{ return index_sort_list_; }
			set{ index_sort_list_ = value; }
		}

		public static CpQuestArtifactDungeonTableViewController AddComponentTo( GameObject target, UnityEngine.Object prefab )
		{
			CpQuestArtifactDungeonTableViewController controller = target.AddComponent<CpQuestArtifactDungeonTableViewController>();
			controller.table_view_ = target.GetComponentInChildren<CpTableView>();
			controller.table_view_.ViewController = controller;
			controller.cell_prefab_ = prefab;

			controller.scroll_rect_script_ = target.GetComponentInChildren<ScrollRect>();
			
			return controller;
		}

		public override int GetReserveCacheCount()
		{
			return 16;
		}

		/// <summary>
		/// Each instance gets a CpQuestArtifactDungeonTableViewCell added, which the casts in the
		/// row callbacks depend on.
		/// </summary>
		protected override GameObject CreateCell()
		{
			GameObject cell = UnityEngine.Object.Instantiate( cell_prefab_ ) as GameObject;
			CpQuestArtifactDungeonTableViewCell parts = CpQuestArtifactDungeonTableViewCell.AddComponentTo( cell );
			return parts .gameObject;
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
		/// Unhooking here keeps recycled cells from reporting taps twice.
		/// </summary>
		public override void DidEndDisplayingCellForRowAtIndexPath( int index )
		{
			CpQuestArtifactDungeonTableViewCell cell = GetCellAtIndex( index ) as CpQuestArtifactDungeonTableViewCell;
			if ( null == cell ) {
				return;
			}
			cell.OnTapCell -= OnCellTaped;
			cell.OnLongTapCell -= OnCellLongTaped;
		}

		public override ICpTableViewCell CellForRowAtIndexPath( int index )
		{
			CpQuestArtifactDungeonTableViewCell cell = GetCellAtIndex( index ) as CpQuestArtifactDungeonTableViewCell;
			if ( null == cell ) {
				return null;
			}

			cell.CellIndex = index;

			// Remove-then-add leaves one subscription per handler on reused cells.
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

		public void Open(List<WorldDungeonTable.WorldDungeonData> data, WorldAreaTable.WorldAreaData area_data, CpMasterData master_data )
		{
			gameObject.SetActive( true );
			is_open_ = true;

			gameObject.GetComponent<CpTableView>().Setup();
			gameObject.GetComponent<CpTableView>().UpdateLayout();

			// The controller's parent must carry a CpEventAreaItem, whose banner is refreshed with
			// this area on every open.
			CpEventAreaItem parent = gameObject.transform.parent.GetComponent<CpEventAreaItem>();

			parent.SetUp(area_data, master_data.CheckClearArea(area_data.ProgresId , area_data.WorldId, area_data.AreaId) , master_data);

			// Reversed mapping: with 4 dungeons, cell 0 shows data[3] and cell 3 shows data[0].
			// The clear check runs for every cell, even when the cell has no CpEventDungeonItem.
			int count = data.Count-1;
			for(int i=0;i<data.Count;i++)
			{
				CpCellManageInfo info = GetCellManageInfoAtIndex(i);
				bool isClear = master_data.CheckClearDungeon(area_data.ProgresId, data[count-i].WorldDungeonId);

				CpEventDungeonItem cs = info.CellScript.gameObject.GetComponent<CpEventDungeonItem>();
				if(cs != null)
				{
					cs.SetUp(data[count-i], isClear);
				}
			}

		}

		/// <summary>
		/// Only marks the list closed; deactivation happens in OnTweenComplete.
		/// </summary>
		public void Close()
		{
			is_open_ = false;
		}

		public void OnCompleteOpen()
		{
		}

		/// <summary>
		/// The tapped cell is hidden before listeners run, and the index is shifted by one, so
		/// tapping row 0 reports 1. Taps that ended a scroll are ignored, and is_scrolled_ is reset
		/// after every tap.
		/// </summary>
		private void OnCellTaped( int index )
		{
			if ( false == is_scrolled_ ) {
				if ( null != OnTapCell ) {
					CpCellManageInfo info = GetCellManageInfoAtIndex( index );
					info.CellScript.gameObject.SetActive (false);

					OnTapCell( index+1, info.CellScript.gameObject );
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
		/// The layout is refreshed after any tween; the object is deactivated only if Close ran
		/// since the last Open.
		/// </summary>
		public void OnTweenComplete( CpGalsalorTween context )
		{
			gameObject.GetComponent<CpTableView>().UpdateLayout();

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
