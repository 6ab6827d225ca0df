/*
 * Backs the direct-chat user table. Display rows are mapped through index_sort_list_ to positions
 * in user_info_list_, so reordering only touches the sort list. Each per-row getter checks both
 * bounds and falls back to an empty string or false, so cells can ask for any index. Cells are
 * built from cell_prefab_, linked back to this controller and subscribed to taps once at creation.
 * Taps are re-raised with the data position. Thumbnails go through two injected delegates,
 * GetThumbnailPathFunction and RequestThumbnailFunction, which must be set before any cell lays
 * out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チャット用のユーザー一覧のテーブル管理
	/// </summary>
	public class CpChatDirectUserListController : CpTableViewController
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
		public static CpChatDirectUserListController AddComponentTo( GameObject target, UnityEngine.Object prefab )
		{
			// Both lists start empty here, so the row count is 0 until IndexSortList is replaced
			// or filled.
			var ret = target.AddComponent<CpChatDirectUserListController>();
			ret.user_info_list_ = new List<CpDirectUserInfo>();
			ret.index_sort_list_ = new List<int>();
			// The table view is found among target's children and told to use this controller as
			// its data source.
			ret.table_view_ = target.GetComponentInChildren<CpTableView>();
			ret.table_view_.ViewController = ret;
			ret.cell_prefab_ = prefab;
			return ret;
		}

        /// <summary>
        /// Maps a display row to user data. For example, with index_sort_list_ = [2, 0, 1] and
        /// three users, row 0 reads user_info_list_[2]; row 3 or row -1 returns an empty string.
        /// </summary>
        public string GetUserName( int index )
		{
			if( 0 > index )return string.Empty;
			if( index_sort_list_.Count <= index )return string.Empty;
			var sorted_index = index_sort_list_[ index ];
			if( user_info_list_.Count <= sorted_index )return string.Empty;
			return user_info_list_[ sorted_index ].UserName;
		}
		public bool IsOnline( int index )
		{
			if( 0 > index )return false;
			if( index_sort_list_.Count <= index )return false;
			var sorted_index = index_sort_list_[ index ];
			if( user_info_list_.Count <= sorted_index )return false;
			return user_info_list_[ sorted_index ].IsOnline;
		}
		public bool GetFollowState( int index )
		{
			if( 0 > index )return false;
			if( index_sort_list_.Count <= index )return false;
			var sorted_index = index_sort_list_[ index ];
			if( user_info_list_.Count <= sorted_index )return false;
			return user_info_list_[ sorted_index ].IsFollow;
		}
		public string GetLastRemarkDate( int index )
		{
			if( 0 > index )return string.Empty;
			if( index_sort_list_.Count <= index )return string.Empty;
			var sorted_index = index_sort_list_[ index ];
			if( user_info_list_.Count <= sorted_index )return string.Empty;
			return user_info_list_[ sorted_index ].GetLastRemarkDate();
		}
		/// <summary>
		/// Uses the same row-to-data mapping as the getters, then turns the user's MainJobId into a
		/// path through get_thumbnail_path_function_. It hands the request with the caller's
		/// callback to request_thumbnail_func_. Out-of-range rows return without ever calling back.
		/// </summary>
		public void RequestThumbnail(int index, Action<Sprite, object> callback)
		{
			if( 0 > index )return;
			if( index_sort_list_.Count <= index )return;
			var sorted_index = index_sort_list_[ index ];
			if( user_info_list_.Count <= sorted_index )return;
			
			var path = get_thumbnail_path_function_( user_info_list_[ sorted_index ].MainJobId );
			var request = new CpBaseItemThumbnailInfo( path, callback, null );
			request_thumbnail_func_( request );
		}

		protected override GameObject CreateCell()
		{
			// When the prefab lacks the cell component, it is added at runtime. The binder then
			// comes only from what the prefab serialized.
			var cell_object = Instantiate( cell_prefab_ ) as GameObject;

			var cell_script = cell_object.GetComponent<CpChatDirectUserListCell>();
			if( null == cell_script )
			{
				cell_script = CpChatDirectUserListCell.AddComponentTo( cell_object );
			}
			cell_script.Controller = this;
			// The subscription is made once per created cell, so a reused cell keeps one handler.
			cell_script.OnTapCell += OnCellTaped;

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
		/// 指定したIndexのCell1の高さを返します.
		/// </summary>
		/// <param name="index">セルのインデックス</param>
		public override float CellSizeForRowAtIndexPath( int index )
		{
			// Every row has the same fixed height.
			return 108;
		}

        public override int NumberOfRowsInSection()
		{
			if( null == index_sort_list_ )
			{
				return 0;
			}
			else
			{
				// The row count follows the sort list, so users left out of it are not shown.
				return index_sort_list_.Count;
			}
		}

		/// <summary>
		/// 引数に指定した番号のセルを返します.
		/// </summary>
		/// <param name="index">表示したい行の番号</param>
        public override ICpTableViewCell CellForRowAtIndexPath( int index )
		{
			// A row past the sort list end gets no cell.
			if( IndexSortList.Count <= index )
			{
				return null;
			}
            var cell = GetCellAtIndex( index ) as CpChatDirectUserListCell;
			if( null == cell )
			{
				return null;
			}
			// The cell learns its display row here; its Layout then reads data through it.
			cell.Index = index;
			return cell;
		}

		/// <summary>
		/// Converts the tapped display row to its user_info_list_ position. For example, with sort
		/// list [2, 0, 1], tapping row 0 raises OnTapCell(2). Listeners therefore index
		/// UserInfoList directly.
		/// </summary>
		protected void OnCellTaped(int index)
		{
			if( null != OnTapCell )
			{
				OnTapCell( index_sort_list_[index] );
			}
		}
		
        /// <summary>
		/// ユーザー情報リストを取得します.
		/// </summary>
		public List<CpDirectUserInfo> UserInfoList{ get{ return user_info_list_; } }
		/// <summary>
		/// インデックスの並び順を取得/設定.
		/// </summary>
		public List<int> IndexSortList{ get{ return index_sort_list_; } set{ index_sort_list_ = value; } }
        /// <summary>
		/// サムネイルのパスを取得する関数を設定.
		/// </summary>
		public Func<int, string> GetThumbnailPathFunction{ set{ get_thumbnail_path_function_ = value; } }
        /// <summary>
		/// サムネイルのリクエスト関数を取得/設定.
		/// </summary>
		public Action<CpBaseItemThumbnailInfo> RequestThumbnailFunction { get{ return request_thumbnail_func_; } set{ request_thumbnail_func_ = value; } }

        public event Action<int> OnTapCell;

        [SerializeField]
		protected UnityEngine.Object cell_prefab_;

		protected List<CpDirectUserInfo> user_info_list_;
		protected List<int> index_sort_list_;

		protected Func<int, string> get_thumbnail_path_function_ = null;
		protected Action<CpBaseItemThumbnailInfo> request_thumbnail_func_ = null;
	}
}
