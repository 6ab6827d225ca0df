/*
 * Base controller for a CpTableView, acting as both its delegate and its data source. It keeps a
 * fixed pool of cells built by the overridable CreateCell. Setup fills the pool with
 * contents_cache_count_ cells if that is set, or 32 otherwise. It then parents each cell under the
 * table's contents root and hides it. GetCellAtIndex maps a row index onto a pool slot cyclically
 * and marks the slot as used by that row. Callback_OnTapDown records the touch start. OnScroll
 * waits until the touch has moved far enough to count as a drag, then forwards scroll events to
 * the cells. The file also holds sample row data types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpTableViewController : MonoBehaviour, ICpTableViewDelegate, ICpTableViewDataSource
	{
		[SerializeField] 	protected CpTableView table_view_;
		/// <summary>
		/// Wraps one pooled cell; in_use_ holds the row index it serves, or -1 when free, so row 0
		/// still counts as in use.
		/// </summary>
		protected class CpCellManageInfo
		{
			private CpCellManageInfo() {}
			public CpCellManageInfo(GameObject go)
			{
				in_use_     = -1;
				cell_script_ = go.GetComponent<CpTableViewCell>();
			}

			private CpTableViewCell	cell_script_;
			public bool	InUse          { get { return 0 <= in_use_; } }
			
			private int     in_use_    = -1;
			public int  UseIndex   { get { return in_use_; } }
			public CpTableViewCell  CellScript { get { return cell_script_;  } }

			/// <summary>
			/// Optional activation hook; when set, Use and Unuse call it with the target object
			/// instead of toggling the cell's GameObject.
			/// </summary>
			private Action<object, bool>	activate_func_;
			private object					activate_target_object_;

			/// <summary>
			/// cellを使用状態にする
			/// </summary>
			public void Use(int index)
			{
				in_use_ = index;
				if ( null != activate_func_ )
				{
					activate_func_(activate_target_object_, true);
				}
				else
				{
					CellScript.gameObject.SetActive(true);
				}
			}

			/// <summary>
			/// cellを未使用状態にする
			/// </summary>
			/// <param name="state">未使用時の表示状態</param>
			public void Unuse(bool state=false)
			{
				// Without a hook, the default state=false leaves the cell active; only
				// Unuse(true), as Setup and HideAllCell pass, hides it.
				in_use_ = -1;
				if ( null != activate_func_ )
				{
					activate_func_(activate_target_object_, false);
				}
				else if( state )
				{
					CellScript.gameObject.SetActive(false);
				}
			}
			/// <summary>
			/// CellのActive化に使用する関数の設定
			/// </summary>
			/// <value>The activate function.</value>
			public Action<object, bool>    ActivateFunction
			{
				set { activate_func_ = value; }
			}

			/// <summary>
			/// CellのActive化に使用する関数で使用するパラメータ
			/// </summary>
			/// <value>The activate target object.</value>
			public object    ActivateTargetObject
			{
				set { activate_target_object_ = value; }
			}
		}
		
		protected List<CpCellManageInfo>	list_cell_cache_;
		[SerializeField] protected int		contents_cache_count_;

		protected bool		is_scrolled_;

		public CpTableView	TableView	{ get { return table_view_; } }

		protected int		visibility_contents_count_	= -1;
		public int			VisibilityContentsCount		{ get { return visibility_contents_count_; } }

		protected Vector3   tap_start_position_   = Vector3.zero;
		protected Vector3   center_position_      = Vector3.zero;

		public virtual void Setup()
		{
			// The pool list is cleared and refilled on each Setup. With no table_view_, the parent
			// is null and cells go to the scene root. SetParent with false keeps each cell's local
			// transform values.
			if(list_cell_cache_ == null)
			{
				list_cell_cache_ = new List<CpCellManageInfo>();
			}
			list_cell_cache_.Clear();
			CreateCacheCell();
			Transform contents_root = null;
			if (null != table_view_ )
			{
				contents_root = table_view_.ContentsRoot.transform;
			}
			foreach( CpCellManageInfo info in list_cell_cache_ )
			{
				info.Unuse(true);
				info.CellScript.transform.SetParent(contents_root, false);
			}
		}

		public virtual void HideAllCell()
		{
			foreach( CpCellManageInfo info in list_cell_cache_ )
			{
				info.Unuse(true);
			}
		}
		
		/// <summary>
		/// 未使用のCellを返す
		/// </summary>
		protected CpCellManageInfo	GetUnusedCell()
		{
			// Returns the first free entry in pool order, or null when every cell is in use.
			foreach( CpCellManageInfo info in list_cell_cache_ )
			{
				if ( false == info.InUse )
				{
					return info;
				}
			}
			return null;
		}

		/// <summary>
		/// Cellを生成
		/// </summary>
		/// <returns>生成したCellのGameObject</returns>
		protected virtual GameObject	CreateCell()
		{
			// Setup calls this once per pool slot, and the returned object's CpTableViewCell
			// becomes that slot's cell script.
			return null;
		}
		
		/// <summary>
		/// インデックスに対応するキャッシュセルを返す
		/// </summary>
		/// <returns>表示用セルの管理情報</returns>
		/// <param name="index">セルのインデックス</param>
		protected virtual CpCellManageInfo	GetCellManageInfoAtIndex(int index)
		{
			int reserve_count = GetReserveCacheCount();
			// Offset by half the pool size, then wrapped. With 32 slots, row 0 maps to slot 16,
			// row 16 to slot 0 and row 40 to slot 24. Rows that differ by 32 therefore share a
			// slot.
			int cache_index = (index + (reserve_count/2))%reserve_count;
			return list_cell_cache_[cache_index];
		}

		/// <summary>
		/// インデックスに対応するCellを返す
		/// </summary>
		/// <returns>表示用セルのスクリプトインスタンス</returns>
		/// <param name="index">セルのインデックス</param>
		public virtual CpTableViewCell	GetCellAtIndex(int index)
		{
			CpCellManageInfo info = GetCellManageInfoAtIndex(index);
			if ( null != info )
			{
				// The slot is claimed for this row whatever row held it before, and the cell is
				// activated.
				info.Use(index);
				return info.CellScript;
			}
			return null;
		}
		
		/// <summary>
		/// 画面上に表示可能なセルの個数を取得する.
		/// 一番最初のセルを基準とした算出になっているためセルサイズが違う場合表示値に誤差が出る.
		/// </summary>
		/// <returns>表示可能なセルの個数</returns>
		public virtual int      GetVisibilityContentsCount(bool is_force = false)
		{
			// Computed once and cached; later calls return the cached value unless is_force is
			// true.
			if ( 0 > visibility_contents_count_ || is_force)
			{
				float total_size_d     = 0.0f;
				float cell_cached_size = 0.0f;
				int contents_count = NumberOfRowsInSection();
				if ( 0 < contents_count )
				{
					cell_cached_size = CellSizeForRowAtIndexPath(0);
				}
				for ( int row=0; row < contents_count; ++row )
				{
					float cell_size = CellSizeForRowAtIndexPath(row);
					// Keeps a running minimum of the row sizes, starting from row 0, so the
					// smallest row size decides the count.
					if ( cell_cached_size > cell_size )
					{
						cell_cached_size = cell_size;
					}
					total_size_d += cell_cached_size;
				}
				if ( 0.0f < cell_cached_size )
				{
					// Works out to about ceil(area / size) + 1. For AreaSize 450 and size 100:
					// (450 + 199) / 100 = 6.49, truncated to 6. With no rows the size stays 0 and
					// the count is 0.
					visibility_contents_count_ = (int)((TableView.AreaSize + (cell_cached_size*2.0f-1.0f))/cell_cached_size);
				}
				else
				{
					visibility_contents_count_ = 0;
				}
			}
			return visibility_contents_count_;
		}

		/// <summary>
		/// 予約(表示)するCellの最大値を取得し、この値をキャッシュするCellの数とする.
		/// </summary>
		/// <returns>キャッシュCellの最大値</returns>
		public virtual int     GetReserveCacheCount()
		{
			// A positive serialized count takes precedence; zero or negative falls back to 32.
			if (0 < contents_cache_count_)
			{
				return contents_cache_count_;
			}
			int visibility_count = 32;
			return visibility_count;
		}

		/// <summary>
		/// 表示用キャッシュCellを生成する
		/// </summary>
		protected virtual void CreateCacheCell()
		{
			visibility_contents_count_ = GetVisibilityContentsCount();

			// Writing the result back fixes the pool size, so later GetReserveCacheCount calls
			// match the list length used in the index mapping.
			contents_cache_count_ = GetReserveCacheCount();
			for( int i=0; i < contents_cache_count_; ++i )
			{
				GameObject cell_obj = CreateCell();
				list_cell_cache_.Add(new CpCellManageInfo(cell_obj));
			}
		}

		/// <summary>
        /// テーブルセルの描画開始
        /// </summary>
        /// <param name="index">Index.</param>
		public virtual void WillDisplayCellForRowAtIndexPath(int index)
        {
			
        }

        /// <summary>
        /// テーブルセルの描画終了
        /// </summary>
        /// <param name="index">Index.</param>
        public virtual void DidEndDisplayingCellForRowAtIndexPath(int index)
        {
			
        }

        /// <summary>
        /// セルサイズ取得
        /// </summary>
        /// <returns>The size for row at index path.</returns>
        /// <param name="index">Index.</param>
        public virtual float CellSizeForRowAtIndexPath(int index)
        {
			// Default gives every row the same size of 100.
			return 100.0f;
        }

        /// <summary>
        /// セルの数を取得
        /// </summary>
        /// <returns>The of rows in section.</returns>
        public virtual int NumberOfRowsInSection()
        {
			return 0;
        }

        /// <summary>
        /// セルを取得
        /// </summary>
        /// <returns>The for row at index path.</returns>
        /// <param name="index">Index.</param>
        public virtual ICpTableViewCell CellForRowAtIndexPath(int index)
        {
			return null;
        }
		

		protected virtual void Update()
		{
		}

		protected Vector3	GetTouchPosition()
		{
			Vector3 current_position = Vector3.zero;
			// Returns the zero vector when there is no touch.
			if ( 0 < Input.touchCount )
			{
				current_position = Input.GetTouch(0).position;
			}
			return current_position;
		}

		public virtual void OnScroll(ScrollRect scroll_rect)
		{
			// Until the drag has passed the threshold, scroll events are dropped. Once it passes,
			// is_scrolled_ stays true until the next Callback_OnTapDown.
			if (false == is_scrolled_)
			{
				Vector3 current_position = GetTouchPosition();
				Vector3 dragging_vector = current_position - tap_start_position_;
				dragging_vector.z = 0.0f;
				float dragging_vector_length = dragging_vector.magnitude;
				// The threshold is compared with the drag length converted by
				// CpUtility.ConvertVecto3ToMilliMeter; z is zeroed first so only the screen-plane
				// movement counts.
				if(GetDistanceToDetermineDragging() > Core.CpUtility.ConvertVecto3ToMilliMeter(dragging_vector_length))
				{
					return;
				}
				is_scrolled_ = true;
			}
			
			int count = NumberOfRowsInSection();
			// Iterates rows rather than pool slots. With 100 rows and 32 slots, each cell receives
			// OnScroll three or four times per event.
			for (int i = 0; i < count; ++i) {
				CpCellManageInfo cell = GetCellManageInfoAtIndex(i);
				if (null != cell) {
					cell.CellScript.OnScroll(scroll_rect);
				}
			}
		}

		protected virtual float GetDistanceToDetermineDragging()
		{
			return 1.0f;
		}

		public virtual void Callback_OnTapDown()
		{
			// Starts a new gesture: records the origin for the drag distance and re-arms the drag
			// threshold.
			tap_start_position_ = GetTouchPosition();
			is_scrolled_ = false;
		}

		public virtual void Callback_OnTapUp()
		{
		}

		public virtual void OnBeginDrag()
		{
		}

		public virtual void OnEndDrag()
		{
		}
	}
	
	/// <summary>
	/// Sample row data: a name/HP/MP record, a single id record, and a line of four ids, plus
	/// builders for example lists.
	/// </summary>
	public class CpSampleTableFormat
	{
		public CpSampleTableFormat()
		{
		}
		
		[System.Serializable]
		public class DataSource
		{
			public DataSource()
			{
				name_ = string.Empty;
				hp_ = 0;
				mp_ = 0;
			}
			public DataSource(string n, int h, int m)
			{
				name_ = n;
				hp_ = h;
				mp_ = m;
			}
			[SerializeField] private string name_;
			
			public string Name
			{
				get{return name_;}
				set{name_ = value;}
			}
			
			[SerializeField] private int hp_;
			
			public int HP
			{
				get{return hp_;}
				set{hp_ = value;}
			}
			
			[SerializeField] private int mp_;
			
			public int MP
			{
				get{return mp_;}
				set{mp_ = value;}
			}
		}

		[System.Serializable]
		public class DataIconSource
		{
			public DataIconSource()
			{
				equipment_id_ = -1;
			}
			public DataIconSource(int id)
			{
				equipment_id_ = id;
			}
			/// <summary>
			/// An id of -1 marks an entry with no id assigned.
			/// </summary>
			[SerializeField] private int equipment_id_ = -1;
			public int Id
			{
				get{return equipment_id_;}
				set{equipment_id_ = value;}
			}
		}
		/// <summary>
		/// Always holds exactly four ids. The list constructor pads missing entries with 0 and
		/// ignores extras, so [5, 7] becomes 5, 7, 0, 0.
		/// </summary>
		[System.Serializable]
		public class DataIconSourceLine
		{
			public DataIconSourceLine()
			{
				equipment_ids_ = new int[4];
				equipment_ids_[0] = 0;
				equipment_ids_[1] = 0;
				equipment_ids_[2] = 0;
				equipment_ids_[3] = 0;
			}
			public DataIconSourceLine(int a, int b = 0, int c = 0, int d = 0)
			{
				equipment_ids_ = new int[4];
				equipment_ids_[0] = a;
				equipment_ids_[1] = b;
				equipment_ids_[2] = c;
				equipment_ids_[3] = d;
			}
			public DataIconSourceLine(List<int> array)
			{
				equipment_ids_ = new int[4];
				for(int i = 0; i < 4; ++i)
				{
					if( i >= array.Count)
					{
						equipment_ids_[i] = (0);
					}
					else
					{
						equipment_ids_[i] = (array[i]);
					}
				}
			}
			private int[] equipment_ids_;
			public int Id01
			{
				get{return equipment_ids_[0];}
				set{equipment_ids_[0] = value;}
			}
			public int Id02
			{
				get{return equipment_ids_[1];}
				set{equipment_ids_[1] = value;}
			}
			public int Id03
			{
				get{return equipment_ids_[2];}
				set{equipment_ids_[2] = value;}
			}
			public int Id04
			{
				get{return equipment_ids_[3];}
				set{equipment_ids_[3] = value;}
			}
		}

		public static List<DataSource>		GetDataSourceList()
		{
			List<DataSource> dataSourceList = new List<DataSource>();
			
			dataSourceList.Add(new DataSource("Player01"   , 1250 , 1250));
			dataSourceList.Add(new DataSource("Player02"   , 1360 , 1980));
			dataSourceList.Add(new DataSource("Player03"   , 1750 , 1130));
			dataSourceList.Add(new DataSource("Player04"   , 150  , 9999));
			dataSourceList.Add(new DataSource("Player05"   , 8888 , 123 ));
			dataSourceList.Add(new DataSource("Player06"   , 5555 , 5555));
			dataSourceList.Add(new DataSource("Player07"   , 9999 , 9999));
			dataSourceList.Add(new DataSource("Player08"   , 2    , 15  ));
			dataSourceList.Add(new DataSource("Player09"   , 100  , 100 ));
			
			// After the nine named entries, fills in "Item 9" to "Item 99" so the list holds 100
			// rows.
			for(int i = dataSourceList.Count; i < 100; ++i )
			{
				dataSourceList.Add(new DataSource("Item " + i , 100 , 100 ));
			}
			
			return dataSourceList;
		}

		public static List<DataIconSource>	GetEquipDataSourceList()
		{
			List<DataIconSource> dataSourceIconList = new List<DataIconSource>();
			// Produces 99 entries with ids 1 to 99.
			for(int i = 1; i < 100; ++i)
			{
				dataSourceIconList.Add(new DataIconSource(i));
			}
			return dataSourceIconList;
		}
	}
}
