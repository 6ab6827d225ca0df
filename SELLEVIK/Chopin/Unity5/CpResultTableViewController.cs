/*
 * Drives a result table view whose cell lays out reward and drop icons. AddComponentTo wires the
 * controller to the child table view, prefab and scroll rect. The table then gets its row count
 * from IndexSortList and its row height from item_height_. Open activates the view and sets up the
 * table. It then has the cell at row 0 lay out the rewards and drops, and applies the returned
 * height to the row, this object's RectTransforms and the table view's rect before laying out
 * again. Cell tap and long-tap events pass through OnCellTaped and OnCellLongTaped, which drop a
 * touch while is_scrolled_ is set. is_open_, set by Open and cleared by Close, decides whether
 * OnTweenComplete hides the object.
 */
namespace SELLEVIK.Chopin.Unity5
{
    using System;
    using System.Collections.Generic;
    using SELLEVIK.Chopin.Core;
    using UnityEngine;
    using UnityEngine.UI;

    public class CpResultTableViewController : CpTableViewController, ICpGalsalorTweenListener
    {
        /// <summary>
        /// 一行あたりのアイコン数
        /// </summary>
        private const int kNumberOfIconsInLine = 1;

        private List<int> index_sort_list_;

        // セルのプレハブ
        [SerializeField]
        private UnityEngine.Object cell_prefab_;

        /// <summary>
        /// Default row height of 110, used until Open replaces it with the height the cell
        /// computes; CellSizeForRowAtIndexPath returns this one value for every row.
        /// </summary>
        [SerializeField]
        public float item_height_ = 110;

        // 現在のスクロールバーの状況（このScrollRectがスクロールじゃなくてボタン系の場合は無効です）
        protected ScrollRect scroll_rect_script_;

        private bool is_open_;

        public static CpResultTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab)
        {
            CpResultTableViewController ret = target.AddComponent<CpResultTableViewController>();
            // GetComponentInChildren also searches target itself; registering as ViewController
            // ties the found table view back to this controller.
            ret.table_view_ = target.GetComponentInChildren<CpTableView>();
            ret.table_view_.ViewController = ret;
            ret.cell_prefab_ = prefab;

            // Stays null when neither target nor its children hold a ScrollRect.
            ret.scroll_rect_script_ = target.GetComponentInChildren<ScrollRect>();

            return ret;
        }

        /// <summary>
        /// Gets or sets the index sort list.
        /// </summary>
        /// <value>The index sort list.</value>
        public List<int> IndexSortList
        {
            get { return index_sort_list_; }
            set { index_sort_list_ = value; }
        }

        /// <summary>
        /// セル保存するとメモリが足りなくなっちゃうので最小限で
        /// </summary>
        /// <returns>The reserve cache count.</returns>
        public override int GetReserveCacheCount()
        {
            // Only one cell is kept cached, to limit memory use.
            return kNumberOfIconsInLine;
        }

        // セルのオブジェクト（コンテンツとかリセット呼んでる）を作成
        protected override GameObject CreateCell()
        {
            GameObject cell_object = Instantiate(cell_prefab_) as GameObject;

            CpResultTableViewCell cell_script = CpResultTableViewCell.AddComponentTo(cell_object);

            // Initialize must run before the first Setup, since Setup uses the objects it finds.
            cell_script.Initialize();

            return cell_script.gameObject;
        }

        //セル一つの大きさ　
        public override float CellSizeForRowAtIndexPath(int index)
        {
            return item_height_;
        }

        //! ビューに表示する行数
        public override int NumberOfRowsInSection()
        {
            // A null list gives zero rows instead of throwing.
            if (IndexSortList == null)
            {
                return 0;
            }

            return IndexSortList.Count;
        }

        /// <summary>
        /// セルの情報を表示系オブジェクトに明け渡した時
        /// </summary>
        /// <param name="index">Index.</param>
        public override void DidEndDisplayingCellForRowAtIndexPath(int index)
        {
            // The as-cast turns both a missing cell and a cell of another type into null, so
            // nothing is unsubscribed then.
            CpResultTableViewCell cell_script = GetCellAtIndex(index) as CpResultTableViewCell;
            if (null == cell_script)
            {
                return;
            }

            // Handlers are removed on hide because CellForRowAtIndexPath adds them again on each
            // display.
            cell_script.OnTapCell -= this.OnCellTaped;
            cell_script.OnLongTapCell -= this.OnCellLongTaped;
        }

