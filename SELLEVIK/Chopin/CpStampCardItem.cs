/*
 * Shows the stamp card popup. It clones a template into a pool of row cells, collects their
 * thumbnails into one flat list, then positions, shows and binds them to stamp data. A single
 * stamp overlay and a completion animator play the press and completion effects. Update polls
 * those two animators each frame and fires the stored one-shot callback once the matching end
 * state has played through. CreateList must run before SetUp, because SetUp indexes the flat
 * thumbnail list that CreateList fills.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpStampCardItem : CpApplicationPopupUIBase
    {
        [SerializeField] GameObject complete_bg_var;

        [SerializeField] private GameObject cell_item_;

        /// <summary>
        /// Number of rows CreateList builds; with the state machine's five stamps per row this caps
        /// a card at 100 stamps.
        /// </summary>
        const int kMaxCell = 20;
        [SerializeField] UnityEngine.UI.ScrollRect scroll_rect_;
        [SerializeField] private RectTransform cell_transform_;
        [SerializeField] private Animator stamp_complete;
        [SerializeField] private Animator stamp_clear;
        [SerializeField] private GameObject stamp_clear_obj;
        [SerializeField] private UnityEngine.UI.Image stamp_clear_img;
        public RectTransform CellRectTransform { get { return cell_transform_; } }
        AnimatorStateInfo animation_info_;
        List<CpResultUiCellItem> cells_ = new List<CpResultUiCellItem>(kMaxCell);
        public List<CpResultUiCellItem> CellList { get { return cells_; } }
        public List<CpResultThumbnailItem> ThumbnailItemList { get; private set; }
        private Action close_btn_callback_;

        private void Awake()
        {
            ThumbnailItemList = new List<CpResultThumbnailItem>();
        }

        // update内で、アニメーションが終わるまで待機して、
        // 終わったタイミングでコールバックを呼ぶ
        private void Update()
        {
            // Each callback is checked separately. It fires once base layer 0 is in the named end
            // state with normalizedTime at least 1, meaning that state has played through once,
            // and is then cleared so it fires only once.
            if (stamp_press_animation_end_callback_ != null)
            {
                animation_info_ = stamp_clear.GetCurrentAnimatorStateInfo(0);
                if (animation_info_.IsName("StampEnd") && animation_info_.normalizedTime >= 1)
                {
                    stamp_press_animation_end_callback_();
                    stamp_press_animation_end_callback_ = null;
                }
            }

            if (stamp_complete_animation_end_callback_ != null)
            {
                animation_info_ = stamp_complete.GetCurrentAnimatorStateInfo(0);
                if (animation_info_.IsName("StampCompleteEnd") && animation_info_.normalizedTime >= 1)
                {
                    stamp_complete_animation_end_callback_();
                    stamp_complete_animation_end_callback_ = null;
                }
            }
        }

        // Cellの数に合わせて、Cellの何行目まで使用するか
        public void Resize(int num)
        {
            // Example: a template 150 high and num 3 give a content height of 450.
            float CellHeight = cell_item_.GetComponent<RectTransform>().sizeDelta.y;
            CellRectTransform.sizeDelta = new Vector2(CellRectTransform.sizeDelta.x, CellHeight * num);
        }

        // 最初にスクロールする位置を調整する
        public void RePosition(int cell_y)
        {
            float CellHeight = cell_item_.GetComponent<RectTransform>().sizeDelta.y;
            // Moves the cells' parent by whole rows: row 4 with a 150-high template gives an
            // anchored y of 600.
            float y = cell_y * CellHeight;
            RectTransform cells_parent = cell_item_.transform.parent.GetComponent<RectTransform>();
            cells_parent.anchoredPosition = new Vector2(cells_parent.anchoredPosition.x, y);
        }

        public void IsComplete(bool flg)
        {
            complete_bg_var.SetActive(flg);
        }

        public void SetUp(StampCard stamp_card_data)
        {
            // Negative so rows stack downward: row 0 sits at minus one cell height, row 1 at minus
            // two, and so on.
            float CellHeight = cell_item_.GetComponent<RectTransform>().sizeDelta.y * -1;

            // UiCell内のImageを押されるたびに、Imageを変更する関係で、
            // SetUpするときに最大数分用意してImageを変更して表示している
            // その関係で最大数分UiCellを表示しているので、1度非表示にする
            for (int i = 0; i < cells_.Count; i++)
            {
                CpResultUiCellItem cell = cells_[i];
                cell.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, CellHeight * (i + 1));
                cell.SetActive(false);
            }

            // CpResultThumbnailItemにボタンイベントを設定する
            int CellCount = stamp_card_data.stamp_detail.Count;
            // Binds stamp i to flat thumbnail i. CreateList adds thumbnails cell by cell, so this
            // matches the state machine's row i / 5, column i % 5 only when each cell has five
            // thumbnails; the card can't have more stamps than the list holds.
            for (int i = 0; i < CellCount; i++)
            {
                StampCardDetailData stamp_card_detail_data = stamp_card_data.stamp_detail[i];
                CpResultThumbnailItem ThumbnailItem = ThumbnailItemList[i];
                ThumbnailItem.SetButtonClickAction(OnSelected_Thumbnail, stamp_card_detail_data);
            }

            // Only the first loaded sprite is used, as the overlay's stamp image.
            LoadSprite(stamp_card_data.stamp_thumbnail, (Sprite[] sprites) => stamp_clear_img.sprite = sprites[0]);
        }

        public void CreateList()
        {
            GameObject ui_cell = null;
            // Each call appends another twenty clones under the template's parent and their
            // thumbnails to ThumbnailItemList; neither list is cleared here.
            for (int i = 0; i < kMaxCell; i++)
            {
                ui_cell = GameObject.Instantiate(cell_item_);
                ui_cell.transform.SetParent(cell_item_.transform.parent, false);
                ui_cell.transform.localPosition = Vector3.zero;


                CpResultUiCellItem uicell = ui_cell.GetComponent<CpResultUiCellItem>();
                cells_.Add(uicell);
                uicell.ThumbnailItem.ForEach(thumbnail_item =>
                {
                    ThumbnailItemList.Add(thumbnail_item);
                });
            }
        }
        public void HideAllCell()
        {
            for (int i = 0; i < cells_.Count; i++)
            {
                cells_[i].SetActive(false);
            }
        }

        public void PlayStampPressAnimation(int cell_y, int cell_x, Action callback)
        {
            // A new call replaces any press callback still waiting.
            stamp_press_animation_end_callback_ = callback;

            // The one overlay object is moved under the target thumbnail and centred there; Update
            // then watches its stamp_clear animator.
            this.stamp_clear_obj.transform.SetParent(CellList[cell_y].ThumbnailItem[cell_x].transform);
            stamp_clear_obj.transform.localPosition = Vector3.zero;
            stamp_clear_obj.SetActive(true);
        }

        public void PlayStampCompleteAnimation(Action callback)
        {
            stamp_complete_animation_end_callback_ = callback;
            stamp_complete.gameObject.SetActive(true);
        }

        public void UseScrollRect()
        {
            scroll_rect_.enabled = true;
        }

        public void UnuseScrollRect()
        {
            scroll_rect_.enabled = false;
        }

        public void OnClickCloseBtn()
        {
            // Does nothing until SetCloseBtnCallback has been called.
            if (close_btn_callback_ != null)
            {
                close_btn_callback_();
            }
        }

        private void OnSelected_Thumbnail(object stamp_card_detail_data)
        {
            // The thumbnail hands back the object bound to it in SetUp, which is always a
            // StampCardDetailData from there.
            if (OnSelectedStamp != null)
            {
                OnSelectedStamp((StampCardDetailData)stamp_card_detail_data);
            }
        }

        public void SetCloseBtnCallback(Action callback)
        {
            close_btn_callback_ = callback;
        }

        public Action<StampCardDetailData> OnSelectedStamp { private get; set; }

        private Action stamp_press_animation_end_callback_;
        private Action stamp_complete_animation_end_callback_;
    }
}
