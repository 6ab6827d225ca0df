/*
 * Feeds a list of present box entries to a table view. SetRecord stores the list and builds an
 * index list in the original order. On the first call it runs the full table setup; on later calls
 * it only re-lays out. The table asks this controller for the row count, row height and the bound
 * cell for each row. Cells are built from a prefab, given the entry at their row, and their tap,
 * long-tap and thumbnail events are forwarded out through this controller's own events.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace SELLEVIK.Chopin.Unity5
{
	public class CpPresentBoxTableViewController : CpTableViewController
	{
		#region Constant

		/// <summary>
		/// One entry per row, so the row count equals the entry count.
		/// </summary>
		const int kNumberOfIconsInLine = 1;

		#endregion

		#region Event

		public event System.Action<CpPresentBoxInfo> OnTapCell;
		public event System.Action<CpPresentBoxInfo> OnLongTapCell;
		public event System.Action<CpPresentBoxTableViewCell, CpPresentBoxInfo> OnChangeThumbnailEvent;

		#endregion

		#region Property

		[SerializeField]
		private UnityEngine.Object	cell_prefab_ = null;
		[SerializeField]
		private float				item_height_ = 100.0f;

		private List<int>			index_sort_list_;
		public List<int>			IndexSortList { get { return index_sort_list_; } set { index_sort_list_ = value; } }

		private List<CpPresentBoxInfo> present_list_;

		#endregion

		#region Method

		/// <summary>
		/// Requires a CpTableView on the target or its children; the controller registers itself as
		/// that view's controller and keeps the prefab for CreateCell.
		/// </summary>
		public static CpPresentBoxTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab)
		{
			CpPresentBoxTableViewController script = target.AddComponent<CpPresentBoxTableViewController>();
			script.table_view_ = target.GetComponentInChildren<CpTableView>() as CpTableView;
			script.table_view_.ViewController = script;
			script.cell_prefab_ = prefab;

			return script;
		}

		private void Awake()
		{
		}

		/// <summary>
		/// Set by the first SetRecord call; that call runs the full Setup and later calls only run
		/// ReLayout.
		/// </summary>
		private bool setuped = false;
		
		public void SetRecord(List<CpPresentBoxInfo> list)
		{
			// Hides the cells already shown before the data is replaced, so none keeps showing old
			// entries.
			if(list_cell_cache_ != null) { HideAllCell(); }
			present_list_ = list;
			if(IndexSortList != null) { IndexSortList.Clear(); }
			// Builds the identity order 0 to Count - 1; for example, three presents give [0, 1,
			// 2]. The list must not be null.
			var index_list = new List<int>(list.Count);
			for (int i = 0 ; i < list.Count ; i++)
			{
				index_list.Add(i);
			}
			IndexSortList = index_list;
			if(!setuped)
			{
				setuped = true;
				TableView.Setup();
				Setup();
			}
			else
			{
				TableView.ReLayout();
			}
		}

		private void OnDisable()
		{
		}

		protected override GameObject CreateCell()
		{
			GameObject go = Instantiate(cell_prefab_) as GameObject;
			CpPresentBoxTableViewCell cell = CpPresentBoxTableViewCell.AddComponentTo(go);
			return cell.gameObject;
		}

		public override float CellSizeForRowAtIndexPath (int index)
		{
			// Every row has the same serialized height.
			return item_height_;
		}
		
		public override int NumberOfRowsInSection ()
		{
			if(index_sort_list_ == null)
			{
				return 0;
			}
			// Integer division by one, so the row count is the index count; for example, five
			// presents give five rows.
			return index_sort_list_.Count / kNumberOfIconsInLine;
		}
		
		public override void DidEndDisplayingCellForRowAtIndexPath (int index)
		{
			var CpPresentBoxTableViewCell = GetCellAtIndex(index) as CpPresentBoxTableViewCell;
			if(null == CpPresentBoxTableViewCell)
			{
				return;
			}
			
			// Removes this controller's handlers when a cell leaves the display, so a hidden cell
			// no longer forwards events.
			CpPresentBoxTableViewCell.OnChangeThumbnail     -= OnChangeThumbnail;
			CpPresentBoxTableViewCell.OnTapCell			    -= OnCellTaped;
			CpPresentBoxTableViewCell.OnLongTapCell		    -= OnCellLongTaped;
		}

		public override ICpTableViewCell CellForRowAtIndexPath (int index)
		{
			var CpPresentBoxTableViewCell = GetCellAtIndex(index) as CpPresentBoxTableViewCell;
			if(null == CpPresentBoxTableViewCell)
			{
				return null;
			}
			
			// Indexes present_list_ directly by row, not through IndexSortList; the two agree
			// because SetRecord builds the index list in identity order.
			CpPresentBoxTableViewCell.PresentInfo = present_list_[index];
			CpPresentBoxTableViewCell.CellIndex = index;
			// Removes each handler before adding it, so binding the same cell again leaves one
			// subscription per event.
			CpPresentBoxTableViewCell.OnChangeThumbnail	-= OnChangeThumbnail;
			CpPresentBoxTableViewCell.OnChangeThumbnail += OnChangeThumbnail;
			CpPresentBoxTableViewCell.OnTapCell			-= OnCellTaped;
			CpPresentBoxTableViewCell.OnTapCell			+= OnCellTaped;
			CpPresentBoxTableViewCell.OnLongTapCell		-= OnCellLongTaped;
			CpPresentBoxTableViewCell.OnLongTapCell		+= OnCellLongTaped;

			return CpPresentBoxTableViewCell;
		}

		private void OnChangeThumbnail(CpPresentBoxTableViewCell cell, CpPresentBoxInfo info)
		{
			// Forwards only when a listener is subscribed; otherwise the event is dropped.
			if(OnChangeThumbnailEvent != null)
			{
				OnChangeThumbnailEvent(cell, info);
			}
		}

		void OnCellTaped(CpPresentBoxInfo info)
		{
			// A tap is forwarded with the entry only, without the cell.
			if(OnTapCell != null)
			{
				OnTapCell(info);
			}
		}
		
		void OnCellLongTaped(CpPresentBoxInfo info)
		{
			// Same forwarding for long taps.
			if(OnLongTapCell != null)
			{
				OnLongTapCell(info);
			}
		}

		#endregion
	}
}
