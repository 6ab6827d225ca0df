/*
 * Feeds a table view of adventure log rows. The row count is the size of index_sort_list_ (0 when
 * it is null), and every row has the height ItemHeight. Cells are built from cell_prefab_ with a
 * CpAdventureLogTableViewCell attached. A displayed cell's tap and long tap events are relayed
 * through the controller's own events unless is_scrolled_ is set. Open and Close handle the
 * table's entry and exit animation, and OnCompleteOpen or OnTweenComplete enables the table view
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin
{
    public class CpAdventureLogTableViewController : CpTableViewController, ICpGalsalorTweenListener
    {

        [SerializeField]
        private UnityEngine.Object cell_prefab_;

        const int kNumberOfIconsInLine = 1;

        List<int> index_sort_list_;
        public List<int> IndexSortList
        {
            get { return index_sort_list_; }
            set { index_sort_list_ = value; }
        }

        [SerializeField]
        private float item_height_ = 600f;

        public float ItemHeight
        {
            get
            {
                return item_height_;
            }
            set
            {
                item_height_ = value;
            }
        }

        public event Action<int> OnTapCell;
        public event Action<int> OnLongTapCell;

        protected UnityEngine.UI.ScrollRect scroll_rect_script_;

        /// <summary>
        /// Wires the new controller to the CpTableView and ScrollRect found under target and stores
        /// the cell prefab that CreateCell instantiates.
        /// </summary>
        public static CpAdventureLogTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab)
        {
            CpAdventureLogTableViewController adv_login_bonus_tableview_controller = target.AddComponent<CpAdventureLogTableViewController>();
            adv_login_bonus_tableview_controller.table_view_ = target.GetComponentInChildren<CpTableView>();
            adv_login_bonus_tableview_controller.table_view_.ViewController = adv_login_bonus_tableview_controller;

            adv_login_bonus_tableview_controller.cell_prefab_ = prefab;
            adv_login_bonus_tableview_controller.scroll_rect_script_ = target.GetComponentInChildren<ScrollRect>();

            return adv_login_bonus_tableview_controller;
        }
        /**
         *  セルの先行作成数を返す
         */
        public override int GetReserveCacheCount()
        {
            return 1;
        }

        /// <summary>
        /// セルの生成
        /// </summary>
        CpLogMessageItem log_message_item_;

        protected override GameObject CreateCell()
        {
            GameObject go = Instantiate(cell_prefab_) as GameObject;
            CpAdventureLogTableViewCell log_tableview_cell = CpAdventureLogTableViewCell.AddComponentTo(go);

            // Overwritten for each created cell, so LogMessageItem returns the item of the most
            // recently created cell.
            log_message_item_ = go.GetComponent<CpLogMessageItem>();


            return log_tableview_cell.gameObject;
        }

        public CpLogMessageItem LogMessageItem
        {
            get { return log_message_item_; }
        }

        public override float CellSizeForRowAtIndexPath(int index)
        {
            return (ItemHeight);
        }

        /// <summary>
        /// indexから生成すべきcellの的確な行番号を知る
        /// </summary>
        public override int NumberOfRowsInSection()
        {
            if (index_sort_list_ == null)
            {
                return 0;
            }
            return index_sort_list_.Count;
        }



        /// <summary>
        /// Unsubscribing here pairs with the subscription in CellForRowAtIndexPath, so a reused
        /// cell does not stack handlers and raise one tap several times.
        /// </summary>
        public override void DidEndDisplayingCellForRowAtIndexPath(int index)
        {
            var cell = GetCellAtIndex(index) as CpAdventureLogTableViewCell;
            if (null == cell) return;
            cell.OnTapCell -= OnCellTaped;
            cell.OnLongTapCell -= OnCellLongTaped;
        }

        /// <summary>
        /// セルの描画
        /// </summary>
        public override ICpTableViewCell CellForRowAtIndexPath(int index)
        {
            var cell = GetCellAtIndex(index) as CpAdventureLogTableViewCell;
            if (null == cell) return null;

            cell.CellIndex = index;
            cell.OnTapCell += OnCellTaped;
            cell.OnLongTapCell += OnCellLongTaped;

            return cell;
        }

        public void ReSizeContentLength()
        {
        }

        /// <summary>
        /// The table view is disabled after its layout update and stays disabled until
        /// OnCompleteOpen or OnTweenComplete enables it again.
        /// </summary>
        public void Open()
        {
            gameObject.GetComponent<CpTableView>().UpdateLayout();
            gameObject.GetComponent<CpTableView>().enabled = false;

            ReSizeContentLength();
        }

        public void Close()
        {
            // Slides the first five cells to x = 760, keeping y and z, each starting 0.15 later
            // than the one before and lasting 0.16; cell 4 starts at 0.6 and ends at 0.76. Each of
            // indices 0 to 4 must yield a cell whose object carries a CpGalsalorTween.
            for (int i = 0; i < 5; i++)
            {
                var cm = GetCellManageInfoAtIndex(i);
                var cs = cm.CellScript;
                var go = cs.gameObject;

                var galsalorTween = go.GetComponent<CpGalsalorTween>();
                var moveTo = new CpGalsalorTweenMoveTo();
                moveTo.End = new Vector3(760, go.transform.position.y, go.transform.position.z);
                galsalorTween.Tween = moveTo;
                galsalorTween.Ease = new CpEaseCubicOut();
                galsalorTween.DelayTime = 0.15f * i;
                galsalorTween.DurationTime = 0.16f;
                galsalorTween.Play();
            }
        }

        public void OnCompleteOpen()
        {
            gameObject.GetComponent<CpTableView>().enabled = true;
        }

        /// <summary>
        /// セルがタップされた時
        /// </summary>
        void OnCellTaped(int index)
        {
            // A tap that arrives while is_scrolled_ is set is dropped, and the flag is cleared
            // after every tap, so the next tap is forwarded.
            if (!is_scrolled_ && OnTapCell != null)
            {
                OnTapCell(index);
            }
            is_scrolled_ = false;
        }

        void OnCellLongTaped(int index)
        {
            if (!is_scrolled_ && OnLongTapCell != null)
            {
                OnLongTapCell(index);
            }
            is_scrolled_ = false;
        }







        #region ICpGalsalorTweenListener

        public void OnTweenStart(CpGalsalorTween context) { }
        public void OnTweenUpdate(float value, CpGalsalorTween context)
        {

        }
        public void OnTweenComplete(CpGalsalorTween context)
        {
            gameObject.GetComponent<CpTableView>().enabled = true;
        }
        public void OnTweenPause(CpGalsalorTween context) { }

        #endregion
    }
}
