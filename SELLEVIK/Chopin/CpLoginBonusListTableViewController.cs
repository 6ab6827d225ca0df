/*
 * Table view controller for the login bonus list. SetRecord stores the rows and rebuilds
 * IndexSortList as 0 to n-1. It then runs the one-time table setup on the first call, or only
 * re-lays out the table on later calls. The table asks NumberOfRowsInSection for the row count and
 * CellSizeForRowAtIndexPath for a fixed height. CellForRowAtIndexPath binds row data and tap
 * handlers to a cell, and DidEndDisplayingCellForRowAtIndexPath unbinds the handlers. Cell taps
 * and long taps reach this controller's own events only when the is_scrolled_ flag is not set, and
 * every tap clears that flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpLoginBonusListTableViewController : CpTableViewController
    {
        public event Action<LoginBonusDetailInfo> OnTapCell;
        public event Action<LoginBonusDetailInfo> OnLongTapCell;

        /// <summary>
        /// ログインボーナスリストのセル格納配列
        /// </summary>
        public List<int> IndexSortList { get; set; }

        /// <summary>
        /// 1セルに表示するログインボーナス数
        /// </summary>
        private readonly int kNumberOfIconsInLine = 1;

        /// <summary>
        /// ログインボーナスリストの各セル縦幅
        /// </summary>
        [SerializeField]
        private float item_height_ = 100f;

        /// <summary>
        /// プレハブ格納用オブジェクト
        /// </summary>
        [SerializeField]
        private UnityEngine.Object cell_prefab_;

        /// <summary>
        /// ログインボーナスリストのコンテンツサイズを自動で調整する系の演算で参考とする部品
        /// </summary>
        [SerializeField]
        private RectTransform fix_height_target;

        /// <summary>
        /// スクロールビューのスクロールレクト
        /// </summary>
        protected ScrollRect scroll_rect_script_;

        /// <summary>
        /// Rows from the last SetRecord call, indexed directly by row index in the cell callbacks.
        /// </summary>
        private List<LoginBonusDetailInfo> info_list_;

        /// <summary>
        /// Stays false until the first SetRecord call, which runs the one-time table setup.
        /// </summary>
        private bool setuped = false;

        /// <summary>
        /// このクラスをコンポーネントに追加
        /// </summary>
        /// <param name="target">追加対象</param>
        /// <param name="prefab">プレハブ</param>
        /// <returns></returns>
        public static CpLoginBonusListTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab)
        {
            // Builds a controller at runtime and wires it to the CpTableView and ScrollRect found
            // on target or its children.
            var controller = target.AddComponent<CpLoginBonusListTableViewController>();

            controller.table_view_ = target.GetComponentInChildren<CpTableView>();
            controller.table_view_.ViewController = controller;
            controller.cell_prefab_ = prefab;
            controller.scroll_rect_script_ = target.GetComponentInChildren<ScrollRect>();
            return controller;
        }

        /// <summary>
        /// ログインボーナスリストのセル情報を設定
        /// </summary>
        /// <param name="list">表示するログインボーナスリスト</param>
        public void SetRecord(List<LoginBonusDetailInfo> list)
        {
            if (fix_height_target != null)
            {
                // The table area is the reference rect's height less 5, so a rect 600 tall gives
                // an area of 595.
                TableView.AreaHeight = fix_height_target.rect.height - 5;
            }
            TableView.ContentsSizeBias = 5f;

            if (list_cell_cache_ != null)
            {
                // Cells already built are hidden before the data changes, so none of them keeps
                // showing an old entry.
                HideAllCell();
            }

            info_list_ = list;

            if (IndexSortList != null)
            {
                IndexSortList.Clear();
            }

            // Identity order: for three entries the list is 0, 1, 2.
            var tempInfoIndexList = new List<int>(list.Count);
            for (int i = 0; i < list.Count; ++i)
            {
                tempInfoIndexList.Add(i);
            }
            IndexSortList = tempInfoIndexList;

            if (setuped == false)
            {
                setuped = true;
                // Only the first call runs the table setup and then the controller setup; later
                // calls just re-lay out the table.
                TableView.Setup();
                Setup();
            }
            else
            {
                TableView.ReLayout();
            }
        }

        /// <summary>
        /// ログインボーナスリストのセルを生成する時に呼ばれるメソッド
        /// </summary>
        /// <returns>ログインボーナスリストのセルのGameObject</returns>
        protected override GameObject CreateCell()
        {
            // The prefab must be a GameObject; the as cast gives null for anything else.
            var instance = Instantiate(cell_prefab_) as GameObject;

            var cell = CpLoginBonusListTableViewCell.AddComponentTo(instance);

            return cell.gameObject;
        }

        public override float CellSizeForRowAtIndexPath(int index)
        {
            return item_height_;
        }

        public override int NumberOfRowsInSection()
        {
            if (IndexSortList == null)
            {
                return 0;
            }
            // Divides the entry count by entries per row, rounding up. With one entry per row, 7
            // entries give (7 + 0) / 1 = 7 rows.
            return ((IndexSortList.Count + (kNumberOfIconsInLine - 1)) / kNumberOfIconsInLine);
        }

        public override void DidEndDisplayingCellForRowAtIndexPath(int index)
        {
            // Indices past the data are ignored, and so are cells that are not login bonus cells.
            if (info_list_.Count <= index) return;
            var cell = GetCellAtIndex(index) as CpLoginBonusListTableViewCell;
            if(cell == null) return;
            // Pairs with the subscriptions in CellForRowAtIndexPath, so a reused cell does not end
            // up calling a handler twice.
            cell.OnTapCell -= OnCellTaped;
            cell.OnLongTapCell -= OnCellLongTaped;
        }

        /// <summary>
        /// セルの位置からセルのデータを読みこみレイアウト情報を更新
        /// </summary>
        /// <param name="index">セルの位置</param>
        /// <returns>セルのデータ</returns>
        public override ICpTableViewCell CellForRowAtIndexPath(int index)
        {
            if (info_list_.Count <= index) return null;
            var cell = GetCellAtIndex(index) as CpLoginBonusListTableViewCell;
            if(cell == null) return null;
            // Binds the row's entry and index to the reused cell before hooking up its events.
            cell.LoginBonusDetailData = info_list_[index];
            cell.CellIndex = index;
            cell.OnTapCell += OnCellTaped;
            cell.OnLongTapCell += OnCellLongTaped;
            return cell;
        }

        private void OnCellTaped(LoginBonusDetailInfo info)
        {
            // A tap that ends a scroll is not passed on; the flag is cleared either way so the
            // next tap counts.
            if (!is_scrolled_)
            {
                if (OnTapCell != null)
                {
                    OnTapCell(info);
                }
            }

            is_scrolled_ = false;
        }

        private void OnCellLongTaped(LoginBonusDetailInfo info)
        {
            // Applies the same scroll filter as for taps.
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
