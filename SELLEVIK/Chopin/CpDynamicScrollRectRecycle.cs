/*
 * Shows a long vertical list in a Unity ScrollRect while keeping only a small pool of cell
 * objects, which are reused as the list scrolls. Awake builds the mask, the content rect and the
 * scrollbar. Start loads the cell prefab, takes the cell height from it, hides the object and
 * hands it to the start callback. AddCell and AddPrevCell lengthen the content by one cell height
 * per data item but only instantiate cells while the pool is smaller than the viewport plus two
 * buffers. The recycle methods then move cells between the ends of CellList, renumbering DataIndex
 * and firing hide/show callbacks so the caller binds data. CellList stays ordered top to bottom,
 * so index 0 holds the smallest DataIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin
{
	public class CpDynamicScrollRectRecycle : CpApplicationUIBase, IDragHandler, IEndDragHandler
	{
		/// <summary>
		/// NONE means no pull was detected in the current drag, UP and DOWN mean the content was
		/// pulled past an edge and the timer is running, and END means the callback has already
		/// fired for this drag.
		/// </summary>
		public enum PullState
		{
			NONE = 0,
			UP,
			DOWN,
			END,
		}

		private readonly string scroll_bar_prefab_path_ = "UI/Common/VerticalScrollbar";
		protected string cell_prefab_path_ = string.Empty;
		protected GameObject cell_prefab_ = null;
		/// <summary>
		/// Placeholder only: Start replaces both heights with the prefab's RectTransform height.
		/// </summary>
		protected float cell_height_ = 30.0f;
		protected float scroll_cell_height_buffer_ = 30.0f;
		private bool is_scrolling_ = false;
		/// <summary>
		/// Time is in seconds, added up from Time.deltaTime. Length is in content units past the
		/// edge.
		/// </summary>
		protected float max_pull_callback_time_ = 1.0f;
		protected float max_pull_callback_length_ = 30.0f;
		private bool is_enable_scrollbar_ = true;
		/// <summary>
		/// After a drag ends, the scrollbar is notified only while inertia keeps the speed at or
		/// above this value.
		/// </summary>
		private float velocity_min_ = 10.0f;

		protected ScrollRect scroll_rect_ = null;
		protected RectTransform scroll_trans_ = null;
		protected RectTransform content_trans_ = null;
		/// <summary>
		/// Counts the data items the list represents, not the cell objects. It can be far larger
		/// than CellList.Count.
		/// </summary>
		private int data_cnt_ = 0;

		/// <summary>
		/// Fetched or added lazily, so Awake can use it before anything else has assigned it.
		/// </summary>
		public ScrollRect ScrollRect {
			get {
				if (scroll_rect_ == null) {
					scroll_rect_ = gameObject.GetComponent<ScrollRect> ();
					if (scroll_rect_ == null) scroll_rect_ = gameObject.AddComponent<ScrollRect> ();
				}
				return scroll_rect_;
			}
		}

		public List<CpScrollRectRecycleCellBase> CellList { get; private set; }

		/// <summary>
		/// If the component already exists, only the scrollbar flag is updated and the action runs
		/// at once, so cell_prefab_path is ignored. Otherwise the component is added and the action
		/// is deferred to Start, which runs once the prefab has loaded.
		/// </summary>
		public static void Create(GameObject parent, string cell_prefab_path, Action<CpDynamicScrollRectRecycle> action, bool is_enable_scrollbar = true) 
		{			
			CpDynamicScrollRectRecycle cp = parent.GetComponent<CpDynamicScrollRectRecycle> ();
			if (cp != null) {
				cp.is_enable_scrollbar_ = is_enable_scrollbar;
				action( cp );
				return;
			}
			cp = parent.AddComponent<CpDynamicScrollRectRecycle> ();
			cp.cell_prefab_path_ = cell_prefab_path;
			cp.onstart_callback_ = action;
			cp.is_enable_scrollbar_ = is_enable_scrollbar;
		}

		/// <summary>
		/// Same as the path overload, except that Start skips loading because cell_prefab_ is
		/// already set.
		/// </summary>
		public static void Create(GameObject parent, GameObject cell_prefab, Action<CpDynamicScrollRectRecycle> action, bool is_enable_scrollbar = true)
		{			
			CpDynamicScrollRectRecycle cp = parent.GetComponent<CpDynamicScrollRectRecycle>();
			if (cp != null) 
			{
				cp.is_enable_scrollbar_ = is_enable_scrollbar;
				action( cp );
				return;
			}
			cp = parent.AddComponent<CpDynamicScrollRectRecycle>();
			cp.cell_prefab_ = cell_prefab;
			cp.onstart_callback_ = action;
			cp.is_enable_scrollbar_ = is_enable_scrollbar;
		}

		public static void Create(GameObject parent, string cell_prefab_path, Action<CpDynamicScrollRectRecycle> action, bool is_enable_scrollbar, out ScrollRect scroll_rect)
		{			
			Create( parent, cell_prefab_path, action, is_enable_scrollbar );
			// Reads back the component that Create either found or added.
			scroll_rect = parent.GetComponent<CpDynamicScrollRectRecycle>().ScrollRect;
		}

		public static void Create(GameObject parent, string cell_prefab_path, Action<CpDynamicScrollRectRecycle> action, out ScrollRect scroll_rect)
		{			
			Create( parent, cell_prefab_path, action, true );		
			scroll_rect = parent.GetComponent<CpDynamicScrollRectRecycle>().ScrollRect;
		}

		/// <summary>
		/// Called from Start only when a cell prefab is available. If loading fails, it is never
		/// called.
		/// </summary>
		protected System.Action<CpDynamicScrollRectRecycle> onstart_callback_ = null;

		/// <summary>
		/// Receives the new instance before it is parented to the content.
		/// </summary>
		protected System.Action<GameObject> cell_instantiate_callback_ = null;
		protected System.Action<CpScrollRectRecycleCellBase> cell_show_callback_ = null;
		protected System.Action<CpScrollRectRecycleCellBase> cell_hide_callback_ = null;
		protected System.Action max_pull_up_callback_ = null;
		protected System.Action max_pull_down_callback_ = null;
		protected float max_pull_timer_ = 0.0f;
		protected CpDynamicScrollRectRecycle.PullState pull_state_ = CpDynamicScrollRectRecycle.PullState.NONE;

		protected bool is_draging_ = false;
		/// <summary>
		/// Previous scrollbar value, compared with the new one to tell the scroll direction.
		/// </summary>
		private float old_val_ = 0.0f;

		/// <summary>
		/// If Resources.LoadAsync finds nothing, cell_prefab_ stays null and every AddCell call
		/// returns early. The object stays inactive until AddCell(int, ...) reactivates it.
		/// </summary>
		IEnumerator Start()
		{
			if (cell_prefab_ == null) 
			{
				ResourceRequest rr = Resources.LoadAsync (cell_prefab_path_);
				yield return rr;
				if (rr.asset != null) {						
					cell_prefab_ = rr.asset as GameObject;
				}
			}
			gameObject.SetActive (false);
			if (cell_prefab_ != null) {
				RectTransform rt = cell_prefab_.GetComponent<RectTransform> ();
				cell_height_ = rt.sizeDelta.y;
				scroll_cell_height_buffer_ = rt.sizeDelta.y;
				onstart_callback_ (this);
			}
		}

		ExtendScrollBar scrollbar_ = null;

		void Awake() 
		{			
			// A fully transparent Image gives the area a graphic for pointer events; RectMask2D
			// clips cells outside the viewport.
			Image image = gameObject.GetComponent<Image>();
			if( image == null ) image = gameObject.AddComponent<Image>();
			image.color = new Color( 0, 0, 0, 0 );
			if( gameObject.GetComponent<RectMask2D>() == null ) gameObject.AddComponent<RectMask2D> ();
			scroll_trans_ = GetComponent<RectTransform> ();

			ScrollRect.content = new GameObject ("Contents").AddComponent<RectTransform>();
			ScrollRect.content.SetParent (scroll_trans_, false);
			ScrollRect.vertical = true;
			ScrollRect.horizontal = false;
			ScrollRect.movementType = ScrollRect.MovementType.Elastic;
			ScrollRect.elasticity = 0.1f;
			ScrollRect.inertia = true;
			ScrollRect.decelerationRate = 0.135f;
			ScrollRect.scrollSensitivity = 1.0f;
			content_trans_ = ScrollRect.content;
			// With a top-center pivot and anchors, anchoredPosition.y is the distance scrolled
			// down from the top. Cells sit at negative local y, one cell height apart.
			content_trans_.pivot = new Vector2 (0.5f, 1.0f);
			content_trans_.anchorMin = new Vector2 (0.5f, 1.0f);
			content_trans_.anchorMax = new Vector2 (0.5f, 1.0f);
			content_trans_.sizeDelta = new Vector2 (content_trans_.sizeDelta.x, 0.0f);

			scrollbar_ = Instantiate<ExtendScrollBar> (Resources.Load<ExtendScrollBar> (scroll_bar_prefab_path_));
			scrollbar_.transform.SetParent (ScrollRect.transform, false);			
			ScrollRect.verticalScrollbar = scrollbar_;
			scrollbar_.interactable = true;
			// The callback fires on every scrollbar change. A falling value is treated as
			// scrolling toward the end of the list, so cells move from top to bottom. The
			// coroutine is started by name and defers the work to the end of the frame.
			scrollbar_.onValueChanged.AddListener((float scroll_val) => {
				StartCoroutine("UpdateCell", scroll_val < old_val_);
				old_val_ = scroll_val;
			});

			CellList = new List<CpScrollRectRecycleCellBase> ();
			data_cnt_ = 0;
			max_pull_timer_ = 0.0f;
			pull_state_ = CpDynamicScrollRectRecycle.PullState.NONE;
			is_draging_ = false;
		}

		/// <summary>
		/// Create only sets is_enable_scrollbar_; the caller must call this for the flag to take
		/// effect.
		/// </summary>
		public void UpdateScrollBarView()
		{
			if( scrollbar_ == null ) return;
			ScrollRect.verticalScrollbar = ( is_enable_scrollbar_ ) ? scrollbar_ : null;
			scrollbar_.gameObject.SetActive( is_enable_scrollbar_ );
		}
		
		private IEnumerator UpdateCell(bool flg)
		{
			// Waits so the recycle math reads the content position after this frame's scroll.
			yield return new WaitForEndOfFrame ();
			if (flg) {
				CellRecycleUpToBottom ();
			} else {
				CellRecycleBottomToUp ();
			}
		}

		/// <summary>
		/// After jumping to the top, BottomToUp brings the pool back to the first indices.
		/// RepaintAllCell then re-fires hide and show on every cell so each one rebinds.
		/// </summary>
		public void MoveToTop()
		{
			ScrollRect.content.localPosition = Vector3.zero;
			ScrollRect.StopMovement ();
			CellRecycleBottomToUp ();
			RepaintAllCell ();
		}

		/// <summary>
		/// Reactivates the object that Start or ClearCell hid. under_margin adds blank space after
		/// the last cell without adding a data item.
		/// </summary>
		public void AddCell(int num, bool force = false, float under_margin = 0.0f)
		{
			if( num <= 0 ) return;
			gameObject.SetActive (true);
			for (int i = 0; i < num; ++i) 
			{
				AddCell (force);
			}
			if (under_margin > 0.0f) 
			{
				Vector2 sizedel = content_trans_.sizeDelta;
				sizedel.y += under_margin;
				content_trans_.sizeDelta = sizedel;
			}
		}

		/// <summary>
		/// Adds one data item. Example: with a 300 viewport, a cell height of 30 and a buffer of
		/// 30, cells are created while Count*30 &lt; 360, so 12 at most. Later items only lengthen
		/// the content. force bypasses this cap.
		/// </summary>
		public void AddCell( bool force = false )
		{			
			if (cell_prefab_ == null) return;

			if (force || (CellList.Count * cell_height_ < scroll_trans_.rect.height + scroll_cell_height_buffer_ * 2.0f)) 
			{
				GameObject go = Instantiate (cell_prefab_.gameObject);
				if (cell_instantiate_callback_ != null) {
					cell_instantiate_callback_ (go);
				}
				go.transform.SetParent (content_trans_, false);
				// The prefab must carry CpScrollRectRecycleCellBase, or the next line fails on
				// null.
				CpScrollRectRecycleCellBase spcb = go.GetComponent<CpScrollRectRecycleCellBase> ();
				spcb.DataIndex = data_cnt_;
				RectTransform rt = spcb.GetComponent<RectTransform> ();
				rt.pivot = new Vector2 (0.5f, 1.0f);
				rt.anchorMin = new Vector2 (0.5f, 1.0f);
				rt.anchorMax = new Vector2 (0.5f, 1.0f);
				Vector3 pos = Vector3.zero;
				// The new cell takes the position of its own data index. The recycle call below
				// then realigns the pool with the current scroll.
				pos.y = -(data_cnt_ * cell_height_);
				go.transform.localPosition = pos;
				CellList.Add (spcb);
				if (cell_show_callback_ != null) {
					cell_show_callback_ (spcb);
				}
			}

			var sizedel = content_trans_.sizeDelta;
			sizedel.y += cell_height_;
			content_trans_.sizeDelta = sizedel;
			data_cnt_++;

			CellRecycleUpToBottom ();
		}

		/// <summary>
		/// Prepends an item as index 0. Each pooled cell moves down one height and its DataIndex
		/// grows by one, so every cell keeps showing the same item.
		/// </summary>
		public void AddPrevCell()
		{			
			if (cell_prefab_ == null) return;

			foreach (CpScrollRectRecycleCellBase cell in CellList) 
			{
				Vector3 pos = cell.transform.localPosition;
				pos.y -= cell_height_;
				cell.transform.localPosition = pos;
				cell.DataIndex = cell.DataIndex + 1;
			}

			if (CellList.Count * cell_height_ < scroll_trans_.rect.height + scroll_cell_height_buffer_ * 2.0f)
			{
				GameObject go = Instantiate (cell_prefab_.gameObject);
				if (cell_instantiate_callback_ != null) {
					cell_instantiate_callback_ (go);
				}
				go.transform.SetParent (content_trans_, false);
				CpScrollRectRecycleCellBase spcb = go.GetComponent<CpScrollRectRecycleCellBase> ();
				// A new cell created here is placed at the very top as index 0, which keeps
				// CellList ordered.
				spcb.DataIndex = 0;
				RectTransform rt = spcb.GetComponent<RectTransform> ();
				rt.pivot = new Vector2 (0.5f, 1.0f);
				rt.anchorMin = new Vector2 (0.5f, 1.0f);
				rt.anchorMax = new Vector2 (0.5f, 1.0f);
				go.transform.localPosition = Vector3.zero;
				CellList.Insert (0, spcb);
				if (cell_show_callback_ != null) {
					cell_show_callback_ (spcb);
				}
			}

			var sizedel = content_trans_.sizeDelta;
			sizedel.y += cell_height_;
			content_trans_.sizeDelta = sizedel;

			// Moving the content up by one cell height keeps the visible items in place on screen
			// while the list grows above them.
			var anchor_pos = content_trans_.anchoredPosition;
			anchor_pos.y += cell_height_;
			content_trans_.anchoredPosition = anchor_pos;
			data_cnt_++;

			CellRecycleBottomToUp ();
		}

		/// <summary>
		/// Removes the cell from the pool and detaches it to the scene root for the caller to own.
		/// Returns null if the cell is not in the pool. data_cnt_, the content height and the hide
		/// callback are untouched.
		/// </summary>
		public CpScrollRectRecycleCellBase TransferCell( CpScrollRectRecycleCellBase target )
		{
			CpScrollRectRecycleCellBase ret = null;
			if( CellList.Remove( target ) ) 
			{
				ret = target;
				ret.transform.SetParent( null, false );
				ret.transform.localPosition = Vector3.zero;
				ret.transform.localScale = Vector3.one;
			}
			return ret;
		}

		/// <summary>
		/// Visits pooled cells only, not every data item.
		/// </summary>
		public void TraverseCells( Action<CpScrollRectRecycleCellBase> action )
		{
			CellList.ForEach( (CpScrollRectRecycleCellBase c)=>{
				action( c );
			} );
		}

		/// <summary>
		/// Hides and destroys every pooled cell and resets scroll, height and count. The object
		/// stays inactive until cells are added again.
		/// </summary>
		public void ClearCell()
		{
			gameObject.SetActive (false);
			foreach( CpScrollRectRecycleCellBase c in CellList )
			{
				if( cell_hide_callback_ != null ) cell_hide_callback_( c );
				Destroy( c.gameObject );
			}
			CellList.Clear ();
			content_trans_.anchoredPosition = Vector2.zero;
			content_trans_.sizeDelta = new Vector2( content_trans_.sizeDelta.x, 0.0f );
			data_cnt_ = 0;
		}

		/// <summary>
		/// target_cell_count is 1-based. Example: with a cell height of 30 and target 5, the offset
		/// is 120. With content 600 and viewport 300 the cap is 300, so 120 stands. Content shorter
		/// than the viewport clamps to 0.
		/// </summary>
		public void MoveCell(int target_cell_count)
		{
			float target = cell_height_ * (target_cell_count - 1);
			if (target > content_trans_.sizeDelta.y - scroll_trans_.rect.height) {
				target = content_trans_.sizeDelta.y - scroll_trans_.rect.height;
			}
			if( target < 0 ) {
				target = 0.0f;
			}

			content_trans_.anchoredPosition = new Vector2( content_trans_.anchoredPosition.x, target );

			CellRecycleUpToBottom ();
		}

		void Update()
		{
			// Negative velocity moves the content down and reveals earlier items, so cells move
			// from bottom to top. The 0.005 dead zone ignores leftover drift.
			if (ScrollRect.velocity.y < -0.005f) 
			{					
				CellRecycleBottomToUp ();
			}
			else if (ScrollRect.velocity.y > 0.005f) 
			{				
				CellRecycleUpToBottom ();
			}

			if( pull_state_ == CpDynamicScrollRectRecycle.PullState.UP || 
				pull_state_ == CpDynamicScrollRectRecycle.PullState.DOWN )
			{
				// A pull held past max_pull_callback_time_ fires its callback once. The state then
				// becomes END until OnEndDrag resets it.
				max_pull_timer_ += Time.deltaTime;
				if( max_pull_timer_ > max_pull_callback_time_ )
				{
					if( pull_state_ == CpDynamicScrollRectRecycle.PullState.UP ) 
					{
						if( max_pull_up_callback_ != null ) max_pull_up_callback_();
					}
					else
					{
						if( max_pull_down_callback_ != null ) max_pull_down_callback_();
					}	
					pull_state_ = CpDynamicScrollRectRecycle.PullState.END;
				}
			}

			// The scrollbar is told of scrolling during a drag, and afterwards only until inertia
			// drops below velocity_min_.
			if (is_scrolling_ && is_enable_scrollbar_) 
			{
				if (is_draging_) 
				{
					scrollbar_.OnScrolled ();
				} 
				else 
				{				
					if (Mathf.Abs (ScrollRect.velocity.y) >= velocity_min_) 
					{
						scrollbar_.OnScrolled ();
					} 
					else 
					{					
						is_scrolling_ = false;
					}
				}
			}
		}

		public void OnDrag(PointerEventData data)
		{
			is_scrolling_ = true;
			is_draging_ = true;

			// Detection happens only once per drag, while the state is still NONE.
			if (pull_state_ == CpDynamicScrollRectRecycle.PullState.NONE) 
			{
				// For content shorter than the viewport the top limit is 0, so a rise past 30
				// counts as UP. Otherwise the limit is the content height minus the viewport.
				// Example: with content 600 and viewport 300, UP starts above 330. DOWN means
				// pulled more than 30 past the top.
				if( content_trans_.rect.height < scroll_trans_.rect.height ) 
				{	
					if (content_trans_.anchoredPosition.y > max_pull_callback_length_) {
						pull_state_ = CpDynamicScrollRectRecycle.PullState.UP;
					} else if (content_trans_.anchoredPosition.y < -max_pull_callback_length_) {
						pull_state_ = CpDynamicScrollRectRecycle.PullState.DOWN;
					}
				}
				else 
				{
					if( content_trans_.anchoredPosition.y > content_trans_.rect.height - scroll_trans_.rect.height + max_pull_callback_length_ ) {
						pull_state_ = CpDynamicScrollRectRecycle.PullState.UP;
					} else if (content_trans_.anchoredPosition.y < -max_pull_callback_length_) {
						pull_state_ = CpDynamicScrollRectRecycle.PullState.DOWN;
					}
				}
			}
		}

		/// <summary>
		/// Releasing before the timer ends cancels the pull, and the reset lets the next drag
		/// detect again.
		/// </summary>
		public void OnEndDrag(PointerEventData eventData)
		{
			is_draging_ = false;
			pull_state_ = CpDynamicScrollRectRecycle.PullState.NONE;
			max_pull_timer_ = 0.0f;
		}

		/// <summary>
		/// needline is the index one row above the first visible row. Example: with a scroll of 95
		/// and a cell height of 30, it is 3-1=2. mln is the smallest pooled DataIndex, and cnt
		/// counts cells lying more than a buffer below the viewport.
		/// </summary>
		private void CellRecycleBottomToUp()
		{
			int needline = (int)(content_trans_.anchoredPosition.y / cell_height_) - 1;
			int mln = Int32.MaxValue;
			int cnt = 0;
			foreach (CpScrollRectRecycleCellBase csrcb in CellList) {
				if (content_trans_.anchoredPosition.y + csrcb.transform.localPosition.y < -scroll_trans_.rect.height - scroll_cell_height_buffer_) {
					++cnt;
				}
				if (mln > csrcb.DataIndex) {
					mln = csrcb.DataIndex;
				}
			}

			// Example: mln=5 and needline=2 move 3 cells, renumbered 4, 3 and 2. A negative result
			// moves nothing, and an empty pool leaves cnt at 0.
			if (mln != needline && cnt != 0) {
				cnt = mln - needline;
			}

			for (int i = 0; i < cnt; ++i) {
				// Each step moves the bottom cell to one height above the top cell, giving it the
				// index just below, and stops at index 0.
				if (CellList [0].DataIndex > 0) {
					if (cell_hide_callback_ != null) {
						cell_hide_callback_ (CellList [CellList.Count - 1]);
					}
					Vector3 pos = CellList [0].transform.localPosition;
					pos.y += cell_height_;
					CellList [CellList.Count - 1].transform.localPosition = pos;
					CellList [CellList.Count - 1].DataIndex = CellList [0].DataIndex - 1;
					CellList.Insert (0, CellList [CellList.Count - 1]);
					CellList.RemoveAt (CellList.Count - 1);
					if (cell_show_callback_ != null) {
						cell_show_callback_ (CellList [0]);
					}
				}
			}
		}

		/// <summary>
		/// cnt counts cells whose bottom edge lies more than a buffer above the viewport top, but
		/// it is replaced whenever mln differs from needline.
		/// </summary>
		private void CellRecycleUpToBottom()
		{
			int needline = (int)(content_trans_.anchoredPosition.y / cell_height_) - 1;
			int mln = Int32.MaxValue;
			int cnt = 0;
			foreach (CpScrollRectRecycleCellBase csrcb in CellList) {
				if (content_trans_.anchoredPosition.y + csrcb.transform.localPosition.y - cell_height_ > scroll_cell_height_buffer_) {
					++cnt;
				}
				if (mln > csrcb.DataIndex) {
					mln = csrcb.DataIndex;
				}
			}

			// Example: a scroll of 200 with a cell height of 30 gives needline 5; with mln=2, 3
			// top cells move to the bottom. Near the top needline is -1, so cnt is negative and
			// nothing moves. An empty pool leaves mln at MaxValue, which also yields a negative
			// count.
			if (mln != needline) {
				cnt = needline - mln;
			}

			for (int i = 0; i < cnt; ++i) {
				// Stops once the bottom cell holds the last data index, data_cnt_-1.
				if (CellList [CellList.Count - 1].DataIndex < data_cnt_ - 1) {
					if (cell_hide_callback_ != null) {
						cell_hide_callback_ (CellList [0]);
					}
					Vector3 pos = CellList [CellList.Count - 1].transform.localPosition;
					pos.y -= cell_height_;
					CellList [0].transform.localPosition = pos;
					CellList [0].DataIndex = CellList [CellList.Count - 1].DataIndex + 1;
					CellList.Add (CellList [0]);
					CellList.RemoveAt (0);
					if (cell_show_callback_ != null) {
						cell_show_callback_ (CellList [CellList.Count - 1]);
					}
				}
			}
		}

		public void SetCellInstantiateCallback(Action<GameObject> instantiateCallback)
		{
			cell_instantiate_callback_ = instantiateCallback;
		}

		public void SetCellShowCallback(Action<CpScrollRectRecycleCellBase> showCallback)
		{
			cell_show_callback_ = showCallback;
		}

		public void SetCellHideCallback(Action<CpScrollRectRecycleCellBase> hideCallback)
		{
			cell_hide_callback_ = hideCallback;
		}

		/// <summary>
		/// Also forwarded to the scrollbar, which Awake created.
		/// </summary>
		public void SetMaxPullUpCallback(Action pullUpCallback)
		{
			max_pull_up_callback_ = pullUpCallback;
			scrollbar_.SetMaxPullUpCallback( max_pull_up_callback_ );		
		}

		public void SetMaxPullDownCallback(Action pullDownCallback)
		{
			max_pull_down_callback_ = pullDownCallback;
			scrollbar_.SetMaxPullDownCallback( max_pull_down_callback_ );
		}

		/// <summary>
		/// Value is in seconds.
		/// </summary>
		public void SetMaxPullCallbackTime(float time)
		{
			max_pull_callback_time_ = time;
		}

		/// <summary>
		/// Re-fires hide then show on every pooled cell without moving any, so callers can rebind
		/// after their data changes.
		/// </summary>
		public void RepaintAllCell()
		{
			foreach (CpScrollRectRecycleCellBase cell in CellList) 
			{
				if (cell_hide_callback_ != null) {
					cell_hide_callback_ (cell);
				}
				if (cell_show_callback_ != null) {
					cell_show_callback_ (cell);
				}
			}
		}
	}
}
