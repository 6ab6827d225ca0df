/*
 * Sample slider built on the auto-adjusting table. A cell class tells tap from long press on its
 * single icon. The controller creates those cells with 108-unit rows and maps each row to an entry
 * of IndexSortList. Cell events are connected to the controller's tap handlers when a row is shown
 * and disconnected when it leaves the screen, so recycled cells do not collect duplicate handlers.
 */
using UnityEngine;
using System;

using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpSampleAutoAdjusterSliderViewCell : CpAutoAdjusterTableViewCell
	{
		/// <summary>
		/// Marks a cell that has no index assigned yet.
		/// </summary>
		public const int kNothing = -1;
	
		protected int index01_ = kNothing;

		public event Action<int> OnTapCell;
		public event Action<int> OnLongTapCell;

		public int Index01
		{
			get { return index01_; }

			set { index01_ = value; }
		}	
	
		public static CpSampleAutoAdjusterSliderViewCell AddComponentTo( GameObject target , Vector3 center_position)
		{
			CpSampleAutoAdjusterSliderViewCell retval = target.AddComponent< CpSampleAutoAdjusterSliderViewCell >();
			retval.center_position_ = center_position;

			Transform[] transforms = target.GetComponentsInChildren< Transform >();
			foreach (Transform transform in transforms)
			{
				// The first child named "locator01" becomes the scaling locator; without one it
				// stays unset.
				if ( transform.gameObject.name.Equals("locator01") )
				{
					retval.scaling_locator_ = transform.gameObject;
					break;
				}
			}
		
			return retval;
		}

		public override void Layout()
		{
			// Layout only updates the cell scaling.
			UpdateCellScaling();
		}
	
		/// <summary>
		/// 押している間呼ばれる.
		/// </summary>
		public void OnDown_Icon01()
		{
			is_long_tap_ = false;
			// A long press is scheduled to fire 0.5 seconds after press-down unless a click
			// cancels it first.
			Invoke ("OnLongTap_Icon01", 0.5f);
		}

		/// <summary>
		/// タップしたら呼ばれる.
		/// </summary>
		protected void OnClick_Icon01()
		{
			// After a long press has fired, the following click raises no tap.
			if (false == is_long_tap_)
			{
				// CancelInvoke with no argument cancels every pending Invoke on this component,
				// including the long-press timer.
				CancelInvoke ();
				if (null != OnTapCell)
				{
					OnTapCell (index01_);
				}
			}
		}

		/// <summary>
		/// 長押しされたとき呼ばれる.
		/// </summary>
		protected void OnLongTap_Icon01()
		{
			this.is_long_tap_ = true;
			if (null != OnLongTapCell)
			{
				OnLongTapCell(index01_);
			}
		}
	}

	public class CpSampleAutoAdjusterSliderViewController : CpAutoAdjusterTableViewController
	{
		private static readonly int kNumberOfIconsInLine = 1;

		public static CpSampleAutoAdjusterSliderViewController AddComponentTo( GameObject target )
		{

			CpSampleAutoAdjusterSliderViewController retval = target.AddComponent< CpSampleAutoAdjusterSliderViewController >();
		
			return retval;
		}
	
		public override float CellSizeForRowAtIndexPath (int index)
		{
			return 108;
		}
	
		protected override GameObject CreateCell ()
		{
			// A new cell component is always added to the fresh instance, whose center position
			// comes from the controller.
			GameObject root = GameObject.Instantiate(cell_prefab_) as GameObject;
			CpSampleAutoAdjusterSliderViewCell cell_script = CpSampleAutoAdjusterSliderViewCell.AddComponentTo( root , center_position_ );
			return cell_script.gameObject;
		}

		/// <summary>
		/// 画面範囲から外れたセルをリサイクルする処理の後
		/// この関数の前に登録しているコールバックを削除する
		/// </summary>
		/// <param name="index">Index.</param>
		public override void DidEndDisplayingCellForRowAtIndexPath (int index)
		{
			// 描写するセルの実態.
			CpSampleAutoAdjusterSliderViewCell cell = GetCellAtIndex(index) as CpSampleAutoAdjusterSliderViewCell;
		
			if (null == cell)
			{
				return;
			}

			// タップ関数.
			cell.OnTapCell -= this.OnCellTaped;
			cell.OnLongTapCell -= this.OnCellLongTaped;
		}
	
		/// <summary>
		/// 表示するセル情報
		/// </summary>
		public override ICpTableViewCell CellForRowAtIndexPath (int index )
		{
			int index_row = index * kNumberOfIconsInLine;
			int index_sort_list_count = index_sort_list_.Count;

			// 配列の上限を超えたので.
			if ( index_sort_list_count <= index_row)
			{
				// Rows beyond the sort list give no cell.
				return null;
			}

			// index行の実態.
			CpSampleAutoAdjusterSliderViewCell cell = GetCellAtIndex(index) as CpSampleAutoAdjusterSliderViewCell;
			if (null == cell )
			{
				return null;
			}

			// タップ関数.
			cell.OnTapCell += this.OnCellTaped;
			cell.OnLongTapCell += this.OnCellLongTaped;

			{
				// Icon1の情報.
				cell.Index01 = index_sort_list_[index_row];
			}

			return cell;
		}
	}
}
