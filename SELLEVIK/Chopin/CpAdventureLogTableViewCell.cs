/*
 * Tells a tap from a long tap on a log table cell. OnDown schedules OnLongTap to run after
 * kLongTapJudgeTime seconds. If OnClick comes first, it cancels that timer and raises OnTapCell
 * with CellIndex. If the timer fires first, OnLongTapCell is raised and the later click is
 * ignored.
 */
using System;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpAdventureLogTableViewCell : CpTableViewCell
    {
        private CpSampleTableFormat.DataIconSourceLine data_;
        /// <summary>
        /// データソース
        /// </summary>
        public CpSampleTableFormat.DataIconSourceLine DataSource
        {
            get { return data_; }
            set { data_ = value; }
        }

        private int cell_index_;
        /// <summary>
        /// 外部から参照されたりするCellのIndex
        /// </summary>
        public int CellIndex
        {
            set { cell_index_ = value; }
            get { return cell_index_; }
        }

        public event Action<int> OnTapCell;

        public event Action<int> OnLongTapCell;

        public static CpAdventureLogTableViewCell AddComponentTo(GameObject target)
        {
            CpAdventureLogTableViewCell co = target.AddComponent<CpAdventureLogTableViewCell>();
            return co;
        }


        const float kLongTapJudgeTime = 0.5f;
        bool is_long_tap_ = false;


        public override void Layout()
        {
        }

        void OnDestroy()
        {
        }


        public void OnDown()
        {
            is_long_tap_ = false;
            Invoke("OnLongTap", kLongTapJudgeTime);
        }
        public void OnClick()
        {
            if (!is_long_tap_)
            {
                // CancelInvoke with no argument cancels every pending Invoke on this component,
                // including the scheduled OnLongTap.
                CancelInvoke();
                if (OnTapCell != null)
                {
                    OnTapCell(CellIndex);
                }
            }
        }
        public void OnLongTap()
        {
            is_long_tap_ = true;
            if (OnLongTapCell != null)
            {
                OnLongTapCell(CellIndex);
            }
        }
    }
}
