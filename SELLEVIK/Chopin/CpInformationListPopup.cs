/*
 * Shows a scrolling popup list of notices, one CpInformationListCell per InformationData record,
 * and forwards row taps and the close button to callbacks given by the caller. SetUp stores the
 * data and callbacks, hides every cell kept from an earlier call and starts CreateCell. CreateCell
 * walks the records in order, reuses a kept cell or clones the template for each one, stacks them
 * top-down and finally sizes the scroll content to their total height. Cells are not destroyed
 * here, so a later SetUp with fewer records leaves the extra cells hidden. Scrolling is switched
 * off while the popup animates open or closes.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

namespace SELLEVIK.Chopin
{
    public class CpInformationListPopup : CpApplicationPopupUIBase {
        [SerializeField]
        [Tooltip("閉じるボタン")]
        private Button close_btn_;

        [SerializeField]
        [Tooltip("スクロールレクトを指定")]
        private ScrollRect scroll_rect_;

        [SerializeField]
        [Tooltip("お知らせ一覧の基本セルを指定")]
        private CpInformationListCell cell_base_;

        /// <summary>
        /// セルの間隔を指定
        /// </summary>
        [SerializeField]
        [Tooltip("セルの間隔を指定")]
        private float cell_margine = 10.0f;

        private InformationData[] list_data_;
        private List< CpInformationListCell > cells;
        private System.Action< InformationData > detail_callback_ = null;
        private System.Action close_callback_ = null;

        /// <summary>
        /// Index of the next record for CreateCell to place, which is also the index into cells of
        /// the cell to reuse.
        /// </summary>
        private int current_create_cell_index_;
        /// <summary>
        /// Running height of the cells placed so far, each one followed by cell_margine.
        /// </summary>
        private float total_height_ = 0.0f;

        public void SetUp(InformationData[] list_data, System.Action< InformationData > detail_callback, System.Action close_callback) {
            detail_callback_ = detail_callback;
            close_callback_ = close_callback; 
            list_data_ = list_data;

            if (null == cells)
            {
                cells = new List< CpInformationListCell >();
            }

            // Cells are hidden first so that any beyond the new record count stay hidden, while
            // CreateCell shows again each one it reuses.
            foreach (var cl in cells)
            {
                cl.SetActive(false);
            }

            current_create_cell_index_ = 0;
            total_height_ = 0.0f;

            CreateCell();

            close_btn_.onClick.RemoveAllListeners ();
            close_btn_.onClick.AddListener (OnClickClose);
        }

        // Cell Create
        private void CreateCell()
        {
            // This is the end of the recursion, where the content height becomes the sum of all
            // cell heights and margins, trailing margin included. An empty list gives 0.
            if (current_create_cell_index_ >= list_data_.Length)
            {
                RectTransform content_rt = scroll_rect_.content;
                Vector2 size = content_rt.sizeDelta;
                size.y = total_height_;
                content_rt.sizeDelta = size;
                return;
            }

            // 一時非表示
            cell_base_.gameObject.SetActive (false);

            GameObject go;
            CpInformationListCell cell = null;
            RectTransform rt;

            var data = list_data_[current_create_cell_index_];

            // Create
            if (cells.Count > current_create_cell_index_)
            {
                go = cells[current_create_cell_index_].gameObject;
            } 
            else 
            {
                // A new cell is cloned from the template only when no kept cell exists at this
                // index, and the template itself was hidden just above.
                go = Instantiate (cell_base_.gameObject);
            }
            rt = go.GetComponent< RectTransform > ();
            // Passing false keeps the cell's local layout values instead of preserving its world
            // position under the new parent.
            rt.SetParent (scroll_rect_.content.transform, false);
            cell = go.GetComponent< CpInformationListCell > ();
            cell.SetActive (true);
            cell.SetUp(data, SelectedCell);

            // リストに追加する
            if (!cells.Contains(cell))
            {
                // Reused cells are already in the list, so only fresh clones are added.
                cells.Add(cell);
            }

            // The y offset is the running height plus half this cell's height, negated so that it
            // goes downward. With two cells 100 high and the default margin of 10, the first gets
            // -50, the second -160, and the content ends 220 high.
            rt.anchoredPosition = new Vector2(0.0f, -(total_height_ + (rt.sizeDelta.y / 2.0f)));

            total_height_ += rt.sizeDelta.y + cell_margine;
            current_create_cell_index_++;
            // Each step calls itself once, so the recursion is as deep as the record count.
            CreateCell();
        }

        // Cell Select Action
        private void SelectedCell(InformationData data)
        {
            // SetUp wires this into every cell, so a tap on any row reports that row's record to
            // the caller's detail callback.
            detail_callback_ (data);
        }

        // Close
        private void OnClickClose()
        {
            // Closing is left entirely to the caller's callback.
            close_callback_ ();
        }

        // Dispose
        protected override void OnDestroy()
        {
            base.OnDestroy ();

            if (null != close_btn_)
            {
                close_btn_.onClick.RemoveAllListeners ();
            }
            close_btn_ = null;
            scroll_rect_ = null;
            cell_base_ = null;
            list_data_ = null;
            cells = null;
        }

        public override void Open()
        {
            // Scrolling stays off during the open animation, and CompleteOpenAnimation turns it
            // back on after the base class finishes.
            scroll_rect_.enabled = false;
            base.Open();
        }

        public override void CompleteOpenAnimation()
        {
            base.CompleteOpenAnimation();
            scroll_rect_.enabled = true;
        }

        public override void Close()
        {
            // Scrolling is turned off before closing so the list cannot be dragged while the popup
            // closes.
            scroll_rect_.enabled = false;
            base.Close();
        }
    }
}
