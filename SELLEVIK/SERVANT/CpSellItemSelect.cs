/*
 * Drives a sell-item selection screen. SetUp keeps only equipment that is not equipped, hands it
 * to a table view controller, and hooks table and button events, removing handlers first so
 * repeated SetUp calls do not stack them. Tapping a cell toggles that item in a shared selected
 * list capped at max_select_cnt. After every selection change CalcResult invokes the callback
 * passed to SetUp. SetCalcResult then shows the cost and enables OK only when the count is at
 * least 1. Sort, order, reset, OK and auto-select buttons do no work here; they only raise events
 * for the owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELLEVIK.Chopin;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.SERVANT
{
    public class CpSellItemSelect : CpApplicationAnimatorUIBase
    {
        #region シリアライズ対象

        [Tooltip("ソートボタン")]
        [SerializeField]
        private Button btn_sort_var;

        [Tooltip("昇順/降順ボタン")]
        [SerializeField]
        private Button btn_updown_var;

        [SerializeField]
        private Text mixup_4105_btn_sort_txt;

        [SerializeField]
        private Transform tximg_label_up_var;

        [SerializeField]
        private Transform tximg_label_down_var;

        [Tooltip("最大所持可能数テキスト")]
        [SerializeField]
        private Text txt_amount_max_var;

        [Tooltip("現在の所持数テキスト")]
        [SerializeField]
        private Text txt_amount_current_var;

        [Tooltip("選択数")]
        [SerializeField]
        private Text selected_count_txt_var;

        [Tooltip("売却金額")]
        [SerializeField]
        private Text sell_cost_txt_var;

        [Tooltip("リセット")]
        [SerializeField]
        private Button btn_reset_var;

        [Tooltip("OKボタン")]
        [SerializeField]
        private Button btn_ok_var;

        [Tooltip("テーブルビューオブジェクト")]
        [SerializeField]
        private GameObject table_view;

        [SerializeField]
        private Text selected_count_max_var;

        [Tooltip("おまかせ選択")]
        [SerializeField]
        private Button btn_omakase_var;

        #endregion

        #region イベント

        public event Action<CpEquipmentStatusInfo> OnSelectedEvent;
        public event Action SortBtnEvent;
        public event Action ResetBtnEvent;
        public event Action OkBtnEvent;
        public event Action<CpEquipmentStatusInfo> OnLongTapEvent;
        public event Action OnClickAutoSelectEvent;

        #endregion

        #region メソッド

        /// <summary>
        /// The cnt pair fills the owned-amount labels and the count pair fills the selected-count
        /// labels. SetUp must run before any selection method, because it creates the selected list
        /// through SelectedMaterials.
        /// </summary>
        public void SetUp(List<CpEquipmentStatusInfo> equip_list, int current_equip_cnt, int max_equip_cnt, Action calc_strengthen_method, int current_equip_count, int max_equip_count)
        {
            calc_strengthen_method_ = calc_strengthen_method;

            // Equipped items are filtered out, so they never appear in the table.
            IEnumerable<CpEquipmentStatusInfo> exclude_equip_list_ = equip_list.Where(n => !n.IsEquiped);
            equip_list_ = exclude_equip_list_.ToList();
            txt_amount_current_var.text = current_equip_cnt.ToString();
            txt_amount_max_var.text = max_equip_cnt.ToString();
            // The controller is fetched once and reused on later SetUp calls.
            if (table_controller == null)
            {
                table_controller = table_view.GetComponent<CpSelectEquipTableViewController>();
            }
            table_controller.isSelectable = true;
            table_controller.FavoriteGrayOut = true;
            // Reading SelectedMaterials creates the list if it is null. The table and this class
            // then share the same list instance.
            table_controller.SelectedList = SelectedMaterials;
            table_controller.TableView.ContentsSizeBias = 20.0f;
            table_controller.SetRecord(equip_list_, max_select_cnt);
            table_controller.SetSelectedIndex();
            // Each handler is removed before it is added, so calling SetUp twice leaves one
            // subscription, not two.
            table_controller.OnTapCell -= OnTapCell;
            table_controller.OnTapCell += OnTapCell;
            table_controller.OnLongTapCell -= this.HandleOnLongTapCell;
            table_controller.OnLongTapCell += this.HandleOnLongTapCell;
            table_controller.OnChangeSprite -= this.ChangeThumbnail;
            table_controller.OnChangeSprite += this.ChangeThumbnail;
            table_controller.OnHideSprite -= this.HideThumbnail;
            table_controller.OnHideSprite += this.HideThumbnail;

            btn_sort_var.onClick.RemoveListener(OnClickSort);
            btn_sort_var.onClick.AddListener(OnClickSort);

            btn_updown_var.onClick.RemoveListener(OnClickUpdown);
            btn_updown_var.onClick.AddListener(OnClickUpdown);

            btn_reset_var.onClick.RemoveListener(OnClickReset);
            btn_reset_var.onClick.AddListener(OnClickReset);

            btn_ok_var.onClick.RemoveListener(OnClickOk);
            btn_ok_var.onClick.AddListener(OnClickOk);

            btn_omakase_var.onClick.RemoveListener(OnClickOmakase);
            btn_omakase_var.onClick.AddListener(OnClickOmakase);

            // OKは初期値を選択可にしておく
            btn_ok_var.interactable = true;

            // Writes the selected-count labels as, for example, "3" and "/10".
            selected_count_max_var.text = "/" + max_equip_count + "";
            selected_count_txt_var.text = current_equip_count + "";

            // Runs the owner's calculation once, so cost and OK state match the initial selection.
            CalcResult();
        }

        public void SetSortType(SortAndFilterInfo.SORT_TYPE type)
        {
            mixup_4105_btn_sort_txt.text = TextTablePeer.GetSortTypeText(type);
        }

        public void SetOrderType(SortAndFilterInfo.ORDER_TYPE order_type)
        {
            // Only ASC shows the up label; any other order type shows the down label.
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

        private void OnClickOmakase()
        {
            if (OnClickAutoSelectEvent != null)
            {
                OnClickAutoSelectEvent();
            }
        }
        #endregion

        #region プロパティ

        public List<CpEquipmentStatusInfo> EquipmentList
        {
            // The filtered list from the last SetUp. It is null before the first call.
            get { return equip_list_; }
        }

        /// <summary>
        /// おまかせ選択を行う前に還元の素材を選択情報で更新しておく
        /// </summary>
        /// <param name="list"></param>
        public void SelectMaterials(List<CpEquipmentStatusInfo> list)
        {
            // Each item goes through the same toggle as a tap. An item already selected is
            // therefore deselected, and items past the limit are ignored.
            foreach( var item in list )
            {
                SelectEquipment(item);
            }
            // テーブルビューの更新
            if (table_controller != null)
            {
                table_controller.SetSelectedIndex();
            }
            CalcResult();
        }

        public List<CpEquipmentStatusInfo> SelectedMaterials
        {
            get
            {
                // The list is created lazily, so this getter never returns null. The setter can
                // still assign null.
                if (selected_equip_list_ == null)
                {
                    selected_equip_list_ = new List<CpEquipmentStatusInfo>();
                }

                return selected_equip_list_;
            }
            set
            {
                selected_equip_list_ = value;
            }
        }
        #endregion

        #region フィールド

        private List<CpEquipmentStatusInfo> equip_list_;
        /// <summary>
        /// Selection cap, also passed to the table through SetRecord.
        /// </summary>
        private int max_select_cnt = 10;
        private CpSelectEquipTableViewController table_controller;
        private List<CpEquipmentStatusInfo> selected_equip_list_;
        /// <summary>
        /// Supplied by SetUp and run by CalcResult after every selection change.
        /// </summary>
        private Action calc_strengthen_method_;
        #endregion

        #region イベント　

        private void OnClickSort()
        {
            if (SortBtnEvent != null)
            {
                SortBtnEvent();
            }
        }

        public event Action UpdownBtnEvent;

        private void OnClickUpdown()
        {
            if (UpdownBtnEvent != null)
            {
                UpdownBtnEvent();
            }
        }

        private void OnClickReset()
        {
            if (ResetBtnEvent != null)
            {
                ResetBtnEvent();
            }
        }

        private void OnClickOk()
        {
            if (OkBtnEvent != null)
            {
                OkBtnEvent();
            }
        }
        #endregion


        #region メソッド　

        private void HandleOnLongTapCell(CpSelectEquipColumn obj)
        {
            if (OnLongTapEvent != null)
                OnLongTapEvent(obj.EquipStatus);
        }

        private void OnTapCell(CpSelectEquipColumn info)
        {
            // おまかせ選択されている場合は、コールバック登録される前に処理停止
            if (!info.EquipStatus.CanSelectMaterial)
                return;

            // OnSelectedEvent fires before the toggle, so handlers see the selection as it was
            // before this tap.
            if (OnSelectedEvent != null)
            {
                OnSelectedEvent(info.EquipStatus);
            }
            SelectEquipment(info.EquipStatus);
            table_controller.SetSelectedIndex();
            CalcResult();
        }

        /// <summary>
        /// 選択したアイテムを選択状態にする
        /// </summary>
        /// <param name="eq"></param>
        private void SelectEquipment(CpEquipmentStatusInfo eq)
        {
            // Toggles the item. A selected item is removed and its SelectedIndex set to -1. An
            // unselected item is added only while fewer than max_select_cnt are chosen. With 10
            // already chosen, tapping a new item changes nothing, while tapping a chosen one drops
            // the count to 9.
            if (selected_equip_list_.Contains(eq))
            {
                selected_equip_list_.Remove(eq);
                eq.SelectedIndex = -1;
                table_controller.SelectedList = selected_equip_list_;
            }
            else if (selected_equip_list_.Count < max_select_cnt)
            {
                selected_equip_list_.Add(eq);
                table_controller.SelectedList = selected_equip_list_;
            }
            else
            {
                //強化アイテムが選択できないようにしておくので、ここには入らない
            }

        }

        /// <summary>
        /// 選択状態にあるものを再度選択したら選択状態を解除する
        /// </summary>
        /// <param name="stat"></param>
        public void RemoveSelected(CpEquipmentStatusInfo stat)
        {
            // Unlike SelectEquipment, this only removes an item; it never adds one. The table
            // refresh and CalcResult run even when the item was not selected.
            if (selected_equip_list_.Contains(stat))
            {
                selected_equip_list_.Remove(stat);
                stat.SelectedIndex = -1;
                table_controller.SelectedList = selected_equip_list_;
            }
            table_controller.SetSelectedIndex();
            CalcResult();
        }

        /// <summary>
        /// 結果のレイアウト調整
        /// </summary>
        public void ReLayout()
        {
            table_controller.ReLayout();
        }

        public void SetCalcResult(int cost, int count)
        {
            sell_cost_txt_var.text = cost.ToString();
            // A count of 0 or less disables OK, so nothing can be confirmed with an empty
            // selection.
            if (count < 1)
            {
                btn_ok_var.interactable = false;
            }
            else
            {
                btn_ok_var.interactable = true;
            }
        }

        public void ResetSelect()
        {
            // Indexes are cleared before the list is emptied, because afterwards the items can no
            // longer be reached from it.
            foreach(CpEquipmentStatusInfo eq in selected_equip_list_)
            {
                eq.SelectedIndex = -1;
            }
            selected_equip_list_.Clear();
            table_controller.SelectedList = selected_equip_list_;
            table_controller.SetSelectedIndex();
            CalcResult();
        }

        public void CalcResult()
        {
            // Does nothing when SetUp received no callback.
            if (calc_strengthen_method_ != null)
            {
                calc_strengthen_method_();
            }
            return;
        }

        private void HideThumbnail(CpSelectEquipColumn obj)
        {
            // Pending loads are cancelled by URL only when the column has load info.
            if (obj != null && obj.LoadSpriteInfo != null)
            {
                CancelLoadSprite(obj.LoadSpriteInfo.url);
            }
        }

        private void ChangeThumbnail(CpSelectEquipColumn obj)
        {
            obj.ItemICon.SetItemImage(EnumDefine.ASSET_CATEGORY.EQUIP, obj.EquipStatus.ThumbnailPath);
        }

        protected override void OnDestroy()
        {
            // Pending sprite loads are cancelled, and the table handlers and button listeners are
            // detached, before the base teardown.
            CancelLoadSpriteAll();
            if (table_controller != null)
            {
                table_controller.OnTapCell -= OnTapCell;
                table_controller.OnLongTapCell -= this.HandleOnLongTapCell;
                table_controller.OnChangeSprite -= this.ChangeThumbnail;
                table_controller.OnHideSprite -= this.HideThumbnail;
            }
            btn_sort_var.onClick.RemoveListener(OnClickSort);
            btn_reset_var.onClick.RemoveListener(OnClickReset);
            btn_ok_var.onClick.RemoveListener(OnClickOk);
            btn_omakase_var.onClick.RemoveListener(OnClickOmakase);
            base.OnDestroy();
        }
        #endregion

    }
}
