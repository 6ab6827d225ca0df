/*
 * Lays out emotions as a grid of kNumberOfIconsInLine (4) per table row. index_sort_list_ holds
 * emotion values in display order, and row r covers entries r*4 to r*4+3. The row count rounds up,
 * so a last partial row leaves its spare slots at kNotSetting. A cell's tap handler is added each
 * time its row is displayed, and removed when the row stops displaying or when all cells are
 * hidden. Taps are forwarded only when the inherited is_scrolled_ flag is clear, and the flag is
 * reset after each tap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 表情一覧のテーブル管理
    /// </summary>
    public class CpChatEmotionListController : CpTableViewController
    {
        //==============================================================
        // Public Method
        //==============================================================
        /// <summary>
        /// 自身をComponentToGameObject.
        /// </summary>
        /// <returns>
        /// Viewコントローラー.
        /// </returns>
        /// <param name="target">対象のゲームオブジェクト</param>
        public static CpChatEmotionListController AddComponentTo(GameObject target, UnityEngine.Object prefab, int capacity)
        {
			var ret = target.AddComponent<CpChatEmotionListController>();
			ret.table_view_ = target.GetComponentInChildren<CpTableView>();
            // The capacity only pre-sizes the list; it starts empty, so there are no rows until it
            // is filled through IndexSortList.
            ret.index_sort_list_ = new List<int>(capacity);
			ret.table_view_.ViewController = ret;
			ret.cell_prefab_ = prefab;
            // The scroll rect is stored so each displayed cell can be given it.
            ret.scroll_rect_script_ = target.GetComponentInChildren<ScrollRect>();

            return ret;
        }

        public bool IsValidEmotionIndex(int index)
        {
            return false;
        }

        /// <summary>
        /// When no request function is set, the callback is answered at once with NullSprite and
        /// is_update true. This happens inside the cell's Layout.
        /// </summary>
        public void RequestThumbnail(int index, Action<Sprite, bool> callback)
        {
            if(null == this.request_thumbnail_func_)
            {
                callback(this.null_sprite_, true);
                return;
            }
        }

        public void UpdateCellSelectState(int index, string state)
        {
            // Converts an icon position to its table row. For example, icon 9 with 4 per row is in
            // row 2.
            int cell_index = index / kNumberOfIconsInLine;
            var cell_script = this.GetCellAtIndex( cell_index ) as CpChatEmotionListCell;
            if( null == cell_script )
            {
                return;
            }
        }

	    /// <summary>
	    /// Clears all four slots of every existing cell and re-runs Layout, which hides each slot's
	    /// root. It also drops the tap handler, so hidden cells raise nothing, then lets the base
	    /// class hide the cells.
	    /// </summary>
	    public override void HideAllCell()
		{
			var end_count = NumberOfRowsInSection();
			for( int i = 0 ; i < end_count ; i ++ )
			{
				var cell_script = this.GetCellAtIndex(i) as CpChatEmotionListCell;
				if( null == cell_script )
				{
					continue;
				}
				cell_script.Index00 = CpChatEmotionListCell.kNotSetting;
				cell_script.Index01 = CpChatEmotionListCell.kNotSetting;
				cell_script.Index02 = CpChatEmotionListCell.kNotSetting;
				cell_script.Index03 = CpChatEmotionListCell.kNotSetting;

				// Removing a handler that was never added does nothing for a C# event, so this is
				// harmless for cells that were not displayed.
				cell_script.OnTapCell -= OnCellTaped;
				cell_script.Layout();
			}
			
			base.HideAllCell();
		}
        //==============================================================
        // Protected Method
        //==============================================================
        protected void Awake()
        {
        }

        protected override GameObject CreateCell()
        {
            // Unlike the direct-user list, no tap handler is added here; CellForRowAtIndexPath
            // adds it per display.
            var cell_object = Instantiate( cell_prefab_ ) as GameObject;

            var cell_script = cell_object.GetComponent<CpChatEmotionListCell>();
            if( null == cell_script )
            {
				cell_script = CpChatEmotionListCell.AddComponentTo( cell_object );
            }
            cell_script.BindButtonEvent();
            cell_script.ChatEmotionListController = this;

            return cell_script.gameObject;
        }

        /// <summary>
        /// 待機させておくキャッシュの数を取得します.
        /// </summary>
        public override int GetReserveCacheCount()
        {
            return 16;
        }

        /// <summary>
        /// 指定したIndexのCellの高さを返します.
        /// </summary>
        /// <param name="index">セルのインデックス</param>
        public override float CellSizeForRowAtIndexPath( int index )
        {
            // Every row has the same fixed height.
            return 112;
        }

        public override int NumberOfRowsInSection()
        {
            if( null == index_sort_list_ )
            {
                return 0;
            }
            else
            {
                // Rounds the row count up. For example, 10 emotions give (10 + 3) / 4 = 3 rows,
                // with 2 filled slots in the last; 0 emotions give 0 rows.
                return ( index_sort_list_.Count + ( kNumberOfIconsInLine - 1 ) ) / kNumberOfIconsInLine;
            }
        }

        // 裏で、Viewに対してのデータ配置が変わったタイミングで呼ばれる
        public override void DidEndDisplayingCellForRowAtIndexPath( int index )
        {
            var cell_script = this.GetCellAtIndex(index) as CpChatEmotionListCell;
            if( null == cell_script )
            {
                return;
            }
            // Pairs with the += in CellForRowAtIndexPath, so a cell that leaves the view stops
            // forwarding taps.
            cell_script.OnTapCell -= OnCellTaped;
        }

        /// <summary>
        /// 引数に指定した番号のセルを返します.
        /// </summary>
        /// <param name="index">表示したい行の番号</param>
        public override ICpTableViewCell CellForRowAtIndexPath( int index )
        {
            // Position of this row's first slot in index_sort_list_.
            var index_0 = index * kNumberOfIconsInLine;
            var sprite_count = index_sort_list_.Count;
            if( sprite_count <= index )
            {
                return null;
            }
            var cell_script = this.GetCellAtIndex(index) as CpChatEmotionListCell;
            if( null == cell_script )
            {
                return null;
            }
            // Added on each display; the removal in DidEndDisplayingCellForRowAtIndexPath and
            // HideAllCell keeps this to one handler per showing.
            cell_script.OnTapCell += OnCellTaped;
            cell_script.ScrollRectScript = this.scroll_rect_script_;
			cell_script.Index00 = index_sort_list_[ index_0 + 0 ];
			// Slots past the list end are marked empty. For example, with 10 entries row 2 starts
			// at 8: slots 00 and 01 get entries 8 and 9, and slots 02 and 03 get kNotSetting.
			if ( ( index_0 + 1 ) < sprite_count )
			{
				cell_script.Index01 = index_sort_list_[ index_0 + 1 ];
			}
            else
            {
                cell_script.Index01 = CpChatEmotionListCell.kNotSetting;
            }
			if ( ( index_0 + 2 ) < sprite_count )
			{
				cell_script.Index02 = index_sort_list_[ index_0 + 2 ];
			}
            else
            {
                cell_script.Index02 = CpChatEmotionListCell.kNotSetting;
            }
			if ( ( index_0 + 3 ) < sprite_count )
			{
				cell_script.Index03 = index_sort_list_[ index_0 + 3 ];
			}
            else
            {
                cell_script.Index03 = CpChatEmotionListCell.kNotSetting;
            }

            return cell_script;
        }

	    /// <summary>
	    /// A tap that ends a scroll is swallowed. The flag is cleared either way, so only one tap
	    /// is lost per scroll.
	    /// </summary>
	    protected void OnCellTaped(int message_id)
	    {
            if( false == is_scrolled_ && null != OnTapCell )
            {
                OnTapCell(message_id);
            }
            is_scrolled_ = false;
	    }
        protected void OnCellLongTaped(int index_equipment)
        {
            if( false == is_scrolled_ && null != OnLongTapCell )
            {
                OnLongTapCell(index_equipment);
            }
            is_scrolled_ = false;
        }
        public Sprite NullSprite
        {
            get{ return this.null_sprite_; }
            set{ this.null_sprite_ = value; }
        }
        
        public List<int> IndexSortList
        {
            get{ return this.index_sort_list_; }
        }
        
        //==============================================================
        // Property
        //==============================================================
        public event Action<int> OnTapCell;
        public event Action<int> OnLongTapCell;

        public List<ChatEmoTable.ChatEmoData> EmotionList{ get{ return emotion_list_; } set{ emotion_list_ = value; } }

        public Action<CpBaseItemThumbnailInfo> RequestThumbnailFunction { get{ return request_thumbnail_func_; } set{ request_thumbnail_func_ = value; } }

        [SerializeField]
        protected UnityEngine.Object cell_prefab_;
        protected Sprite null_sprite_ = null;
        /// <summary>
        /// Must match the four slots CpChatEmotionListCell offers; row count and slot filling both
        /// depend on it.
        /// </summary>
        private const int kNumberOfIconsInLine = 4;

        protected List<int> index_sort_list_;

        protected ScrollRect scroll_rect_script_ = null;
        
        protected List<ChatEmoTable.ChatEmoData> emotion_list_;

        protected Action<CpBaseItemThumbnailInfo> request_thumbnail_func_ = null;
    }
}
