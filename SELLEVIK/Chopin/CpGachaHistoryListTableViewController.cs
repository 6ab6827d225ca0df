/*
 * Feeds gacha history records into a CpTableView and relays row taps to its own listeners.
 * AddComponentTo links the controller to the table view and stores the cell prefab. Until
 * SetRecord is called, NumberOfRowsInSection reports zero rows. The overridden callbacks supply
 * cells, row heights, row counts and per-row data. Cell tap events are forwarded outward through
 * OnTapCell and OnLongTapCell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// テーブルビューコントローラ.
    /// </summary>
    public class CpGachaHistoryListTableViewController : CpTableViewController
    {
        [SerializeField]
        private float item_height_ = 100.0f;    // セルの高さ

        [SerializeField]
        private UnityEngine.Object cell_prefab_ = null; // テーブルセルプレファブ

        private const int kNumberOfIconsInLine = 1;

        private List<int> index_sort_list_;
        public List<int> IndexSortList
        {
            get { return index_sort_list_; }
            set { index_sort_list_ = value; }
        }

        public event Action<CpGachaHistoryListInfo> OnTapCell;
        public event Action<CpGachaHistoryListInfo> OnLongTapCell;

        public static CpGachaHistoryListTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab)
        {
            CpGachaHistoryListTableViewController instance = target.AddComponent<CpGachaHistoryListTableViewController>();
            // Uses the first CpTableView on the target or its children. Pointing its
            // ViewController back here lets the table query this controller for rows.
            instance.table_view_ = target.GetComponentInChildren<CpTableView>();
            instance.table_view_.ViewController = instance;
            instance.cell_prefab_ = prefab;

            return instance;
        }

        private List<CpGachaHistoryListInfo> list_;   // 表示リスト

        private bool setuped = false;

        void Awake()
        {
        }

        public void SetRecord(List<CpGachaHistoryListInfo> list)
        {
            // Cells showing the previous record list are hidden before the data behind them is
            // replaced.
            if (list_cell_cache_ != null)
            {
                HideAllCell();
            }

            this.list_ = list;
            CpTableViewController tvc = this;

            if (IndexSortList != null)
            {
                IndexSortList.Clear();
            }

            // Builds an identity order; for example, 3 records give [0, 1, 2]. Within this class
            // only its Count is read, because rows index list_ directly by position.
            List<int> index_list = new List<int>(list.Count);

            for (int i = 0; i < list.Count; i++)
            {
                index_list.Add(i);
            }

            IndexSortList = index_list;

            // The first call runs the one-time setup of the table view and then of the controller.
            // Later calls only re-lay out the existing table.
            if (!setuped)
            {
                setuped = true;
                tvc.TableView.Setup();
                tvc.Setup();
            }
            else
            {
                tvc.TableView.ReLayout();
            }
        }

        void OnDisable()
        {
        }

        protected override GameObject CreateCell()
        {
            if (cell_prefab_ == null)
            {
                // Without a prefab, an empty named GameObject is returned in place of a real cell.
                return new GameObject("CreateCell.null");
            }

            var go = UnityEngine.Object.Instantiate(cell_prefab_) as GameObject;
            var EsTvc = CpGachaHistoryListTableViewCell.AddComponentTo(go);

            return EsTvc.gameObject;
        }

        public override float CellSizeForRowAtIndexPath(int index)
        {
            // Every row has the same serialized height, 100 by default.
            return item_height_;
        }

        /// <summary>
        /// 行の数を返す.
        /// </summary>
        /// <returns>The in section.</returns>
        public override int NumberOfRowsInSection()
        {
            if (index_sort_list_ == null)
                return 0;
            return index_sort_list_.Count;
        }

        public override void DidEndDisplayingCellForRowAtIndexPath(int index)
        {
            // Indexes past the current list are ignored. Otherwise the controller unsubscribes
            // from the departing cell, so a recycled cell stops forwarding events for its old row.
            if (list_.Count <= index)
                return;

            var cell = GetCellAtIndex(index) as CpGachaHistoryListTableViewCell;
            if (null == cell)
                return;

            cell.OnTapCell -= OnCellTaped;
            cell.OnLongTapCell -= OnCellLongTaped;
        }

        /// <summary>
        /// 個々に呼ばれる.
        /// </summary>
        /// <returns>The for row at index path.</returns>
        /// <param name="index">Index.</param>
        public override ICpTableViewCell CellForRowAtIndexPath(int index)
        {
            if (list_.Count <= index)
                return null;

            var cell = GetCellAtIndex(index) as CpGachaHistoryListTableViewCell;
            if (null == cell)
                return null;

            cell.Info = list_[index];
            cell.CellIndex = index;
            // Removing before adding keeps exactly one subscription per handler, even when the
            // same cell object is bound again.
            cell.OnTapCell -= OnCellTaped;
            cell.OnTapCell += OnCellTaped;
            cell.OnLongTapCell -= OnCellLongTaped;
            cell.OnLongTapCell += OnCellLongTaped;

            return cell;
        }

        private void OnCellTaped(CpGachaHistoryListInfo info)
        {
            // Relays the tapped cell's record to outside listeners; if none are attached, the tap
            // is dropped.
            if (OnTapCell != null)
                OnTapCell(info);
        }

        private void OnCellLongTaped(CpGachaHistoryListInfo info)
        {
            if (OnLongTapCell != null)
                OnLongTapCell(info);
        }
    }

} // namespace SELLEVIK
