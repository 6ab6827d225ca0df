/*
 * Drives the screen where the player picks a base equipment from a scrolling table. SetUp fills
 * the owned and maximum counts, hands the list to the table controller, and wires its cell events
 * and the buttons; later calls repeat the same wiring without doubling handlers. Cell taps and the
 * OK button raise ChoicedEvent, while the sort, order and help buttons only raise events. The
 * caller answers through SetSortType, SetOrderType and Select, which update the labels and the
 * highlighted item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpEvolutionSelectBaseEquip : CpApplicationAnimatorUIBase
    {
        #region メンバ

        [SerializeField, Tooltip("現在の装備品所持数")]
        private Text txt_current_amount_var;

        [SerializeField, Tooltip("最大所持数")]
        private Text txt_max_amount_var;

        [SerializeField, Tooltip("ソートボタン")]
        private Button btn_sort_var;

        [SerializeField, Tooltip("昇順/降順ボタン")]
        private Button btn_updown_var;

        [SerializeField]
        private Text mixup_4101_btn_sort_txt;
        [SerializeField]
        private Transform tximg_label_up_var;
        [SerializeField]
        private Transform tximg_label_down_var;

        [SerializeField, Tooltip("テーブルビューオブジェクト")]
        private GameObject table_view;

        [SerializeField, Tooltip("OKボタン")]
        private Button ok_button_var;

        [SerializeField, Tooltip("help_btn_var")]
        private Button help_btn_var = null;

        public event Action<CpEquipmentStatusInfo> ChoicedEvent;
        public event Action<CpEquipmentStatusInfo> OnLongTapEvent;
        public event Action SortBtnEvent;
        public event Action UpdownBtnEvent;

        /// <summary>
        /// List handed over by SetUp and passed on to the table controller as its records.
        /// </summary>
        List<CpEquipmentStatusInfo> equip_list_;
        CpSelectEquipTableViewController table_controller;
        /// <summary>
        /// Item set by Select and sent by the OK button; while it is null the OK button is
        /// disabled.
        /// </summary>
        CpEquipmentStatusInfo current_selected_;
        public event Action HelpEvent;

        int current_view_type_index_ = 0;
        #endregion

        #region 外部処理

        /// <summary>
        /// Shows the counts, loads the table and connects every handler; it can run again with a
        /// new list.
        /// </summary>
        public void SetUp(List<CpEquipmentStatusInfo> equip_list, int current_equip_cnt, int max_equip_cnt)
        {
            txt_current_amount_var.text = current_equip_cnt.ToString();
            txt_max_amount_var.text = max_equip_cnt.ToString();
            equip_list_ = equip_list;
            // The controller is looked up on the table view only once and then cached.
            if (table_controller == null)
            {
                // コントローラを取得
                table_controller = table_view.GetComponent<CpSelectEquipTableViewController>();
            }

            table_controller.TableView.ContentsSizeBias = 80;
            table_controller.CanNotLimitbreakGrayOut = true;

            table_controller.SetRecord(equip_list_);
            // Each handler is removed before it is added, so repeated SetUp calls leave exactly
            // one subscription per event.
            table_controller.OnTapCell -= OnTapCell;
            table_controller.OnTapCell += OnTapCell;
            table_controller.OnLongTapCell -= HandleOnLongTapCell;
            table_controller.OnLongTapCell += HandleOnLongTapCell;
            table_controller.OnChangeSprite -= ChangeThumbnail;
            table_controller.OnChangeSprite += ChangeThumbnail;
            table_controller.OnHideSprite -= HideThumbnail;
            table_controller.OnHideSprite += HideThumbnail;

            ok_button_var.onClick.RemoveListener(OnClickOk);
            ok_button_var.onClick.AddListener(OnClickOk);
            btn_sort_var.onClick.RemoveListener(OnClickSort);
            btn_sort_var.onClick.AddListener(OnClickSort);
            btn_updown_var.onClick.RemoveListener(OnClickUpdown);
            btn_updown_var.onClick.AddListener(OnClickUpdown);

            help_btn_var.onClick.RemoveAllListeners();
            help_btn_var.onClick.AddListener(OnClickHelp);
        }

        private void OnClickHelp()
        {
            if (HelpEvent != null)
            {
                HelpEvent();
            }
        }

        /// <summary>
        /// Steps the index through 0, 1, 2 and back to 0; any other value also returns to 0.
        /// </summary>
        public void ChangeViewType()
        {
            if (current_view_type_index_ == 0)
            {
                current_view_type_index_ = 1;
            }
            else if (current_view_type_index_ == 1)
            {
                current_view_type_index_ = 2;
            }
            else
            {
                current_view_type_index_ = 0;
            }
        }

        public void SetSortType(SortAndFilterInfo.SORT_TYPE type)
        {
            mixup_4101_btn_sort_txt.text = TextTablePeer.GetSortTypeText(type);
        }

        /// <summary>
        /// ASC shows the up label; every other order shows the down label.
        /// </summary>
        public void SetOrderType(SortAndFilterInfo.ORDER_TYPE order_type)
        {
            if (order_type == SortAndFilterInfo.ORDER_TYPE.ASC)
            {
                tximg_label_up_var.gameObject.SetActive(true);
                tximg_label_down_var.gameObject.SetActive(false);
            }
            else
            {
                tximg_label_up_var.gameObject.SetActive(false);
                tximg_label_down_var.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Sends the stored selection, which is null until Select supplies one; Select disables
        /// this button in that case.
        /// </summary>
        private void OnClickOk()
        {
            if (ChoicedEvent != null)
            {
                ChoicedEvent(current_selected_);
            }
        }

        private void HandleOnLongTapEquipIconEvent(CpEquipmentStatusInfo eq)
        {
            if (OnLongTapEvent != null)
            {
                OnLongTapEvent(eq);
            }
        }

        void HandleOnLongTapCell(CpSelectEquipColumn obj)
        {
            if (OnLongTapEvent != null)
            {
                OnLongTapEvent(obj.EquipStatus);
            }
        }

        private void OnClickSort()
        {
            if (SortBtnEvent != null)
            {
                SortBtnEvent();
            }
        }

        private void OnClickUpdown()
        {
            if (UpdownBtnEvent != null)
            {
                UpdownBtnEvent();
            }
        }

        /// <summary>
        /// A tap reports the tapped cell's equipment directly without changing current_selected_;
        /// the listener decides whether to call Select.
        /// </summary>
        private void OnTapCell(CpSelectEquipColumn info)
        {
            if (ChoicedEvent != null)
            {
                ChoicedEvent(info.EquipStatus);
            }
        }

        public void ReLayout()
        {
            table_controller.ReLayout();
        }

        /// <summary>
        /// Cancels the sprite load still pending for a cell, keyed by its url; cells without load
        /// info are skipped.
        /// </summary>
        private void HideThumbnail(CpSelectEquipColumn obj)
        {
            if (obj != null && obj.LoadSpriteInfo != null)
            {
                CancelLoadSprite(obj.LoadSpriteInfo.url);
            }
        }

        /// <summary>
        /// Called by the controller through OnChangeSprite to load the cell's thumbnail from its
        /// equipment's thumbnail path.
        /// </summary>
        private void ChangeThumbnail(CpSelectEquipColumn obj)
        {
            obj.ItemICon.SetItemImage(EnumDefine.ASSET_CATEGORY.EQUIP, obj.EquipStatus.ThumbnailPath);
        }

        /// <summary>
        /// Compares the target with the stored selection using ==; passing null matches when
        /// nothing is selected.
        /// </summary>
        public bool CurrentSelected(CpEquipmentStatusInfo target)
        {
            if (target == current_selected_)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stores the selection and passes it to the table so the redraw highlights it; OK is
        /// enabled only for a non-null target.
        /// </summary>
        public void Select(CpEquipmentStatusInfo target)
        {
            current_selected_ = target;
            table_controller.SingleSelectedInfo = target;
            table_controller.ReLayout();
            if (current_selected_ == null)
            {
                ok_button_var.interactable = false;
            }
            else
            {
                ok_button_var.interactable = true;
            }
        }

        #endregion

        #region Unity event function

        /// <summary>
        /// Cancels all pending thumbnail loads and detaches from the controller and buttons, so no
        /// callback reaches this object after destruction.
        /// </summary>
        protected override void OnDestroy()
        {
            CancelLoadSpriteAll();

            if (table_controller != null)
            {
                table_controller.OnTapCell -= OnTapCell;
                table_controller.OnLongTapCell -= HandleOnLongTapCell;
                table_controller.OnChangeSprite -= ChangeThumbnail;
                table_controller.OnHideSprite -= HideThumbnail;
            }

            ok_button_var.onClick.RemoveListener(OnClickOk);
            btn_sort_var.onClick.RemoveListener(OnClickSort);

            help_btn_var.onClick.RemoveAllListeners();
            base.OnDestroy();
        }

        #endregion

    }
}
