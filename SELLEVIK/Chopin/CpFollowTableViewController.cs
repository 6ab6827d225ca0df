/*
 * Supplies a CpTableView with follower rows: it builds cells from a prefab, gives each row its
 * FollowerInfo and forwards cell tap, long-tap and layout events. AddComponentTo wires the
 * controller to the child table view and ScrollRect. SetRecord then replaces the data and runs
 * TableView.Setup the first time there are rows, and ReLayout after that. CellForRowAtIndexPath
 * and DidEndDisplayingCellForRowAtIndexPath attach and detach cell events as cells come into and
 * go out of view. Taps are dropped while the inherited is_scrolled_ flag is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// フォロー機能のテーブル
    /// </summary>
    public class CpFollowTableViewController : CpTableViewController
    {
        /// <summary>
        /// セルプレハブ.
        /// </summary>
        [SerializeField]
        UnityEngine.Object cell_prefab_;

        /// <summary>
        /// 現在日付.
        /// </summary>
        long current_date_;

		/// <summary>
		/// scrollRectスクリプト.
		/// </summary>
		protected UnityEngine.UI.ScrollRect scroll_rect_script_;

        /// <summary>
        /// ランクプレイヤー情報.
        /// </summary>
        List<FollowerInfo> info_list_;

        /// <summary>
        /// 初期化されているか.
        /// </summary>
        bool setuped = false;

        /// <summary>
        /// Every row uses this fixed height, whatever its index.
        /// </summary>
        [SerializeField]
        float item_height_ = 100f;
        /// <summary>
        /// Rows per line. With 1, the row count equals the item count.
        /// </summary>
        readonly int kNumberOfIconsInLine = 1;

        /// <summary>
        /// 親テーブルサイズが連携していないときは手動指定
        /// </summary>
        [SerializeField]
        RectTransform fix_height_target;

        /// <summary>
        /// 表示順のインデックスリスト
        /// </summary>
        public List<int> IndexSortList { get; set; }

        /// <summary>
        /// セル押した時のイベント.
        /// </summary>
        public event Action<FollowerInfo> OnTapCell;

        /// <summary>
        /// セルを長押しした時のイベント
        /// </summary>
        public event Action<FollowerInfo> OnLongTapCell;

        /// <summary>
        /// レイアウトタイミングイベント.
        /// </summary>
        /// <remarks>Event to modify the table cell according to the processing on the user side.</remarks>
        public event Action<CpFollowTableViewCell> OnLayoutEvent;

        #region Constructor

        /// <summary>
        /// 生成.
        /// </summary>
        /// <remarks>
        /// ターゲットコンポーネント経由で生成してください。
        /// </remarks>
        /// <para>ja:</para>
        /// <para>ターゲットコンポーネント経由で生成してください。</para>
        public static CpFollowTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab)
        {
            // The controller registers itself as the table view's ViewController, which the table
            // view calls back for row counts, sizes and cells. A CpTableView child must therefore
            // exist.
            var controller = target.AddComponent<CpFollowTableViewController>();
            controller.table_view_ = target.GetComponentInChildren<CpTableView>();
            controller.table_view_.ViewController = controller;
            controller.cell_prefab_ = prefab;

            controller.scroll_rect_script_ = target.GetComponentInChildren<UnityEngine.UI.ScrollRect>();

            return controller;
        }

        #endregion

        /// <summary>
        /// ランキング全体の上部へ移動
        /// これをしないとスクロールビューを開く度に下部の位置が前回の位置にスクロールしちゃう
        /// </summary>
        public void StopMovementAndReset()
        {
            //この場ですぐにとれないことがあるケース対処
            if (this.scroll_rect_script_ == null)
            {
                // The ScrollRect is looked up again when it was not found at creation time.
                this.scroll_rect_script_ = GetComponentInChildren<UnityEngine.UI.ScrollRect>();
            }

            if (this.scroll_rect_script_ != null)
            {
                this.scroll_rect_script_.StopMovement();
                // Moving to normalized 1 shows the top of the list.
                this.scroll_rect_script_.verticalNormalizedPosition = 1f;
            }
        }

        /// <summary>
        /// ランク一覧を新規に更新
        /// </summary>
        /// <param name="list">List.</param>
        /// <param name="currentDate">Current date.</param>
        public void SetRecord(List<FollowerInfo> list, long current_date)
        {
            // フィックスサイズのコントローラーならサイズを適用する
            if (this.fix_height_target != null)
            {
                // With a fixed height target, the table area is that rect's height minus 10. For
                // example, 610 becomes 600.
                TableView.AreaHeight = this.fix_height_target.rect.height - 10;
            }

            this.current_date_ = current_date;
            
            // リセット
            if (this.list_cell_cache_ != null)
            {
                // Cells are hidden only when the cell cache exists, which is never the case before
                // the first Setup.
                this.HideAllCell();
            }
            this.info_list_ = list;

            if (this.IndexSortList != null)
            {
                this.IndexSortList.Clear();
            }

            // The display order is rebuilt as 0..n-1 each time, so for 3 records IndexSortList is
            // [0, 1, 2]. Its count drives NumberOfRowsInSection.
            List<int> index_list = new List<int>(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                index_list.Add(i);
            }
            this.IndexSortList = index_list;

            if (this.info_list_.Count > 0)
            {
                this.TableView.gameObject.SetActive(true);
                // 初期化処理
                if (!setuped)
                {
                    // Setup runs only once per controller, on the first non-empty list. An empty
                    // first list just hides the view and leaves setuped false.
                    setuped = true;
                    TableView.Setup();
                    this.Setup();
                }
                else
                {
                    // 再レイアウト
                    TableView.ReLayout();
                }
            }
            else
            {
                // An empty list hides the table view, and no re-layout runs.
                this.TableView.gameObject.SetActive(false);
            }
        }

        #region Override

        /// <summary>
        /// セル生成.
        /// </summary>
        protected override GameObject CreateCell()
        {
            // The prefab instance gets a CpFollowTableViewCell component here unless the prefab
            // already carries one.
            var cellObj = Instantiate(cell_prefab_) as GameObject;

            var cell = CpFollowTableViewCell.AddComponentTo(cellObj);

            return cell.gameObject;
        }

        /// <summary>
        /// セルサイズ設定.
        /// </summary>
        public override float CellSizeForRowAtIndexPath(int index)
        {
            return item_height_;
        }

        /// <summary>
        /// 表示数設定
        /// </summary>
        /// <returns>The of rows in section.</returns>
        public override int NumberOfRowsInSection()
        {
            // Rows are counted with ceiling division. With 7 items and 1 per line, (7 + 0) / 1 is
            // 7 rows, and 2 per line would give (7 + 1) / 2, which is 4.
            if (this.IndexSortList == null)
            {
                return 0;
            }

            // 枠の表示数を設定します
            // 順位の設定方法に影響するので、アイコン数と連携
            return (this.IndexSortList.Count + (kNumberOfIconsInLine - 1)) / kNumberOfIconsInLine;
        }

        /// <summary>
        /// 非表示レイアウト設定
        /// </summary>
        /// <param name="index">Index.</param>
        public override void DidEndDisplayingCellForRowAtIndexPath(int index)
        {
            // Indexes past the data are ignored, so a cell leaving view after the list has shrunk
            // is left alone.
            if (this.info_list_.Count <= index)
            {
                return;
            }

            // Handlers are detached when a cell leaves view, so a reused cell does not forward
            // events to this controller while it is off screen.
            var cell = this.GetCellAtIndex(index) as CpFollowTableViewCell;
            if (cell == null)
            {
                return;
            }

            // コールバックイベント削除.
            cell.OnLayout -= this.OnLayout;
            cell.OnTapCell -= this.OnCellTaped;
            cell.OnLongTapCell -= OnCellLongTaped;
        }

        /// <summary>
        /// 表示項目レイアウト設定
        /// </summary>
        /// <param name="index">index.</param>
        public override ICpTableViewCell CellForRowAtIndexPath(int index)
        {
            if (this.info_list_.Count <= index)
            {
                return null;
            }

            var cell = this.GetCellAtIndex(index) as CpFollowTableViewCell;
            if (cell == null)
            {
                return null;
            }

            // CurrentDate and FollowerInfo are set here, before Layout reads them.
            cell.CurrentDate = this.current_date_;
            cell.FollowerInfo = info_list_[index];

            cell.CellIndex = index;

            // GCのGarbageを減らすためのコールバック再生成回避
            cell.OnLayout -= this.OnLayout;
            cell.OnTapCell -= this.OnCellTaped;
            cell.OnLongTapCell -= this.OnCellLongTaped;

            // Because each handler is removed before it is added, a reused cell holds each handler
            // exactly once.
            cell.OnTapCell += this.OnCellTaped;
            cell.OnLongTapCell += this.OnCellLongTaped;
            cell.OnLayout += this.OnLayout;

            return cell;
        }

        #endregion

        /// <summary>
        /// Passes a laid-out cell to OnLayoutEvent listeners so they can change it, for example by
        /// setting the job icon.
        /// </summary>
        void OnLayout(CpFollowTableViewCell cell)
        {
            if (this.OnLayoutEvent != null)
            {
                this.OnLayoutEvent(cell);
            }
        }

        void OnCellTaped(FollowerInfo info)
        {
            // スクロール中はいかなるボタンも無効とする
            if (!this.is_scrolled_ && OnTapCell != null)
            {
                // A tap that ends a scroll is swallowed. The flag is cleared either way, so only
                // the first tap after scrolling is lost.
                OnTapCell(info);
            }

            this.is_scrolled_ = false;
        }

        void OnCellLongTaped(FollowerInfo info)
        {
            // スクロール中はいかなるボタンも無効とする
            if (!this.is_scrolled_ && this.OnLongTapCell != null)
            {
                this.OnLongTapCell(info);
            }

            // A long press resets is_scrolled_ the same way, so a tap or long press after
            // scrolling gets through.
            this.is_scrolled_ = false;
        }
    }
}
