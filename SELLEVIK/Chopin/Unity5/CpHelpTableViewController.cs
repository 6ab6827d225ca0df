/*
 * Feeds help entries to a CpTableView in the same way as the gacha history controller, with two
 * additions. SetRecord can fit the table's area height to a target RectTransform, and registration
 * also stores the child ScrollRect. Cells are filled from info_list_ by row index. Both tap
 * handlers are re-subscribed each time a cell is shown and removed when it scrolls out. Long taps
 * are forwarded only while is_scrolled_ is false, and both handlers clear that flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace SELLEVIK.Chopin.Unity5 {
	/// <summary>ヘルプのテーブルビューコントローラ</summary>
	public class CpHelpTableViewController : CpTableViewController {
		//---------------
		// Submit event
		//---------------
		public event Action<HelpTable.HelpData> OnTapCell;
		public event Action<HelpTable.HelpData> OnLongTapCell;

		// ソートリストのプロパティ
		public List<int> IndexSortList	{ get { return index_sort_list_; } set { index_sort_list_ = value; } }

		// リストアイテム数（横一行あたりのアイテム数）
		private const int kNumberOfIconsInLine = 1;

		[SerializeField]
		private UnityEngine.Object	cell_prefab_;
		/// <summary>
		/// When set, SetRecord sizes the table area from this rect's height.
		/// </summary>
		[SerializeField]
		private RectTransform		fix_height_target;

		// リストサイズの管理用
		private List<int> index_sort_list_ = null;

		// リストアイテム一つのサイズ
		[SerializeField]
		private float item_height_ = 100.0f;

		// 画面全体リストのデータ
		protected ScrollRect	scroll_rect_script_;
		private HelpTable.HelpData[]	info_list_ = null;

		private bool	setuped = false;

		/// <summary>
		/// テーブルビューコントローラの登録
		/// </summary>
		public static CpHelpTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab) {
			var ctrl = target.AddComponent<CpHelpTableViewController> ();
			//モジュールテーブルビューの取得
			ctrl.table_view_ = target.GetComponentInChildren<CpTableView> ();
			ctrl.table_view_.ViewController = ctrl;

			//セルのプレハブを設定する
			ctrl.cell_prefab_ = prefab;

			ctrl.scroll_rect_script_ = target.GetComponentInChildren<ScrollRect>();

			return ctrl;
		}

		void Awake() {
		}

		public void SetRecord(HelpTable.HelpData[] list) {
			if (fix_height_target != null) {
				// The rect height minus 16; a 500-high rect gives 484.
				TableView.AreaHeight = fix_height_target.rect.height-12-4;
			}

			if (list_cell_cache_ != null) {
				HideAllCell();
			}

			//Helpリストデータ
			info_list_ = list;

			//リストサイズの初期化
			if (IndexSortList != null) {
				IndexSortList.Clear ();
			}

			// Indexes 0..n-1 in array order; its count sets the number of rows.
			var ids = new List<int> (list.Length);
			for (var i = 0; i < list.Length; i++) {
				ids.Add (i);
			}
			IndexSortList = ids;

			// The first call runs the full setup; later calls only relayout.
			if (!setuped) {
				setuped = true;
				TableView.Setup ();
				Setup ();
			} else {
				TableView.ReLayout ();
			}
		}

		void OnDisable() {
		}

		/// <summary>ヘルプリストセルの新規作成</summary>
		protected override GameObject CreateCell() {
			if (cell_prefab_ == null) {
			}

			var obj = Instantiate(cell_prefab_) as GameObject;
			var ctrl = CpHelpTableViewCell.AddComponentTo (obj);

			return ctrl.gameObject;
		}

		#region Implementation of Chopin.ICpTableViewDataSource

		/// <summary>リスト一つあたりのサイズを返す</summary>
		public override float CellSizeForRowAtIndexPath(int index) {
			return item_height_;
		}

		/// <summary>行数を返す</summary>
		public override int NumberOfRowsInSection() {
			if (IndexSortList == null) {
				return 0;
			}

			return IndexSortList.Count / kNumberOfIconsInLine;
		}

		/// <summary>CellがScrollRectの領域から外れるときに呼ばれる</summary>
		public override void DidEndDisplayingCellForRowAtIndexPath(int index) {
			CpHelpTableViewCell cell = GetCellAtIndex(index) as CpHelpTableViewCell;
			if (null == cell) {
				return;
			}

			//------------
			// Unsubscribe
			//------------
			cell.OnTapCell -= this.OnCellTaped;
			cell.OnLongTapCell -= this.OnCellLongTaped;
		}

		/// <summary>Cellの情報を設定して返す</summary>
		public override ICpTableViewCell CellForRowAtIndexPath(int index) {
			CpHelpTableViewCell cell = GetCellAtIndex(index) as CpHelpTableViewCell;
			if (null == cell) {
				return null;
			}

			// Filled by row index straight from info_list_.
			cell.HelpData = info_list_ [index];
			cell.CellIndex = index;

			//-------------
			// Unsubscribe
			//-------------
			cell.OnTapCell -= this.OnCellTaped;
			// Both handlers are removed first so each is subscribed once when a cell is reused.
			cell.OnLongTapCell -= this.OnCellLongTaped;

			//------------
			// Submit Event
			//------------
			cell.OnTapCell += this.OnCellTaped;
			cell.OnLongTapCell += this.OnCellLongTaped;
			return cell;
		}

		#endregion

		/// <summary>
		/// CpHelpTableViewCell:OnTapCell
		/// </summary>
		private void OnCellTaped(HelpTable.HelpData info) {
			if (OnTapCell != null) {
				OnTapCell (info);
			}
			// is_scrolled_ comes from the base class. Clearing it after a tap stops an earlier
			// value from blocking the next long tap.
			is_scrolled_ = false;
		}

		/// <summary>
		/// CpHelpTableViewCell:OnLongTapCell
		/// </summary>
		private void OnCellLongTaped(HelpTable.HelpData info) {
			// A long tap is dropped while is_scrolled_ is true, and the flag is still cleared
			// afterwards.
			if (!is_scrolled_ && OnLongTapCell != null) {
				OnLongTapCell (info);
			}
			is_scrolled_ = false;
		}
	}
}
