/*
 * Builds a vertically scrolling list that keeps only enough cell objects to cover the viewport
 * plus a buffer above and below, and reuses them as the user scrolls. Callers report data growth
 * with AddCell for appending or AddPrevCell for prepending, and reset with ClearCell. Each added
 * item grows the content by one cell_height_, and a cell is created only while the pool is still
 * short. Update reads the ScrollRect velocity and moves cells from one end of cell_list_ to the
 * other, reassigning DataIndex and firing the hide and show callbacks so the caller can bind data;
 * cell_list_ stays in ascending DataIndex order from top to bottom. The drag handlers also detect
 * an over-pull past either end and fire a pull callback at most once per drag after it has been
 * held long enough.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ScrollView（縦スクロールのみ対応）とCpScrollRectRecycleCellの基底クラスを使って、リサイクルのScrollViewを作る
	/// </summary>
	[RequireComponent(typeof(ScrollRect))]
	public class CpScrollRectRecycle : MonoBehaviour, IDragHandler, IEndDragHandler
	{
		// リサイクルさせるオブジェクト
		[SerializeField]
		protected CpScrollRectRecycleCellBase cell_prefab_;
		// セルの高さ
		[SerializeField]
		protected float cell_height_ = 30f;
		// 上下に大きくRectを持たせて多めに描画する
		[SerializeField]
		protected float scroll_cell_height_buffer_ = 30f;  
		// スクロールView
		protected ScrollRect scroll_rect_;
		// スクロールView
		protected RectTransform scroll_trans_;
		// スクロールViewのContent
		protected RectTransform content_trans_;
		// セルのリスト
		protected List<CpScrollRectRecycleCellBase> cell_list_;
		// データ数
		private int data_cnt_;
		// 表示コールバック
		private Action<CpScrollRectRecycleCellBase> cell_show_callback_;
		// 非表示コールバック
		private Action<CpScrollRectRecycleCellBase> cell_hide_callback_;
		// pullUpコールバック
		private Action max_pull_up_callback_;  
		// pullDownコールバック
		private Action max_pull_down_callback_;    
		// 最大引っ張りコールバック
		[SerializeField]
		protected float max_pull_callback_time_ = 1f;  
		// 最大引っ張りコールバック
		[SerializeField]
		protected float max_pull_callback_length_ = 30f;  
		// 一番上か一番下かの引っ張ってる時間
		private float max_pull_timer_;     
		// 現在の引っ張り状態
		private ePullState pull_state_;  

		// 引っ張り状態
		private enum ePullState
		{
			/// <summary>
			/// UP and DOWN mean an over-pull is being timed; END means this drag's callback has
			/// already fired, which blocks further detection until OnEndDrag resets the state to
			/// NONE.
			/// </summary>
			NONE,
			UP,
			DOWN,
			END,
		}

		/// <summary>
		/// 現在保持しているデータ数を取得
		/// </summary>
		public int DataCnt { get { return data_cnt_; } }

		/// <summary>
		/// Pins the content's pivot and anchors to the top centre so that anchoredPosition.y is how
		/// far the content has moved up and cells can sit at negative y offsets from the top; the
		/// content height starts at zero and grows by one cell_height_ per added item.
		/// </summary>
		void Awake()
		{
			scroll_rect_ = GetComponent<ScrollRect>();
			scroll_trans_ = GetComponent<RectTransform>();
			content_trans_ = scroll_rect_.content;

			// コンテントの座標をセットし直し
			content_trans_.pivot = new Vector2(0.5f, 1f);
			content_trans_.anchorMin = new Vector2(0.5f, 1f);
			content_trans_.anchorMax = new Vector2(0.5f, 1f);
			content_trans_.sizeDelta = new Vector2(content_trans_.sizeDelta.x, 0f);

			// セルのリストを用意
			cell_list_ = new List<CpScrollRectRecycleCellBase>();
			// データ数を初期化
			data_cnt_ = 0;
			// 引っ張りタイマーをリセット
			max_pull_timer_ = 0;
			// 現在の引っ張り状態を初期化
			pull_state_ = ePullState.NONE;
		}

		/// <summary>
		/// データが追加されたら呼んでください
		/// num分だけAddCellを呼ぶ
		/// </summary>
		public void AddCell(int num, bool show_immediate = true)
		{
			// Each pass adds one item, so the content grows by num rows and the recycle check runs
			// num times; a num of zero or less does nothing.
			for (int i = 0; i < num; i++)
			{
				this.AddCell(show_immediate);
			}
		}

		/// <summary>
		/// データが追加されたら呼んでください
		/// </summary>
		public void AddCell(bool show_immediate = true)
		{
			// Without a prefab nothing is counted, so data_cnt_ and the content height stay
			// unchanged.
			if (cell_prefab_ == null)
			{
				return;
			}

			// セル生成判定
			if ((cell_list_.Count * cell_height_) < scroll_trans_.rect.height + scroll_cell_height_buffer_ * 2f)
			{
				// セル生成
				GameObject prefab = Instantiate(cell_prefab_.gameObject);
				// Reached only while the pool's total height is below the viewport height plus the
				// buffer on both sides; e.g. viewport 300, buffer 30 and cell 30 give 360, so
				// creation stops at 12 cells and later items only grow the content.
				prefab.transform.SetParent(content_trans_, false);
				CpScrollRectRecycleCellBase cell = prefab.GetComponent<CpScrollRectRecycleCellBase>();
				// The new cell takes the next data index, which is data_cnt_ before the increment
				// below.
				cell.DataIndex = data_cnt_;

				// セルの座標をセットし直し
				RectTransform rect = cell.GetComponent<RectTransform>();
				rect.pivot = new Vector2(0.5f, 1f);
				rect.anchorMin = new Vector2(0.5f, 1f);
				rect.anchorMax = new Vector2(0.5f, 1f);
				Vector3 pos = Vector3.zero;
				// Rows are laid out downward from the content top, item n at y = -n *
				// cell_height_; e.g. index 3 with height 30 sits at -90.
				pos.y = -(data_cnt_ * cell_height_);
				prefab.transform.localPosition = pos;

				// リストに追加
				cell_list_.Add(cell);

				// 表示
				if (show_immediate)
				{
					// When show_immediate is false the cell is placed but not bound; a later
					// recycle or RepaintAllCell fires the show callback for it.
					if (cell_show_callback_ != null)
					{
						cell_show_callback_(cell);
					}
				}
			}

			// コンテント領域を拡張
			Vector2 content_size = content_trans_.sizeDelta;
			// The content grows for every counted item, pooled or not, so the scroll range covers
			// data_cnt_ rows.
			content_size.y += cell_height_;
			content_trans_.sizeDelta = content_size;

			// データ数をカウント
			data_cnt_++;

			// 描画判定
			this.CellRecycleUpToBottom();
		}

		/// <summary>
		/// データが先頭に追加された場合、この関数を呼んでください
		/// </summary>
		public void AddPrevCell(bool show_immediate = false)
		{
			if (cell_prefab_ == null)
			{
				return;
			}

			// 現時点のセルの座標を全部下にずらす
			Vector3 pos;
			// Every existing cell moves one row down and its index rises by one, so positions
			// still match -DataIndex * cell_height_ once the new item takes index 0.
			foreach (CpScrollRectRecycleCellBase cell in cell_list_)
			{
				pos = cell.transform.localPosition;
				pos.y -= cell_height_;
				cell.transform.localPosition = pos;
				// インデックスを進める
				cell.DataIndex = cell.DataIndex + 1;
			}

			// セル生成判定
			if ((cell_list_.Count * cell_height_) < scroll_trans_.rect.height + scroll_cell_height_buffer_ * 2f)
			{
				// セル生成
				GameObject prefab = Instantiate(cell_prefab_.gameObject);
				prefab.transform.SetParent(content_trans_, false);
				CpScrollRectRecycleCellBase cell = prefab.GetComponent<CpScrollRectRecycleCellBase>();
				// The new item is index 0 at the very top (y = 0), and inserting it at the front
				// keeps cell_list_ in ascending index order.
				cell.DataIndex = 0;

				// セルの座標をセットし直し
				RectTransform rect = cell.GetComponent<RectTransform>();
				rect.pivot = new Vector2(0.5f, 1f);
				rect.anchorMin = new Vector2(0.5f, 1f);
				rect.anchorMax = new Vector2(0.5f, 1f);
				prefab.transform.localPosition = Vector3.zero;

				// リストに追加
				cell_list_.Insert(0, cell);

				// 表示
				if (show_immediate)
				{
					if (cell_show_callback_ != null)
					{
						cell_show_callback_(cell);
					}
				}
			}

			// コンテント領域を拡張
			Vector2 content_size = content_trans_.sizeDelta;
			content_size.y += cell_height_;
			content_trans_.sizeDelta = content_size;

			// コンテントの座標もずらす
			Vector2 content_pos = content_trans_.anchoredPosition;
			// Moving the content up by one row keeps the rows the user was looking at in the same
			// screen position after everything was pushed down.
			content_pos.y += cell_height_;
			content_trans_.anchoredPosition = content_pos;

			// データ数をカウント
			data_cnt_++;

			// 描画判定
			this.CellRecycleBottomToUp();
		}

		/// <summary>
		/// データをクリアする場合この関数を呼んでください
		/// </summary>
		public void ClearCell()
		{
			// The hide callback runs for each pooled cell before it is destroyed, so bound data
			// can be released; later AddCell calls rebuild the pool from scratch.
			foreach (CpScrollRectRecycleCellBase cell in cell_list_)
			{
				if (cell_hide_callback_ != null)
				{
					cell_hide_callback_(cell);
				}
				Destroy(cell.gameObject);
			}

			cell_list_.Clear();
			// Scroll position, content height and count return to the state Awake set up.
			content_trans_.anchoredPosition = Vector2.zero;
			content_trans_.sizeDelta = new Vector2(content_trans_.sizeDelta.x, 0f);
			data_cnt_ = 0;
		}

		/// <summary>
		/// A velocity.y below -0.005 means the content is moving down and revealing earlier rows,
		/// so bottom cells are moved to the top; above 0.005 it is the reverse, and the dead zone
		/// between skips recycling while the list is nearly still.
		/// </summary>
		void Update()
		{
			// スクロールで上にいくとき
			if (scroll_rect_.velocity.y < -0.005f)
			{
				this.CellRecycleBottomToUp();
			}
			// スクロールで下にいくとき
			else if (scroll_rect_.velocity.y > 0.005f)
			{
				this.CellRecycleUpToBottom();
			}

			// 引っ張りイベントチェック
			if (pull_state_ == ePullState.UP || pull_state_ == ePullState.DOWN)
			{
				// The timer accumulates only while a pull is held; once it passes
				// max_pull_callback_time_ the matching callback fires and the state becomes END.
				max_pull_timer_ += Time.deltaTime;
				if (max_pull_timer_ > max_pull_callback_time_)
				{
					if (pull_state_ == ePullState.UP)
					{
						if (max_pull_up_callback_ != null)
						{
							max_pull_up_callback_();
						}
					}
					else
					{
						if (max_pull_down_callback_ != null)
						{
							max_pull_down_callback_();
						}
					}
					pull_state_ = ePullState.END;
				}
			}
		}

		/// <summary>
		/// ドラッグ操作
		/// </summary>
		public void OnDrag(PointerEventData data)
		{
			// Detection starts only from NONE, so the first direction reached in a drag wins and
			// END blocks re-arming.
			if (pull_state_ == ePullState.NONE)
			{
				// コンテントがスクロールビューの高さより短い場合
				if (content_trans_.rect.height < scroll_trans_.rect.height)
				{
					// 上引っ張り判定
					if (content_trans_.anchoredPosition.y > max_pull_callback_length_)
					{
						// Shorter content rests at 0, so moving it up more than
						// max_pull_callback_length_ counts as UP.
						pull_state_ = ePullState.UP;
					}
					// 下引っ張り判定
					else if (content_trans_.anchoredPosition.y < -max_pull_callback_length_)
					{
						pull_state_ = ePullState.DOWN;
					}
				}
				else
				{
					// For taller content the bottom end is content height minus viewport height;
					// e.g. content 900, viewport 300 and length 30 give UP once anchoredPosition.y
					// exceeds 630, while DOWN is 30 past the top in both cases.
					if (content_trans_.anchoredPosition.y > content_trans_.rect.height - scroll_trans_.rect.height + max_pull_callback_length_)
					{
						pull_state_ = ePullState.UP;
					}
					else if (content_trans_.anchoredPosition.y < -max_pull_callback_length_)
					{
						pull_state_ = ePullState.DOWN;
					}
				}
			}
		}

		/// <summary>
		/// Releasing resets both the state and the timer, so a pull must be held continuously
		/// within a single drag.
		/// </summary>
		public void OnEndDrag(PointerEventData eventData)
		{
			// 引っ張り状態のリセット
			pull_state_ = ePullState.NONE;
			max_pull_timer_ = 0;
		}


		/// <summary>
		/// 一番下のセルを一番上にリサイクルする判定
		/// </summary>
		private void CellRecycleBottomToUp()
		{
			// Content y plus cell y is the cell top's offset from the viewport top; e.g. scroll
			// 300 with a cell at -660 gives -360, below -330 for a viewport of 300 and buffer of
			// 30, so it counts. Each counted step moves the last cell one row above the first and
			// gives it the first index minus one.
			int num = 0;
			foreach (CpScrollRectRecycleCellBase cell in cell_list_)
			{
				if (content_trans_.anchoredPosition.y + cell.transform.localPosition.y < -scroll_trans_.rect.height - scroll_cell_height_buffer_)
				{
					num++;
				}
			}
			for (int i = 0; i < num; i++)
			{
				// Skips the move when the top cell already shows item 0, so fewer cells may move
				// than were counted.
				if (cell_list_[0].DataIndex > 0)
				{
					if (cell_hide_callback_ != null)
					{
						cell_hide_callback_(cell_list_[cell_list_.Count - 1]);
					}
					Vector3 pos = cell_list_[0].transform.localPosition;
					pos.y += cell_height_;
					cell_list_[cell_list_.Count - 1].transform.localPosition = pos;
					cell_list_[cell_list_.Count - 1].DataIndex = cell_list_[0].DataIndex - 1;
					// Inserting at the front and then removing the end rotates the list while
					// keeping its size and ascending order.
					cell_list_.Insert(0, cell_list_[cell_list_.Count - 1]);
					cell_list_.RemoveAt(cell_list_.Count - 1);
					if (cell_show_callback_ != null)
					{
						cell_show_callback_(cell_list_[0]);
					}
				}
			}
		}

		/// <summary>
		/// 一番上のセルを一番下にリサイクルする判定
		/// </summary>
		private void CellRecycleUpToBottom()
		{
			// Counts cells whose bottom edge lies more than the buffer above the viewport top;
			// e.g. scroll 300, a cell at -240 and height 30 give 30, which is not above a buffer
			// of 30, so that cell stays.
			int num = 0;
			foreach (CpScrollRectRecycleCellBase cell in cell_list_)
			{
				if (content_trans_.anchoredPosition.y + cell.transform.localPosition.y - cell_height_ > scroll_cell_height_buffer_)
				{
					num++;
				}
			}
			for (int i = 0; i < num; i++)
			{
				// Moving stops once the last cell already shows item data_cnt_ - 1.
				if (cell_list_[cell_list_.Count - 1].DataIndex < data_cnt_ - 1)
				{
					if (cell_hide_callback_ != null)
					{
						cell_hide_callback_(cell_list_[0]);
					}
					Vector3 pos = cell_list_[cell_list_.Count - 1].transform.localPosition;
					pos.y -= cell_height_;
					cell_list_[0].transform.localPosition = pos;
					cell_list_[0].DataIndex = cell_list_[cell_list_.Count - 1].DataIndex + 1;
					// Appending and then removing index 0 rotates the first cell to the end.
					cell_list_.Add(cell_list_[0]);
					cell_list_.RemoveAt(0);
					if (cell_show_callback_ != null)
					{
						cell_show_callback_(cell_list_[cell_list_.Count - 1]);
					}
				}
			}
		}

		/// <summary>
		/// セル表示コールバックセット
		/// </summary>
		/// <param name="showCallback"></param>
		public void SetCellShowCallback(Action<CpScrollRectRecycleCellBase> showCallback)
		{
			// Each slot holds one callback; a new call replaces the previous one, and null turns
			// it off.
			cell_show_callback_ = showCallback;
		}

		/// <summary>
		/// セル非表示コールバックセット
		/// </summary>
		/// <param name="hideCallback"></param>
		public void SetCellHideCallback(Action<CpScrollRectRecycleCellBase> hideCallback)
		{
			cell_hide_callback_ = hideCallback;
		}

		/// <summary>
		/// pullUpコールバックセット
		/// </summary>
		/// <param name="pullUpCallback"></param>
		public void SetMaxPullUpCallback(Action pullUpCallback)
		{
			// Pull callbacks are invoked from Update and fire at most once per drag.
			max_pull_up_callback_ = pullUpCallback;
		}

		/// <summary>
		/// pullDownコールバックセット
		/// </summary>
		/// <param name="pullDownCallback"></param>
		public void SetMaxPullDownCallback(Action pullDownCallback)
		{
			max_pull_down_callback_ = pullDownCallback;
		}

		/// <summary>
		/// Rebinds each pooled cell in place by firing hide and then show with its current
		/// DataIndex; positions and indices are left untouched.
		/// </summary>
		public void RepaintAllCell()
		{
			foreach (CpScrollRectRecycleCellBase cell in cell_list_)
			{
				if (cell_hide_callback_ != null)
				{
					cell_hide_callback_(cell);
				}
				if (cell_show_callback_ != null)
				{
					cell_show_callback_(cell);
				}
			}
		}
	}
}
