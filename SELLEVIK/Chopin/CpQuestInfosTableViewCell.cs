/*
 * A table-view cell component that stores one row's data line and its index, and declares tap,
 * long-tap and close events. It is attached to a GameObject through a static helper. Its layout,
 * destroy and input handlers have empty bodies.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpQuestInfosTableViewCell : CpTableViewCell
    {
        private const float kLongTapJudgeTime = 0.5f;

        private CpSampleTableFormat.DataIconSourceLine data_;
        private int cell_index_;
        private bool is_long_tap_;

        public event System.Action<int> OnTapCell;
        public event System.Action<int> OnLongTapCell;
        public event System.Action<bool, int> OnCloseItem;

        public CpSampleTableFormat.DataIconSourceLine DataSource
        {
            get
            {
                return data_;
            }
            set
            {
                data_ = value;
            }
        }

        public int CellIndex
        {
            get
            {
                return cell_index_;
            }
            set
            {
                cell_index_ = value;
            }
        }

        /// <summary>
        /// Each call adds a new cell component to target, even if target already has one, and
        /// returns that component.
        /// </summary>
        public static CpQuestInfosTableViewCell AddComponentTo( GameObject target )
        {
            CpQuestInfosTableViewCell cell = target.AddComponent<CpQuestInfosTableViewCell>();
            return cell;
        }

        /// <summary>
        /// This overrides the base layout step with an empty body, so calling it leaves the cell
        /// unchanged.
        /// </summary>
        public override void Layout()
        {
        }

        void OnDestroy()
        {
        }

        public void OnDown()
        {
        }

        public void OnClick()
        {
        }

        public void OnSelect()
        {
        }

        public void OnClose()
        {
        }

        public void OnCloseAction()
        {
        }

        public void OnLongTap()
        {
        }
    }
}
