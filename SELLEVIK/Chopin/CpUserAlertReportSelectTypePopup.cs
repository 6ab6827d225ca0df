/*
 * Shows a list of report kinds to pick from, and forwards the picked entry or a close press as
 * events. SetUp hands the list to the table controller and wires cell taps and the close button.
 * The scroll rect is disabled while the popup animates open or closed, and it is re-enabled only
 * once opening completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;

namespace SELLEVIK.Chopin
{

    /// <summary> 報告種別選択ポップアップ</summary>
    public class CpUserAlertReportSelectTypePopup : CpApplicationPopupUIBase
    {
        [SerializeField]
        [Tooltip("TIPS_STRING")]
        private Button btn_close_var;

        [SerializeField]
        private CpUserAlertReportSelectTypePopupTableViewController table_controller;

        [SerializeField]
        private ScrollRect scroll_rect_;

        public event Action<ReportKindTable.ReportKindData> OnTapCellEvent;

        public event Action OnTapCancelEvent;

        /// <summary>  セットアップ</summary>
        public void SetUp(IEnumerable<ReportKindTable.ReportKindData> datas)
        {
            // Materializes the sequence once into a list for the table controller.
            var datas_list = datas.ToList();
            table_controller.SetRecord(datas_list);
            // Unsubscribing before subscribing keeps a second SetUp from adding a second handler
            // for the same tap.
            table_controller.OnTapCell -= OnTapCell;
            table_controller.OnTapCell += OnTapCell;
            btn_close_var.onClick.RemoveAllListeners();
            btn_close_var.onClick.AddListener(OnTapCancel);
        }

        private void OnTapCell(ReportKindTable.ReportKindData type)
        {
            if (OnTapCellEvent != null)
            {
                OnTapCellEvent(type);
            }
        }

        private void OnTapCancel()
        {
            if (OnTapCancelEvent != null)
            {
                OnTapCancelEvent();
            }
        }
        
        /// <summary> 破棄時</summary>
        protected override void OnDestroy()
        {
            table_controller.OnTapCell -= OnTapCell;
            btn_close_var.onClick.RemoveAllListeners();
            base.OnDestroy();
        }

        /// <summary> 開き始めたイベント</summary>
        public override void Open()
        {
            // Scrolling is blocked during the open animation, and CompleteOpenAnimation turns it
            // back on.
            scroll_rect_.enabled = false;
            base.Open();
        }

        public override void CompleteOpenAnimation()
        {
            base.CompleteOpenAnimation();
            scroll_rect_.enabled = true;
        }

        /// <summary> 閉じ始めたイベント</summary>
        public override void Close()
        {
            scroll_rect_.enabled = false;
            base.Close();
        }

        /// <summary>
        /// Does nothing and skips the base call, so after closing the scroll rect stays disabled
        /// until the next open completes.
        /// </summary>
        public override void CompleteCloseAnimation()
        {
        }
    }
}
