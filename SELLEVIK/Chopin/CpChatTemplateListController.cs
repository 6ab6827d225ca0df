/*
 * Backs the template-message table, one message per row. index_sort_list_ maps each row to a
 * message id, and the id indexes TemplateMessageList, whose text has line breaks removed. Cells
 * are created with their long-tap handler bound, and both tap events are subscribed once. Events
 * are forwarded only when is_scrolled_ is clear, and each cell clears that flag on press. A row
 * that stops displaying forces its cell to be released, while displayed cells keep the active
 * state they had.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 定型文一覧のテーブル管理
    /// </summary>
    public class CpChatTemplateListController : CpTableViewController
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
		public static CpChatTemplateListController AddComponentTo( GameObject target, UnityEngine.Object prefab, int capacity )
        {
			var ret = target.AddComponent<CpChatTemplateListController>();
			ret.table_view_ = target.GetComponentInChildren<CpTableView>();
            // The capacity also sets the reserve cache count, because GetReserveCacheCount returns
            // the list's Capacity.
            ret.index_sort_list_ = new List<int>( capacity );
			ret.table_view_.ViewController = ret;
			ret.cell_prefab_ = prefab;
            ret.scroll_rect_script_ = target.GetComponentInChildren<ScrollRect>();

            return ret;
        }

        //==============================================================
        // Public Method
        //==============================================================
        public void UpdateCellSelectState(int index, string state)
        {
        }

        /// <summary>
        /// Marks every existing cell unset and deactivates it before the base class hides them, so
        /// a later Layout does not refill old text.
        /// </summary>
        public override void HideAllCell()
		{
			var end_count = NumberOfRowsInSection();
			for( int i = 0 ; i < end_count ; i ++ )
			{
				var cell_script = this.GetCellAtIndex(i) as CpChatTemplateListCell;
				if( null == cell_script )
				{
					continue;
				}
				cell_script.MessageId = CpChatTemplateListCell.kNotSetting;
				cell_script.gameObject.SetActive(false);
			}
			
			base.HideAllCell();
		}

        /// <summary>
        /// Out-of-range ids give an empty string. Carriage returns and line feeds are removed so
        /// each template shows on one line; for example "Hi\r\nthere" becomes "Hithere".
        /// TemplateMessageList must be set first.
        /// </summary>
        public string GetTemplateMessageFromId( int message_id )
        {
            if( message_id < 0 )
            {
                return string.Empty;
            }
            if( message_id >= template_message_list_.Count )
            {
                return string.Empty;
            }
            return template_message_list_[ message_id ].Replace("\r",string.Empty).Replace("\n",string.Empty);
        }

        //==============================================================
        // Protected Method
        //==============================================================
        protected void Awake()
        {
        }

        protected override GameObject CreateCell()
        {
            var cell_object = Instantiate( cell_prefab_ ) as GameObject;

            var cell_script = cell_object.GetComponent<CpChatTemplateListCell>();
            if( null == cell_script )
            {
                cell_script = CpChatTemplateListCell.AddComponentTo( cell_object );
            }
            cell_script.BindButtonEvent();
            cell_script.ChatTemplateListController = this;
            // Subscribed once at creation; the cell's own flags decide which of the two events a
            // press produces.
            cell_script.OnTapCell += this.OnCellTaped;
            cell_script.OnLongTapCell += this.OnCellLongTaped;

            return cell_script.gameObject;
        }

        /// <summary>
        /// 待機させておくキャッシュの数を取得します.
        /// </summary>
        public override int GetReserveCacheCount()
        {
            // Follows the list's Capacity, not its Count. For example, a list created with
            // capacity 30 reserves 30 cells even while empty, and the value can grow if the list
            // outgrows its capacity.
            return index_sort_list_ != null ? index_sort_list_.Capacity : 16;
        }
        
        /// <summary>
        /// 指定したIndexのCellの高さを返します.
        /// </summary>
        /// <param name="index">セルのインデックス</param>
        public override float CellSizeForRowAtIndexPath( int index )
        {
            return 64;
        }

        public override int NumberOfRowsInSection()
        {
            if( null == index_sort_list_ )
            {
                return 0;
            }
            else
            {
                return index_sort_list_.Count;
            }
        }
        
        public override void WillDisplayCellForRowAtIndexPath( int index )
        {
            if( IndexSortList.Count <= index )
            {
                return;
            }
            CpChatTemplateListCell cell_script = this.GetCellAtIndex(index) as CpChatTemplateListCell;
            if( null == cell_script )
            {
                return;
            }
        }

        // 裏で、Viewに対してのデータ配置が変わったタイミングで呼ばれる
        public override void DidEndDisplayingCellForRowAtIndexPath( int index )
        {
            if( IndexSortList.Count <= index )
            {
                return;
            }
            CpChatTemplateListCell cell_script = this.GetCellAtIndex(index) as CpChatTemplateListCell;
            if( null == cell_script )
            {
                return;
            }

			// Forces the manage info of a row leaving the view to release its cell instead of
			// keeping it for reuse.
			CpTableViewController.CpCellManageInfo cell_manage_info = GetCellManageInfoAtIndex( index );
			cell_manage_info.Unuse(true);	// 強制破棄
        }

        /// <summary>
        /// 引数に指定した番号のセルを返します.
        /// </summary>
        /// <param name="index">表示したい行の番号</param>
        public override ICpTableViewCell CellForRowAtIndexPath( int index )
        {
            int effect_index = index;
            if( index_sort_list_.Count <= effect_index )
            {
                return null;
            }

			// Stays false when the row has no manage info yet, so a newly assigned cell ends
			// inactive.
			bool is_active = false;

			var cell_manage_info = GetCellManageInfoAtIndex( index );
			if( cell_manage_info != null )
			{
				is_active = cell_manage_info.CellScript.gameObject.activeSelf;
			}
			
            var cell_script = this.GetCellAtIndex( index ) as CpChatTemplateListCell;
            if( null == cell_script )
            {
                return null;
            }
            cell_script.ScrollRectScript = this.scroll_rect_script_;
			cell_script.MessageId = index_sort_list_[ effect_index ];

			// Restores the active state read before GetCellAtIndex, so assigning the message does
			// not change whether the cell is shown.
			cell_script.gameObject.SetActive( is_active );

            return cell_script;
        }

	    /// <summary>
	    /// A tap that ends a scroll is swallowed, and the flag is cleared either way. Pressing a
	    /// cell also clears it through ResetScrollFlag, so the flag only matters when it is set
	    /// after that press.
	    /// </summary>
	    protected void OnCellTaped(int message_id, Camera target_camera)
	    {
            if( false == is_scrolled_ && null != OnTapCell )
            {
                OnTapCell(message_id, target_camera);
            }
            is_scrolled_ = false;
	    }
        protected void OnCellLongTaped(int index_equipment, Camera target_camera)
        {
            if( false == is_scrolled_ && null != OnLongTapCell )
            {
                OnLongTapCell(index_equipment, target_camera);
            }
            is_scrolled_ = false;
        }

        /// <summary>
        /// Called by each cell on press so scrolls that ended before the press do not suppress it.
        /// </summary>
        public void ResetScrollFlag()
        {
            is_scrolled_ = false;
        }

        public Sprite SpriteTakeoffIcon { get { return sprite_takeoff_icon_; } set { sprite_takeoff_icon_ = value; } }
        
        public List<int> IndexSortList
        {
            get{ return index_sort_list_; }
        }
        //==============================================================
        // Property
        //==============================================================
        public event Action<int, Camera> OnTapCell;
        public event Action<int, Camera> OnLongTapCell;

        public List<string> TemplateMessageList { get { return template_message_list_; } set { template_message_list_ = value; } }

        [SerializeField]
        protected UnityEngine.Object cell_prefab_;
        protected Sprite sprite_takeoff_icon_ = null;
        private const int kNumberOfIconsInLine = 1;

        protected List<int> index_sort_list_;

        protected ScrollRect scroll_rect_script_ = null;

        /// <summary>
        /// Indexed by the message ids in index_sort_list_; GetTemplateMessageFromId needs it set.
        /// </summary>
        protected List<string> template_message_list_;
    }
}
