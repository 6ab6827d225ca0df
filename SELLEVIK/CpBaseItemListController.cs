/**
@file CpBaseItemListController.cs
@brief スクロールビュー等
*/

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK
{
    namespace Chopin
    {
        /// <summary>
        /// テーブルビューコントローラの基底クラス
        /// </summary>
        public class CpBaseItemListController : CpTableViewController
        {
            /// <summary>
            /// 1行に配置するアイコンの数
            /// </summary>
            public static readonly int kNumberOfIconsInLine = 1;

            /// <summary>
            /// Forwarded from cells: a tap passes the data index of the tapped entry.
            /// </summary>
            public event Action<Int32> OnTapCell;
            /// <summary>
            /// Forwarded from cells only while no scroll has been flagged, see OnCellLongTaped.
            /// </summary>
            public event Action<Int32> OnLongTapCell;
            /// <summary>
            /// Forwarded from cells on every press, with the cell's row index.
            /// </summary>
            public event Action<Int32> OnSelectCell;

            /// <summary>
            /// Data index of the selected entry; OnCellTaped clears IsSelect at this index before
            /// moving it, so it must point into ListItemCellParamInfo.
            /// </summary>
            public Int32 NowSelectedIndex { get; set; }

            /// <summary>
            /// Instantiated by CreateCell for each new cell.
            /// </summary>
            [SerializeField]
            protected UnityEngine.Object cell_prefab_;

            protected Sprite sprite_null_icon_;
            protected Sprite sprite_takeoff_icon_;
            protected Sprite sprite_avatar_invisible_icon_;

            /// <summary>
            /// Per-item display data indexed by data index; cells read it through the accessor
            /// methods below, none of which check bounds.
            /// </summary>
            public List<CpBaseItemCellParamInfo> ListItemCellParamInfo { get; private set; }

            public List<Sprite> ListEquipStatusIcon { get; set; }
            public List<Sprite> ListAttributeIcon { get; set; }

            /// <summary>
            /// Maps each row to a data index; its length also decides the row count.
            /// </summary>
            protected List<Int32> index_sort_list_;

            /// <summary>
            /// Row indices whose cells should be laid out again; ReLayoutSpecifiedCell consumes and
            /// clears it.
            /// </summary>
            protected List<Int32> relayout_specified_list_;

            protected ScrollRect scroll_rect_script_;

            /// <summary>
            /// One frame shared by all cells; it is moved under whichever cell is selected.
            /// </summary>
            protected RectTransform select_frame_transform_;

            /// <summary>
            /// ヌルのためのスプライトを設定する
            /// </summary>
            public Sprite SpriteNullIcon
            {
                set { this.sprite_null_icon_ = value; }
                get { return this.sprite_null_icon_; }
            }

            public Sprite SpriteTakeoffIcon
            {
                set { this.sprite_takeoff_icon_ = value; }
                get { return this.sprite_takeoff_icon_; }
            }

            public Sprite SpriteAvatarInvibibleIcon
            {
                set { this.sprite_avatar_invisible_icon_ = value; }
                get { return this.sprite_avatar_invisible_icon_; }
            }

            /// <summary>
            /// 装備インデックス
            /// </summary>
            public List<Int32> IndexSortList
            {
                get { return this.index_sort_list_; }
            }
            public List<Int32> RelayoutSpecifiedList
            {
                get { return this.relayout_specified_list_; }
            }

            public System.Func<CpBaseItemThumbnailInfo, Sprite> GetSpriteFunction
            {
                set { this.get_sprite_func_ = value; }
                get { return this.get_sprite_func_; }
            }
            protected Func<CpBaseItemThumbnailInfo, Sprite> get_sprite_func_;

            /// <summary>
            /// 静的メソッド。対象のオブジェクトにスクリプトをアタッチし、オブジェクトを初期化する
            /// </summary>
            /// <param name="target">対象のオブジェクト</param>
            /// <returns></returns>
            static public CpBaseItemListController AddComponentTo(UnityEngine.GameObject target, UnityEngine.Object prefab, System.Int32 capacity)
            {
                // Every call adds a new controller component; the lists below are created with the
                // given capacity but start empty.
                CpBaseItemListController script = target.AddComponent<CpBaseItemListController>();
                // A CpTableView must exist in the target's children, or the assignment to
                // ViewController below fails.
                script.table_view_ = target.GetComponentInChildren<CpTableView>();
                script.index_sort_list_ = new List<Int32>(capacity);
                script.relayout_specified_list_ = new List<Int32>(capacity);
                script.ListItemCellParamInfo = new List<CpBaseItemCellParamInfo>(capacity);
                // Registers this controller as the table view's data source before the prefab is
                // set.
                script.table_view_.ViewController = script;
                script.cell_prefab_ = prefab;
                script.scroll_rect_script_ = target.GetComponentInChildren<ScrollRect>();
                return script;

            }

            public void UpdateCellSelectState(int index, string state)
            {
                // Converts a data index to a row; with one icon per line, index 5 maps to row 5.
                int in_line = index / kNumberOfIconsInLine;
                CpBaseItemListCell cell = this.GetCellAtIndex(in_line) as CpBaseItemListCell;
                // The method only looks the cell up; the state argument is not applied here.
                if (null == cell)
                {
                    return;
                }
            }

            public override void HideAllCell()
            {
                // Each cell is marked unset and laid out, which hides it.
                for (Int32 i = 0, num = this.NumberOfRowsInSection(); i < num; i++)
                {
                    CpBaseItemListCell cell = this.GetCellAtIndex(i) as CpBaseItemListCell;
                    if (null == cell) { continue; }
                    cell.Index00 = CpBaseItemListCell.kNotSetting;
                    cell.Layout();
                }
                // The selected flag is cleared only when the index is in range, so an empty or
                // missing list is skipped.
                if (null != this.ListItemCellParamInfo && 0 <= this.NowSelectedIndex && this.NowSelectedIndex < this.ListItemCellParamInfo.Count)
                {
                    this.ListItemCellParamInfo[this.NowSelectedIndex].IsSelect = false;
                }
                // Selection returns to index 0, which OnCellTaped later dereferences.
                this.NowSelectedIndex = 0;
                base.HideAllCell();
            }
            /// <summary>
            /// インデックスから装備IDを求める
            /// </summary>
            /// <param name="index"></param>
            /// <returns></returns>
            public Int32 GetEquipmentIdAtIndex(Int32 index)
            {
                int item_id = this.ListItemCellParamInfo[index].ItemInfo;
                // Ids of zero or below fall back to 1: an id of 0 or -3 returns 1.
                if (item_id <= 0)
                {
                    item_id = 1;
                }
                return item_id;
            }

            /// <summary>
            /// サムネイルのリクエストを出す
            /// </summary>
            /// <param name="index"></param>
            /// <param name="callback"></param>
            public void RequestThumbnail(Int32 index, System.Action<Sprite, object> callback)
            {
                // Without a request function the call does nothing, and the callback is never
                // called.
                if (null == this.request_thumbnail_func_)
                {
                    return;
                }
                // Same fallback as GetEquipmentIdAtIndex: non-positive ids become 1.
                Int32 item_id = this.ListItemCellParamInfo[index].ItemInfo;
                if (item_id <= 0)
                {
                    item_id = 1;
                }
                // GetThumbnailPathFunction must have been set, since the path is built from the id
                // here.
                CpBaseItemThumbnailInfo info = new CpBaseItemThumbnailInfo(get_thumbnail_path_function_.Invoke(item_id), callback);
                this.request_thumbnail_func_(info);
            }
            /// <summary>
            /// アイテムのステータスを戻す
            /// </summary>
            /// <param name="_index"></param>
            /// <returns></returns>
            public CpEquipmentStatusInfo GetNowStateStatusAtIndex(int _index)
            {
                // Indexed without a bounds check, like the other accessors below.
                return this.ListItemCellParamInfo[_index].mStatus;
            }
            public bool IsSelectingAtIndex(Int32 index)
            {
                return this.ListItemCellParamInfo[index].IsSelect;
            }
            public bool IsInEquipmentAtIndex(Int32 index)
            {
                // Any state other than None counts as equipped.
                return CpBaseItemCellParamInfo.EquipmentStatus.None != this.ListItemCellParamInfo[index].EquipState;
            }
            public Sprite GetEquipmentStatus(Int32 index)
            {
                // Without a status icon list the null sprite is returned; otherwise the EquipState
                // enum's integer value is the list index.
                if (null == this.ListEquipStatusIcon) { return this.sprite_null_icon_; }
                return this.ListEquipStatusIcon[(System.Int32)this.ListItemCellParamInfo[index].EquipState];
            }
            public bool IsEquipableAtIndex(Int32 index)
            {
                return this.ListItemCellParamInfo[index].IsEnable;
            }
            public bool IsLockingAtIndex(Int32 index)
            {
                // With no lock function set every entry reads as unlocked.
                if (null == this.get_lock_state_function_) { return false; }
                // The lock is looked up by UserEquipmentId, not by the list index.
                return this.get_lock_state_function_(this.ListItemCellParamInfo[index].UserEquipmentId);
            }
            public Sprite GetAttributeIcon(Int32 index)
            {
                // Both ends are bounds-checked: with three attribute icons, attribute 3 or -1
                // yields the null sprite, attribute 2 the third icon.
                if (this.ListItemCellParamInfo[index].Attribute < 0) { return this.sprite_null_icon_; }
                // ListAttributeIcon must be set, since its Count is read without a null check.
                if (this.ListAttributeIcon.Count <= this.ListItemCellParamInfo[index].Attribute) { return this.sprite_null_icon_; }
                return this.ListAttributeIcon[this.ListItemCellParamInfo[index].Attribute];
            }
            public void ReLayoutSpecifiedCell()
            {
                // Entries are passed to GetCellAtIndex, so they are row indices; rows without a
                // cell are skipped.
                foreach (int e_id in this.RelayoutSpecifiedList)
                {
                    CpBaseItemListCell cell = this.GetCellAtIndex(e_id) as CpBaseItemListCell;
                    if (null != cell)
                    {
                        cell.Layout();
                    }
                }
                // Cleared after the pass so each requested row is laid out once.
                this.RelayoutSpecifiedList.Clear();
            }

            /// <summary>
            /// セルを生成する
            /// </summary>
            /// <returns></returns>
            protected override UnityEngine.GameObject CreateCell()
            {
                // The prefab must instantiate as a GameObject; the cell component is added if the
                // prefab lacks one.
                UnityEngine.GameObject o = UnityEngine.Object.Instantiate(this.cell_prefab_) as UnityEngine.GameObject;
                CpBaseItemListCell script = o.GetComponent<CpBaseItemListCell>();
                if (null == script)
                {
                    script = CpBaseItemListCell.AddComponentTo(o);
                }
                script.ItemListController = this;
                // The sprite function is copied at creation, so cells made earlier keep the value
                // they received.
                script.GetSpriteFunction = get_sprite_func_;
                // Each cell is created and wired once here, so its handlers are not added twice.
                script.BindButtonEvent();
                script.OnTapCell += this.OnCellTaped;
                script.OnLongTapCell += this.OnCellLongTaped;
                script.OnSelectCell += this.OnSelectCellback;
                return script.gameObject;
            }

            public override Int32 GetReserveCacheCount()
            {
                // Number of cells the table view is asked to keep in reserve.
                return 24;
            }

            /// <summary>
            /// Shows or hides by scale rather than by deactivating, so the object stays active
            /// while invisible.
            /// </summary>
            protected void CellActivateFunction(object obj, Boolean state)
            {
                UnityEngine.Transform trans = obj as UnityEngine.Transform;
                if (null != trans)
                {
                    if (state)
                    {
                        trans.localScale = UnityEngine.Vector3.one;
                    }
                    else
                    {
                        trans.localScale = UnityEngine.Vector3.zero;
                    }
                }
            }

            public override float CellSizeForRowAtIndexPath(Int32 index)
            {
                // Every row has the same fixed height.
                return 96;
            }

            /// <summary>
            /// 行数を返却する
            /// </summary>
            /// <returns></returns>
            public override Int32 NumberOfRowsInSection()
            {
                if (null == this.index_sort_list_) { return 0; }
                // Ceiling division of items by icons per line: 7 items at 1 per line give 7 rows;
                // at 3 per line, (7 + 2) / 3 = 3.
                return (this.index_sort_list_.Count + (kNumberOfIconsInLine - 1)) / kNumberOfIconsInLine;
            }

            /// <summary>
            /// 表示前に呼び出される
            /// </summary>
            /// <param name="index"></param>
            public override void WillDisplayCellForRowAtIndexPath(Int32 index)
            {
                CpBaseItemListCell cell = this.GetCellAtIndex(index) as CpBaseItemListCell;
                if (null == cell) { return; }
                // Refreshing before display lets a reused cell pick up the frame if its entry is
                // selected.
                cell.UpdateSelectFrame();
            }
            public override void DidEndDisplayingCellForRowAtIndexPath(Int32 index)
            {
                CpBaseItemListCell cell = this.GetCellAtIndex(index) as CpBaseItemListCell;
                if (null == cell) { return; }
            }

            public override ICpTableViewCell CellForRowAtIndexPath(Int32 index)
            {
                // First data slot of this row; with one icon per line it equals the row index.
                Int32 e_id = index * CpBaseItemListController.kNumberOfIconsInLine;
                // Rows past the end of the sorted list get no cell.
                if (this.index_sort_list_.Count <= e_id) { return null; }
                CpBaseItemListCell cell = this.GetCellAtIndex(index) as CpBaseItemListCell;
                if (null == cell)
                {
                    return null;
                }

                bool active_state = false;
                // Index00 still holds the entry this recycled cell showed last; if that was the
                // selected entry, the frame is parked under HideContentsRoot so it does not follow
                // the cell to a different item.
                active_state |= (this.NowSelectedIndex == cell.Index00);
                if (active_state)
                {
                    this.SelectFrameTransform.SetParent(table_view_.HideContentsRoot, false);
                }
                cell.ScrollRectScript = this.scroll_rect_script_;
                cell.CellIndex = index;
                // Binds the new data index; layout is not run here.
                cell.Index00 = this.index_sort_list_[e_id];
                return cell;
            }

            protected void OnCellTaped(System.Int32 cell_index)
            {
                // The old selection is cleared before NowSelectedIndex moves, so exactly one entry
                // keeps IsSelect when both indices are valid.
                this.ListItemCellParamInfo[this.NowSelectedIndex].IsSelect = false;
                this.NowSelectedIndex = cell_index;
                this.ListItemCellParamInfo[this.NowSelectedIndex].IsSelect = true;
                if (null != this.OnTapCell)
                {
                    this.OnTapCell(cell_index);
                }

                // A completed tap clears the scroll flag for the next gesture.
                is_scrolled_ = false;
            }

            protected void OnCellLongTaped(System.Int32 index_equipment)
            {
                // A long tap is dropped if a scroll was flagged since the last gesture; either way
                // the flag is reset.
                if (false == this.is_scrolled_)
                {
                    if (null != this.OnLongTapCell)
                    {
                        this.OnLongTapCell(index_equipment);
                    }
                }

                is_scrolled_ = false;
            }

            /// <summary>
            /// Passes the row index straight through to the controller's listeners.
            /// </summary>
            protected void OnSelectCellback(System.Int32 cell_index)
            {
                if (null != this.OnSelectCell)
                {
                    this.OnSelectCell(cell_index);
                }
            }

            public Action<CpBaseItemThumbnailInfo> RequestThumbnailFunction
            {
                set { this.request_thumbnail_func_ = value; }
                get { return this.request_thumbnail_func_; }
            }

            /// <summary>
            /// Must be set before a selected cell is laid out, because cells reparent it without a
            /// null check.
            /// </summary>
            public RectTransform SelectFrameTransform
            {
                get { return select_frame_transform_; }
                set
                {
                    select_frame_transform_ = value;
                }
            }

            /// <summary>
            /// Write-only; RequestThumbnail maps item ids to thumbnail paths with it.
            /// </summary>
            public System.Func<System.Int32, System.String> GetThumbnailPathFunction
            {
                set { this.get_thumbnail_path_function_ = value; }
            }

            protected Func<Int32, String> get_thumbnail_path_function_;
            protected Action<CpBaseItemThumbnailInfo> request_thumbnail_func_;

            /// <summary>
            /// Write-only; it receives a UserEquipmentId and returns whether that item is locked.
            /// </summary>
            public System.Func<System.UInt64, System.Boolean> GetLockStateFunction
            {
                set { this.get_lock_state_function_ = value; }
            }
            protected Func<System.UInt64, System.Boolean> get_lock_state_function_;

            public System.Func<System.Int32, System.String> GetCellInfoStringFunction {
                set { this.get_cell_info_string_function_ = value; }
            }
            protected Func<Int32, String> get_cell_info_string_function_;

            public System.Func<Int32, Boolean> IsInvisibleFunction
            {
                set { this.is_invisible_function_ = value; }
            }
            protected Func<Int32, Boolean> is_invisible_function_;

            

        }
    }
}
