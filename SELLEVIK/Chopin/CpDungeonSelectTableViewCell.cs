/*
 * Table cell that turns a press and release into either a tap or a long-tap event carrying its
 * CellIndex, and plays a close animation when selected or closed. OnDown must come before OnClick:
 * it clears the long-tap flag and schedules OnLongTap after half a second. The long-tap flag also
 * blocks OnSelect and OnClose, and OnCloseAction reports whether the last close came from
 * OnSelect.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpDungeonSelectTableViewCell : CpTableViewCell
	{
		private const float kLongTapJudgeTime = 0.5f;

		[SerializeField]
		private Animator animator_;

		[SerializeField]
		private GameObject info_root_;

		private CpSampleTableFormat.DataIconSourceLine data_;
		private int cell_index_;
		private bool is_long_tap_;
		private bool is_selected_;

		public event System.Action<int> OnTapCell;
		
		public event System.Action<int> OnLongTapCell;
		
		public event System.Action<bool, int> OnCloseItem;

		public Animator GetAnimator
		{
			get { return animator_; }
		}

		public GameObject InfoRoot
		{
			get { return info_root_; }
		}
		
		public CpSampleTableFormat.DataIconSourceLine DataSource
		{
			get { return data_; }
			set { data_ = value; }
		}

		public int CellIndex
		{
			get { return cell_index_; }
			set { cell_index_ = value; }
		}

		public static CpDungeonSelectTableViewCell AddComponentTo(GameObject target)
		{
			var cell = target.AddComponent<CpDungeonSelectTableViewCell>();
			return cell;
		}

		public override void Layout()
		{
		}
		 
		private void OnDestroy()
		{

		}

		public void OnDown()
		{
			is_long_tap_ = false;
			// Invoke finds OnLongTap by its name string, so renaming that method stops long taps
			// with no compile error.
			Invoke("OnLongTap", kLongTapJudgeTime);
		}
		
		public void OnClick()
		{
			// A release after a long tap fires no tap event. The scheduled Invoke is cancelled
			// here, so a release earlier than 0.5 s stops OnLongTap from firing afterwards.
			CancelInvoke("OnLongTap");
			if (!is_long_tap_ && OnTapCell != null)
			{
				OnTapCell(CellIndex);
			}
		}
		
		public void OnSelect()
		{
			// OnSelect and OnClose both play Close and hide InfoRoot; only is_selected_ differs,
			// and OnCloseAction passes it on.
			if (!is_long_tap_ && animator_ != null)
			{
				animator_.SetTrigger("Close");
				InfoRoot.SetActive(false);
				is_selected_ = true;
			}
		}
		
		public void OnClose()
		{
			if (!is_long_tap_ && animator_ != null)
			{
				animator_.SetTrigger("Close");
				InfoRoot.SetActive(false);
				is_selected_ = false;
			}
		}
		
		public void OnCloseAction()
		{
			if (OnCloseItem != null)
			{
				OnCloseItem(is_selected_, CellIndex);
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
