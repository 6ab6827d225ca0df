/*
 * Table view controller for the ticket select popup. It holds the current GachaActionInfo records
 * and the ItemContainer, gives every row the height item_height_, and binds each visible cell to
 * its record. Cell taps and long taps are forwarded through the controller's own events, so a
 * listener subscribes once instead of to every cell. SetRecord sets up the table view on its first
 * call and only re-lays it out on later calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
public class CpGachaTicketSelectPopupTableViewController : CpTableViewController
{
    public event Action<GachaActionInfo> OnTapCell;
    public event Action<GachaActionInfo> OnLongTapCell;

    #region Field
    [SerializeField]
    private float item_height_ = 100f;

    private const int kNumberOfIconsInLine = 1;

    [SerializeField]
    private UnityEngine.Object cell_prefab_;

    private List<int> index_sort_list_;
    
    private List<GachaActionInfo> present_list_;

    private ItemContainer item_container_;

    private bool setuped = false;
    #endregion // Field

    #region Property
    public List<int> IndexSortList { get { return index_sort_list_; } set { index_sort_list_ = value; } }
    #endregion // Property

    #region Unity
    /// <summary>
    /// Expects a CpTableView among the target's children. The new controller becomes that table's
    /// view controller and is given the cell prefab.
    /// </summary>
    public static CpGachaTicketSelectPopupTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab)
    {
        var view = target.AddComponent<CpGachaTicketSelectPopupTableViewController>();
        view.table_view_ = target.GetComponentInChildren<CpTableView>();
        view.table_view_.ViewController = view;

        view.cell_prefab_ = prefab;
        return view;
    }

    void Awake()
    {}

    public void SetRecord( List<GachaActionInfo> list, ItemContainer item_container )
    {
        if(list_cell_cache_ != null)
        {
            HideAllCell();
        }

        present_list_ = list;
    
        item_container_ = item_container;

        if (this.IndexSortList != null)
        {
            this.IndexSortList.Clear();
        }

        // The index list maps row i to record i, so three records give [0, 1, 2]. Its Count is the
        // row count reported by NumberOfRowsInSection.
        List<int> sort_list = new List<int>(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            sort_list.Add(i);
        }
        this.IndexSortList = sort_list;

        // The first call sets up both the table view and this controller. Later calls only re-lay
        // out the table with the new records.
        if (!setuped)
        {
            setuped = true;
            this.TableView.Setup();
            this.Setup(); 
        }
        else
        {
            this.TableView.ReLayout();
        }
    }
    void OnDisable()
    { }
    protected override GameObject CreateCell()
    {
        // Without a prefab an empty placeholder GameObject is returned, so the table still
        // receives an object.
        if (cell_prefab_ == null) return new GameObject("CreateCell.null");

        GameObject go = UnityEngine.Object.Instantiate(cell_prefab_) as GameObject;
        var view = CpGachaTicketSelectPopupTableViewCell.AddComponentTo(go);

        return view.gameObject;
    }

    public override float CellSizeForRowAtIndexPath(int index) { return item_height_; }

    /// <summary>
    /// Before any SetRecord the table reports zero rows.
    /// </summary>
    public override int NumberOfRowsInSection() { return index_sort_list_?.Count ?? 0; }

    public override void DidEndDisplayingCellForRowAtIndexPath(int index)
	{
        // Indexes beyond the record list are ignored, so no row is looked up outside
        // present_list_.
        if (present_list_.Count <= index)  return;

        var cell = GetCellAtIndex(index) as CpGachaTicketSelectPopupTableViewCell;
		if (null == cell) return;
        
        cell.OnTapCell -= OnCellTaped;
        cell.OnLongTapCell -= OnCellLongTaped;
	}

    public override ICpTableViewCell CellForRowAtIndexPath(int index)
    {
        // An index beyond the record list, or a cell of another type, yields no cell.
        if (present_list_.Count <= index)  return null;

        var cell = GetCellAtIndex(index) as CpGachaTicketSelectPopupTableViewCell;
		if (null == cell) return null;

        cell.ThemeData = present_list_[index];
        cell.ItemContainer = item_container_;
        cell.CellIndex = index;
              
        // Tap and long tap are unsubscribed first so a reused cell does not fire twice.
        cell.OnTapCell -= OnCellTaped;
        cell.OnTapCell += OnCellTaped;

        cell.OnLongTapCell -= OnCellLongTaped;
        cell.OnLongTapCell += OnCellLongTaped;
		return cell;
    }
	private void OnCellTaped(GachaActionInfo info)
	{
		if(OnTapCell != null)
			OnTapCell(info);
	}
    private void OnCellLongTaped(GachaActionInfo info)
	{
		if(OnLongTapCell != null)
			OnLongTapCell(info);
	}
	
    #endregion   // Method
}
}
