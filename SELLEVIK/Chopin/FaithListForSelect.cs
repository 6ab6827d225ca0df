/*
 * Shows the full faith list for choosing one faith: confirm passes the selected FaithInfo to the
 * callback from SetSelectFaithCallback, and detach passes null. Confirm starts disabled on each
 * Setup and is enabled by a click only when, after the base handling, the clicked cell is the
 * selected one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace SELLEVIK.Chopin
{
    public class FaithListForSelect : FaithListBase
    {
        private FaithSelectPart select_part_components_;
        private Action<FaithInfo> OnSelectFaith;

        /// <summary>
        /// Button handles bound from base_components_.faith_select in Awake.
        /// </summary>
        private class FaithSelectPart : ITransformToClassBinder
        {
            public Button btn_enter;
            public Button btn_detach;
        }

        protected override void Awake()
        {
            base.Awake();

            select_part_components_ = new FaithSelectPart();
            select_part_components_.Bind(base_components_.faith_select);
            base_components_.faith_select.gameObject.SetActive(true);
        }

        public override void Setup(
            List<FaithInfo> faith_info_list,
            List<ulong> equip_faith_list,
            FaithInfo init_select_faith = null,
            SortAndFilterInfo.ORDER_TYPE order_type = SortAndFilterInfo.ORDER_TYPE.DESC,
            SortAndFilterInfo.SORT_TYPE sort_type = SortAndFilterInfo.SORT_TYPE.NON)
        {
            if (scroll_list_ != null)
            {
                scroll_list_ = null;
            }

            base.Setup(faith_info_list, equip_faith_list, init_select_faith, order_type, sort_type);

            // Old listeners are removed so that repeated Setup calls add each handler once.
            select_part_components_.btn_enter.onClick.RemoveAllListeners();
            select_part_components_.btn_enter.onClick.AddListener(OnClickConfirm);
            // Confirm stays off after Setup, even when there is an initial selection, until a cell
            // is clicked.
            select_part_components_.btn_enter.interactable = false;

            select_part_components_.btn_detach.onClick.RemoveAllListeners();
            select_part_components_.btn_detach.onClick.AddListener(OnClickDetach);
        }

        protected override void OnFaithCellClick(GameObject ob)
        {
            base.OnFaithCellClick(ob);
            select_part_components_.btn_enter.interactable = false;
            // Clicking a cell that does not end up selected, or leaving nothing selected, keeps
            // confirm disabled.
            if (selected_faith_cell_ != null)
                select_part_components_.btn_enter.interactable = selected_faith_cell_.gameObject == ob;
        }

        public void SetSelectFaithCallback(Action<FaithInfo> callback)
        {
            OnSelectFaith = callback;
        }

        private void OnClickConfirm()
        {
            if (OnSelectFaith != null && selected_faith_cell_ != null)
            {
                // Nothing happens without both the callback and a selection; the sound plays only
                // when SoundPlayFunc is set.
                if(SoundPlayFunc != null) SoundPlayFunc(CpSoundEnum.kOkSoundId);
                OnSelectFaith(selected_faith_cell_.GetFaithInfo());
            }
        }

        private void OnClickDetach()
        {
            if (OnSelectFaith != null)
            {
                if(SoundPlayFunc != null) SoundPlayFunc(CpSoundEnum.kCancelSoundId);
                // Detach needs no selection; the callback receives null instead of a faith.
                OnSelectFaith(null);
            }
        }
    }
}
