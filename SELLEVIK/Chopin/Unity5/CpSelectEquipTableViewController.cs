/*
 * Shows a scrolling list of equipment, one item per row, on top of CpTableViewController.
 * SetRecord supplies the list and the selection limit. The first non-empty call sets up the table,
 * and later calls only relayout it. Row cells are rented from GameObjectCacher under CellKey and
 * filled in CellForRowAtIndexPath with their slice of the list and the display flags. Taps, long
 * taps and sprite changes from the cells are forwarded through this controller's events.
 * SetSelectedIndex numbers SelectedList and pushes the single selection and the limit state to
 * every cached cell, and OnDestroy detaches the cells and returns them to the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin.Unity5 {
    public class CpSelectEquipTableViewController : CpTableViewController {
        public static readonly string CellKey = "CpSelectEquipTableViewCell";
        /// <summary>
        /// Items per row. The row count is the list count divided by this; with 3 instead, 6 items
        /// would give 2 rows, and row 1 would show items 3 to 5.
        /// </summary>
        private const int kNumberOfIconsInLine = 1;
        [SerializeField]
        private float item_height_ = 100f;
        [SerializeField]
        private RectTransform fix_height_target;
        private GameObjectCacher cacher_;
        /// <summary>
        /// A value of 0 means no limit, since is_max is only computed when this is above 0.
        /// </summary>
        private int max_select_;
        public bool isSelectable;
        public System.Collections.Generic.List<CpEquipmentStatusInfo> SelectedList;
        public CpEquipmentStatusInfo SingleSelectedInfo;
        private int current_view_type_index_;
        /// <summary>
        /// Filled with 0 to n-1 in SetRecord. Here only its Count is read, to size the table, while
        /// rows read equipment_list_ by position.
        /// </summary>
        private List<int> index_sort_list_;
        public List<int> IndexSortList {
            get {
                return index_sort_list_;
            }
            set {
                index_sort_list_ = value;
            }
        }
        public event System.Action<CpSelectEquipColumn> OnTapCell;
        public event System.Action<CpSelectEquipColumn> OnLongTapCell;
        public event System.Action<CpSelectEquipColumn> OnChangeSprite;
        public event System.Action<CpSelectEquipColumn> OnHideSprite;
        protected ScrollRect scroll_rect_script_;
        private List<CpEquipmentStatusInfo> equipment_list_;
        /// <summary>
        /// Set by the first SetRecord that gets past the empty-list check. Later calls relayout
        /// instead of running setup again.
        /// </summary>
        private bool setuped;
        public bool FavoriteGrayOut;
        public bool CanNotLimitbreakGrayOut;
        public bool CanNotEvolutionGrayOut;
        private bool view_evo_base_;

        void Awake(){
        }

        public bool ViewEvolutionBase {
            get {
                return view_evo_base_;
            }
            set {
                view_evo_base_ = value;
            }
        }

        /// <summary>
        /// The fixed-height target is applied and hidden even when the call then returns early.
        /// Before the first setup, an empty list is ignored. After setup, an empty list is stored
        /// and gives 0 rows, and a null list throws at Count.
        /// </summary>
        public void SetRecord( System.Collections.Generic.List<CpEquipmentStatusInfo> list , int max_select = 0,int default_view_type_index = 0 ) {
            current_view_type_index_ = default_view_type_index;
            max_select_ = max_select;
            if ( fix_height_target != null ) {
                this.TableView.AreaHeight = fix_height_target.rect.height;
                fix_height_target.gameObject.SetActive( false );
            }
            if ( !setuped && list.Count <= 0 ) {
                return;
            }
            // Visible cells are hidden before the data behind them is replaced.
            if ( list_cell_cache_ != null ) {
                HideAllCell();
            }
            equipment_list_ = list;
            if ( IndexSortList != null ) {
                // The old list object is cleared before being replaced, which also empties it for
                // anyone still holding it from IndexSortList.
                IndexSortList.Clear();
            }
            List<int> tmp_list = new List<int>( equipment_list_.Count );
            for ( int i = 0; i < list.Count; i++ ) {
                tmp_list.Add( i );
            }
            IndexSortList = tmp_list;

            if ( !setuped ) {
                setuped = true;
                // The table view is set up before the base Setup, which relies on it for the first
                // layout.
                TableView.Setup();
                Setup();
            }
            else {
                TableView.ReLayout();
            }
        }

        /// <summary>
        /// Only refreshes the selection state of cached cells and does not recompute the layout.
        /// </summary>
        public void ReLayout() {
            SetSelectedIndex();
        }

        /// <summary>
        /// Each selected item gets its 0-based position in SelectedList. is_max is true once the
        /// count reaches max_select_; for example, with a limit of 3, it becomes true at the third
        /// selection.
        /// </summary>
        public void SetSelectedIndex() {
            if(SelectedList != null) {
                for ( int i = 0; i < SelectedList.Count; i++ ) {
                    SelectedList[ i ].SelectedIndex = i;
                }
            }
            bool is_max = false;
            if ( max_select_ > 0 && SelectedList != null && SelectedList.Count >= max_select_ ) {
                is_max = true;
            }
            if ( list_cell_cache_ != null ) {
                CpSelectEquipTableViewCell tmp;
                foreach ( var item in list_cell_cache_ ) {
                    tmp = item.CellScript as CpSelectEquipTableViewCell;
                    tmp.SetSelectedIndex(SingleSelectedInfo, is_max);
                }
            }
        }

        public void SetViewTypeIndex(int index) {
            // Stored so cells created later in CreateCell start with the same view type.
            current_view_type_index_ = index;
            if(list_cell_cache_ != null) {
                CpSelectEquipTableViewCell tmp;
                foreach(var item in list_cell_cache_) {
                    tmp = item.CellScript as CpSelectEquipTableViewCell;
                    tmp.SetViewTypeIndex(index);
                }
            }
        }

        public int CurrentViewTypeIndex {
            get {
                if(list_cell_cache_ != null && list_cell_cache_.Count > 0) {
                    // Read back from the first cached cell, or 0 when no cells exist yet.
                    return (list_cell_cache_[0].CellScript as CpSelectEquipTableViewCell).GetViewTypeIndex();
                }
                return 0;
            }
        }

        private void OnDisable() {

        }

        /// <summary>
        /// Creates the number of cells returned by GetReserveCacheCount and keeps them in
        /// list_cell_cache_ for reuse as rows scroll.
        /// </summary>
        protected override void CreateCacheCell() {
            visibility_contents_count_ = GetVisibilityContentsCount( false );
            contents_cache_count_ = GetReserveCacheCount() ;
            for ( var i = 0; i < contents_cache_count_; i++ ) {
                var go = this.CreateCell();
                list_cell_cache_.Add( new CpCellManageInfo( go ) );
            }
        }

        /// <summary>
        /// The cacher is fetched on first use. Each rented object gets the cell component and the
        /// current view type.
        /// </summary>
        protected override GameObject CreateCell() {
            if ( cacher_ == null ) {
                cacher_ = GameObjectCacher.GetInstance();
            }
            var go = cacher_.RentFromCache( CellKey );
            var cell = CpSelectEquipTableViewCell.AddComponentTo( go );
            cell.SetViewTypeIndex( current_view_type_index_ );
            return cell.gameObject;
        }

        public override float CellSizeForRowAtIndexPath(int index) {
            return item_height_;
        }

        public override int NumberOfRowsInSection() {
            if ( index_sort_list_ == null) {
                return 0;
            }
            return index_sort_list_.Count / kNumberOfIconsInLine;
        }

        public override void DidEndDisplayingCellForRowAtIndexPath( int index ) {
            var cell = GetCellAtIndex( index ) as CpSelectEquipTableViewCell;
            if ( null == cell ) {
                return;
            }
            cell.Hide();
        }

        /// <summary>
        /// Row index n shows items n*k to n*k+k-1, where k is kNumberOfIconsInLine, skipping
        /// positions past the list end. Handlers are attached once per cell, guarded by
        /// IsInitialized. The earlier removal keeps a cell from holding two copies of the tap,
        /// long-tap and change handlers. The selection refresh then runs over all cached cells for
        /// every row shown.
        /// </summary>
        public override ICpTableViewCell CellForRowAtIndexPath( int index ) {
            var cell = GetCellAtIndex( index ) as CpSelectEquipTableViewCell;
            if ( null == cell ) {
                return null;
            }
            cell.isSelectable = isSelectable;
            var list = new List<CpEquipmentStatusInfo>();
            var n = kNumberOfIconsInLine;
            for ( var i = index * n; i <= index * n + (n - 1); i++ ) {
                if ( equipment_list_.Count > i ) {
                    list.Add( equipment_list_[ i ] );
                }
            }

            cell.EquipmentStatusInfoList = list;
            cell.FavoriteGrayOut = FavoriteGrayOut;
            cell.CanNotLimitbreakGrayOut = CanNotLimitbreakGrayOut;
            cell.CanNotEvolutionGrayOut = CanNotEvolutionGrayOut;
            cell.ViewEvolutionBase = ViewEvolutionBase;
            cell.CellIndex = index;
            if ( !cell.IsInitialized ) {
                cell.OnTapCell   -= OnCellTaped;
                cell.OnLongTapCell   -= OnCellLongTaped;
                cell.OnChangeSprite   -= OnCellChangeSprite;
                cell.OnTapCell   += OnCellTaped;
                cell.OnLongTapCell  += OnCellLongTaped;
                cell.OnChangeSprite   += OnCellChangeSprite;
                cell.OnHideSprite   += OnCellHideSprite;
                cell.IsInitialized = true;
            } 
            
            SetSelectedIndex();
            return cell;
        }

        /// <summary>
        /// A tap that ends a scroll is swallowed. The flag is cleared after every tap, so the next
        /// tap is forwarded.
        /// </summary>
        private void OnCellTaped( CpSelectEquipColumn info ) {
            if ( !is_scrolled_ ) {
                if ( OnTapCell != null ) {
                    OnTapCell( info );
                }
            }
            is_scrolled_ = false;
        }

        /// <summary>
        /// Long taps are forwarded even after a scroll, and they also clear the scroll flag.
        /// </summary>
        private void OnCellLongTaped( CpSelectEquipColumn info ) {
            if ( OnLongTapCell != null ) {
                OnLongTapCell( info );
            }
            is_scrolled_ = false;
        }

        private void OnCellChangeSprite( CpSelectEquipColumn info ) {
            if ( OnChangeSprite != null ) {
                OnChangeSprite( info );
            }
        }

        private void OnCellHideSprite( CpSelectEquipColumn info ) {
            if ( OnHideSprite != null ) {
                OnHideSprite( info );
            }
        }

        /// <summary>
        /// Handlers are detached and IsInitialized is cleared, so a cell rented from the cache
        /// again gets its handlers attached by the next controller.
        /// </summary>
        private void OnDestroy() {
            if ( list_cell_cache_ != null ) {
                foreach ( var item in list_cell_cache_ ) {
                    if ( item != null && item.CellScript != null ) {
                        var cell = item.CellScript as CpSelectEquipTableViewCell;
                        cell.OnTapCell   -= OnCellTaped;
                        cell.OnLongTapCell   -= OnCellLongTaped;
                        cell.OnChangeSprite   -= OnCellChangeSprite;
                        cell.OnHideSprite   -= OnCellHideSprite;
                        cell.IsInitialized = false;
                    }
                }
            }
            if ( cacher_ != null ) {
                cacher_.ReturnToCache( CellKey );
            }

        }
    }
}
