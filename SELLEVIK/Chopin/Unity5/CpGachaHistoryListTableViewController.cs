/*
 * Feeds gacha history entries to a CpTableView. AddComponentTo attaches the controller, links it
 * both ways with the child table view and stores the cell prefab. SetRecord keeps the list and
 * builds the index list 0..n-1. It runs the table's Setup on the first call and ReLayout after
 * that. The table view then asks for row count, height and cells through the data source
 * overrides. Each shown cell is filled from list_ by index, and its tap and long-tap events are
 * forwarded to this controller's own events.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SELLEVIK.Chopin.Unity5 {
/// <summary>履歴ガチャのテーブルビューコントローラ</summary>
public class CpGachaHistoryListTableViewController : CpTableViewController {
    //---------------
    // Submit event
    //---------------
    public event Action<CpGachaHistoryListInfo> OnTapCell;
    public event Action<CpGachaHistoryListInfo> OnLongTapCell;

    // ソートリストのプロパティ
    public List<int> IndexSortList { get { return index_sort_list_; } set { index_sort_list_ = value; } }

    // リストアイテム数（横一行あたりのアイテム数）
    private const int kNumberOfIconsInLine = 1;

    /// <summary>
    /// Cloned by CreateCell for each new cell; AddComponentTo sets it.
    /// </summary>
    [SerializeField]
    private UnityEngine.Object cell_prefab_;

    // リストサイズの管理用
    private List<int> index_sort_list_ = null;

    // リストアイテム一つのサイズ
    [SerializeField]
    private float item_height_ = 100.0f;

    // 画面全体リストのデータ
    private List<CpGachaHistoryListInfo> list_ = null;

    /// <summary>
    /// Makes the first SetRecord do the full setup and later calls only relayout.
    /// </summary>
    private bool setuped = false;

    /// <summary>
    /// テーブルビューコントローラの登録
    /// </summary>
    public static CpGachaHistoryListTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab) {
        // Links table_view_ to the first CpTableView under target and points that view's
        // ViewController back at this controller.
        var ctrl = target.AddComponent<CpGachaHistoryListTableViewController> ();
        //モジュールテーブルビューの取得
        ctrl.table_view_ = target.GetComponentInChildren<CpTableView> ();
        ctrl.table_view_.ViewController = ctrl;

        //セルのプレハブを設定する
        ctrl.cell_prefab_ = prefab;

        return ctrl;
    }

    void Awake() {
    }

    public void SetRecord(List<CpGachaHistoryListInfo> list) {
        // Hides the cells showing the previous data before the list is replaced.
        if (list_cell_cache_ != null) {
            HideAllCell();
        }

        //リストデータ
        list_ = list;

        //リストサイズの初期化
        if (IndexSortList != null) {
            IndexSortList.Clear ();
        }

        // Indexes 0..n-1 in list order, so 3 entries give [0, 1, 2]. Its count sets the number of
        // rows.
        List<int> ids = new List<int> (list.Count);
        for (int i = 0; i < list.Count; i++) {
            ids.Add (i);
        }
        IndexSortList = ids;

        if (!setuped) {
            setuped = true;
            TableView.Setup ();
            Setup ();
        } else {
            TableView.ReLayout ();
        }
    }

    void OnDisable() {
    }

    /// <summary>リストセルの新規作成</summary>
    protected override GameObject CreateCell() {
        if (cell_prefab_ == null) {
        }

        var obj = Instantiate(cell_prefab_) as GameObject;
        var ctrl = CpGachaHistoryListTableViewCell.AddComponentTo (obj);

        return ctrl.gameObject;
    }

    #region Implementation of Chopin.ICpTableViewDataSource

    /// <summary>リスト一つあたりのサイズを返す</summary>
    public override float CellSizeForRowAtIndexPath(int index) {
        return item_height_;
    }

    /// <summary>行数を返す</summary>
    public override int NumberOfRowsInSection() {
        if (IndexSortList == null) {
            return 0;
        }

        // With one item per line the row count equals the index count; a null index list gives 0.
        return IndexSortList.Count / kNumberOfIconsInLine;
    }

    /// <summary>CellがScrollRectの領域から外れるときに呼ばれる</summary>
    public override void DidEndDisplayingCellForRowAtIndexPath(int index) {
        // Handlers are removed when a cell scrolls out, so a reused cell stops forwarding events
        // for its old row.
        CpGachaHistoryListTableViewCell cell = GetCellAtIndex(index) as CpGachaHistoryListTableViewCell;
        if (null == cell) {
            return;
        }

        //------------
        // Unsubscribe
        //------------
        cell.OnTapCell -= this.OnCellTaped;
        cell.OnLongTapCell -= this.OnCellLongTaped;
    }

    /// <summary>Cellの情報を設定して返す</summary>
    public override ICpTableViewCell CellForRowAtIndexPath(int index) {
        CpGachaHistoryListTableViewCell cell = GetCellAtIndex(index) as CpGachaHistoryListTableViewCell;
        if (null == cell) {
            return null;
        }

        // Reads list_ directly by row index, not through IndexSortList.
        cell.Info = list_ [index];
        cell.CellIndex = index;

        //------------
        // Unsubscribe
        //------------
        cell.OnTapCell -= this.OnCellTaped;

        //------------
        // Submit Event
        //------------
        cell.OnTapCell += this.OnCellTaped;
        // The tap handler is removed and then added so it stays subscribed once. The long-tap
        // handler is added here and removed when the cell leaves the view.
        cell.OnLongTapCell += this.OnCellLongTaped;
        return cell;
    }

    #endregion

    /// <summary>
    /// CpGachaHistoryListTableViewCell:OnTapCell
    /// </summary>
    private void OnCellTaped(CpGachaHistoryListInfo info) {
        if (OnTapCell != null) {
            OnTapCell (info);
        }
    }

    /// <summary>
    /// CpGachaHistoryListTableViewCell:OnLongTapCell
    /// </summary>
    private void OnCellLongTaped(CpGachaHistoryListInfo info) {
        if (OnLongTapCell != null) {
            OnLongTapCell (info);
        }
    }
}
}
