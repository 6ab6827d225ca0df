/*
 * Table cell component that the dungeon list controller adds to each instantiated cell prefab. Its
 * only working handler, OnClick, raises OnTapCell with the row index the controller stored in
 * CellIndex when the row was displayed. The remaining handlers have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin {
	public class CpQuestArtifactDungeonTableViewCell : CpTableViewCell
	{
		private const float kLongTapJudgeTime = 0.5f;

		private CpSampleTableFormat.DataIconSourceLine data_;
		private int cell_index_;
		private bool is_long_tap_;
		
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

		
		/// <summary>
		/// Called from the controller's CreateCell so that every pooled instance carries this
		/// component, which the controller's casts rely on.
		/// </summary>
		public static CpQuestArtifactDungeonTableViewCell AddComponentTo( GameObject target )
		{
			CpQuestArtifactDungeonTableViewCell cells = target.AddComponent<CpQuestArtifactDungeonTableViewCell>();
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
