/*
 * Data source for a CpTableView of help entries. SetRecord stores the list and builds an identity
 * display order. On the first call it runs the table and controller setup; later calls run
 * ReLayout. The row count comes from index_sort_list_, and every row has the same height,
 * item_height_. CellForRowAtIndexPath binds a cell to info_list_ at the raw row index and
 * subscribes to its tap events, and DidEndDisplayingCellForRowAtIndexPath unsubscribes them. Cell
 * taps and long taps are forwarded through OnTapCell and OnLongTapCell.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ヘルプ一覧用テーブルビュー
    /// </summary>
    public class CpHelpTableViewController : CpTableViewController
    {
        /// <summary>
        /// Every row has this height regardless of content, as returned by
        /// CellSizeForRowAtIndexPath.
        /// </summary>
        [SerializeField]
        private float item_height_ = 100;

        /// <summary>
        /// セルのプレハブ
        /// </summary>
        [SerializeField]
        private UnityEngine.Object cell_prefab_;
        /// <summary>
        /// 表示領域の高さを合わせる対象
        /// </summary>
        [SerializeField]
        private RectTransform fix_height_target;

        /// <summary>
        /// 1ラインに表示されるアイコンの数
        /// </summary>
        private const int kNumberOfIconsInLine = 1;

        /// <summary>
        /// 表示順のインデックスリスト
        /// </summary>
        private List<int> index_sort_list_;
        public List<int> IndexSortList
        {
            get { return index_sort_list_; }
            set { index_sort_list_ = value; }
        }

        /// <summary>
        /// セル押下イベント
        /// </summary>
        public event Action<SELLEVIK.Chopin.HelpTable.HelpData> OnTapCell;
        /// <summary>
        /// セル長押しイベント
        /// </summary>
        public event Action<SELLEVIK.Chopin.HelpTable.HelpData> OnLongTapCell;

        /// <summary>
        /// スクロール矢印非表示用ScrollRectスクリプト
        /// </summary>
        protected ScrollRect scroll_rect_script_;

        /// <summary>
        /// セットアップ済みフラグ
        /// </summary>
        private bool setuped;

        /// <summary>
        /// コントローラを追加する
        /// </summary>
        /// <param name="target"></param>
        /// <param name="prefab"></param>
        /// <returns></returns>
        public static CpHelpTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab)
        {
            // Attaches a new controller, links it to the first CpTableView found under the target,
            // and stores the prefab used by CreateCell.
            CpHelpTableViewController con = target.AddComponent<CpHelpTableViewController>() ;

            // テーブルビュー取得
            con.table_view_ = target.GetComponentInChildren<SELLEVIK.Chopin.CpTableView>();
            con.table_view_.ViewController = con;

            // セルプレハブ
            con.cell_prefab_ = prefab;

            // ScrollRectスクリプトのコンポーネント取得.
            con.scroll_rect_script_ = target.GetComponentInChildren<ScrollRect>();


            return con;
        }

        private void Awake()
        {
        }

        /// <summary>
        /// 記録設定
        /// </summary>
        /// <param name="list"></param>
        public void SetRecord(List<SELLEVIK.Chopin.HelpTable.HelpData> list)
        {
            if(fix_height_target!=null)
            {
                // For example, a 600-high target gives an area height of 584.
                TableView.AreaHeight = fix_height_target.rect.height - 16;
            }

            // Cells from the previous record are hidden before the data is swapped.
            if (list_cell_cache_ != null)
            {
                HideAllCell();
            }

            info_list_ = list;

            // ソートリスト初期化 
            if (IndexSortList != null)
            {
                // The old list object is cleared in place, so any holder of the previous
                // IndexSortList reference sees it empty.
                IndexSortList.Clear();
            }
            // The display order is identity, so 3 entries give [0, 1, 2].
            var sort_list = new List<int>(list.Count);
            for (int i = 0; i < list.Count; i++)
            { 
                sort_list.Add(i);
            }
            IndexSortList = sort_list;

            // Full setup runs once per controller; later records only run ReLayout on the already
            // set up table.
            if (!setuped)
            {
                setuped = true;
                TableView.Setup();
                Setup();
            }
            else
            {
                TableView.ReLayout();
            }
        }

        private void OnDisable()
        {
        }

        /// <summary>
        /// ヘルプ情報リスト
        /// </summary>
        private List<SELLEVIK.Chopin.HelpTable.HelpData> info_list_;

        protected override GameObject CreateCell()
        {
            if (cell_prefab_ == null)
            {
                // With no prefab, a bare GameObject without a cell component is returned.
                return new GameObject("CreateCell.null");
            }

            // cell_prefab_ must be a GameObject; any other object type casts to null here.
            GameObject cell = Instantiate(cell_prefab_) as GameObject;

            CpHelpTableViewCell info = CpHelpTableViewCell.AddComponentTo(cell);
            return info.gameObject;
        }

        public override float CellSizeForRowAtIndexPath(int index)
        {
            return item_height_;
        }

        public override int NumberOfRowsInSection()
        {
            // Before the first SetRecord there is no order list, so the table shows zero rows.
            if (index_sort_list_ == null)
            {
                return 0;
            }
            else
            {
                return index_sort_list_.Count;
            }
        }

        public override void DidEndDisplayingCellForRowAtIndexPath(int index)
        {
            // Rows past the end of the data list are ignored.
            if (info_list_.Count <= index)
            {
                return;
            }

            CpHelpTableViewCell view_cell = GetCellAtIndex(index) as CpHelpTableViewCell;
            if (null == view_cell)
            {
                return;
            }
            // Detaches the handlers when a cell leaves view, so a reused cell does not report taps
            // for its old row.
            view_cell.OnTapCell -= OnCellTaped;
            view_cell.OnLongTapCell -= OnCellLongTaped;
        }

        public override ICpTableViewCell CellForRowAtIndexPath(int index)
        {
            if (info_list_.Count <= index)
            {
                return null;
            }
            CpHelpTableViewCell view_cell = GetCellAtIndex(index) as CpHelpTableViewCell;
            if (null == view_cell)
            {
                return null;
            }
            view_cell.HelpData = info_list_[index];
            view_cell.CellIndex = index;

            // Removing before adding keeps exactly one subscription when the same cell is bound
            // again.
            view_cell.OnTapCell -= OnCellTaped;
            view_cell.OnLongTapCell -= OnCellLongTaped;
            view_cell.OnTapCell += OnCellTaped;
            view_cell.OnLongTapCell += OnCellLongTaped;
            return view_cell;

        }

        /// <summary>
        /// セルタップ時イベント
        /// </summary>
        /// <param name="info"></param>
        private void OnCellTaped(SELLEVIK.Chopin.HelpTable.HelpData info)
        {
            if (OnTapCell != null)
            {
                OnTapCell(info);
            }
            // The controller's is_scrolled_ flag is reset after every tap.
            is_scrolled_ = false;
        }

        /// <summary>
        /// セル長押し時イベント
        /// </summary>
        /// <param name="info"></param>
        private void OnCellLongTaped(SELLEVIK.Chopin.HelpTable.HelpData info)
        {
            // A long press is forwarded only while is_scrolled_ is false; the flag is reset either
            // way.
            if (!is_scrolled_)
            {
                if (OnLongTapCell != null)
                {
                    OnLongTapCell(info);
                }
            }
            is_scrolled_ = false;
        }
    }
}
