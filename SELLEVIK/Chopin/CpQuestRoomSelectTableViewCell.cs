/*
 * Table view cell for the room select list that reports a tap through OnTapCell with its stored
 * cell index; the other callback hooks and Layout are empty.
 */
using UnityEngine;
using System;

using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin
{
	public class CpQuestRoomSelectTableViewCell : CpTableViewCell
	{
		const float kLongTapJudgeTime = 0.5f;

		[SerializeField]
		private CpQuestRoomSelectCellItem cell_item_component_;

		private CpSampleTableFormat.DataIconSourceLine data_;
		private int cell_index_;

		/// <summary>
		/// Adds a new cell component to target and returns it.
		/// </summary>
		public static CpQuestRoomSelectTableViewCell AddComponentTo(GameObject target)
		{
			CpQuestRoomSelectTableViewCell cell = target.AddComponent<CpQuestRoomSelectTableViewCell>();
			return cell;
		}

		
		public override void Layout()
		{
		}
		

		#region Cell Data

		public CpQuestRoomSelectCellItem CellItemComponent
		{
			get {
				return cell_item_component_;
			}
		}

		public CpSampleTableFormat.DataIconSourceLine DataSource
		{
			get {
				return data_;
			}
			set {
				data_ = value;
			}
		}

		public int CellIndex
		{
			get {
				return cell_index_;
			}
			set {
				cell_index_ = value;
			}
		}
		#endregion

		#region Callback

		// ダウン　今回未使用
		public void OnDown()
		{
		}


		void OnDestroy()
		{

		}

		//タップ
		public void OnClick()
		{
			// With no subscriber the tap is ignored; the index passed is whatever CellIndex was
			// last set to.
			if (OnTapCell != null)
			{
				OnTapCell(cell_index_);
			}
		}
		//選択状態にした時　今回未使用
		public void OnSelect()
		{
		}

		//閉じる　今回未使用
		public void OnClose()
		{
		}

		// アニメ　今回未使用
		public void OnCloseAction()
		{
		}
		//ながタップ　今回未使用
		public void OnLongTap()
		{
		}
		#endregion

		public event Action<int> OnTapCell;
	}
}
