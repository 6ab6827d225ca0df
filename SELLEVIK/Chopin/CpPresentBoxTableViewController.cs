/*
 * Drives a CpTableView that lists CpPresentBoxInfo records, one per row. AddComponentTo attaches
 * and wires the controller. SetRecord loads the data and either sets up or re-lays out the table,
 * and the table then calls the row overrides to size and fill cells. Each filled cell has its tap,
 * long-tap and thumbnail events hooked to private handlers, which re-raise them as this
 * controller's public events. The hooks are removed again when the row stops displaying.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpPresentBoxTableViewController : CpTableViewController
	{
		public event Action<CpPresentBoxInfo> OnTapCell;

		public event Action<CpPresentBoxTableViewCell, CpPresentBoxInfo> OnLongTapCell;

		public event Action<CpPresentBoxTableViewCell, CpPresentBoxInfo> OnChangeThumbnailEvent;

		[SerializeField]
		private UnityEngine.Object cell_prefab_;

		private bool setuped;

		private List<CpPresentBoxInfo> present_list_;

		[SerializeField]
		private float item_height_ = 100f;

		private readonly int kNumberOfIconsInLine = 1;

		public List<int> IndexSortList { get; set; }

		/// <summary>
		/// Must run before SetRecord. It points the child CpTableView back at this controller and
		/// stores the prefab that CreateCell clones.
		/// </summary>
		public static CpPresentBoxTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab)
		{
			CpPresentBoxTableViewController result = target.AddComponent<CpPresentBoxTableViewController>();
			result.table_view_ = target.GetComponentInChildren<CpTableView>();
			result.table_view_.ViewController = result;
			result.cell_prefab_ = prefab;
			return result;
		}

		/// <summary>
		/// Clears the old IndexSortList in place before replacing it with a fresh list of indices
		/// 0..n-1, so anything still holding the old list sees it empty. The first call runs
		/// TableView.Setup and then Setup; later calls only run ReLayout. A null list throws at
		/// list.Count.
		/// </summary>
		public void SetRecord(List<CpPresentBoxInfo> list)
		{
			if (list_cell_cache_ != null)
			{
				HideAllCell();
			}
			present_list_ = list;
			if (IndexSortList != null)
			{
				IndexSortList.Clear();
			}
			List<int> index_list = new List<int>(list.Count);
			for (int i = 0; i < list.Count; i++)
			{
				index_list.Add(i);
			}
			IndexSortList = index_list;
			if (!setuped)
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

		protected override GameObject CreateCell()
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(cell_prefab_) as GameObject;
			CpPresentBoxTableViewCell cpPresentBoxTableViewCell = CpPresentBoxTableViewCell.AddComponentTo(gameObject);
			return cpPresentBoxTableViewCell.gameObject;
		}

		public override float CellSizeForRowAtIndexPath(int index)
		{
			return item_height_;
		}

		public override int NumberOfRowsInSection()
		{
			if (IndexSortList == null)
			{
				return 0;
			}
			// Ceiling division into lines: with 3 per line, 7 items give (7+2)/3 = 3 rows. With
			// the current 1 per line, rows equal items.
			return (IndexSortList.Count + (kNumberOfIconsInLine - 1)) / kNumberOfIconsInLine;
		}

		public override void DidEndDisplayingCellForRowAtIndexPath(int index)
		{
			if (present_list_.Count <= index)
			{
				return;
			}
			CpPresentBoxTableViewCell cpPresentBoxTableViewCell = GetCellAtIndex(index) as CpPresentBoxTableViewCell;
			if (!(cpPresentBoxTableViewCell == null))
			{
				cpPresentBoxTableViewCell.OnChangeThumbnail -= OnChangeThumbnail;
				cpPresentBoxTableViewCell.OnTapCell -= OnCellTaped;
				cpPresentBoxTableViewCell.OnLongTapCell -= OnCellLongTaped;
			}
		}

		public override ICpTableViewCell CellForRowAtIndexPath(int index)
		{
			// Rows past the end, and rows whose cell is not a CpPresentBoxTableViewCell, yield
			// null. Cells are filled straight from present_list_ by row index.
			if (present_list_.Count <= index)
			{
				return null;
			}
			CpPresentBoxTableViewCell cpPresentBoxTableViewCell = GetCellAtIndex(index) as CpPresentBoxTableViewCell;
			if (cpPresentBoxTableViewCell == null)
			{
				return null;
			}
			cpPresentBoxTableViewCell.PresentInfo = present_list_[index];
			cpPresentBoxTableViewCell.CellIndex = index;
			// Removing each handler before adding it keeps exactly one subscription when a reused
			// cell is filled again, because removing an absent handler does nothing.
			cpPresentBoxTableViewCell.OnChangeThumbnail -= OnChangeThumbnail;
			cpPresentBoxTableViewCell.OnChangeThumbnail += OnChangeThumbnail;
			cpPresentBoxTableViewCell.OnTapCell -= OnCellTaped;
			cpPresentBoxTableViewCell.OnTapCell += OnCellTaped;
			cpPresentBoxTableViewCell.OnLongTapCell -= OnCellLongTaped;
			cpPresentBoxTableViewCell.OnLongTapCell += OnCellLongTaped;
			return cpPresentBoxTableViewCell;
		}

		private void OnChangeThumbnail(CpPresentBoxTableViewCell cell, CpPresentBoxInfo info)
		{
			if (OnChangeThumbnailEvent != null)
			{
				OnChangeThumbnailEvent(cell, info);
			}
		}

		private void OnCellTaped(CpPresentBoxInfo info)
		{
			if (OnTapCell != null)
			{
				OnTapCell(info);
			}
		}

		private void OnCellLongTaped(CpPresentBoxTableViewCell cell, CpPresentBoxInfo info)
		{
			if (OnLongTapCell != null)
			{
				OnLongTapCell(cell, info);
			}
		}
	}
}
