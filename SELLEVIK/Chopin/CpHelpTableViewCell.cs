/*
 * Table cell that shows a help title and tells a tap from a long press. OnDown schedules OnLongTap
 * after 0.5 seconds. An OnClick before then cancels that and raises OnTapCell; after OnLongTap has
 * fired, OnLongTapCell has been raised and the click is ignored. The controller sets HelpData and
 * CellIndex.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ヘルプ一覧のテーブルビューセル
    /// </summary>
    public class CpHelpTableViewCell : CpTableViewCell
    {
        /// <summary>
        /// ヘルプタイトルのテキスト
        /// </summary>
        [SerializeField]
        private Text help_title_text_;


        private SELLEVIK.Chopin.HelpTable.HelpData info;
        public SELLEVIK.Chopin.HelpTable.HelpData HelpData
        {
            get { return info; }
            set { info = value; }
        }

        private int cell_index_;
        public int CellIndex
        {
            get { return cell_index_; }
            set { cell_index_ = value; }
        }

        public event Action<SELLEVIK.Chopin.HelpTable.HelpData> OnTapCell;
        public event Action<SELLEVIK.Chopin.HelpTable.HelpData> OnLongTapCell;

        /// <summary>
        /// 長押し判定閾値(秒)
        /// </summary>
        private const float kLongTapJudgeTime = 0.5f;

        /// <summary>
        /// 長押し判定済みフラグ
        /// </summary>
        private bool is_long_tap_ = false;

        /// <summary>
        /// Reuses an existing cell component and adds one only when none is present, so calling
        /// this twice leaves a single component.
        /// </summary>
        public static CpHelpTableViewCell AddComponentTo(GameObject target)
        {
            CpHelpTableViewCell cell = target.GetComponent<CpHelpTableViewCell>();
            if (cell == null)
            {
                cell = target.AddComponent<CpHelpTableViewCell>();
            }

            return cell;
        }

        public override void Layout()
        {
            // HelpData must be set before Layout, otherwise reading the title throws.
            help_title_text_.text = info.HelpTitle;
        }

        private void OnDestroy()
        {
        }

        public void OnDown()
        {
            is_long_tap_ = false;
            // Invoke looks up the method by its name string, so renaming OnLongTap would stop long
            // presses from being detected.
            Invoke("OnLongTap", kLongTapJudgeTime);
        }

        public void OnClick()
        {
            // is_long_tap_ is set only by OnLongTap and reset on each OnDown, so each press counts
            // as either a tap or a long press.
            if (!is_long_tap_)
            {
                // CancelInvoke with no arguments cancels every pending Invoke on this component,
                // including the scheduled OnLongTap.
                CancelInvoke();
                if (OnTapCell != null)
                {
                    OnTapCell(info);
                }
            }
        }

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
