/*
 * Feeds a list of ability rows to the shared table view. It reports a fixed row height and the row
 * count, creates cells from a prefab, fills each cell with its row data when shown, and relays the
 * cell's thumbnail, tap and long-tap events through its own events. SetRecord replaces the data
 * and is what provides rows. The first call sets the table up; later calls re-lay it out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin.Unity5
{
  public class CpEvolutionAbilityLotterylistTableViewController : CpTableViewController
  {
    const int kNumberOfIconsInLine = 1; // 1行
    [SerializeField]
    float item_height_ = 100;
    [SerializeField]
    UnityEngine.Object cell_prefab_;

    /// <summary>
    /// Row order as indexes into present_list_. SetRecord fills it in identity order, and its count
    /// sets the number of rows.
    /// </summary>
    List<int> index_sort_list_ = null;
    
    List<CpEvolutionAbilityLotterylist.CellInfo> present_list_;

    public event Action<int> OnTapCell;
    public event Action<int> OnLongTapCell;
    public event Action<CpEvolutionAbilityLotterylistTableViewCell, CpEvolutionAbilityLotterylist.CellInfo> OnChangeThumbnailEvent;

    public List<int> IndexSortList { get { return index_sort_list_; } set { index_sort_list_ = value; } }

    /// <summary>
    /// Expects a CpTableView somewhere under target and links it back to this controller.
    /// </summary>
    public static CpEvolutionAbilityLotterylistTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab)
    {
      var tvc = target.AddComponent<CpEvolutionAbilityLotterylistTableViewController>();
      tvc.table_view_ = target.GetComponentInChildren<CpTableView>();
      tvc.table_view_.ViewController = tvc;
      tvc.cell_prefab_ = prefab;
      return tvc;
    }

    void Awake()
    {
    }

    bool setuped = false;
    public void SetRecord(
      List<CpEvolutionAbilityLotterylist.CellInfo> list
    )
    {
      if (list_cell_cache_ != null)
        HideAllCell();
      
      present_list_ = list;

      // The previous list object is cleared before being replaced, so any caller still holding it
      // sees it empty.
      if (IndexSortList != null) {
        IndexSortList.Clear();
      }

      // Builds an identity order: for 3 entries this gives [0, 1, 2], and NumberOfRowsInSection
      // then returns 3 / 1 = 3.
      List<int> new_index_sort_list = new List<int>(list.Count);
      for (int i = 0; i < list.Count; i++) {
          new_index_sort_list.Add(i);
      }

      IndexSortList = new_index_sort_list;

      // Full setup runs once, with the table view set up before the controller. Later records only
      // trigger ReLayout.
      if (!setuped)
      {
        setuped = true;
        TableView.Setup();
        Setup();
      } else
      {
        TableView.ReLayout();
      }
    }

    void OnDisable()
    {
    }

    protected override GameObject CreateCell()
    {
      if (cell_prefab_ == null)
      {
      }
      var go = Instantiate(cell_prefab_) as GameObject;
      var bc = CpEvolutionAbilityLotterylistTableViewCell.AddComponentTo(go);
      return bc.gameObject;
    }
  
    public override float CellSizeForRowAtIndexPath(int index)
    {
        return item_height_;
    }
          
    public override int NumberOfRowsInSection()
    {
      if (index_sort_list_ == null)
      {
        return 0;
      }
        
      return index_sort_list_.Count / kNumberOfIconsInLine;
    }

    public override void DidEndDisplayingCellForRowAtIndexPath(int index)
    {
      var cell = GetCellAtIndex(index) as CpEvolutionAbilityLotterylistTableViewCell;
      if (null == cell)
      {
        return;
      }

      // Detaches the handlers when a cell leaves view, so a reused cell does not report for its
      // old row.
      cell.OnChangeThumbnail -= OnChangeThumbnail;
      cell.OnTapCell -= OnCellTaped;
      cell.OnLongTapCell -= OnCellLongTaped;
    }

    public override ICpTableViewCell CellForRowAtIndexPath(int index)
    {
      var cell = GetCellAtIndex(index) as CpEvolutionAbilityLotterylistTableViewCell;
      if (null == cell)
      {
        return null;
      }

      // Row data is read from present_list_ directly by row index. Each handler is removed before
      // it is added, so a cell shown again keeps exactly one subscription.
      cell.CellInfo = present_list_[index];
      cell.CellIndex = index;
      cell.OnChangeThumbnail -= OnChangeThumbnail;
      cell.OnChangeThumbnail += OnChangeThumbnail;
      cell.OnTapCell -= OnCellTaped;
      cell.OnTapCell += OnCellTaped;
      cell.OnLongTapCell -= OnCellLongTaped;
      cell.OnLongTapCell += OnCellLongTaped;
      return cell;
    }

    void OnChangeThumbnail(CpEvolutionAbilityLotterylistTableViewCell cell, CpEvolutionAbilityLotterylist.CellInfo info)
    {
      if (OnChangeThumbnailEvent != null)
      {
        OnChangeThumbnailEvent(cell, info);
      }
    }

    void OnCellTaped(int aid)
    {
      if (null != OnTapCell)
      {
        OnTapCell(aid);
      }
    }

    void OnCellLongTaped(int aid)
    {
      if (null != this.OnLongTapCell)
      {
        OnLongTapCell(aid);
      }
    }
  }
}
