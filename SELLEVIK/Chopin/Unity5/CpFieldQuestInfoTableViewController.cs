/*
 * Drives a CpTableView of quest info rows. The row count comes from IndexSortList, every row has
 * the fixed ItemHeight, and cells are built from cell_prefab_ with a CpFieldQuestInfoTableViewCell
 * component added. Tap and long-tap handlers are attached when a row is shown and removed when it
 * leaves view. Taps are forwarded only when the is_scrolled_ flag is false. Open and Close switch
 * the object on and off, and a tween that completes while closed deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin.Unity5
{
	public class CpFieldQuestInfoTableViewController : CpTableViewController, ICpGalsalorTweenListener
	{
		/// <summary>
		/// Each list entry is one row, so 7 entries give 7 / 1 = 7 rows.
		/// </summary>
		const int kNumberOfIconsInLine = 1;

		[SerializeField]
		private UnityEngine.Object cell_prefab_;

		[SerializeField]
		private float item_height_ = 110;

		private List<int> index_sort_list_;

		protected UnityEngine.UI.ScrollRect scroll_rect_script_;

		public event System.Action<int , GameObject > OnTapCell;
		public event System.Action<int > OnLongTapCell;

    private bool is_open_;

		public float ItemHeight {
			get { return this.item_height_; }
			set { this.item_height_ = value; }
		}

		public List<int> IndexSortList{
			get{ return this.index_sort_list_; }
			set{ this.index_sort_list_ = value; }
		}

		public UnityEngine.UI.ScrollRect ScrollRectScript{
			get{ return this.scroll_rect_script_; }
		}

		//なんかあるかもしれないので傍に置いといて
		public static CpFieldQuestInfoTableViewController AddComponentTo(GameObject target , UnityEngine.Object prefab )
		{
			// Binds the new controller to the first CpTableView under target and turns off the
			// child ScrollRect when one is found.
			var cr_component = target.AddComponent<CpFieldQuestInfoTableViewController>();

			cr_component.table_view_ = target.GetComponentInChildren<CpTableView>();
			cr_component.table_view_.ViewController = cr_component;
			cr_component.cell_prefab_ = prefab;

			cr_component.scroll_rect_script_ = target.GetComponentInChildren<UnityEngine.UI.ScrollRect>();
			if( cr_component.scroll_rect_script_ != null )
			{
				cr_component.scroll_rect_script_.enabled = false;
			}

			return cr_component;
		}

		protected override UnityEngine.GameObject CreateCell()
		{
			if( this.cell_prefab_ == null )
			{
			}

			UnityEngine.GameObject go = GameObject.Instantiate( this.cell_prefab_ ) as UnityEngine.GameObject;
			// The cell script is added to each new prefab instance, and the table view receives
			// the GameObject.
			CpFieldQuestInfoTableViewCell cell = CpFieldQuestInfoTableViewCell.AddComponentTo(go);

			return cell.gameObject;
		}

		public override float CellSizeForRowAtIndexPath( int index )
		{
			return this.item_height_;
		}

		public override int NumberOfRowsInSection()
		{
			// With no list the table is empty.
			if( this.index_sort_list_ == null )
			{
				return 0;
			}
			return this.index_sort_list_.Count / kNumberOfIconsInLine;
		}

		public override void DidEndDisplayingCellForRowAtIndexPath( int index )
		{
			// Undoes the subscriptions made in CellForRowAtIndexPath when a row scrolls out of
			// view.
			CpFieldQuestInfoTableViewCell cell = this.GetCellAtIndex( index ) as CpFieldQuestInfoTableViewCell;

			if ( null == cell )
			{
				return;
			}

			cell.OnTapCell -= this.OnCellTaped;
			cell.OnLongTapCell -= this.OnCellLongTaped;
		}

		public override ICpTableViewCell CellForRowAtIndexPath( int index )
		{
			CpFieldQuestInfoTableViewCell cell = this.GetCellAtIndex( index ) as CpFieldQuestInfoTableViewCell;
			if( null == cell )
			{
				return null;
			}

			cell.CellIndex = index;

			// Added every time the row is shown and paired with the removal in
			// DidEndDisplayingCellForRowAtIndexPath.
			cell.OnTapCell += this.OnCellTaped;
			cell.OnLongTapCell += this.OnCellLongTaped;

			return cell;
		}
		
		public void ReSizeContentLength()
		{
		}

		public override int GetReserveCacheCount( )
		{
			// Keeps one spare cell in reserve.
			return 1;
		}

		private void OnScroll()
		{
		}

    public void Open()
    {
      this.gameObject.SetActive( true );
      // The layout is updated after the object is activated, and then the first cell is moved back
      // to the origin.
      this.gameObject.GetComponent<CpTableView>().UpdateLayout();

      var info = this.GetCellManageInfoAtIndex( 0 );
      info.CellScript.gameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

      // Marks the view as open, so that a tween completing later leaves it visible.
      is_open_ = true;
    }

    public void Close()
    {
      is_open_ = false;
      
      this.gameObject.SetActive( false );
    }

    public void OnCompleteOpen()
    {
      // Re-enables the CpTableView component once the opening finishes.
      this.gameObject.GetComponent<CpTableView>().enabled = true;
    }

    private void OnCellTaped( int index )
    {
      // A tap that ends a scroll is dropped. The flag is cleared either way, so the next tap
      // counts.
      if( !this.is_scrolled_ )
      {
        if( this.OnTapCell != null )
        {
          // Listeners receive both the row index and that row's cell GameObject.
          var info = this.GetCellManageInfoAtIndex( index );
          this.OnTapCell( index , info.CellScript.gameObject );
        }
      }
      this.is_scrolled_ = false;
    }

    private void OnCellLongTaped( int index )
    {
      if( !this.is_scrolled_ )
      {
        if( this.OnLongTapCell != null )
        {
          this.OnLongTapCell( index );
        }
      }
      this.is_scrolled_ = false;
    }

    public void OnTweenStart(CpGalsalorTween context)
    {
    }

    public void OnTweenUpdate(float value, CpGalsalorTween context)
    {
    }

    public void OnTweenComplete(CpGalsalorTween context)
    {
      // Hides the object only when Close ran before the tween finished.
      if ( !this.is_open_ )
      {
        this.gameObject.SetActive(false);
      }
    }

    public void OnTweenPause(CpGalsalorTween context)
    {
    }
	}
}
