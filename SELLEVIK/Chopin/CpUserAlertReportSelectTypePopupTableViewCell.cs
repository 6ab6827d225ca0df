/*
 * Represents one row in the report kind list. Layout shows the entry's Name, and touches are split
 * into a tap or a long press by timing. OnDown schedules OnLongTap after 0.5 seconds. A click
 * before then cancels it and raises OnTapCell, while a click after the long press fired raises
 * nothing.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


namespace SELLEVIK.Chopin
{
    public class CpUserAlertReportSelectTypePopupTableViewCell : CpTableViewCell
    {
        [SerializeField]
        private Text cfsp0994_list_txt_var;

        private ReportKindTable.ReportKindData info;

        private int cell_index_;

        /// <summary>
        /// Seconds a touch must last before OnLongTap runs instead of a tap.
        /// </summary>
        private const float kLongTapJudgeTime = 0.5f;

        private bool is_long_tap_;

        public ReportKindTable.ReportKindData AlertInfo
        {
            get { return info; }

            set { info = value; }
        }

        public int CellIndex
        {
            get { return cell_index_; }

            set { cell_index_ = value; }
        }


        public event Action<ReportKindTable.ReportKindData> OnTapCell;

        public event Action<ReportKindTable.ReportKindData> OnLongTapCell;

        public static CpUserAlertReportSelectTypePopupTableViewCell AddComponentTo(GameObject target)
        {
            // Reuses a cell component already on the object, so calling this twice does not add a
            // second one.
            var comp = target.GetComponent<CpUserAlertReportSelectTypePopupTableViewCell>();
            if (comp == null)
            {
                comp = target.AddComponent<CpUserAlertReportSelectTypePopupTableViewCell>();
            }
            return comp;
        }

        public override void Layout()
        {
            cfsp0994_list_txt_var.text = info.Name;
        }

        private void OnDestroy()
        {
        }

        /// <summary> タッチダウン時</summary>
        public void OnDown()
        {
            is_long_tap_ = false;
            Invoke("OnLongTap", kLongTapJudgeTime);
        }

        /// <summary> タップ時</summary>
        public void OnClick()
        {
            if (!is_long_tap_)
            {
                // CancelInvoke with no arguments drops every pending Invoke on this component,
                // including the scheduled OnLongTap.
                CancelInvoke();
                if (OnTapCell != null)
                {
                    OnTapCell(info);
                }
            }
        }

        /// <summary> 長押し</summary>
        public void OnLongTap()
        {
            is_long_tap_ = true;
            if (OnLongTapCell != null)
            {
                OnLongTapCell(info);
            }
        }
    }
}
