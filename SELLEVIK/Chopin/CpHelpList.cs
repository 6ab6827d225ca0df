/*
 * Lists help entries through a table view controller and forwards the data of a tapped entry
 * through OnClickHelpEvent. Open and Close only toggle the GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ヘルプ一覧
    /// </summary>
    public class CpHelpList : ICpUIBase
    {
        [TooltipAttribute("TIPS_STRING")]
        [SerializeField]
        private CpHelpTableViewController table_controller_;

        /// <summary>
        /// ヘルプクリックイベント
        /// </summary>
        public event Action<SELLEVIK.Chopin.HelpTable.HelpData> OnClickHelpEvent;

        public void SetUp(List<SELLEVIK.Chopin.HelpTable.HelpData> info_list)
        {
            // Unsubscribing first keeps a single subscription when SetUp is called again with a
            // new list.
            table_controller_.OnTapCell -= OnTapCell;
            table_controller_.OnTapCell += OnTapCell;
            table_controller_.SetRecord(info_list);
        }

        private void OnTapCell(SELLEVIK.Chopin.HelpTable.HelpData help)
        {
            if (OnClickHelpEvent != null)
            {
                OnClickHelpEvent(help);
            }
        }

        /// <summary>
        /// 開く
        /// </summary>
        public override void Open()
        {
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public override void Close()
        {
            this.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            // The controller's event no longer points at this destroyed list.
            table_controller_.OnTapCell -= OnTapCell;
        }
    }
}
