/*
 * Controls the area list, a table whose cells each carry a CpEventAreaItem, with 16 cached cells
 * at 134 units per row. Open lays out the table, staggers the cells horizontally, and then maps
 * areas to slots with one empty slot before and one after them. Slots without an area get DoUse
 * cleared, and the row callbacks keep such cells hidden whenever the table displays or recycles
 * them. Taps hide the tapped cell and report the area index by subtracting the leading slot.
 * OnTweenComplete deactivates the list after Close.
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
	public class CpQuestArtifactTableViewController : CpTableViewController,ICpGalsalorTweenListener {
		private const int kNumberOfIconsInLine = 1;								//!< １行あたりに表示するアイコンの数を定義:1行１アイコンのまま

		[SerializeField]
		private UnityEngine.Object		cell_prefab_;									//!< セル用のプレハブを参照するための変数
		private List<int>					index_sort_list_;

		/// <summary>
		/// Exposed read-only through InfoTargetLocator.
		/// </summary>
		[SerializeField]
		private GameObject			info_target_locator_ = null;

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

		public static CpQuestArtifactTableViewController AddComponentTo( GameObject target, UnityEngine.Object prefab )
		{
			CpQuestArtifactTableViewController controller = target.AddComponent<CpQuestArtifactTableViewController>();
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
		/// Adds CpQuestArtifactTableViewCell to each instance so that the casts in Open and in the
		/// row callbacks find it.
		/// </summary>
		protected override GameObject CreateCell()
		{
			GameObject cell = UnityEngine.Object.Instantiate( cell_prefab_ ) as GameObject;
			CpQuestArtifactTableViewCell parts = CpQuestArtifactTableViewCell.AddComponentTo( cell );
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
		/// Besides unhooking taps, a slot marked DoUse false is hidden again so that a recycled
		/// padding cell stays hidden.
		/// </summary>
		public override void DidEndDisplayingCellForRowAtIndexPath( int index )
		{
			CpQuestArtifactTableViewCell cell = GetCellAtIndex( index ) as CpQuestArtifactTableViewCell;
			if ( null == cell ) {
				return;
			}
			cell.OnTapCell -= OnCellTaped;
			cell.OnLongTapCell -= OnCellLongTaped;
			
			if(!cell.DoUse)
			{
				cell.gameObject.SetActive( false );
			}
		}

		public override ICpTableViewCell CellForRowAtIndexPath( int index )
		{
			CpQuestArtifactTableViewCell cell = GetCellAtIndex( index ) as CpQuestArtifactTableViewCell;
			if ( null == cell ) {
				return null;
			}

			cell.CellIndex = index;

			cell.OnTapCell -= OnCellTaped;
			cell.OnLongTapCell -= OnCellLongTaped;
			cell.OnTapCell += OnCellTaped;
			cell.OnLongTapCell += OnCellLongTaped;

			// Padding slots are hidden each time they are displayed, in addition to when Open
			// marks them.
			if(!cell.DoUse)
			{
				cell.gameObject.SetActive( false );
			}
			return cell;
		}
		
		public void ReSizeContentLength()
		{
		}

		private void OnScroll()
		{
			
		}

		public void Open(List<WorldAreaTable.WorldAreaData> area_data_list, CpMasterData master_data )
		{
			is_open_ = true;
			gameObject.SetActive( true );

			gameObject.GetComponent<CpTableView>().Setup();
			gameObject.GetComponent<CpTableView>().UpdateLayout();

			// Positions alternate by CellIndex, not by loop index: CellIndex 1, 3 and 5 sit at x
			// 0, and CellIndex 0, 2 and 4 sit at x 60, each keeping its y. CellIndex is the value
			// last written by CellForRowAtIndexPath.
			for(int i=0;i<contents_cache_count_;i++)
			{
				CpCellManageInfo info = GetCellManageInfoAtIndex(i);
				CpQuestArtifactTableViewCell cs = info.CellScript as CpQuestArtifactTableViewCell;
				//ここのレイアウトはLayoutGroupがないため作る必要あり
				if((cs.CellIndex+1)%2 == 0)
				{
					info.CellScript.GetComponent<RectTransform>().anchoredPosition = new Vector2(0 , info.CellScript.GetComponent<RectTransform>().anchoredPosition.y);
				}else
				{
					info.CellScript.GetComponent<RectTransform>().anchoredPosition = new Vector2(60 , info.CellScript.GetComponent<RectTransform>().anchoredPosition.y);
				}
			}
			// Loops over Count + 2 slots, where slot 0 and slot Count + 1 are padding. With 3
			// areas, slots 1 to 3 show areas 0 to 2, and slots 0 and 4 are hidden.
			for(int i = 0; i < area_data_list.Count+2; i++){

				CpCellManageInfo info = GetCellManageInfoAtIndex(i);
				CpQuestArtifactTableViewCell cs = info.CellScript as CpQuestArtifactTableViewCell;

				if(i==0){
					cs.DoUse = false;
					cs.gameObject.SetActive( false );
				}
				else if(area_data_list.Count<i){
					cs.DoUse = false;
					cs.gameObject.SetActive( false );
				}
				else{
					cs.DoUse = true;
					CpEventAreaItem cs2 = info.CellScript.gameObject.GetComponent<CpEventAreaItem>();
					// If the cell lacks a CpEventAreaItem, DoUse stays true but its active state
					// is left unchanged.
					if(cs2 != null)
					{
						cs.gameObject.SetActive( true );

						WorldAreaTable.WorldAreaData area_data = area_data_list[i-1];
						cs2.SetUp(area_data, master_data.CheckClearArea(area_data.ProgresId,area_data.WorldId, area_data.AreaId), master_data);
					}
				}
				
			}
		}

		/// <summary>
		/// Only marks the list closed; the object is hidden when the next tween completes.
		/// </summary>
		public void Close()
		{
			is_open_ = false;
		}

		public void OnCompleteOpen()
		{
		}

		/// <summary>
		/// Subtracting one undoes the leading padding slot, so tapping slot 1 reports area 0, the
		/// same i - 1 mapping that Open uses. The cell is hidden before listeners run. Taps that
		/// end a scroll are dropped, and is_scrolled_ resets after each tap.
		/// </summary>
		private void OnCellTaped( int index )
		{
			if ( false == is_scrolled_ ) {
				if ( null != OnTapCell ) {
					CpCellManageInfo info = GetCellManageInfoAtIndex( index );
					info.CellScript.gameObject.SetActive (false);

					OnTapCell( index-1, info.CellScript.gameObject );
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
		/// Refreshes the layout after every tween and deactivates the list only if Close has
		/// cleared is_open_.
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

		public GameObject InfoTargetLocator {
			get {
				return info_target_locator_;
			}
		}
		
		//END
	}
}
/* end of file */
