/*
 * Cell component for event-area table rows, created and wired the same way as the dungeon cell.
 * AddComponentTo attaches it, the controller sets CellIndex and subscribes to OnTapCell, and
 * OnClick raises that event with the stored index. It adds a DoUse flag that the controller uses
 * to mark padding rows that must stay hidden.
 */
using System;
using SELLEVIK.Chopin.Core;
using UnityEngine;
using SELLEVIK.Chopin.Unity5;

namespace SELLEVIK.Chopin
{
	public class CpQuestEventTableViewCell : CpTableViewCell
	{
		const float kLongTapJudgeTime = 0.5f;
		private bool do_use_ = true;

		private CpSampleTableFormat.DataIconSourceLine data_ = null;
		public CpSampleTableFormat.DataIconSourceLine DataSource { get { return data_; } set { data_ = value; } }

		private int cell_index_ = 0;
		public int CellIndex { get { return cell_index_; } set { cell_index_ = value; } }

		/// <summary>
		/// Defaults to true. When it is false, the controller deactivates the cell each time it is
		/// displayed or released, so recycling never shows it.
		/// </summary>
		public bool DoUse{ get{ return this.do_use_;} set{ this.do_use_ = value; }}

		public static CpQuestEventTableViewCell AddComponentTo(GameObject target)
		{
			CpQuestEventTableViewCell script = target.AddComponent<CpQuestEventTableViewCell>();

			return script;
		}

		public event Action<int> OnTapCell;
		public event Action<int> OnLongTapCell;

		public event Action<bool, int> OnCloseItem;


		private bool is_long_tap_;

		override public void Layout()
		{
		}

		private void OnDestroy()
		{
		}

		public void OnDown()
		{
		}

		public void OnClick()
		{
			if (OnTapCell != null) {
				OnTapCell (this.cell_index_);
			}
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
