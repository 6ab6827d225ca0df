/*
 * Feeds a CpTableView with rows built from a list of CpOtherInfo. SetRecord stores the list and
 * builds an index list with one entry per item. It runs Setup the first time and ReLayout on later
 * calls, then turns scrolling on only when the rows are taller than the view. Each shown cell is
 * bound to the item at its row and gets tap and long-tap handlers that pass the item on to this
 * controller's events. When a row leaves the view, those handlers are removed.
 */
using UnityEngine; 
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;

namespace SELLEVIK.Chopin
{
    public class CpOtherTableViewController : CpTableViewController
    {
        [SerializeField]
        UnityEngine.Object cell_prefab_;

        [SerializeField]
        float item_height_ = 100.0f;

        [SerializeField]
        RectTransform fix_height_target;

        /// <summary>
        /// With one icon per line, the row count equals the number of entries in the index list.
        /// </summary>
        const int kNumberOfIconsInLine = 1;

        /// <summary>
        /// Makes sure TableView.Setup and Setup run once; later SetRecord calls only lay the rows
        /// out again.
        /// </summary>
        bool setuped = false;

        List<int> index_sort_list_;

        protected ScrollRect scroll_rect_script_;

        List<CpOtherInfo> other_list_;

        public event Action<CpOtherInfo> OnTapCell;

        public event Action<CpOtherInfo> OnLongTapCell;

        public Action<CpOtherInfo, CpOtherTableViewCell> OnChangeImage;

        public List<int> IndexSortList
        {
            get
            {
                return index_sort_list_;
            }
            set
            {
                index_sort_list_ = value;
            }
        }

        /// <summary>
        /// Links the table view and the controller to each other, so the view can ask this
        /// controller for rows and cells.
        /// </summary>
        public static CpOtherTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab)
        {
            CpOtherTableViewController controller = target.AddComponent<CpOtherTableViewController>();
            controller.table_view_ = target.GetComponentInChildren<CpTableView>();
            controller.table_view_.ViewController = controller;
            controller.cell_prefab_ = prefab;

            controller.scroll_rect_script_ = target.GetComponentInChildren<ScrollRect>();

            return controller;
        }

        void Awake()
        {
        }

        public void SetRecord(List<CpOtherInfo> list)
        {
            if (fix_height_target != null)
            {
                // 固定位置にあわせて表示枠を調整する
                TableView.AreaHeight = fix_height_target.rect.height;
            }

            other_list_ = list;

            // This empties the list given by the previous IndexSortList assignment, which may
            // belong to the caller.
            if(IndexSortList!=null)
            {
                IndexSortList.Clear();
            }

            // Example: 3 items give [0, 1, 2].
            List<int> own_list = new List<int>(list.Count);

            for (int i = 0; i < list.Count; i++)
            {
                own_list.Add(i);
            }

            IndexSortList = own_list;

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
           
            // Example: item_height_ 100 and 4 items give 400, so an area of 500 turns scrolling
            // off.
            var scroll_height = list.Count * item_height_;
            if (table_view_.AreaHeight > scroll_height)
            {
                this.GetComponent<ScrollRect>().enabled = false;
            }
            else
            {
                this.GetComponent<ScrollRect>().enabled = true; 
            }
        }

        void OnDisable()
        {

        }

        protected override GameObject CreateCell()
        {
            GameObject cell = (GameObject)Instantiate(cell_prefab_);
            CpOtherTableViewCell script = CpOtherTableViewCell.AddComponentTo(cell);
            return script.gameObject;
        }

        public override float CellSizeForRowAtIndexPath(int index)
        {
            return item_height_;
        }

        public override int NumberOfRowsInSection()
        {
            if(index_sort_list_ == null)
            {
                return 0;
            }

            // Integer division; with kNumberOfIconsInLine at 1 the row count equals the number of
            // entries in the index list.
            return index_sort_list_.Count / kNumberOfIconsInLine;
        }

        /// <summary>
        /// Removing the handlers when a row leaves the view stops a reused cell from passing taps
        /// to this controller twice.
        /// </summary>
        public override void DidEndDisplayingCellForRowAtIndexPath(int index)
        {
            CpOtherTableViewCell cell = GetCellAtIndex(index) as CpOtherTableViewCell;

            if ((null == cell))
            {
                return;
            }

            // コールバックの解除
            cell.OnTapCell -= OnCellTaped;
            cell.OnLongTapCell -= OnCellLongTaped;
        }

        public override ICpTableViewCell CellForRowAtIndexPath(int index)
        {
            CpOtherTableViewCell cell = GetCellAtIndex(index) as CpOtherTableViewCell;

            if ((null == cell))
            {
                return null;
            }

            // The row index goes straight into other_list_, not through IndexSortList, so that
            // list does not change the order of rows.
            cell.OtherInfo = other_list_[index];
            cell.CellIndex = index;

            // コールバックの登録
            cell.OnTapCell -= OnCellTaped;
            cell.OnTapCell += OnCellTaped;

            cell.OnLongTapCell -= OnCellLongTaped;
            cell.OnLongTapCell += OnCellLongTaped;

            // Assigned again on every bind, so a cell always uses the controller's current image
            // callback.
            cell.OnChangeImage = OnChangeImage;

            return cell;
        }

        private void OnCellTaped(CpOtherInfo info)
        {
            if (OnTapCell != null)
            {
                OnTapCell(info);
            }

            // A tap clears is_scrolled_, so the next long press is passed on.
            is_scrolled_ = false;
        }

        private void OnCellLongTaped(CpOtherInfo info)
        {
            // A long press is passed on only while is_scrolled_ is false; the flag is then cleared
            // in both cases.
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
