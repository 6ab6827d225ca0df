/*
 * Keeps a long scrolling Unity UI list light by creating and placing only the rows near the
 * current scroll offset under a ScrollRect content root, with a CpTableViewController supplying
 * the row count, row sizes and cell objects. Setup must run once first: it resolves the
 * RectTransforms, installs one set of per-direction delegates through ChangeViewMode, sums the row
 * sizes, sizes the content root and resets the scroll position. Each frame, Update runs
 * UpdateLayout, which maps the content offset to a first visible row through get_cell_from_index_.
 * When that row changes, UpdateLayout hides rows that left the window, places rows that entered it
 * through repositioning_cell_func_ and notifies the controller. ScrollEventDelegate then reports
 * movement to the controller and to the optional scroll bar. list_prev_, last_show_index_ and
 * prev_position_ carry the displayed window from one frame to the next.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using System.Linq;

    using UnityEngine;
    using UnityEngine.UI;


    /// <summary>
    /// CpTableView
    /// </summary>
    public class CpTableView : MonoBehaviour
    {
        /// <summary>
        /// スクロール許可領域
        /// </summary>
        public enum ViewMode : int
        {
            VerticalUpToDown,	// 縦
            VerticalDownToUp,	// 縦
            HorizontalLeftToRight,		// 横
            HorizontalRightToLeft,		// 横
            /// <summary>
            /// ChangeViewMode has no case for Chat, so it returns false for it and installs no
            /// delegates.
            /// </summary>
            Chat,
		}

        /// <summary>
        /// ビューコントローラ
        /// </summary>
        [SerializeField] protected CpTableViewController controller_;

        /// <summary>
        /// 表示領域開始時のルートトランスフォーム
        /// </summary>
        [SerializeField] protected Transform hide_contents_root_;

        /// <summary>
        /// コンテンツルート
        /// </summary>
        [SerializeField] protected GameObject contents_root_;

        /// <summary>
        /// スクロールエリアスクリプト
        /// </summary>
        [SerializeField] protected ScrollRect scroll_rect_script_;

        /// <summary>
        /// 親アンカートランスフォーム
        /// </summary>
        protected RectTransform rect_trans_table_view_;
        /// <summary>
        /// RectTransform of contents_root_, resolved in Setup; it is the node that scrolls, and
        /// every mode reads its anchoredPosition as the scroll offset.
        /// </summary>
        protected RectTransform rect_trans_contents_root_;
        /// <summary>
        /// Parent for placed cells; Setup falls back to the contents root when none is assigned in
        /// the inspector.
        /// </summary>
        [SerializeField] protected RectTransform rect_trans_cell_root_;

        /// <summary>
        /// 自分自身のトランスフォーム
        /// </summary>
        [SerializeField] protected RectTransform self_transform_;

        /// <summary>
        /// Mode applied by Setup; ChangeViewMode does not write this field.
        /// </summary>
        protected ViewMode view_mode_ = ViewMode.VerticalUpToDown;
		/// <summary>
		/// Set at the end of Setup; UpdateLayout and ReLayout do nothing until then, and Setup runs
		/// its body only once.
		/// </summary>
		protected bool is_setuped_ = false;

        /// <summary>
        /// Added to the summed row sizes in CalculateViewInfo and subtracted from the lower scroll
        /// limit in RoundPosition_Vercital; a new value takes effect at the next CalculateViewInfo,
        /// for example through ReLayout.
        /// </summary>
        protected float contents_size_bias_ = 0;
        /// <summary>
        /// Bias plus the sizes of all rows, from CalculateViewInfo; every mode's cell placement
        /// starts half of this value away from the cell root's origin.
        /// </summary>
        protected float total_contents_size_ = 0;
        /// <summary>
        /// Length actually given to the content root: the total, plus the area length minus the
        /// first row's size when centered.
        /// </summary>
        protected float real_contents_size_ = 0;
        protected float any_cell_size_ = 0;
		/// <summary>
		/// Rows shown after the last window change; created in Setup, emptied by
		/// ResetScrollableArea, and compared with each new window to find the rows entering and
		/// leaving it.
		/// </summary>
		protected List<int> list_prev_;

        /// <summary>
        /// セルのずれ更新関数
        /// </summary>
        protected Action<int, int, IEnumerable<int>> repositioning_cell_func_;

        /// <summary>
        /// コンテンツアンカーの設定
        /// </summary>
        protected Action setup_contents_anchor_func_;

        /// <summary>
        /// スクロールの初期化
        /// </summary>
        protected Func<Vector2> get_scroll_reset_position_func_;

        /// <summary>
        /// 座標の丸め込み関数
        /// </summary>
        protected Func<Vector2, Vector2> round_position_func_;

        /// <summary>
        /// セルのインデックスから表示できるセルを求める
        /// </summary>
        protected Func<int> get_cell_from_index_;

        /// <summary>
        /// 領域のサイズを取得
        /// </summary>
        protected Func<float> get_area_size_;

        /// <summary>
        /// 表示領域の変位
        /// </summary>
        [SerializeField] protected float area_width_ = 1.0f;
        /// <summary>
        /// Together with area_width_ this becomes the table view's sizeDelta in both anchor setups,
        /// and the one along the scroll direction is what AreaSize returns.
        /// </summary>
        [SerializeField] protected float area_height_ = 1.0f;

        /// <summary>
        /// 最後に表示を切り替えたセル
        /// </summary>
        protected int last_show_index_ = -1;

        /// <summary>
        /// 最後のスクロール位置
        /// </summary>
        protected Vector2 last_scroll_position_ = Vector2.zero;

        /// <summary>
        /// Optional scroll bar, assigned through TableViewBarScript; it is notified only while a
        /// tap is held.
        /// </summary>
        protected CpTableViewBar tableview_bar_script_;

        /// <summary>
        /// ドラッグ中かどうか
        /// </summary>
        protected bool is_dragging_ = false;

        /// <summary>
        /// 現在のスクロール位置を記録
        /// </summary>
        protected Vector2 remember_scroll_position_;

		/// <summary>
		/// どの位置に要素を持ってくるか
		/// </summary>
		protected bool is_centered_ = false;

        /// <summary>
        /// 表示モードを切り替えます
        /// </summary>
        public bool ChangeViewMode(ViewMode view_mode, bool is_update = true)
        {
            // The SetupEnvironment methods write anchors on rect_trans_contents_root_, so Setup
            // must already have resolved that field; Chat and any unlisted value fall to default
            // and return false with nothing changed.
            switch (view_mode)
            {
                default:
                    return false;

                case ViewMode.VerticalUpToDown:
                    SetupEnvironmentVerticalUpToDown();
                    break;
                case ViewMode.VerticalDownToUp:
                    SetupEnvironmentVerticalDownToUp();
                    break;

                case ViewMode.HorizontalLeftToRight:
                    SetupEnvironmentHorizontalLeftToRight();
                    break;
                case ViewMode.HorizontalRightToLeft:
                    SetupEnvironmentHorizontalRightToLeft();
                    break;
            }

            // With is_update, the same recalculate, resize and reset steps as ReLayout run, so the
            // content length matches the new direction before any cell is placed.
            if (is_update)
            {
                CalculateViewInfo();
                SetupScrollableArea();
                ResetScrollableArea();
            }
            return true;
        }

        /// <summary>
        /// Sums every row's size on top of the bias. Example: bias 0 and rows of 100, 120 and 80
        /// give 300; with no rows the total is just the bias.
        /// </summary>
        protected void CalculateViewInfo()
        {
            total_contents_size_ = contents_size_bias_;
            int index = 0;
            int size = controller_.NumberOfRowsInSection();
            while (index < size)
            {
                any_cell_size_ = controller_.CellSizeForRowAtIndexPath(index);
                total_contents_size_ += any_cell_size_;
                ++index;
            }
        }

        /// <summary>
        /// Calls the current mode's anchor function, which sizes the table view and the content
        /// root from total_contents_size_, so CalculateViewInfo has to run before it.
        /// </summary>
        protected void SetupScrollableArea()
        {
            setup_contents_anchor_func_();
        }

		#region Update

		/// <summary>
		/// 更新
		/// </summary>
		private Vector3 prev_position_ = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		/// <summary>
		/// First visible row found by the last UpdateLayout run, exposed through ViewCellFromIndex.
		/// </summary>
		private int view_cell_from_ = 0;
		/// <summary>
		/// Layout runs before the scroll check in the same frame, so new cells are already placed
		/// when the controller's OnScroll is called.
		/// </summary>
		private void Update()
        {
            // レイアウト
            UpdateLayout();

            // スクロール
            ScrollEventDelegate();
        } // Update

        /// <summary>
		/// レイアウトを更新
		/// </summary>
		public void UpdateLayout()
        {
            if (!is_setuped_)
            {
                return;
            }

            // Skips the work unless the content has moved at least one unit since the last run;
            // prev_position_ is reset to float.MaxValue so that the first check after a reset does
            // not skip.
            if (Vector3.SqrMagnitude(this.contents_root_.transform.localPosition - this.prev_position_) < 1.0f)
            {
                return;
            }
            prev_position_.Set(this.contents_root_.transform.localPosition.x, this.contents_root_.transform.localPosition.y, this.contents_root_.transform.localPosition.z);

            int index_from = -1;
            int index_to = -1;

            // Number of rows the window holds; it comes from the controller and is not derived
            // from the area size.
            int visibility_count = controller_.VisibilityContentsCount;

            int size = controller_.NumberOfRowsInSection();
            // Row at the leading edge, from the mode's mapping of the content offset; the
            // horizontal modes can return the row count, which yields an empty window.
            int index = get_cell_from_index_();

            // 画面左から表示
            this.view_cell_from_ = index;
            // index_from and index_to are clamped here but never used below; the shown window runs
            // from index to index + visibility_count, cut at the row count.
            index_from = this.view_cell_from_ - visibility_count;

            // 新しい要素num数より小さい場合は num 数に合わせる ///
            if (index_from < 0)
            {
                index_from = 0;
            }

            // 上下const数の切れ目まで
            index_to = index_from + visibility_count * 3;
            if (index_to >= size)
            {
                index_to = size;
            }
            // マジックナンバー response時のmessageキャッシュ数以上は作らない
            if (index_to - index_from >= this.controller_.GetReserveCacheCount())
            {
                index_to = index_from + this.controller_.GetReserveCacheCount();
            }

            // The window is rebuilt only when the first visible row changes; movement within that
            // row only updates prev_position_. Example: index 5, visibility_count 4 and 7 rows
            // give the window 5 and 6.
            if (last_show_index_ != index)
            {
				// 要素のリストを作る
				List<int> list_index_num = new List<int>();
				// Only rows below the row count enter this list, so the window stops at the end
				// of the list.
				for (int i = 0; i < visibility_count && index + i < size; ++i)
				{
					list_index_num.Add(index + i);
				}

				// 前回入っていた要素を見て　不必要になった要素を非アクティブ化して、
				// 新たに must 要素を アクティブ化して返す
				IEnumerable<int> difference = list_index_num.Except(list_prev_);
				// difference holds rows that just entered the window and dif_prev rows that just
				// left it; rows in both keep their cells and positions. Both are lazy Except
				// queries, so they are read before list_prev_ is cleared below.
				IEnumerable<int> dif_prev = list_prev_.Except(list_index_num);
				// difference で帰ってきた要素で 表示できる要素以外を非アクティブ化する
				foreach (int i in dif_prev)
				{
					// Rows that left are handed back to the controller before the new ones are
					// placed.
					controller_.DidEndDisplayingCellForRowAtIndexPath(i);
				}

				// いまいる場所にかえる
				repositioning_cell_func_.Invoke(Math.Min(index, size), Math.Min(index + visibility_count, size), difference);

                // difference で帰ってきた要素で 表示できる要素以外を非アクティブ化する
				// キャッシュしていた要素をチェックして あるものは アクティブ化 無いものは キャッシュして他を非アクティブ化する
				foreach (var i in difference)
				{
					// Called after placement, so the controller receives new cells that are
					// already parented and positioned.
					controller_.WillDisplayCellForRowAtIndexPath(i);
				}

                // キャッシュ更新
				this.last_show_index_ = index;

				// list_prev_ に貯めていく
				list_prev_.Clear();
				// Copied element by element, so list_prev_ stays the same list instance.
				foreach (int i in list_index_num)
				{
					list_prev_.Add(i);
				}
            }
        }

        /// <summary>
		/// スクロールイベント
		/// </summary>
		public void ScrollEventDelegate()
        {
            // 変位量でイベント
            if (this.rect_trans_contents_root_ == null)
            {
                return;
            }
            // The content root's anchoredPosition serves as the scroll offset in every mode.
            Vector2 estimate_position = this.rect_trans_contents_root_.anchoredPosition;

            Vector2 v = estimate_position - last_scroll_position_;
            float v2 = v.sqrMagnitude;
            // Any change since the last frame is reported, whether it comes from dragging, inertia
            // or a direct write such as RememberScrollPosition; AddScrollPosition and
            // ResetScrollableArea update last_scroll_position_ themselves, so their own writes do
            // not count as movement.
            if (v2 > float.Epsilon)
            {
                this.controller_.OnScroll(this.scroll_rect_script_);
            }

            // is_dragging_ holds only between OnTapDown and OnTapUp, so the bar is refreshed while
            // a touch is held and not during inertia.
            if (this.is_dragging_)
            {
                if (null != this.tableview_bar_script_)
                {
                    this.tableview_bar_script_.OnScrolled();
                }
            }

            // シーズンポジションの更新
            this.last_scroll_position_ = estimate_position;
        }

		#endregion

		/// <summary>
		/// セットアップ
		/// </summary>
		public void Setup()
        {
            // コントローラが必要
            if (null == this.controller_)
            {
                return;
            }

            // Later calls return at once, so data changes after setup need ReLayout instead.
            if (!is_setuped_)
            {
				// Created before ResetScrollableArea below, which iterates it.
				list_prev_ = new List<int>();
                this.rect_trans_table_view_ = this.gameObject.GetComponent<RectTransform>();
                // ContentsRoot must be assigned in the inspector, because the mode setup writes
                // anchors on this RectTransform.
                this.rect_trans_contents_root_ = this.ContentsRoot.GetComponent<RectTransform>();
                if (null == this.rect_trans_cell_root_)
                {
                    this.rect_trans_cell_root_ = this.rect_trans_contents_root_;
                }
                // is_update is false because the three steps that follow do the same work
                // explicitly.
                ChangeViewMode(view_mode_, false);
                CalculateViewInfo();
                SetupScrollableArea();
                ResetScrollableArea();
                this.is_setuped_ = true;
            }
        }

        /// <summary>
        /// 再計算をする
        /// </summary>
        public void ReLayout()
        {
            // Recomputes the row sizes and content length, returns the scroll to its start and
            // hides every shown cell, so the next UpdateLayout lays out the window from scratch.
            if (this.is_setuped_)
            {
                CalculateViewInfo();
                SetupScrollableArea();
                ResetScrollableArea();
                // 表示位置の再設定
                last_show_index_ = -1;
            }
        }

        /// <summary>
        /// スクロールrectをリセット
        /// </summary>
        public void ResetScrollableArea()
        {
            this.ScrollRectScript.enabled = false;

            // Clearing prev_position_ and last_show_index_ makes the next UpdateLayout rebuild the
            // window; last_scroll_position_ takes the reset offset, so the jump is not reported as
            // a scroll.
            this.prev_position_.Set(float.MaxValue, float.MaxValue, float.MaxValue);
            this.last_scroll_position_ = rect_trans_contents_root_.anchoredPosition = get_scroll_reset_position_func_();
            this.last_show_index_ = -1;

            // Every cell shown so far is deactivated here and list_prev_ is emptied, so every row
            // of the next window counts as newly entered and gets placed; each listed index must
            // still yield a cell from GetCellAtIndex.
            foreach (int i in list_prev_)
            {
                CpTableViewCell cell = controller_.GetCellAtIndex(i);
                GameObject obj = (cell as MonoBehaviour).gameObject;
                obj.SetActive(false);
            }
            list_prev_.Clear();

            this.ScrollRectScript.enabled = true;
        }

        /// <summary>
        /// セルをタップしたとき
        /// </summary>
        protected virtual void OnClickedCell(int index)
        {
        }

        /// <summary>
        /// Marks a held touch for ScrollEventDelegate and forwards it to the controller when one is
        /// set.
        /// </summary>
        public virtual void OnTapDown()
        {
            this.is_dragging_ = true;
            if (null != this.controller_)
            {
                this.controller_.Callback_OnTapDown();
            }
        }

        public virtual void OnTapUp()
        {
            this.is_dragging_ = false;
            if (null != this.controller_)
            {
                this.controller_.Callback_OnTapUp();
            }
        }

        /// <summary>
        /// BeginDrag and EndDrag only forward to the controller and leave is_dragging_ unchanged.
        /// </summary>
        public virtual void BeginDrag()
        {
            controller_.OnBeginDrag();
        }

        public virtual void EndDrag()
        {
            controller_.OnEndDrag();
        }

        /// <summary>
        /// 現在のスクロール位置を記録
        /// </summary>
        public void MemoryScrollPosition()
        {
            // 記録
            this.remember_scroll_position_ = this.rect_trans_contents_root_.anchoredPosition;
        }

        /// <summary>
        /// 再生成後の前回のスクロール位置を復元
        /// </summary>
        public void RememberScrollPosition()
        {
            // Restores the offset without touching last_scroll_position_ or prev_position_, so the
            // next frame reports an OnScroll and UpdateLayout picks the window for the restored
            // offset.
            this.rect_trans_contents_root_.anchoredPosition = this.remember_scroll_position_;
        }

        /// <summary>
        /// スクロールポジション加算
        /// </summary>
        public void AddScrollPosition(Vector2 range, bool is_round_skip = false)
        {
            // Example in VerticalUpToDown with real_contents_size_ 1000, area height 400 and bias
            // 0: y 550 plus 100 gives 650, which RoundPosition_Vercital clamps to 600; with
            // is_round_skip the position stays at 650.
            Vector2 new_pos = this.rect_trans_contents_root_.anchoredPosition + range;
            // Clamping only exists in VerticalUpToDown; other modes clear
            // round_position_func_.
            if (null != this.round_position_func_ && !is_round_skip)
            {
                new_pos = this.round_position_func_(new_pos);
            }

            this.rect_trans_contents_root_.anchoredPosition = new_pos;
            // Matching last_scroll_position_ keeps ScrollEventDelegate from reporting this move as
            // a scroll.
            this.last_scroll_position_ = new_pos;
        }

        /// <summary>
        /// スクロールエリア内にコンテンツエリアが収まっているかどうか
        /// </summary>
        public bool IsContainsContetsAreaWithInScrollArea()
        {
            // Compares heights only: true when the table view is at least as tall as the content,
            // that is, when a vertical list has nothing to scroll.
            return this.self_transform_.sizeDelta.y >= this.ContentsRootTransform.sizeDelta.y;
        }

        /// <summary>
        /// 最新の位置状態に合わせる
        /// </summary>
        public void AdjustLatestPosition()
        {
            // 僅かな移動で解消する
            Vector2 pos = this.ContentsRootTransform.anchoredPosition;
            // Writes the current anchoredPosition back unchanged.
            this.ContentsRootTransform.anchoredPosition = pos;
        }

        public void DumpDebugLog()
        {
        }

        /// <summary>
        /// コントローラ
        /// </summary>
        public CpTableViewController ViewController
        {
			set
			{
				// Assigning a controller does not run Setup; Setup returns early while this is
				// null.
				this.controller_ = value;
			}

            get
            {
                return this.controller_;
            }
        }

        /// <summary>
        /// 表示領域のルート
        /// </summary>
        public Transform HideContentsRoot
        {
            get 
            {
                return this.hide_contents_root_;
            }
        }

        /// <summary>
        /// コンテンツルート
        /// </summary>
        public GameObject ContentsRoot
        {
            get
            {
                return this.contents_root_;
            }
        }

        /// <summary>
        /// スクロールエリア
        /// </summary>
        public ScrollRect ScrollRectScript
        {
            get
            {
                return this.scroll_rect_script_;
            }
        }

        /// <summary>
        /// テーブルビューのトランスフォーム
        /// </summary>
        public RectTransform TableViewTransform
        {
            get
            {
                return this.rect_trans_table_view_;
            }
        }
        public RectTransform ContentsRootTransform
        {
            get
            {
                return this.rect_trans_contents_root_;
            }
        }
        public RectTransform CellRootTransform
        {
            set
            {
                // Only cells placed after this call are parented under the new root, because
                // placement happens only for rows entering the window.
                this.rect_trans_cell_root_ = value;
            }
            get
            {
                return this.rect_trans_cell_root_;
            }
        }

        /// <summary>
        /// 表示領域の大きさ
        /// </summary>
        public float AreaWidth
        {
            get
            {
                return this.area_width_;
            }

            set
            {
                // The new size is applied at the next SetupScrollableArea, for example through
                // ReLayout.
                this.area_width_ = value;
            }
        }
        /// <summary>
        /// 表示領域の大きさ
        /// </summary>
        public float AreaHeight
        {
            get
            {
                return this.area_height_;
            }

            set
            {
                this.area_height_ = value;
            }
        }

        /// <summary>
        /// エリアサイズ(横スクロールは横幅、縦スクロールは縦幅)
        /// </summary>
        public float AreaSize
        {
            get
            {
                // get_area_size_ is installed by a mode setup; before that it is null and this
                // getter throws.
                return this.get_area_size_();
            }
        }

        /// <summary>
        /// サイズの誤差バグ
        /// </summary>
        public float ContentsSizeBias
        {
            get
            {
                return this.contents_size_bias_;
            }
            set
            {
                this.contents_size_bias_ = value;
            }
        }

        /// <summary>
        /// スクロールリセット位置を求める関数
        /// </summary>
        public Func<Vector2> GetScrollResetPositionFunc
        {
            get
            {
                return this.get_scroll_reset_position_func_;
            }
        }

        /// <summary>
        /// テーブルビューの中央の座標
        /// </summary>
        public Vector2 ScrollCenterPosition
        {
            get
            {
                // World-space x and y of the content root's pivot, not of the table view.
                return new Vector2(ContentsRootTransform.position.x, ContentsRootTransform.position.y);
            }
        }

        public CpTableViewBar TableViewBarScript
        {
            set
            {
                // May stay unset; ScrollEventDelegate checks it for null.
                this.tableview_bar_script_ = value;
            }
        }

        public bool IsCentered
        {
            get
            {
                return this.is_centered_;
            }
            set
            {
                // Read by the anchor setup and by the cell-from-index functions, so a change needs
                // ReLayout to resize the content.
                this.is_centered_ = value;
            }
        }

		public int ViewCellFromIndex
		{
			get
			{
                return this.view_cell_from_;
			}
		}
		#region モードごとの設定

		/// <summary>
		/// シチュエーションの設定 左から右
		/// </summary>
		protected bool SetupEnvironmentHorizontalLeftToRight()
        {
            // Each mode setup installs all six delegates together, and UpdateLayout,
            // ResetScrollableArea, SetupScrollableArea and AreaSize call whichever set is current.
            this.repositioning_cell_func_ = this.RepositioningCellFunction_HorizontalLeftToRight;
            this.setup_contents_anchor_func_ = this.SetupContentsAnchor_Horizontal;
            this.get_scroll_reset_position_func_ = this.GetContentsTopPosition_HorizontalLeftToRight;
            this.get_cell_from_index_ = this.GetCellFromIndex_HorizontalLeftToRight;
            this.round_position_func_ = null;
            this.get_area_size_ = this.GetAreaSize_Horizontal;

            // Anchored at the table view's right middle, with the pivot at the content's left
            // middle, so x 0 puts the content's left edge on the view's right edge and scrolling
            // toward later rows lowers x.
            this.rect_trans_contents_root_.anchorMin = new Vector2(1.0f, 0.5f);
            this.rect_trans_contents_root_.anchorMax = new Vector2(1.0f, 0.5f);
            this.rect_trans_contents_root_.pivot = new Vector2(0.0f, 0.5f);

            this.scroll_rect_script_.horizontal = true;
            this.scroll_rect_script_.vertical = false;

            return true;
        } // SetupEnvironmentHorizontalLeftToRight()

        /// <summary>
        /// シチュエーションの設定 右から左
        /// </summary>
        protected bool SetupEnvironmentHorizontalRightToLeft()
        {
            this.repositioning_cell_func_ = this.RepositioningCellFunction_HorizontalRightToLeft;
            this.setup_contents_anchor_func_ = this.SetupContentsAnchor_Horizontal;
            this.get_scroll_reset_position_func_ = this.GetContentsTopPosition_HorizontalRightToLeft;
            this.get_cell_from_index_ = this.GetCellFromIndex_HorizontalRightToLeft;
            this.round_position_func_ = null;
            this.get_area_size_ = this.GetAreaSize_Horizontal;

            // Same anchoring as left-to-right; only the reset offset, the row order and the index
            // mapping differ.
            this.rect_trans_contents_root_.anchorMin = new Vector2(1.0f, 0.5f);
            this.rect_trans_contents_root_.anchorMax = new Vector2(1.0f, 0.5f);
            this.rect_trans_contents_root_.pivot = new Vector2(0.0f, 0.5f);

            this.scroll_rect_script_.horizontal = true;
            this.scroll_rect_script_.vertical = false;

            return true;
        } // SetupEnvironmentHorizontalRightToLeft()

        protected float GetAreaSize_Horizontal()
        {
            return this.area_width_;
        }
        protected void SetupContentsAnchor_Horizontal()
        {
            this.real_contents_size_ = this.total_contents_size_;
            if (this.is_centered_)
            {
                // Example: a width of 300 and a first row 100 wide add 200 to the content length.
                this.real_contents_size_ += this.area_width_ - controller_.CellSizeForRowAtIndexPath(0);
            }
            // The table view is resized to the configured area, so area_width_ is also the width
            // of the visible region.
            this.rect_trans_table_view_.sizeDelta = new Vector2(this.area_width_, this.area_height_);
            this.rect_trans_contents_root_.sizeDelta = new Vector2(this.real_contents_size_, this.area_height_);
        }

        /// <summary>
        /// Moves the content left by one view width, which puts its left edge on the view's left
        /// edge.
        /// </summary>
        protected Vector2 GetContentsTopPosition_HorizontalLeftToRight()
        {
            // y中央
            return new Vector2(-area_width_, 0);
        }
        /// <summary>
        /// Walks the rows, each owning an x range one row size wide that moves left by that size;
        /// the first range containing the offset wins. Example with width 300 and rows of 100: x
        /// -350 lies in row 0's range -400 to -300, and x -420 in row 1's range -500 to -400.
        /// </summary>
        protected int GetCellFromIndex_HorizontalLeftToRight()
        {
            // 座標が必要
            Vector2 pos = this.rect_trans_contents_root_.anchoredPosition;

            float current_width = -this.area_width_;
            float t1 = -1.0f;
            float t2 = 0;
            // When centered, each range is centered on current_width instead, starting half a view
            // further left.
            if (is_centered_)
            {
                current_width = -area_width_ * 1.5f;
                t1 = -0.5f;
                t2 = 0.5f;
            }

            int row_num = controller_.NumberOfRowsInSection();
            for (int row = 0; row < row_num; ++row)
            {
                float size = controller_.CellSizeForRowAtIndexPath(row);
                if (current_width + size * t1 <= pos.x && pos.x <= current_width + size * t2)
                {
                    return row;
                }
                current_width -= size;
            }

            // No range matched: offsets past the far end return the row count, which UpdateLayout
            // turns into an empty window; anything else, such as a pull before the start, returns
            // row 0.
            if (pos.x < -this.real_contents_size_)
            {
                return row_num;
            }
            return 0;
        }

        protected Vector2 GetCellTopLocalPosition_HorizontalLeftToRight()
        {
            Vector2 ret = Vector2.zero;
            ret.x = this.total_contents_size_ * 0.5f;
            return ret;
        }

        protected void RepositioningCellFunction_HorizontalLeftToRight(int index_from, int index_to, IEnumerable<int> array_will_disp)
        {
            Vector3 local_pos = this.GetCellTopLocalPosition_HorizontalLeftToRight();
            // Placement starts at minus half the total, so rows run left to right across a strip
            // centered on the cell root's origin; the loop then skips the sizes of the rows before
            // the window.
            local_pos.x = -local_pos.x;
            for (int row = 0; row < index_from; ++row)
            {
                float size = controller_.CellSizeForRowAtIndexPath(row);
                local_pos.x += size;
            }
            int[] arr = array_will_disp.ToArray();

            // Only rows in array_will_disp are moved; other rows just advance the cursor, because
            // their cells are already placed. Example: a total of 300 with rows of 100 centers
            // rows 0, 1 and 2 at x -100, 0 and 100.
            for (int row = index_from; row < index_to; ++row)
            {
                int find = Array.IndexOf(arr, row);
                if (0 <= find)
                {
                    CpTableViewCell cell = controller_.CellForRowAtIndexPath(row) as CpTableViewCell;
                    if (cell != null)
                    {
                        cell.Layout();

                        RectTransform rect_trans = cell.GetRectTransform();
                        if (null != this.CellRootTransform)
                        {
                            // SetParent with false keeps the local values, which are then reset so
                            // that only the anchoredPosition below decides where the cell sits.
                            rect_trans.SetParent(this.CellRootTransform, false);
                            rect_trans.localPosition = Vector3.zero;
                            rect_trans.localScale = Vector3.one;
                        }

                        float size = controller_.CellSizeForRowAtIndexPath(row);
                        float half_size = size * 0.5f;

                        // Stepping half a row before and half after the write puts the cell's
                        // anchored point at the middle of its row.
                        local_pos.x += half_size;
                        rect_trans.anchoredPosition = new Vector2(local_pos.x, local_pos.y);
                        local_pos.x += half_size;
                    }
                }
                else
                {
                    float size = controller_.CellSizeForRowAtIndexPath(row);
                    local_pos.x += size;
                }
            }
        } // RepositioningCellFunction_HorizontalLeftToRight()

        /// <summary>
        /// Moves the content left by its whole length, so its right edge meets the view's right
        /// edge.
        /// </summary>
        protected Vector2 GetContentsTopPosition_HorizontalRightToLeft()
        {
            // y中央
            return new Vector2(-this.real_contents_size_, 0);

        }
        /// <summary>
        /// Row ranges start at minus the total and move right, each one row size wide. Example with
        /// a total of 600 and rows of 100: the reset offset -600 gives row 0, and -450 gives row 1.
        /// </summary>
        protected int GetCellFromIndex_HorizontalRightToLeft()
        {
            // 座標が必要
            Vector2 pos = this.rect_trans_contents_root_.anchoredPosition;

            float current_width = -this.total_contents_size_;
            float t1 = 0;
            float t2 = 1.0f;

            if (is_centered_)
            {
                // When centered, the ranges start half a view minus half of row 0 further left.
                current_width += -area_width_ * 0.5f + controller_.CellSizeForRowAtIndexPath(0) * 0.5f;
            }

            int row_num = controller_.NumberOfRowsInSection();
            for (int row = 0; row < row_num; ++row)
            {
                float size = controller_.CellSizeForRowAtIndexPath(row);
                if (current_width + size * t1 <= pos.x && pos.x <= current_width + size * t2)
                {
                    return row;
                }
                current_width += size;
            }


            // No range matched: offsets at or left of minus half the view width return row 0, and
            // all others return the row count, giving an empty window.
            if (pos.x <= -this.area_width_ * 0.5f)
            {
                return 0;
            }
            return row_num;
        } // GetCellFromIndex_HorizontalRightToLeft()

        protected Vector2 GetCellTopLocalPosition_HorizontalRightToLeft()
        {
            Vector2 ret = Vector2.zero;
            ret.x = this.total_contents_size_ * 0.5f;
            return ret;
        }

        protected void RepositioningCellFunction_HorizontalRightToLeft(int index_from, int index_to, IEnumerable<int> array_will_disp)
        {
            Vector3 local_pos = this.GetCellTopLocalPosition_HorizontalRightToLeft();
            // Starts at plus half the total and walks left, so row 0 sits at the positive end.
            // Example: a total of 300 with rows of 100 centers rows 0, 1 and 2 at x 100, 0 and
            // -100.
            for (int row = 0; row < index_from; ++row)
            {
                float size = controller_.CellSizeForRowAtIndexPath(row);
                local_pos.x -= size;
            }

            int[] arr = array_will_disp.ToArray();

            for (int row = index_from; row < index_to; ++row)
            {
                int find = Array.IndexOf(arr, row);
                if (0 <= find)
                {
                    CpTableViewCell cell = controller_.CellForRowAtIndexPath(row) as CpTableViewCell;
                    if (cell != null)
                    {
                        cell.Layout();

                        RectTransform rect_trans = cell.GetRectTransform();
                        if (null != this.CellRootTransform)
                        {
                            rect_trans.SetParent(this.CellRootTransform, false);
                            rect_trans.localPosition = Vector3.zero;
                            rect_trans.localScale = Vector3.one;
                        }

                        float size = controller_.CellSizeForRowAtIndexPath(row);
                        float half_size = size * 0.5f;

                        local_pos.x -= half_size;
                        rect_trans.anchoredPosition = new Vector2(local_pos.x, local_pos.y);
                        local_pos.x -= half_size;
                    }
                }
                else
                {
                    float size = controller_.CellSizeForRowAtIndexPath(row);
                    local_pos.x -= size;
                }
            }
        } // RepositioningCellFunction_HorizontalRightToLeft()


        /// <summary>
        /// シチュエーションの設定 上から下
        /// </summary>
        protected bool SetupEnvironmentVerticalUpToDown()
        {
            this.repositioning_cell_func_ = this.RepositioningCellFunction_VerticalUpToDown;
            this.setup_contents_anchor_func_ = this.SetupContentsAnchor_Vertical;
            this.get_scroll_reset_position_func_ = this.GetContentsTopPosition_VerticalUpToDown;
            this.get_cell_from_index_ = this.GetCellFromIndex_VerticalUpToDown;
            this.get_area_size_ = this.GetAreaSize_Vertical;
            this.round_position_func_ = this.RoundPosition_Vercital;

            // Anchor and pivot both sit at the top center, so y 0 puts the content's top on the
            // view's top and scrolling toward later rows raises y.
            this.rect_trans_contents_root_.anchorMin = new Vector2(0.5f, 1.0f);
            this.rect_trans_contents_root_.anchorMax = new Vector2(0.5f, 1.0f);
            this.rect_trans_contents_root_.pivot = new Vector2(0.5f, 1.0f);

            this.scroll_rect_script_.horizontal = false;
            this.scroll_rect_script_.vertical = true;
            if (null != this.scroll_rect_script_.verticalScrollbar)
            {
                // Only this mode sets the scrollbar direction.
                this.scroll_rect_script_.verticalScrollbar.direction = Scrollbar.Direction.BottomToTop;
            }


            return true;
        } // SetupEnvironmentVerticalUpToDown()

        /// <summary>
        /// シチュエーションの設定 下から上
        /// </summary>
        protected bool SetupEnvironmentVerticalDownToUp()
        {
            this.repositioning_cell_func_ = this.RepositioningCellFunction_VerticalDownToUp;
            this.setup_contents_anchor_func_ = this.SetupContentsAnchor_Vertical;
            this.get_scroll_reset_position_func_ = this.GetContentsTopPosition_VerticalDownToUp;
            this.get_cell_from_index_ = this.GetCellFromIndex_VerticalDownToUp;
            this.round_position_func_ = null;
            this.get_area_size_ = this.GetAreaSize_Vertical;

            this.rect_trans_contents_root_.anchorMin = new Vector2(0.5f, 0.0f);
            this.rect_trans_contents_root_.anchorMax = new Vector2(0.5f, 0.0f);
            this.rect_trans_contents_root_.pivot = new Vector2(0.5f, 1.0f);

            this.scroll_rect_script_.horizontal = false;
            this.scroll_rect_script_.vertical = true;

            return true;
        } // SetupEnvironmentVerticalDownToUp()

        protected float GetAreaSize_Vertical()
        {
            return this.area_height_;
        }

        /// <summary>
        /// Clamps both axes to at least the reset offset, then caps y at the content length minus
        /// the view height minus the bias. When the content is shorter than the view, the cap is
        /// applied last: content 300 and height 400 turn any y into -100.
        /// </summary>
        protected Vector2 RoundPosition_Vercital(Vector2 pos)
        {
            Vector2 ret = pos;
            Vector2 top_pos = this.get_scroll_reset_position_func_();
            if (ret.x < top_pos.x)
            {
                ret.x = top_pos.x;
            }
            if (ret.y < top_pos.y)
            {
                ret.y = top_pos.y;
            }

            // 下限
            float size = this.get_area_size_();
            size = this.real_contents_size_ - size;
            size -= this.ContentsSizeBias;
            if (ret.y > size)
            {
                ret.y = size;
            }
            return ret;
        } // RoundPosition_Vercital()

        protected void SetupContentsAnchor_Vertical()
        {
            this.real_contents_size_ = this.total_contents_size_;
            if (is_centered_)
            {
                // Centering adds the height minus row 0's size, as the horizontal setup does with
                // the width.
                this.real_contents_size_ += area_height_ - controller_.CellSizeForRowAtIndexPath(0);
            }
            this.rect_trans_table_view_.sizeDelta = new Vector2(this.area_width_, this.area_height_);
            this.rect_trans_contents_root_.sizeDelta = new Vector2(this.area_width_, this.real_contents_size_);
        } // SetupContentsAnchor_Vertical()

        protected Vector2 GetContentsTopPosition_VerticalUpToDown()
        {
            return Vector2.zero;
        }
        /// <summary>
        /// Treats every row as being as tall as row 0 and floors the offset by that height.
        /// Example: rows of 100 and y 250 give row 2; negative offsets from pulling above the top
        /// give 0. When centered, half a row is subtracted first.
        /// </summary>
        protected int GetCellFromIndex_VerticalUpToDown()
        {
            Vector2 pos = this.rect_trans_contents_root_.anchoredPosition;
            float size = this.controller_.CellSizeForRowAtIndexPath(0);
            if (is_centered_)
            {
                pos.y -= size * 0.5f;
            }
            int ret = Mathf.FloorToInt(pos.y / size);
            return (0 <= ret) ? ret : 0;
        }

        protected Vector2 GetCellTopLocalPosition_VerticalUpToDown()
        {
            Vector2 ret = Vector2.zero;
            ret.y = -this.total_contents_size_ * 0.5f;
            return ret;
        }

        protected void RepositioningCellFunction_VerticalUpToDown(int index_from, int index_to, IEnumerable<int> array_will_disp)
        {
            Vector3 local_pos = this.GetCellTopLocalPosition_VerticalUpToDown();
            // Starts at plus half the total and walks down, so row 0 is at the top. Example: a
            // total of 300 with rows of 100 centers rows 0, 1 and 2 at y 100, 0 and -100.
            local_pos.y = -local_pos.y;
            for (int row = 0; row < index_from; ++row)
            {
                float size = controller_.CellSizeForRowAtIndexPath(row);
                local_pos.y -= size;
            }

            int[] arr = array_will_disp.ToArray();

            for (int row = index_from; row < index_to; ++row)
            {
                int find = Array.IndexOf(arr, row);
                if (0 <= find)
                {
                    CpTableViewCell cell = controller_.CellForRowAtIndexPath(row) as CpTableViewCell;
                    if (cell != null)
                    {
                        cell.Layout();

                        // The RectTransform is taken straight from the GameObject, so an override
                        // of GetRectTransform is not used in this mode.
                        var text_visible_script = (MonoBehaviour)cell;
                        GameObject obj = text_visible_script.gameObject;
                        RectTransform rect_trans = obj.GetComponent<RectTransform>();
                        if (null != this.CellRootTransform)
                        {
                            rect_trans.SetParent(this.CellRootTransform, false);
                            rect_trans.localPosition = Vector3.zero;
                            rect_trans.localScale = Vector3.one;
                        }

                        float size = controller_.CellSizeForRowAtIndexPath(row);
                        float half_size = size * 0.5f;

                        local_pos.y -= half_size;
                        rect_trans.anchoredPosition = new Vector2(local_pos.x, local_pos.y);
                        local_pos.y -= half_size;
                    }
                }
                else
                {
                    float size = controller_.CellSizeForRowAtIndexPath(row);
                    local_pos.y -= size;
                }
            }
        } // RepositioningCellFunction_VerticalUpToDown()

        /// <summary>
        /// With the bottom anchor and top pivot, an offset equal to the content length puts the
        /// content's bottom on the view's bottom.
        /// </summary>
        protected Vector2 GetContentsTopPosition_VerticalDownToUp()
        {
            return new Vector2(0, this.real_contents_size_);

        }
        /// <summary>
        /// Subtracts row sizes from the offset and counts back from the row count once the
        /// remainder reaches zero. Example with 10 rows of 100: the reset offset 1000 never reaches
        /// zero inside the loop and returns 0, while y 600 reaches zero after six rows and returns
        /// 4.
        /// </summary>
        protected int GetCellFromIndex_VerticalDownToUp()
        {
            Vector2 pos = this.rect_trans_contents_root_.anchoredPosition;
            float part = pos.y;
            int size = controller_.NumberOfRowsInSection();
            for (int i = 0; i < size; ++i)
            {
                if (part <= 0)
                {
                    return size - i;
                }
                part -= controller_.CellSizeForRowAtIndexPath(i);
            }

            return 0;
        }

        protected Vector2 GetCellTopLocalPosition_VerticalDownToUp()
        {
            Vector2 ret = Vector2.zero;
            ret.y = this.total_contents_size_ * 0.5f;
            return ret;
        }

        protected void RepositioningCellFunction_VerticalDownToUp(int index_from, int index_to, IEnumerable<int> array_will_disp)
        {
            // The cursor starts at minus half the total, passes every row up to index_to, then
            // walks back down, so row 0 ends at the bottom. Example: a total of 300 with rows of
            // 100 centers rows 0, 1 and 2 at y -100, 0 and 100.
            Vector3 local_pos = this.GetCellTopLocalPosition_VerticalDownToUp();
            local_pos.y = -local_pos.y;
            for (int row = 0; row < index_from; ++row)
            {
                float size = controller_.CellSizeForRowAtIndexPath(row);
                local_pos.y += size;
            }

            for (int row = index_from; row < index_to; ++row)
            {
                float size = controller_.CellSizeForRowAtIndexPath(row);
                local_pos.y += size;
            }


            int[] arr = array_will_disp.ToArray();

            // Walking from the top of the window downward lets this mode use the same half-step
            // placement as the other modes.
            for (int row = index_to - 1; row >= index_from; --row)
            {
                int find = Array.IndexOf(arr, row);
                if (0 <= find)
                {
                    CpTableViewCell cell = controller_.CellForRowAtIndexPath(row) as CpTableViewCell;
                    if (cell != null)
                    {
                        cell.Layout();

                        RectTransform rect_trans = cell.GetRectTransform();
                        if (null != this.CellRootTransform)
                        {
                            rect_trans.SetParent(this.CellRootTransform, false);
                            rect_trans.localPosition = Vector3.zero;
                            rect_trans.localScale = Vector3.one;
                        }

                        float size = controller_.CellSizeForRowAtIndexPath(row);
                        float half_size = size * 0.5f;

                        local_pos.y -= half_size;
                        rect_trans.anchoredPosition = new Vector2(local_pos.x, local_pos.y);
                        local_pos.y -= half_size;
                    }
                }
                else
                {
                    float size = controller_.CellSizeForRowAtIndexPath(row);
                    local_pos.y -= size;
                }
            }
        } // RepositioningCellFunction_VerticalDownToUp()
		#endregion
	}
}
