/*
 * Table controller for a login bonus detail list. Rows are created from a prefab at a fixed height
 * and filled from a list by row index. Its tap and long-tap events carry the row's data record and
 * are dropped when the table has just been scrolled. SetRecord also sizes the visible area from an
 * optional reference RectTransform before laying out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin.Unity5
{
  public class CpLoginBonusListTableViewController : CpTableViewController
  {
    const int kNumberOfIconsInLine = 1; // 1行
    [SerializeField]
    float item_height_ = 100;
    [SerializeField]
    UnityEngine.Object cell_prefab_;

    /// <summary>
    /// Optional. When set, its height defines the table area in SetRecord.
    /// </summary>
    [SerializeField]
    UnityEngine.RectTransform fix_height_target;

    List<int> index_sort_list_ = null;

    protected UnityEngine.UI.ScrollRect scroll_rect_script_;

    List<LoginBonusDetailTable.LoginBonusDetailData> info_list_;

    public event Action<LoginBonusDetailTable.LoginBonusDetailData> OnTapCell;
    public event Action<LoginBonusDetailTable.LoginBonusDetailData> OnLongTapCell;
    public List<int> IndexSortList { get { return index_sort_list_; } set { index_sort_list_ = value; } }

    /// <summary>
    /// Also caches the first ScrollRect found under target.
    /// </summary>
    public static CpLoginBonusListTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab)
    {
      var tvc = target.AddComponent<CpLoginBonusListTableViewController>();
      tvc.table_view_ = target.GetComponentInChildren<CpTableView>() as CpTableView;
      tvc.table_view_.ViewController = tvc;
      tvc.cell_prefab_ = prefab;
      tvc.scroll_rect_script_ = target.GetComponentInChildren<UnityEngine.UI.ScrollRect>() as UnityEngine.UI.ScrollRect;
      return tvc;
    }

    void Awake()
    {
    }

    bool setuped = false;
    public void SetRecord(
      List<LoginBonusDetailTable.LoginBonusDetailData> list
    )
    {
      // Area height is the target's height less 5 units, paired with a 5-unit contents bias. For
      // example, a 400-high target gives a 395-high area.
      if(fix_height_target != null)
      {
        TableView.AreaHeight = fix_height_target.rect.height - 5f;
      }
      TableView.ContentsSizeBias = 5f;

      // Skipped until the base has created its cell cache.
      if (list_cell_cache_ != null)
        HideAllCell();
      
      info_list_ = list;

      if (IndexSortList != null) {
        IndexSortList.Clear();
      }

      List<int> new_index_sort_list = new List<int>(list.Count);
      for (int i = 0; i < list.Count; i++) {
          new_index_sort_list.Add(i);
      }

      IndexSortList = new_index_sort_list;

      // Setup runs once; later calls only re-lay out with the new row count.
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
      var bc = CpLoginBonusListTableViewCell.AddComponentTo(go);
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
      var cell = GetCellAtIndex(index) as CpLoginBonusListTableViewCell;
      if (null == cell)
      {
        return;
      }

      // Removes the handlers that CellForRowAtIndexPath added, once the row has left view.
      cell.OnTapCell -= OnCellTaped;
      cell.OnLongTapCell -= this.OnCellLongTaped;
    }

    public override ICpTableViewCell CellForRowAtIndexPath(int index)
    {
      var cell = GetCellAtIndex(index) as CpLoginBonusListTableViewCell;
      if (null == cell)
      {
        return null;
      }

      // The record is taken from info_list_ by row index, so IndexSortList only decides how many
      // rows there are.
      cell.LoginBonusDetailData = info_list_[index];
      cell.CellIndex = index;
      cell.OnTapCell += OnCellTaped;
      cell.OnLongTapCell += OnCellLongTaped;
      return cell;
    }

    void OnCellTaped(LoginBonusDetailTable.LoginBonusDetailData info)
    {
      // is_scrolled_ is inherited from the base controller and suppresses the event when set. It
      // is reset after every tap, so one scroll swallows only the next tap or long tap.
      if (false == is_scrolled_ && null != this.OnTapCell)
      {
        OnTapCell(info);
      }
      is_scrolled_ = false;
    }

    void OnCellLongTaped(LoginBonusDetailTable.LoginBonusDetailData info)
    {
      if (false == is_scrolled_ && null != this.OnLongTapCell)
      {
        OnLongTapCell(info);
      }
      is_scrolled_ = false;
    }


  }
}
