/*
 * Cell component for event-dungeon table rows. The controller attaches it to each instantiated
 * prefab through AddComponentTo, stores the row index in CellIndex and subscribes to its tap
 * event. OnClick reports that stored index to any attached handlers and does nothing when there
 * are none.
 */
using System;
using SELLEVIK.Chopin.Core;
using UnityEngine;
using SELLEVIK.Chopin.Unity5;

namespace SELLEVIK.Chopin
{
	public class CpQuestEventDungeonTableViewCell : CpTableViewCell
	{
		const float kLongTapJudgeTime = 0.5f;

		private CpSampleTableFormat.DataIconSourceLine data_ = null;
		public CpSampleTableFormat.DataIconSourceLine DataSource { get { return data_; } set { data_ = value; } }

		private int cell_index_ = 0;
		public int CellIndex { get { return cell_index_; } set { cell_index_ = value; } }

		public static CpQuestEventDungeonTableViewCell AddComponentTo(GameObject target)
		{
			CpQuestEventDungeonTableViewCell script = target.AddComponent<CpQuestEventDungeonTableViewCell>();

			return script;
		}

		/// <summary>
		/// The table view controller adds and removes its handler as the cell is shown and
		/// released, so a recycled cell does not collect duplicate controller handlers.
		/// </summary>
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
