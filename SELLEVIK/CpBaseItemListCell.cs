/**
@file CpBaseItemListCell.cs
@brief CpTableViewCellを継承し、アプリケーション固有の要素をさらに継承したクラス
*/
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;

namespace SELLEVIK
{
    namespace Chopin
    {
        /// <summary>
        /// Table cell for one item in the list; it lays out from the controller's data and turns
        /// pointer input into select, tap and long-tap events.
        /// </summary>
        public class CpBaseItemListCell : CpTableViewCell
        {
            /// <summary>
            /// Raised with index00_, the data index into the controller's ListItemCellParamInfo,
            /// not the row index.
            /// </summary>
            public event Action<Int32> OnTapCell;
            public event Action<Int32> OnLongTapCell;
            /// <summary>
            /// Unlike the tap events, this one is raised with cell_index_, the row index, on every
            /// pointer-down.
            /// </summary>
            public event Action<Int32> OnSelectCell;

            /// <summary>
            /// Supplies the data list, the selection state and the shared selection frame; Layout
            /// and UpdateSelectFrame dereference it, so it must be set first (CreateCell sets it).
            /// </summary>
            protected CpBaseItemListController itemlist_controller_;
            /// <summary>
            /// Seconds a press must last before OnLongTap_Icon00 reports a long tap.
            /// </summary>
            protected const float kLongTapJudgeTime = 0.5f;
            /// <summary>
            /// Set by the long-tap coroutine once the threshold passes; OnClick_Icon00 reads it so
            /// the release that ends a long press is not also reported as a tap.
            /// </summary>
            protected bool is_long_tap_;

            /// <summary>
            /// Marker for a cell with no data bound; Layout hides such a cell.
            /// </summary>
            public const Int32 kNotSetting = -1;
            /// <summary>
            /// Data index into ListItemCellParamInfo; any negative value hides the cell in Layout,
            /// though UpdateSelectFrame only skips exactly -1.
            /// </summary>
            protected Int32 index00_;
            protected ScrollRect scroll_rect_script_;

            [SerializeField]
            private Button button_item00_;
            [SerializeField]
            private CpLongTapHandler btn_item00_;

            [SerializeField]
            private RectTransform trans_cell00_;

            [SerializeField]
            private Image jem_icon_;

            [SerializeField]
            private Text equipment_name_;
            [SerializeField]
            private Text equipment_level_;
            /// <summary>
            /// Not serialized; Awake finds it by searching the children for an object named
            /// "ItemIcon".
            /// </summary>
            private CpItemIcon item_icon_;

            /// <summary>
            /// Row index assigned by CellForRowAtIndexPath; -1 until then.
            /// </summary>
            protected Int32 cell_index_ = -1;
            /// <summary>
            /// RectTransform of the item button, used as the parent for the selection frame when
            /// this cell is selected.
            /// </summary>
            protected RectTransform transform_item00_;
            protected System.Func<CpBaseItemThumbnailInfo, Sprite> get_sprite_func_;


            public CpBaseItemListCell()
            {
            }

            public System.Int32 Index00
            {
                get { return this.index00_; }
                set { this.index00_ = value; }
            }
            public System.Int32 CellIndex
            {
                get { return this.cell_index_; }
                set { this.cell_index_ = value; }
            }

            /// <summary>
            /// 対象の GameObject に当スクリプトをコンポーネントアタッチし、そのインスタンスを返す
            /// </summary>
            /// <param name="target">対象の GameObject</param>
            /// <returns>コンポーネントのインスタンス</returns>
            static public CpBaseItemListCell AddComponentTo(UnityEngine.GameObject target)
            {
                // Used by the controller's CreateCell when the prefab has no cell component.
                return target.AddComponent<CpBaseItemListCell>();
            }

            void Start()
            {
                // Lays out once at start, using whatever index and controller are set by then.
                this.Layout();
            }

