/*
 * Lists FollowerInfo records in a CpTableView. SetRecord is the entry point: it hides the cells on
 * screen, stores the list and date, and builds an index list. It then sets up the table on the
 * first non-empty call and re-lays it out on later ones, hiding it when the list is empty. Each
 * shown cell gets its record and the current date. Its tap, long-tap and layout events are rebound
 * and forwarded to this controller's events, and taps are dropped while is_scrolled_ is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin.Unity5
{
	public class CpFollowTableViewController : CpTableViewController
	{
		const int kNumberOfIconsInLine = 1;

		[SerializeField]
		private UnityEngine.Object cell_prefab_;

		[SerializeField]
		private float item_height_ = 100;

		/// <summary>
		/// When assigned, the table area is this rect's height minus 10, so 600 gives 590.
		/// </summary>
		[SerializeField]
		private RectTransform fix_height_target;

		private List<int> index_sort_list_;

		private long current_date_;

		protected UnityEngine.UI.ScrollRect scroll_rect_script_;

		private List<FollowerInfo> info_list_;

		public event System.Action<FollowerInfo> OnTapCell;

		public event System.Action<FollowerInfo> OnLongTapCell;

		public event System.Action<CpFollowTableViewCell> OnLayoutEvent;

		/// <summary>
		/// Ensures TableView.Setup and Setup run once, on the first non-empty list.
		/// </summary>
		private bool setuped;

		public List<int> IndexSortList
		{
			get { return this.index_sort_list_; }
			set { this.index_sort_list_ = value; }
		}

		//なんかあるかもしれないので傍に置いといて
		public static CpFollowTableViewController AddComponentTo(GameObject target , UnityEngine.Object prefab )
		{
			var cr_component = target.AddComponent<CpFollowTableViewController>();

			cr_component.table_view_ = target.GetComponentInChildren<CpTableView>();
			cr_component.table_view_.ViewController = cr_component;
			cr_component.cell_prefab_ = prefab;

			cr_component.scroll_rect_script_ = target.GetComponentInChildren<UnityEngine.UI.ScrollRect>();

			return cr_component;
		}

		void Awake()
		{
			var s = GetComponentInChildren<ScrollRect>();
		}

		/// <summary>
		/// Looks up the ScrollRect on first use, stops any inertia and jumps to the top, since 1 is
		/// the top of verticalNormalizedPosition.
		/// </summary>
		public void StopMovementAndReset()
		{
			if( this.scroll_rect_script_ == null )
			{
				this.scroll_rect_script_ = GetComponentInChildren<ScrollRect>();
			}
			if( this.scroll_rect_script_ != null )
			{
				this.scroll_rect_script_.StopMovement();
				this.scroll_rect_script_.verticalNormalizedPosition = 1.0f;
			}
		}

		/// <summary>
		/// list must not be null, because its Count is read without a check.
		/// </summary>
		public void SetRecord( List<FollowerInfo> list , long current_date )
		{
			if( this.fix_height_target != null )
			{
				this.TableView.AreaHeight = this.fix_height_target.rect.height - 10.0f;
			}

			this.current_date_ = current_date;

			// The cell cache does not exist before the first setup, so hiding is skipped until
			// then.
			if( this.list_cell_cache_ != null )
			{
				this.HideAllCell();
			}
			this.info_list_ = list;

			if ( IndexSortList != null )
			{
				// Empties the previous index list, which also affects anyone still holding that
				// list through IndexSortList.
				IndexSortList.Clear();
			}

			// Identity order, so 3 records give [0, 1, 2]. Row i shows info_list_[i].
			var sort_list = new List<int>(list.Count);

			for (var i = 0 ; i < list.Count ; i++ )
			{
				sort_list.Add(i);
			}
			IndexSortList = sort_list;

			// An empty list hides the table and leaves setuped unset, so setup waits for the first
			// non-empty list.
			if( this.info_list_.Count > 0 )
			{
				this.TableView.gameObject.SetActive( true );
				if( !this.setuped )
				{
					this.setuped = true;
					this.TableView.Setup();
					Setup();
				}
				else
				{
					// Later calls reuse the built table and only lay it out again.
					this.TableView.ReLayout();
				}
			}
			else
			{
				this.TableView.gameObject.SetActive( false );
			}
		}

		void OnDisable()
		{
		}

		protected override UnityEngine.GameObject CreateCell()
		{
			if( this.cell_prefab_ == null )
			{
			}

			UnityEngine.GameObject go = GameObject.Instantiate( this.cell_prefab_ ) as UnityEngine.GameObject;
			CpFollowTableViewCell cell = CpFollowTableViewCell.AddComponentTo(go);

			return cell.gameObject;
		}

		public override float CellSizeForRowAtIndexPath( int index )
		{
			return this.item_height_;
		}

		public override int NumberOfRowsInSection()
		{
			if( this.index_sort_list_ == null )
			{
				return 0;
			}
			// One row per entry, so 5 followers give 5 rows.
			return this.index_sort_list_.Count / kNumberOfIconsInLine;
		}

		public override void DidEndDisplayingCellForRowAtIndexPath( int index )
		{
			CpFollowTableViewCell cell = this.GetCellAtIndex( index ) as CpFollowTableViewCell;

			if ( null == cell )
			{
				return;
			}

			// Undoes the bindings from CellForRowAtIndexPath when the row leaves view.
			cell.OnLayout -= this.OnLayout;
			cell.OnTapCell -= this.OnCellTaped;
			cell.OnLongTapCell -= this.OnCellLongTaped;
		}

		public override ICpTableViewCell CellForRowAtIndexPath( int index )
		{
			CpFollowTableViewCell cell = this.GetCellAtIndex( index ) as CpFollowTableViewCell;

			if( null == cell )
			{
				return null;
			}

			// The cell receives the current date together with its record.
			cell.CurrentDate = this.current_date_;
			cell.FollowerInfo = this.info_list_[index];
			cell.CellIndex = index;
			// Removing before adding keeps each handler attached once, even if the same cell is
			// shown again without a DidEndDisplayingCellForRowAtIndexPath call in between.
			cell.OnLayout -= this.OnLayout;
			cell.OnTapCell -= this.OnCellTaped;
			cell.OnLongTapCell -= this.OnCellLongTaped;
			cell.OnTapCell += this.OnCellTaped;
			cell.OnLongTapCell += this.OnCellLongTaped;
			cell.OnLayout += this.OnLayout;

			return cell;
		}

		/// <summary>
		/// Passes the cell's layout notification through to OnLayoutEvent listeners.
		/// </summary>
		void OnLayout( CpFollowTableViewCell cell )
		{
			if ( this.OnLayoutEvent != null )
			{
				this.OnLayoutEvent(cell);
			}
		}

		/// <summary>
		/// Cells report the record itself, so listeners get the FollowerInfo rather than an index.
		/// </summary>
		private void OnCellTaped( FollowerInfo info )
		{
			if( !this.is_scrolled_ )
			{
				if( this.OnTapCell != null )
				{
					this.OnTapCell( info );
				}
			}
			// Cleared whether or not the tap was forwarded, so only the tap that ends a scroll is
			// ignored.
			this.is_scrolled_ = false;
		}

		private void OnCellLongTaped( FollowerInfo info )
		{
			if( !this.is_scrolled_ )
			{
				if( this.OnLongTapCell != null )
				{
					this.OnLongTapCell( info );
				}
			}
			// As with the tap, one scroll cancels just the single long tap that follows it.
			this.is_scrolled_ = false;
		}
	}
}
