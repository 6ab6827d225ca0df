/*
 * Shows the faith list limited to faiths that have not reached their maximum limit-break level,
 * with a panel of held items that can raise the selected faith's level cap. Setup and
 * SetFaithInfoList filter the faiths. As rows scroll into view, FaithCellShow darkens faiths that
 * have no usable held item and marks the first usable one as the initial selection. Selecting a
 * faith, by click or initially, fills the item cells from GetHaveItemList and auto-picks an item
 * by use type. RefreshSelectItem then previews the new cap and enables confirm, while the two
 * buttons only forward to the callbacks from SetLimitBreakCallback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace SELLEVIK.Chopin
{
    public class FaithListForLimitBreak : FaithListBase
    {
        private LitmitBreakPart limit_break_part_components_;
        /// <summary>
        /// Receives the selected faith's UserFaithId and the chosen item id when confirm is
        /// pressed; while it is null the button does nothing.
        /// </summary>
        private Action<ulong, int> OnLimitBreak;
        private Action OnItemList;
        /// <summary>
        /// Item stock set by Setup; GetHaveItemList matches table rows against it by ItemId and
        /// keeps only entries whose Count is above zero.
        /// </summary>
        private List<ItemStatusInfo> user_item_list_;
        /// <summary>
        /// The chosen item cell, or null; RefreshSelectItem enables confirm only while both this
        /// and selected_faith_cell_ are set.
        /// </summary>
        private FaithLimitBreakItemCell selected_item_cell_;

        /// <summary>
        /// Handles to the limit-break panel; the children of maxlvup_material form a fixed pool of
        /// FaithLimitBreakItemCell, one per usable held item that can be shown.
        /// </summary>
        private class LitmitBreakPart : ITransformToClassBinder
        {
            public Transform maxlvup_material;
            public Button btn_enter_lvup;
            public Button btn_itemlist;
            public Transform not_have_text;
        }

        protected override void Awake()
        {
            base.Awake();

            limit_break_part_components_ = new LitmitBreakPart();
            // Bind fills the panel handles from the limit_break transform, which is then shown;
            // this reads base_components_ after base.Awake has run.
            limit_break_part_components_.Bind(base_components_.limit_break);
            base_components_.limit_break.gameObject.SetActive(true);
        }

        public void Setup(List<FaithInfo> faith_info_list, List<ItemStatusInfo> user_item_list, FaithInfo init_select_faith = null, SortAndFilterInfo.ORDER_TYPE order_type = SortAndFilterInfo.ORDER_TYPE.DESC, SortAndFilterInfo.SORT_TYPE sort_type = SortAndFilterInfo.SORT_TYPE.NON)
        {
            // Faiths already at their maximum limit-break level are dropped, so the list offers
            // only faiths that can still be raised.
            List<FaithInfo> limit_break_info_list = new List<FaithInfo>();
            for (int i = 0; i < faith_info_list.Count; i++)
            {
                if (!faith_info_list[i].IsLimitBreakLevelMax)
                {
                    limit_break_info_list.Add(faith_info_list[i]);
                }
            }

            for (int i = 0; i < limit_break_part_components_.maxlvup_material.childCount; i++)
            {
                FaithLimitBreakItemCell item_cell = limit_break_part_components_.maxlvup_material.GetChild(i).GetComponent<FaithLimitBreakItemCell>();
                // Clearing the delegate before adding keeps exactly one OnClickItem handler when
                // Setup is called more than once; all item cells start hidden until a faith is
                // selected.
                item_cell.OnClickCallback = null;
                item_cell.OnClickCallback += OnClickItem;
                item_cell.gameObject.SetActive(false);
            }

            if (scroll_list_ != null)
            {
                scroll_list_ = null;
            }
            base.Setup(limit_break_info_list, null, init_select_faith, order_type, sort_type);

            user_item_list_ = user_item_list;

            // Listeners are removed first so that repeated Setup calls do not fire the callbacks
            // twice.
            limit_break_part_components_.btn_enter_lvup.onClick.RemoveAllListeners();
            limit_break_part_components_.btn_enter_lvup.onClick.AddListener(OnClickLimitBreak);

            limit_break_part_components_.btn_itemlist.onClick.RemoveAllListeners();
            limit_break_part_components_.btn_itemlist.onClick.AddListener(OnClickItemList);

            // Brings the item panel and the confirm button in line with whatever selection exists
            // after base.Setup.
            RefreshSelectItem();
        }

        public void SetLimitBreakCallback(Action<ulong, int> limit_break_callback, Action item_list_callback)
        {
            OnLimitBreak = limit_break_callback;
            OnItemList = item_list_callback;
        }

        /// <summary>
        /// Replaces the shown faiths with a refiltered list and decides whether the selection
        /// survives: it is kept only if select_faith is still in the list and the currently
        /// selected cell still has a usable held item.
        /// </summary>
        public void SetFaithInfoList(List<FaithInfo> faith_info_list, FaithInfo select_faith)
        {
            List<FaithInfo> limit_break_info_list = new List<FaithInfo>();
            for (int i = 0; i < faith_info_list.Count; i++)
            {
                if (!faith_info_list[i].IsLimitBreakLevelMax)
                {
                    limit_break_info_list.Add(faith_info_list[i]);
                }
            }
            faith_info_list_ = limit_break_info_list;

            bool has_user_faith_this_limit_break_id = true;
            // Example: select_faith is still listed but the selected cell's items have all been
            // used; GetHaveItemList returns an empty list, the total is 0 and the selection is
            // cleared.
            if(select_faith != null && faith_info_list_.Exists(info => info.UserFaithId == select_faith.UserFaithId))
            {
                if(selected_faith_cell_ != null)
                {
                    List<ItemStatusInfo> item_list = GetHaveItemList(selected_faith_cell_);
                    long total_item_count = 0;
                    foreach (ItemStatusInfo status_info in item_list)
                    {
                        total_item_count += status_info.Count;
                    }
                    if (total_item_count == 0)
                    {
                        has_user_faith_this_limit_break_id = false;
                    }
                }

                // select_faith becomes the initial selection for the repaint below.
                init_select_faith_list_index_ = faith_info_list_.FindIndex(
                    delegate (FaithInfo info)
                    {
                        return info.UserFaithId == select_faith.UserFaithId;
                    }
                );
            }
            else
            {
                has_user_faith_this_limit_break_id = false;
            }

            // Resetting to the invalid index lets FaithCellShow pick the first shown faith that
            // has a usable item during the repaint.
            if (!has_user_faith_this_limit_break_id)
            {
                init_select_faith_list_index_ = kInvalidSelectFaithListIndex;
                selected_faith_cell_ = null;
                RefreshSelectItem();
                ClearStatusPart();
            }

            if(scroll_list_ != null)
                scroll_list_.RepaintAllCell();
        }

        /// <summary>
        /// An initial selection also fills the item panel and auto-picks an item, just as a click
        /// does.
        /// </summary>
        protected override void SelectInitFaithCell(GameObject ob)
        {
            base.SelectInitFaithCell(ob);
            ShowItemList();
            AutoSelectItem();
        }

        protected override void FaithCellShow(CpScrollRectRecycleCellBase cellbase)
        {
            // Each recycled row holds kCellCount faith cells, so the number of rows needed is the
            // count divided by kCellCount, rounded up. Example with 4 per row: 9 faiths give 2,
            // plus 1 for the remainder, so rows 0 to 2 are used and row 3 is hidden.
            int max_cellbase_count = faith_info_list_.Count / FaithListCell.kCellCount;
            if (faith_info_list_.Count % FaithListCell.kCellCount > 0)
                max_cellbase_count += 1;

            if (cellbase.DataIndex >= max_cellbase_count)
            {
                cellbase.gameObject.SetActive(false);
                return;
            }
            cellbase.gameObject.SetActive(true);
            cellbase.gameObject.TryGetComponent<FaithListCell>(
                cell =>
                {
                    // All slots are hidden first, so a partly filled last row leaves its trailing
                    // slots hidden.
                    int count = cell.transform.childCount;
                    for (int i = 0; i < count; i++)
                    {
                        cell.transform.GetChild(i).gameObject.SetActive(false);
                    }

                    for (int i = 0; i < count; i++)
                    {
                        int index = cellbase.DataIndex * FaithListCell.kCellCount + i;
                        if (index >= faith_info_list_.Count)
                            break;

                        FaithCell item_cell = cell.transform.GetChild(i).GetComponent<FaithCell>();
                        FaithInfo faith_info = faith_info_list_[index];
                        item_cell.Setup(faith_info);
                        // Faiths start darkened; only those with at least one usable held item are
                        // lit.
                        item_cell.ActiveBlackImage(true);
                        List<ItemStatusInfo> list = GetHaveItemList(item_cell);
                        if (list != null && list.Count > 0)
                        {
                            // While there is no initial selection, the first lit faith to be shown
                            // becomes it.
                            if (init_select_faith_list_index_ == kInvalidSelectFaithListIndex)
                            {
                                init_select_faith_list_index_ = faith_info_list_.FindIndex(
                                delegate (FaithInfo info)
                                {
                                    return info.UserFaithId == faith_info.UserFaithId;
                                });
                            }
                            item_cell.ActiveBlackImage(false);
                        }
                        if (equip_faith_list_ != null)
                        {
                            if (equip_faith_list_.Contains(faith_info.UserFaithId))
                            {
                                item_cell.ActiveEquip(true);
                            }
                        }
                        item_cell.gameObject.SetActive(true);

                        // 初回選択セル処理
                        if (init_select_faith_list_index_ >= 0 && faith_info_list_[init_select_faith_list_index_] == faith_info)
                        {
                            // The check above compares the list entry by reference, so only this
                            // faith's cell is selected; it can run again whenever the row is
                            // redrawn while the index still points at it.
                            SelectInitFaithCell(item_cell.gameObject);
                        }
                    }
                }
            );
        }

        /// <summary>
        /// After the base handling, any chosen item is dropped; the item panel is refilled only if
        /// a faith is still selected.
        /// </summary>
        protected override void OnFaithCellClick(GameObject ob)
        {
            base.OnFaithCellClick(ob);

            selected_item_cell_ = null;
            RefreshSelectItem();

            if (selected_faith_cell_ == null)
                return;

            ShowItemList();
            AutoSelectItem();
        }

        /// <summary>
        /// Returns null for a null cell; otherwise returns the held items usable on the cell's
        /// faith, in table order. A table row is usable when its UseType is ALL, FAITH_TYPE with
        /// TargetId equal to the faith's type id, or TARGET_FAITH with TargetId equal to the faith
        /// id. Each row is matched to the stock where FaithLimitbreakId equals ItemId, and only
        /// stock with Count above zero is kept; two rows with the same id add the item twice.
        /// </summary>
        private List<ItemStatusInfo> GetHaveItemList(FaithCell faith_cell)
        {
            if (faith_cell == null)
                return null;

            FaithInfo faith_info = faith_cell.GetFaithInfo();

            List<FaithLimitbreakTable.FaithLimitbreakData> enable_use_item_list = FaithLimitbreakTablePeer.GetTable().GetAllData;
            enable_use_item_list = FaithLimitbreakTablePeer.GetTable().GetAllData.FindAll(
                    delegate (FaithLimitbreakTable.FaithLimitbreakData item)
                    {
                        return item.UseType == (int)(EnumDefine.FAITH_LIMIT_BREAK_ITEM_USE_TYPE.ALL)
                                || (item.UseType == (int)(EnumDefine.FAITH_LIMIT_BREAK_ITEM_USE_TYPE.FAITH_TYPE) && item.TargetId == faith_info.FaithTypeData.FaithTypeId)
                                || (item.UseType == (int)(EnumDefine.FAITH_LIMIT_BREAK_ITEM_USE_TYPE.TARGET_FAITH) && item.TargetId == faith_info.FaithId);
                    }
            );

            List<ItemStatusInfo> have_item_list = new List<ItemStatusInfo>();
            for (int i = 0; i < enable_use_item_list.Count; i++)
            {
                ItemStatusInfo item_status_info = user_item_list_.Find(
                        delegate (ItemStatusInfo item)
                        {
                            return item.ItemId == enable_use_item_list[i].FaithLimitbreakId;
                        }
                );
                if (item_status_info != null && item_status_info.Count > 0)
                {
                    have_item_list.Add(item_status_info);
                }
            }
            return have_item_list;
        }

        /// <summary>
        /// Shows the not-have text when the selected faith has no usable items; otherwise item i
        /// goes into child i of maxlvup_material, so the pool needs at least as many children as
        /// there are usable items.
        /// </summary>
        private void ShowItemList()
        {
            HideItem();

            List<ItemStatusInfo> have_item_list = GetHaveItemList(selected_faith_cell_);
            if (have_item_list == null || have_item_list.Count == 0)
            {
                limit_break_part_components_.not_have_text.gameObject.SetActive(true);
                return;
            }
            limit_break_part_components_.not_have_text.gameObject.SetActive(false);

            for (int i = 0; i < have_item_list.Count; i++)
            {
                FaithLimitBreakItemCell item_cell = limit_break_part_components_.maxlvup_material.GetChild(i).GetComponent<FaithLimitBreakItemCell>();

                if (have_item_list[i].Count > 0)
                {
                    item_cell.Setup(have_item_list[i].ItemId, have_item_list[i].Count);
                    item_cell.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Picks by use type, most specific first: the first TARGET_FAITH item ends the scan;
        /// failing that, the last FAITH_TYPE item seen; failing that, the first ALL item. Example:
        /// active cells [ALL a, FAITH_TYPE b, ALL c, FAITH_TYPE d] choose d. Hidden cells are
        /// skipped, so ShowItemList must run first.
        /// </summary>
        private void AutoSelectItem()
        {
            int count = limit_break_part_components_.maxlvup_material.childCount;
            FaithLimitBreakItemCell auto_select_item = null;
            EnumDefine.FAITH_LIMIT_BREAK_ITEM_USE_TYPE item_use_type = EnumDefine.FAITH_LIMIT_BREAK_ITEM_USE_TYPE.INVALID;
            for (int i = 0; i < count; i++)
            {
                FaithLimitBreakItemCell item_cell = limit_break_part_components_.maxlvup_material.GetChild(i).GetComponent<FaithLimitBreakItemCell>();
                if (!item_cell.isActiveAndEnabled)
                    continue;

                FaithLimitbreakTable.FaithLimitbreakData data = FaithLimitbreakTablePeer.GetData(item_cell.GetItemId());
                if (data.UseType == (int)EnumDefine.FAITH_LIMIT_BREAK_ITEM_USE_TYPE.TARGET_FAITH)
                {
                    auto_select_item = item_cell;
                    item_use_type = EnumDefine.FAITH_LIMIT_BREAK_ITEM_USE_TYPE.TARGET_FAITH;
                    break;
                }
                if (data.UseType == (int)EnumDefine.FAITH_LIMIT_BREAK_ITEM_USE_TYPE.FAITH_TYPE)
                {
                    auto_select_item = item_cell;
                    item_use_type = EnumDefine.FAITH_LIMIT_BREAK_ITEM_USE_TYPE.FAITH_TYPE;
                }
                if (data.UseType == (int)EnumDefine.FAITH_LIMIT_BREAK_ITEM_USE_TYPE.ALL && item_use_type == EnumDefine.FAITH_LIMIT_BREAK_ITEM_USE_TYPE.INVALID)
                {
                    auto_select_item = item_cell;
                    item_use_type = EnumDefine.FAITH_LIMIT_BREAK_ITEM_USE_TYPE.ALL;
                }

            }
            if (auto_select_item != null)
            {
                // Goes through the click path so the frame, the preview and the button update
                // together.
                OnClickItem(auto_select_item.gameObject);
            }
        }

        private void OnClickItem(GameObject ob)
        {
            selected_item_cell_ = ob.GetComponent<FaithLimitBreakItemCell>();
            RefreshSelectItem();
        }

        /// <summary>
        /// Three states: with no faith selected, all item UI is hidden and confirm is disabled;
        /// with a faith and an item, only that item is highlighted and the new cap is previewed;
        /// with a faith but no item, the preview is hidden and confirm is disabled.
        /// </summary>
        private void RefreshSelectItem()
        {
            if (selected_faith_cell_ == null)
            {
                HideItem();
                limit_break_part_components_.not_have_text.gameObject.SetActive(false);
                selected_item_cell_ = null;
                limit_break_part_components_.btn_enter_lvup.interactable = false;
            }
            else if (selected_item_cell_ != null)
            {
                DeselectItem();
                selected_item_cell_.Select(true);
                int item_id = selected_item_cell_.GetItemId();
                // The preview cap is the current MaxLevel plus the item's LimitbreakUpNumber, e.g.
                // 50 + 5 = 55.
                int expect_max_level = selected_faith_cell_.GetFaithInfo().MaxLevel + FaithLimitbreakTablePeer.GetData(item_id).LimitbreakUpNumber;
                SetMaxLevelPreview(true, expect_max_level);
                limit_break_part_components_.btn_enter_lvup.interactable = true;
            }
            else
            {
                SetMaxLevelPreview(false, 0);
                limit_break_part_components_.btn_enter_lvup.interactable = false;
            }
        }

        private void HideItem()
        {
            for (int i = 0; i < limit_break_part_components_.maxlvup_material.childCount; i++)
            {
                FaithLimitBreakItemCell item_cell = limit_break_part_components_.maxlvup_material.GetChild(i).GetComponent<FaithLimitBreakItemCell>();
                item_cell.gameObject.SetActive(false);
            }
        }

        private void DeselectItem()
        {
            for (int i = 0; i < limit_break_part_components_.maxlvup_material.childCount; i++)
            {
                FaithLimitBreakItemCell item_cell = limit_break_part_components_.maxlvup_material.GetChild(i).GetComponent<FaithLimitBreakItemCell>();
                item_cell.Select(false);
            }
        }

        /// <summary>
        /// Does nothing unless a faith, an item and the callback are all set; the list itself is
        /// not refreshed here.
        /// </summary>
        private void OnClickLimitBreak()
        {
            if (selected_faith_cell_ != null && selected_item_cell_ != null)
            {
                if (OnLimitBreak != null)
                {
                    FaithInfo faith_info = selected_faith_cell_.GetFaithInfo();
                    int item_id = selected_item_cell_.GetItemId();
                    OnLimitBreak(faith_info.UserFaithId, item_id);
                }
            }
        }

        private void OnClickItemList()
        {
            if (OnItemList != null)
            {
                OnItemList();
            }
        }
    }
}
