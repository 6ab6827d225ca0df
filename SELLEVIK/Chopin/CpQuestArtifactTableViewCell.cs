/*
 * Table cell component added to each area-list cell instance. OnClick raises OnTapCell with the
 * row index that the controller writes into CellIndex when the row is displayed. DoUse marks
 * whether the slot holds real data; the controller clears it for padding slots and hides such
 * cells whenever they are shown or recycled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin {
	public class CpQuestArtifactTableViewCell : CpTableViewCell
	{
		private const float kLongTapJudgeTime = 0.5f;

		private CpSampleTableFormat.DataIconSourceLine data_;
		private int cell_index_;
		private bool is_long_tap_;
		/// <summary>
		/// Starts true; only the controller's Open sets it false, for slots without an area.
		/// </summary>
		private bool do_use_ = true;
		
		public event Action<int> OnTapCell;
		public event Action<int> OnLongTapCell;
		public event Action<bool, int> OnCloseItem;

		public CpSampleTableFormat.DataIconSourceLine DataSource
		{
			get{ return data_; }
			set{ data_ = value; }
		}

		public int CellIndex
		{
			get{ return cell_index_; }
			set{ cell_index_ = value; }
		}

		public bool DoUse
		{
			get{ return this.do_use_; }
			set{ this.do_use_ = value; }
		}


		
		public static CpQuestArtifactTableViewCell AddComponentTo( GameObject target )
		{
			CpQuestArtifactTableViewCell cells = target.AddComponent<CpQuestArtifactTableViewCell>();
			return cells;
		}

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
			if ( null != OnTapCell ) {
				OnTapCell( this.cell_index_ );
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
