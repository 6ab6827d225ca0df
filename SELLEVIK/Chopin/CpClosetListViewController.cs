/*
 * Acts as the data source and event hub for a closet-set table view. AddComponentTo attaches the
 * controller, registers it with the CpTableView found under the target and sets up an empty index
 * list. The row count comes from the index list, while names, power totals and thumbnails are read
 * from the closet container at the same index. Cells are built from a prefab and bound to a row
 * index while shown. Their taps are forwarded through OnCellTaped to the OnTapCell event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpClosetListViewController : CpTableViewController
    {
        protected Sprite invalid_job_icon_;
        protected GameObject cell_prefab_;
        /// <summary>
        /// Its count alone sets the row count, so rows appear only after callers fill it through
        /// IndexList.
        /// </summary>
        protected List<int> index_list_;

        protected Func<int, string> get_thumbnail_path_function_;
        protected Action<CpBaseItemThumbnailInfo> request_thumbnail_func_;

        protected CpClosetContainer closet_container_;

        /// <summary>
        /// Holds -1 until the first tap; after that it is the index last passed to OnCellTaped.
        /// </summary>
        protected int now_selected_index_ = -1;
        
        public event Action<int> OnTapCell;

        /// <summary>
        /// The target needs a CpTableView in itself or its children, or the ViewController
        /// assignment fails. Capacity only presizes the list, so the list still starts with 0 rows.
        /// </summary>
        public static CpClosetListViewController AddComponentTo(GameObject target, GameObject prefab, int capacity)
        {
            var data = target.AddComponent<CpClosetListViewController>();
            data.table_view_ = target.GetComponentInChildren<CpTableView>();
            data.index_list_ = new List<int>(capacity);

            data.table_view_.ViewController = data;
            data.cell_prefab_ = prefab;
            return data;
        }

        /// <summary>
        /// ClosetContainer must be set first. An index of -1, or one equal to List.Count, returns
        /// false before the list is read.
        /// </summary>
        public bool IsValidSet(int index)
        {
            if (index < 0)
            {
                return false;
            }

            if (index >= closet_container_.List.Count)
            {
                return false;
            }

            return closet_container_.List[index].IsValid();
        }

        public string GetSetNameAtIndex(int index)
        {
            return closet_container_.List[index].ClosetName;
        }

        public string GetJobNameAtIndex(int index)
        {
            return closet_container_.List[index].MainJobName;
        }

        public string GetTotalValueAtIndex(int index)
        {
            return closet_container_.List[index].TotalPower.ToString();
        }
        
        /// <summary>
        /// The invalid job icon is passed back at once when no request function is set or the set
        /// fails IsValidSet. Otherwise the callback travels inside the thumbnail info and is left
        /// to the request function.
        /// </summary>
        public void RequestThumbnail(int index, Action<Sprite, object> callback)
        {
            if (null == request_thumbnail_func_)
            {
                callback.Invoke(invalid_job_icon_, true);
                return;
            }

            if (false == IsValidSet(index))
            {
                callback.Invoke(invalid_job_icon_, true);
                return;
            }

            // GetThumbnailPathFunction must be set whenever RequestThumbnailFunction is, since
            // only the latter is checked for null.
            var info = new CpBaseItemThumbnailInfo(get_thumbnail_path_function_(closet_container_.List[index].MainJobId), callback, null);
            request_thumbnail_func_(info);
        }

        public Color GetValidSetColor()
        {
            return Color.black;
        }

        public Color GetInValidSetColor()
        {
            return Color.black;
        }

        public Color GetValidColor()
        {
            return Color.white;
        }

        public Color GetInValidColor()
        {
            return Color.gray;
        }

        /// <summary>
        /// A prefab without CpClosetListViewCell gets one added, so every created cell can report
        /// taps and read data through this controller.
        /// </summary>
        protected override GameObject CreateCell()
        {
            var obj = GameObject.Instantiate(cell_prefab_);
            var cell = obj.GetComponent<CpClosetListViewCell>();
            if (null == cell)
            {
                cell = CpClosetListViewCell.AddComponentTo(obj);
            }

            cell.ClosetListController = this;
            // Removing before adding keeps exactly one subscription, so a cell set up twice still
            // raises one tap.
            cell.OnTapCell -= OnCellTaped;
            cell.OnTapCell += OnCellTaped;

            return cell.gameObject;
        }

        public override int GetReserveCacheCount()
        {
            return 30;
        }

        public override float CellSizeForRowAtIndexPath(int index)
        {
            return 128f;
        }

        public override int NumberOfRowsInSection()
        {
            if (null == index_list_)
            {
                return 0;
            }
            return index_list_.Count;
        }

        /// <summary>
        /// Unsubscribing and resetting the index to -1 stops an off-screen cell from reporting taps
        /// under its old row.
        /// </summary>
        public override void DidEndDisplayingCellForRowAtIndexPath(int index)
        {
            var cell = GetCellAtIndex(index) as CpClosetListViewCell;
            if (null == cell)
            {
                return;
            }

            cell.OnTapCell -= OnCellTaped;
            cell.ClosetIndex = -1;

            return;
        }

        /// <summary>
        /// Reattaches the handler removed when the cell went off screen and binds the cell to its
        /// new row.
        /// </summary>
        public override void WillDisplayCellForRowAtIndexPath(int index)
        {
            var cell = GetCellAtIndex(index) as CpClosetListViewCell;
            if (null == cell)
            {
                return;
            }

            cell.OnTapCell -= OnCellTaped;
            cell.OnTapCell += OnCellTaped;
            cell.ClosetIndex = index;
        }

        public override ICpTableViewCell CellForRowAtIndexPath(int index)
        {
            var cell = GetCellAtIndex(index) as CpClosetListViewCell;
            if (null == cell)
            {
                return null;
            }

            cell.ClosetIndex = index;
            return cell;
        }

        protected void OnCellTaped(int closet_index)
        {
            now_selected_index_ = closet_index;
            if (null != OnTapCell)
            {
                OnTapCell(now_selected_index_);
            }
        }

        public Sprite InValidJobIcon
        {
            get { return invalid_job_icon_; }
            set { invalid_job_icon_ = value; }
        }

        public List<int> IndexList
        {
            get {return index_list_;}
        }

        public Func<int, string> GetThumbnailPathFunction
        {
            set { get_thumbnail_path_function_ = value; }
        }

        public Action<CpBaseItemThumbnailInfo> RequestThumbnailFunction
        {
            get { return request_thumbnail_func_; }
            set { request_thumbnail_func_ = value; }
        }

        public CpClosetContainer ClosetContainer
        {
            set { closet_container_ = value; }
        }
    }

}