            /// <summary>
            /// ボタンにイベントをバインドする
            /// </summary>
            public void BindButtonEvent()
            {
                // Only pointer-down is bound here; each call adds the handler again, so calling it
                // twice makes one press start the handlers twice.
                if (null != this.btn_item00_)
                {
                    this.btn_item00_.OnPointerDownDelegater += this.OnDown_Icon00;
                }
            }

            protected void SetSelectFrame(RectTransform transform)
            {
                // worldPositionStays is false, so the frame keeps its local layout relative to the
                // new parent rather than its screen position.
                this.itemlist_controller_.SelectFrameTransform.SetParent(transform, false);
                // Sibling index 0 makes the frame the first child, so UI siblings drawn after it
                // render over it.
                this.itemlist_controller_.SelectFrameTransform.SetSiblingIndex(0);
            }

            public override void Layout()
            {
                if (-1 < this.index00_)
                {
                    // Indexed without a bounds check; index00_ must be within
                    // ListItemCellParamInfo.
                    CpBaseItemCellParamInfo info = this.itemlist_controller_.ListItemCellParamInfo[this.index00_];
                    IconViewChange(info.mStatus);
                    CpEquipmentStatusInfo equip = this.itemlist_controller_.GetNowStateStatusAtIndex(this.index00_);
                    // A missing status returns before the texts are set and before
                    // UpdateSelectFrame, leaving the cell's visible state as it was.
                    if (equip == null) { return; }
                    this.equipment_level_.text = equip.Level.Value.ToString();
                    this.equipment_name_.text = equip.EquipmentData.Name;
                    // The gem icon is shown only for entries flagged IsSpecialRoute.
                    this.jem_icon_.gameObject.SetActive(equip.IsSpecialRoute);
                    this.trans_cell00_.gameObject.SetActive(true);
                }
                else
                {
                    // Unbound cells (index below 0) are hidden instead of being drawn with stale
                    // data.
                    this.trans_cell00_.gameObject.SetActive(false);
                }

                // Runs for bound and unbound cells; it does nothing when index00_ is -1.
                this.UpdateSelectFrame();
            }

            private void IconViewChange(CpEquipmentStatusInfo equipment_status_info)
            {
                // A null status leaves the icon showing its previous item.
                if (equipment_status_info == null)
                {
                    return;
                }

                item_icon_.SetItemImage(equipment_status_info.AssetCategory, equipment_status_info.ThumbnailPath, null);
                item_icon_.SetElement(equipment_status_info.Element);
                if (equipment_status_info != null)
                {
                    CpItemIcon.EQUIP_TYPE type = CpItemIcon.EQUIP_TYPE.NON;
                    // The flags are tested in a fixed order, so an entry that is both equipped and
                    // in the closet shows NORMAL; only when none is set does it show NON.
                    if (equipment_status_info.IsEquiped)
                    {
                        type = CpItemIcon.EQUIP_TYPE.NORMAL;
                    }
                    else if (equipment_status_info.IsInAuxiliary)
                    {
                        type = CpItemIcon.EQUIP_TYPE.SUB;
                    }
                    else if (equipment_status_info.IsInAvatar)
                    {
                        type = CpItemIcon.EQUIP_TYPE.AVATAR;
                    }
                    else if (equipment_status_info.IsInCloset)
                    {
                        type = CpItemIcon.EQUIP_TYPE.CLOSET;
                    }
                    else
                    {
                        type = CpItemIcon.EQUIP_TYPE.NON;
                    }

                    item_icon_.EquipedIcon(type);
                    // The favorite flag drives the lock icon.
                    item_icon_.LockIcon(equipment_status_info.IsFavorite);
                }
            }

            /// <summary>
            /// 選択枠の位置を更新する。
            /// </summary>
            public void UpdateSelectFrame()
            {
                // This only moves the frame onto a selected cell; it never removes it from an
                // unselected one, which the controller does by reparenting the frame elsewhere.
                if (-1 != index00_)
                {
                    if (this.itemlist_controller_.IsSelectingAtIndex(index00_))
                    {
                        this.SetSelectFrame(this.transform_item00_);
                    }
                }
            }