        /// <summary>
        /// セルの情報を表示系オブジェクトに受け渡し、
        /// </summary>
        /// <returns>The index path.</returns>
        /// <param name="index">Index.</param>
        public override ICpTableViewCell CellForRowAtIndexPath(int index)
        {
            // An index at or past the list length yields no cell; for example, three entries and
            // index 3 returns null.
            if (IndexSortList.Count <= index)
            {
                return null;
            }

            CpResultTableViewCell cell_script = GetCellAtIndex(index) as CpResultTableViewCell;
            if (null == cell_script)
            {
                return null;
            }

            // The index is set before subscribing, so the cell's tap events report this row.
            cell_script.CellIndex = index;
            cell_script.OnTapCell += this.OnCellTaped;
            cell_script.OnLongTapCell += this.OnCellLongTaped;

            return cell_script;
        }

        //! セルコンテンツがタップされた時に呼ばれる
        public event Action<int, GameObject> OnTapCell;

        //! セルコンテンツが長押しされた時に呼ばれる
        public event Action<int> OnLongTapCell;

        public void ReSizeContentLength()
        {
        }

        /// <summary>
        /// スクロールした
        /// </summary>
        private void OnScroll()
        {
        }

        public void Open(List<CpRewardData> reward, List<CpTempAcquisition.ItemData> drop)
        {
            is_open_ = true;
            gameObject.SetActive(true);
            // 初期化
            gameObject.GetComponent<CpTableView>().Setup();
            gameObject.GetComponent<CpTableView>().UpdateLayout();

            // Only the row 0 cell receives the data. Its Setup returns 100 when both lists are
            // empty and 200 whenever drops are shown; with rewards only, the height depends on the
            // last reward row.
            CpResultTableViewCell cell_info = GetCellAtIndex(0) as CpResultTableViewCell;
            // The first cell's Setup returns its height, which becomes the row, mask and content
            // height.
            item_height_ = cell_info.Setup(reward, drop);

            //Mask等の大きさ調整
            RectTransform[] hight = this.gameObject.GetComponents<RectTransform>();
            foreach (RectTransform mask in hight)
            {
                Vector2 mask_size = mask.sizeDelta;
                mask_size.y = item_height_;
                mask.sizeDelta = mask_size;
            }

            RectTransform content_rect = (this.gameObject.GetComponent<CpTableView>()).GetComponent<RectTransform>();
            Vector2 content_size = content_rect.sizeDelta;
            content_size.y = item_height_;
            content_rect.sizeDelta = content_size;

            // ReLayout and UpdateLayout run after the sizes change so the table uses the new
            // item_height_ and content height.
            this.gameObject.GetComponent<CpTableView>().ReLayout();
            this.gameObject.GetComponent<CpTableView>().UpdateLayout();
        }

        public void Close()
        {
            // Only the flag changes here; the object is hidden later, when OnTweenComplete sees
            // the flag cleared.
            is_open_ = false;
        }

        public void OnCompleteOpen()
        {
        }

        private void OnCellTaped(int index)
        {

			// is_scrolled_ is inherited; while it is true, a scroll has happened since the last
			// handled touch and the tap is not passed on.
			if (this.is_scrolled_ == false) {
				if (OnTapCell != null) {
					//コメントの問い合わせあるかもなので
					CpCellManageInfo cell_manage = GetCellManageInfoAtIndex (index);
					((Component)cell_manage.CellScript).gameObject.SetActive (false);
					// Listeners receive the row index and the cell's GameObject, which has already
					// been deactivated.
					OnTapCell (index, ((Component)cell_manage.CellScript).gameObject);
				}
			}

			// The scroll flag is reset after every tap, so only the first tap after scrolling is
			// ignored.
			this.is_scrolled_ = false;
        }

        private void OnCellLongTaped(int index)
        {
            if (this.is_scrolled_ == false)
            {
                if (OnLongTapCell != null)
                {
                    // Unlike a tap, a long tap passes only the index and leaves the cell visible.
                    OnLongTapCell(index);
                }
            }

            this.is_scrolled_ = false;
        }

        // _/_/_/_/_/_/_/_/_/_/_/_/_/_/ICpGalsalorTweenListener実装メソッド_/_/_/_/_/_/_/_/_/_/_/_/_/_/

        public void OnTweenStart(CpGalsalorTween context)
        {
        }

        public void OnTweenUpdate(float value, CpGalsalorTween context)
        {
        }

        public void OnTweenComplete(CpGalsalorTween context)
        {
            // The layout is refreshed after every tween, whether the view stays open or is about
            // to be hidden.
            gameObject.GetComponent<CpTableView>().UpdateLayout();
            if (is_open_ == false)
            {
                // After a tween ends, the view is hidden unless it is marked open.
                gameObject.SetActive(false);
            }
        }

        public void OnTweenPause(CpGalsalorTween context)
        {
        }
    }
}
