/*
 * Drives the screen for picking one base equipment item to strengthen. SetUp shows the current and
 * maximum equipment counts, hands the list to a CpSelectEquipTableViewController found on
 * table_view, and wires table and button callbacks. Cell taps, long taps and button clicks are
 * forwarded to public events, so the owner decides what a choice means. Select records a single
 * chosen item, mirrors it into the table and enables OK only while something is chosen. SetUp must
 * run before Select or ReLayout, because it is where table_controller is obtained.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;

    public class CpStrengtheningSelectBaseEquip : CpApplicationAnimatorUIBase
    {
        [Tooltip("現在の装備品所持数")]
        [SerializeField]
        private Text txt_current_amount_var;

        [Tooltip("最大所持数")]
        [SerializeField]
        private Text txt_max_amount_var;

        [Tooltip("ソートボタン")]
        [SerializeField]
        private Button btn_sort_var;

        [Tooltip("昇順/降順ボタン")]
        [SerializeField]
        private Button btn_updown_var;

        [SerializeField]
        private Text mixup_4101_btn_sort_txt;
        [SerializeField]
        private Transform tximg_label_up_var;
        [SerializeField]
        private Transform tximg_label_down_var;
        /// <summary>
        /// Holds the list last passed to SetUp, which is also the list handed to the table.
        /// </summary>
        private List<CpEquipmentStatusInfo> equip_list_;

        [Tooltip("テーブルビューオブジェクト")]
        [SerializeField]
        private GameObject table_view;

        [Tooltip("OKボタン")]
        [SerializeField]
        private Button ok_button_var;

        [Tooltip("help_btn_var")]
        [SerializeField]
        private Button help_btn_var;

        /// <summary>
        /// Fetched from table_view on the first SetUp and reused afterwards; until then it is null.
        /// </summary>
        CpSelectEquipTableViewController table_controller;

        public event Action<CpEquipmentStatusInfo> ChoicedEvent;

        public event Action<CpEquipmentStatusInfo> OnLongTapEvent;

        public event Action SortBtnEvent;

        public event Action UpdownBtnEvent;

        public event Action OnChangePanelEvent;

        public event Action HelpEvent;

        /// <summary>
        /// Item stored by Select; null means nothing is chosen, which keeps OK non-interactable.
        /// </summary>
        private CpEquipmentStatusInfo current_selected_;

        public void SetUp(List<CpEquipmentStatusInfo> equip_list, int current_equip_cnt, int max_equip_cnt)
        {
            // This only disables OK. With a previous selection, OK keeps the state Select gave it.
            if (current_selected_ == null)
            {
                ok_button_var.interactable = false;
            }

            txt_current_amount_var.text = current_equip_cnt.ToString();
            txt_max_amount_var.text = max_equip_cnt.ToString();
            equip_list_ = equip_list;
            if (table_controller == null)
            {
                table_controller = table_view.GetComponent<CpSelectEquipTableViewController>();
            }

			table_controller.TableView.ContentsSizeBias = 80f;
            // This screen passes 0 as the second argument, while the materials screen passes its
            // selection limit.
            table_controller.SetRecord(equip_list_,0);
            // Removing each handler before adding it keeps exactly one subscription, even when
            // SetUp is called again on the same screen.
            table_controller.OnTapCell -= OnTapCell;
            table_controller.OnTapCell += OnTapCell;
            table_controller.OnLongTapCell -= HandleOnLongTapCell;
            table_controller.OnLongTapCell += HandleOnLongTapCell;
            table_controller.OnChangeSprite -= ChangeThumbnail;
            table_controller.OnChangeSprite += ChangeThumbnail;
            table_controller.OnHideSprite -= HideThumbnail;
            table_controller.OnHideSprite += HideThumbnail;
            // RemoveAllListeners also drops listeners added elsewhere. The sort and up/down
            // buttons remove only this class's own handler.
            ok_button_var.onClick.RemoveAllListeners();
            ok_button_var.onClick.AddListener(OnClickOk);
            btn_sort_var.onClick.RemoveListener(OnClickSort);
            btn_sort_var.onClick.AddListener(OnClickSort);
            btn_updown_var.onClick.RemoveListener(OnClickUpdown);
            btn_updown_var.onClick.AddListener(OnClickUpdown);

            help_btn_var.onClick.RemoveAllListeners();
            help_btn_var.onClick.AddListener(OnClickHelp);
        }

        public void SetSortType(SortAndFilterInfo.SORT_TYPE type)
        {
            mixup_4101_btn_sort_txt.text = TextTablePeer.GetSortTypeText(type);
        }

        public void SetOrderType(SortAndFilterInfo.ORDER_TYPE order_type)
        {
            // ASC shows the up label and any other order shows the down label, so exactly one of
            // the two is visible.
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

        private void OnClickHelp()
        {
            if (HelpEvent != null)
            {
                HelpEvent();
            }
        }

        private void OnClickOk()
        {
            if (ChoicedEvent != null)
            {
                // Passes current_selected_, which is null when nothing is chosen; Select keeps OK
                // disabled in that state.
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

        private void HandleOnChangePanelEvent()
        {
            if (OnChangePanelEvent != null)
            {
                OnChangePanelEvent();
            }
        }

        /// <summary>
        /// Cancels the pending sprite load for a cell being hidden, keyed by its URL. Cells without
        /// load info are skipped.
        /// </summary>
        private void HideThumbnail(CpSelectEquipColumn obj)
        {
            if(obj != null && obj.LoadSpriteInfo != null)
            {
                this.CancelLoadSprite(obj.LoadSpriteInfo.url);
            }
        }

        /// <summary>
        /// Loads the cell's thumbnail under the EQUIP asset category; no null checks are made on
        /// the cell.
        /// </summary>
        private void ChangeThumbnail(CpSelectEquipColumn obj)
        {
            obj.ItemICon.SetItemImage(EnumDefine.ASSET_CATEGORY.EQUIP, obj.EquipStatus.ThumbnailPath, null);
        }

        private void HandleOnLongTapCell(CpSelectEquipColumn obj)
        {
            if (OnLongTapEvent != null)
            {
                OnLongTapEvent(obj.EquipStatus);
            }
        }
        private void OnClickSort()
        {
            if(SortBtnEvent != null)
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
        /// A tap raises ChoicedEvent directly with the tapped item, the same event OK raises, and
        /// leaves current_selected_ unchanged.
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
    
        public bool CurrentSelected(CpEquipmentStatusInfo target)
        {
            if(target == current_selected_)
            {
                return true;
            }

            return false;
		}

        /// <summary>
        /// Stores the choice, gives it to the table as SingleSelectedInfo and relayouts so the
        /// highlight redraws. OK is enabled exactly when target is non-null.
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
        /// <summary>
        /// Cancels all sprite loads first, then unhooks the table events. The table may still be
        /// null if SetUp never ran.
        /// </summary>
        protected override void OnDestroy()
        {
            this.CancelLoadSpriteAll();

            if (table_controller != null)
            {
                table_controller.OnTapCell -= OnTapCell;
                table_controller.OnLongTapCell -= HandleOnLongTapCell;
                table_controller.OnChangeSprite -= ChangeThumbnail;
                table_controller.OnHideSprite -= HideThumbnail;
            }
            ok_button_var.onClick.RemoveAllListeners();
            btn_sort_var.onClick.RemoveListener(OnClickSort);
            help_btn_var.onClick.RemoveAllListeners();
            base.OnDestroy();
        }
    }
}
