/*
 * Shows a list of ReportKindData in a CpTableView, one fixed-height row per entry, and re-raises
 * cell taps and long taps as its own events. AddComponentTo attaches the controller and wires up
 * the child CpTableView and the cell prefab. SetRecord then stores the list, rebuilds the index
 * list, and either sets up the table once or re-lays it out. The overrides answer the table view's
 * queries: row count, row height, cell creation, binding an entry to a cell, and detaching its
 * handlers.
 */
using static SELLEVIK.Chopin.ReportKindTable;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpUserAlertReportSelectTypePopupTableViewController : CpTableViewController
    {
        // ************************************
        //
        // インスペクタ上で調整する項目
        //
        // ************************************
        [SerializeField]
        UnityEngine.Object cell_prefab_;

        // ************************************
        //
        // インスペクタ上で調整しないでほしい項目
        //
        // ************************************
        [SerializeField]
        float item_height_ = 100;
        const int kNumberOfIconsInLine = 1;
        /// <summary>
        /// Holds row positions into the data list; SetRecord fills it with 0 to n-1, and
        /// NumberOfRowsInSection counts its entries.
        /// </summary>
        List<int> index_sort_list_ = null;
        public List<int> IndexSortList
        {
            get { return index_sort_list_; }
            set { index_sort_list_ = value; }
        }
        // ************************************
        //
        // フィールド
        //
        // ************************************

        List<ReportKindData> present_list_;

        // ************************************
        //
        // 関数
        //
        // ************************************

        //セル選択delegate登録用
        public event Action<ReportKindData> OnTapCell;
        public event Action<ReportKindData> OnLongTapCell;

        /// <summary>
        /// The target must have a CpTableView on itself or a child; otherwise setting
        /// ViewController on null throws.
        /// </summary>
        public static CpUserAlertReportSelectTypePopupTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab)
        {

            CpUserAlertReportSelectTypePopupTableViewController ctrl = target.AddComponent<CpUserAlertReportSelectTypePopupTableViewController>();
            ctrl.table_view_ = target.GetComponentInChildren<CpTableView>();
            ctrl.table_view_.ViewController = ctrl;
            ctrl.cell_prefab_ = prefab;
            return ctrl;
        }

        void Awake()
        {
        }

        /// <summary>
        /// Records whether SetRecord has run before, so TableView.Setup and Setup happen only once
        /// per component.
        /// </summary>
        bool setuped = false;
        public void SetRecord(List<ReportKindData> list)
        {
            if (list_cell_cache_ != null)
            {
                HideAllCell();
            }

            //めちゃくちゃ怪しい
            present_list_ = list;

            if (IndexSortList != null)
            {
                // Empties the previous list before it is replaced; any caller still holding that
                // reference will see it empty.
                IndexSortList.Clear();
            }
            // Identity order: for three entries the list is 0, 1, 2, so the row count equals the
            // entry count.
            List<int> index_sort_list = new List<int>(list.Count);
            for (int i = 0; i < list.Count; ++i)
            {
                index_sort_list.Add(i);
            }
            IndexSortList = index_sort_list;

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

        void OnDisable()
        {
        }


        #region GridView Boilerplate

        /// <summary>
        /// Without a prefab, an empty named GameObject with no cell component is returned instead.
        /// </summary>
        protected override GameObject CreateCell()
        {
            if (cell_prefab_ == null)
                return new GameObject("cell_prefab_=null");

            GameObject go = UnityEngine.Object.Instantiate(cell_prefab_) as GameObject;
            CpUserAlertReportSelectTypePopupTableViewCell icon = CpUserAlertReportSelectTypePopupTableViewCell.AddComponentTo(go);

            return icon.gameObject;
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
            return IndexSortList.Count;
        }

        public override void DidEndDisplayingCellForRowAtIndexPath(int index)
        {
            CpUserAlertReportSelectTypePopupTableViewCell cell = GetCellAtIndex(index) as CpUserAlertReportSelectTypePopupTableViewCell;
            // Pairs with the subscription in CellForRowAtIndexPath, so a cell that leaves view
            // stops raising this controller's events.
            if (null == cell) return;

            cell.OnTapCell -= OnCellTaped;
            cell.OnLongTapCell -= OnCellLongTaped;
        }

        public override ICpTableViewCell CellForRowAtIndexPath(int index)
        {
            // Guards indices past the end of the list; SetRecord must already have set
            // present_list_.
            if (present_list_.Count <= index) return null;
            CpUserAlertReportSelectTypePopupTableViewCell cell = GetCellAtIndex(index) as CpUserAlertReportSelectTypePopupTableViewCell;
            if (null == cell) return null;
            cell.AlertInfo = present_list_[index];
            cell.CellIndex = index;
            // Removing before adding leaves a single subscription when the same cell is bound
            // again, so each tap raises OnTapCell once.
            cell.OnTapCell -= OnCellTaped;
            cell.OnTapCell += OnCellTaped;
            cell.OnLongTapCell -= OnCellLongTaped;
            cell.OnLongTapCell += OnCellLongTaped;
            return cell;
        }
        #endregion
        void OnCellTaped(ReportKindData info)
        {
            if (OnTapCell != null)
            {
                OnTapCell(info);
            }
        }
        void OnCellLongTaped(ReportKindData info)
        {
            if (OnLongTapCell != null)
            {
                OnLongTapCell(info);
            }
        }
    } // end of class CpUserAlertReportSelectTypePopupTableViewController
} // end of namespace SELLEVIK.Chopin