            //子以下を列挙
            private void Traverse(Transform t)
            {
                // Depth-first walk of all descendants; each object named "ItemIcon" overwrites the
                // previous match, so the last one visited wins, and item_icon_ stays null if none
                // exists.
                foreach (Transform child in t)
                {
                    //子の名前フィールドがItemIconと一致するか比べる
                    //ItemIconであれば変数に子を代入
                    switch (child.name) {
                        case "ItemIcon":
                            item_icon_ = child.GetComponent<CpItemIcon>();
                            break;
                    }

                    // Recursion reaches grandchildren as well as direct children.
                    Traverse(child);
                }
            }


            /// <summary>
            /// 初期化を行う。
            /// </summary>
            protected void Awake()
            {
                // Requires button_item00_ to be assigned in the inspector; the selection frame is
                // later parented to this transform.
                this.transform_item00_ = this.button_item00_.GetComponent<RectTransform>();

                // The search runs only when the icon has not been found already.
                if(item_icon_ == null) {
                    Traverse(this.transform);
                    }

            }

            /// <summary>
            /// ボタン:イベント
            /// カーソルを持ってきて、押される瞬間に反応させる場合。
            /// </summary>
            /// <param name="event_data"></param>
            protected void OnDown_Icon00(PointerEventData event_data)
            {
                if (null != this.OnSelectCell)
                {
                    // Select is reported at press time, before it is known whether the press will
                    // become a tap or a long tap.
                    this.OnSelectCell(this.cell_index_);
                }
                // The flag is cleared and any running timer stopped before a new one starts, so
                // each press gets a fresh 0.5 s window.
                this.is_long_tap_ = false;
                this.StopLongTapCoroutine();
                // Started by name so that StopCoroutine with the same string in
                // StopLongTapCoroutine can cancel it.
                this.StartCoroutine("OnLongTap_Icon00");
            }

            /// <summary>
            /// ボタン:イベント
            /// </summary>
            public void OnClick_Icon00()
            {
                // When the long tap has already fired, the release is swallowed and no tap is
                // raised.
                if (false == this.is_long_tap_)
                {
                    this.StopLongTapCoroutine();
                    if (null != this.OnTapCell)
                    {
                        // The frame is refreshed after the listener runs, because the controller's
                        // handler updates the IsSelect flags that UpdateSelectFrame reads; with no
                        // listener neither happens.
                        this.OnTapCell(this.index00_);
                        this.UpdateSelectFrame();
                    }
                }
                // Reset on every click so the next press starts clean.
                this.is_long_tap_ = false;
            }

            /// <summary>
            /// 長押し判定
            /// </summary>
            /// <returns></returns>
            public IEnumerator OnLongTap_Icon00()
            {
                // If the coroutine is stopped during this wait (release or scroll), the long tap
                // never fires.
                yield return new WaitForSeconds(kLongTapJudgeTime);
                this.is_long_tap_ = true;
                if (null != this.OnLongTapCell)
                {
                    this.OnLongTapCell(this.index00_);
                }
            }

            /// <summary>
            /// スクロール通知
            /// </summary>
            /// <param name="scroll_rect"></param>
            public override void OnScroll(ScrollRect scroll_rect)
            {
                // Scrolling cancels a pending long tap, so dragging the list does not open a
                // long-tap action.
                this.StopLongTapCoroutine();
            }

            /// <summary>
            /// 長押しコルーチンの停止
            /// </summary>
            protected void StopLongTapCoroutine()
            {
                // Stops only coroutines started with this name string.
                this.StopCoroutine("OnLongTap_Icon00");
            }

            public ScrollRect ScrollRectScript
            {
                set { this.scroll_rect_script_ = value; }
                get { return this.scroll_rect_script_; }
            }
            public System.Func<CpBaseItemThumbnailInfo, Sprite> GetSpriteFunction
            {
                set { this.get_sprite_func_ = value; }
                get { return this.get_sprite_func_; }
            }

            public CpBaseItemListController ItemListController
            {
                get { return itemlist_controller_; }
                set { itemlist_controller_ = value; }
            }
        }

    }
}
