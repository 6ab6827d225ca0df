/**
@file CpEquipmentListPopup.cs
@brief 装備一覧のポップアップ
*/

using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SELLEVIK
{
    namespace Chopin
    {
        /// <summary>
        /// Popup listing equipment in a recycled scroll list; tapping an entry selects it and
        /// enables OK, and every button forwards to a callback set from outside.
        /// </summary>
        public class EquipmentListPopup : CpApplicationPopupUIBase
        {
            /// <summary>
            /// Fields are filled by UnityExtensionMethod.Bind in Awake.
            /// </summary>
            class Components : ITransformToClassBinder
            {   //コンポーネント群の宣言
                public Transform list;
                public Button btn_detach;
                public Button btn_invisible;
                public Button btn_ok;

                // ソート ボタン
                public Button eal_btn_updown;

                // ソート方式 ボタン
                public Button eal_btn_sort;


                // ソート方式 テキスト
                public Text eal_btnsort_tx_var;

                public Transform tximg_label_up_var;
                public Transform tximg_label_down_var;


            }

            /// <summary>
            /// Assigned in UpdateList's creation callback; null until then.
            /// </summary>
            private CpDynamicScrollRectRecycle table_view_;

            /// <summary>
            /// Data for the list; each cell's DataIndex indexes this list.
            /// </summary>
            private List<CpEquipmentStatusInfo> equipment_info_list_;

            /// <summary>
            /// The callbacks are invoked without null checks, so each must be set before its button
            /// or cell event can fire.
            /// </summary>
            private Action<int> OnTapCallback;
            private Action<int> OnLongTapCallback;
            private Action OnClickCallback;
            private Action OnClickSortCallback;
            private Action OnClickUpdownCallback;
            private Action OnClickDetachCallback;
            private Action OnClickInvisibleCallback;

            private Components components_ = new Components();
            /// <summary>
            /// -1 means nothing is selected; ChangeUseOkButton disables OK in that state.
            /// </summary>
            private int select_index_ = -1;
            /// <summary>
            /// Passed as the third argument to AddCell in UpdateList.
            /// </summary>
            private float ok_button_height_size_ = 46f;

            public CpItemIcon ItemIconBase { get; set; }


            /// <summary>
            /// 初期化。
            /// </summary>
            private void Awake()
            {
                // Components must be bound before Setup, which dereferences them.
                UnityExtensionMethod.Bind(components_, transform);
                

            }

            /// <summary>
            /// 初期化・更新。
            /// </summary>
            /// <param name="info_list"></param>
            public void Setup(List<CpEquipmentStatusInfo> info_list)
            {
                equipment_info_list_ = info_list;
                // Each Setup clears the selection.
                select_index_ = -1;

                // Each button's listeners are cleared before adding, so repeated Setup calls do
                // not stack handlers.
                components_.btn_ok.onClick.RemoveAllListeners();
                // The lambdas read the callback fields at click time, so the setters may be called
                // after Setup.
                components_.btn_ok.onClick.AddListener(() => { OnClickCallback(); });

                components_.eal_btn_sort.onClick.RemoveAllListeners();
                components_.eal_btn_sort.onClick.AddListener(() => { OnClickSortCallback(); });

                components_.eal_btn_updown.onClick.RemoveAllListeners();
                components_.eal_btn_updown.onClick.AddListener(() => { OnClickUpdownCallback(); });

                components_.btn_detach.onClick.RemoveAllListeners();
                components_.btn_detach.onClick.AddListener(() => { OnClickDetachCallback(); });

                components_.btn_invisible.onClick.RemoveAllListeners();
                components_.btn_invisible.onClick.AddListener(() => { OnClickInvisibleCallback(); });

                components_.btn_ok.gameObject.SetActive(true);
                components_.btn_detach.gameObject.SetActive(true);
                // The invisible button starts hidden; callers show it with SetInvisibleButton.
                SetInvisibleButton(false);

                // With the selection reset to -1, this disables OK.
                ChangeUseOkButton();
            }

            public void SetInvisibleButton(bool active)
            {
                components_.btn_invisible.gameObject.SetActive(active);
            }

            /// <summary>
            /// リストを生成/更新する。
            /// </summary>
            public void UpdateList()
            {
                // Builds the list from the cell prefab at this resource path; the callback below
                // then configures it.
                CpDynamicScrollRectRecycle.Create(
                components_.list.gameObject,
                "UI/Common/StrengtheningCell_2",
                (CpDynamicScrollRectRecycle list) =>
                {
                    this.table_view_ = list;
                    // Callbacks are registered before cells are added so every new cell passes
                    // through them.
                    this.table_view_.SetCellInstantiateCallback(OnComplete_CellInstantiate);
                    this.table_view_.SetCellShowCallback(OnShow_Cell);
                    this.table_view_.ClearCell();
                    // One cell per equipment entry; Setup must have set the list first, or Count
                    // fails.
                    this.table_view_.AddCell(this.equipment_info_list_.Count, false, ok_button_height_size_);
                }, true);

            }

            /// <summary>
            /// 破棄時。
            /// </summary>
            protected override void OnDestroy()
            {
                base.OnDestroy();
            }

            public override void OpenAnimation(Action complete_open)
            {
                // Moving to the last sibling makes this popup render above its siblings.
                this.gameObject.GetComponent<Transform>().SetAsLastSibling();
                base.OpenAnimation(complete_open);
            }

            public override void CompleteOpenAnimation()
            {
                base.CompleteOpenAnimation();
            }

            public void SetTapCallback(Action<int> callback)
            {
                this.OnTapCallback = callback;
            }

            public void SetLongTapCallback(Action<int> callback)
            {
                this.OnLongTapCallback = callback;
            }

            public void SetOnClick(Action callback)
            {
                this.OnClickCallback = callback;
            }

            public void SetOnClickSort(Action callback)
            {
                this.OnClickSortCallback = callback;
            }

            public void SetOnClickUpdown(Action callback)
            {
                this.OnClickUpdownCallback = callback;
            }

            public void SetOnClickDetach(Action callback)
            {
                this.OnClickDetachCallback = callback;
            }

            public void SetOnClickInvisible(Action callback)
            {
                this.OnClickInvisibleCallback = callback;
            }

            /// <summary>
            /// ソート種別テキストを設定する
            /// </summary>
            public void SetSortType(SortAndFilterInfo.SORT_TYPE type)
            {
                this.components_.eal_btnsort_tx_var.text = TextTablePeer.GetSortTypeText(type);
            }

            public void SetOrderType(SortAndFilterInfo.ORDER_TYPE order_type)
            {
                // Only ASC shows the up label; every other order shows the down label.
                switch (order_type)
                {
                    case SortAndFilterInfo.ORDER_TYPE.ASC:
                        this.components_.tximg_label_up_var.gameObject.SetActive(true);
                        this.components_.tximg_label_down_var.gameObject.SetActive(false);
                        break;
                    default :
                        this.components_.tximg_label_up_var.gameObject.SetActive(false);
                        this.components_.tximg_label_down_var.gameObject.SetActive(true);
                        break;
                }
            }

            private void OnComplete_CellInstantiate(GameObject cell_gameobject)
            {
                // この画面ではちょいタップして装備できる機能は不要なので、ボタンOFF
                var comp = cell_gameobject.GetComponent<CpSelectEquipTableViewCell>();
                // Runs right after instantiation, before any show callback uses the cell.
                UnityEngine.Object.Destroy(comp);
                
            }

            /// <summary>
            /// セルが表示される。
            /// </summary>
            /// <param name="cell_base"></param>
            private void OnShow_Cell(CpScrollRectRecycleCellBase cell_base)
            {
                // Assumes every cell is an EquipmentListCell; another type would make cell null
                // and fail below.
                EquipmentListCell cell = cell_base as EquipmentListCell;

                // Cells beyond the data are left unchanged.
                if (cell.DataIndex >= this.equipment_info_list_.Count)
                {
                    return;
                }

                // No grayout options apply in this popup, so all three flags are false.
                cell.SetUp(this.equipment_info_list_[cell.DataIndex], false, false, false);
                // The highlight follows select_index_, so a recycled cell matches the current
                // selection.
                cell.SetSelect(this.select_index_ == cell.DataIndex);

                cell.SetupCallback(
                    (int e) =>
                    {
                        // The tapped cell's DataIndex is used; the argument passed to the callback
                        // is ignored.
                        this.select_index_ = cell.DataIndex;
                        // Repainting first and marking this cell afterwards leaves the tapped cell
                        // highlighted after all cells are refreshed.
                        this.table_view_.RepaintAllCell();
                        cell.SetSelect(true);
                        this.ChangeUseOkButton();
                        // The external callback receives the new selection, the data index into
                        // the equipment list.
                        this.OnTapCallback(this.select_index_);
                    },
                    this.OnLongTapCallback,
                    null
                );
            }
            

            private void ChangeUseOkButton()
            {
                // OK can be pressed only once an entry is selected: -1 disables it, 0 and above
                // enable it.
                this.components_.btn_ok.interactable = ( this.select_index_ >= 0 );
            }

        }

    }
}
