using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using SELLEVIK.Chopin.Core;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin.Unity5
{
	public class CpQuestInfosTableViewController : CpTableViewController,ICpGalsalorTweenListener
	{
		const int kNumberOfIconsInLine = 1;
		// Cell
		[SerializeField] private UnityEngine.Object cell_prefab_;
		[SerializeField] public float item_height_ = 600f;
		List<int> index_sort_list_ = null;
		public List<int> IndexSortList
		{
			get{ return index_sort_list_;}
			set{ index_sort_list_ = value;}
		}
		protected ScrollRect scroll_rect_script_ = null;
		public UnityEngine.UI.ScrollRect ScrollRectComponent
		{
			get{ return scroll_rect_script_; }
			set{ scroll_rect_script_ = value; }
		}
		// cs制御用
		public event Action<int, UnityEngine.GameObject> OnTapCell;
		public event Action<int> OnLongTapCell;

		bool is_open_ = false;

		CpQuestInfosCellItem quest_info_cellitem_ = null;
		public CpQuestInfosCellItem GetCpQuestInfosCellItem
		{
			get {return quest_info_cellitem_;}
		}

		/**
		 * @brief 「CpItemListViewController」にコンポーネント付与　同時にフィールドに登録
		 **/
		public static CpQuestInfosTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab)
		{
			CpQuestInfosTableViewController controller = target.AddComponent<CpQuestInfosTableViewController>();
			controller.table_view_ = target.GetComponentInChildren<CpTableView>();
			controller.table_view_.ViewController = controller;
			controller.cell_prefab_ = prefab;
			controller.scroll_rect_script_ = target.GetComponentInChildren<ScrollRect>();
			return controller;
		}

		public override int GetReserveCacheCount()
		{
			return kNumberOfIconsInLine;
		}

		protected override GameObject CreateCell ()
		{
			UnityEngine.GameObject cell = UnityEngine.GameObject.Instantiate (cell_prefab_) as UnityEngine.GameObject;

			if (cell.GetComponent<CpQuestInfosTableViewCell> () == null)
			{
				CpQuestInfosTableViewCell.AddComponentTo (cell);
			}

            quest_info_cellitem_ = cell.GetComponent<CpQuestInfosCellItem>();

			return cell;
		}
		// 必須オーバーライド
		// Indexを起点として「各ラインの高さ（各ラインだからIndexの説明要らない）」を受け取る
		public override float CellSizeForRowAtIndexPath(int index)
		{		
			return item_height_;
		}
		// 必須オーバーライド
		// セクションにあるCell（Item）の数を取得する
		public override int NumberOfRowsInSection ()
		{
			if (index_sort_list_ == null)
				return 0;
			return index_sort_list_.Count / kNumberOfIconsInLine;
		}
		// 必須オーバーライド
		public override void DidEndDisplayingCellForRowAtIndexPath(int index)
		{
			CpQuestInfosTableViewCell target_cell = GetCellAtIndex (index) as CpQuestInfosTableViewCell;
			if (null == target_cell)
				return;
			
			target_cell.OnTapCell -= OnCellTaped;
			target_cell.OnLongTapCell -= OnCellLongTaped;
		}
		// 必須オーバーライド
		// Indexを起点として各ItemのUIを生成する
		public override ICpTableViewCell CellForRowAtIndexPath(int index)
		{
			CpQuestInfosTableViewCell target_cell = GetCellAtIndex (index) as CpQuestInfosTableViewCell;
			if (null == target_cell)
				return null;
			
			target_cell.CellIndex = index;

			target_cell.OnTapCell += OnCellTaped;
			target_cell.OnLongTapCell += OnCellLongTaped;
			return target_cell;
		}
		public void ReSizeContentLength()
		{
		}
		private void OnScroll()
		{
		}
		public void Open()
		{
		}
		// 敵を倒した回数だす------
		public void SetLoseCount( int lose_count )
		{
			quest_info_cellitem_.SetLoseCount( lose_count );
		}
		public void SetParamater(EnemyPickupMasterResponse response, WorldAreaTable.WorldAreaData area_data, WorldDungeonTable.WorldDungeonData dungeon_data, List<CpRewardData> reward_data , bool is_event, CpMasterData ms)
		{
			quest_info_cellitem_.SetUp( response, area_data, dungeon_data, reward_data ,  is_event , ms);
		}
		public void SetCallBackRewordItem( Action<int,int> callback )
		{
			quest_info_cellitem_.SetCallBackRewordItem( callback );
		}
		// rect tansformの制御
		public void ResizeContentHeight()
		{
			if (quest_info_cellitem_ == null)
				return;

			if( quest_info_cellitem_.GetRectTransform() == null)
				return;
			
			quest_info_cellitem_.GetRectTransform().anchoredPosition = new Vector2(0f , -250f );

			item_height_ = quest_info_cellitem_.GetListHeight();

			table_view_.AreaHeight = item_height_;

		}
		public void Close()
		{
		}
		public void OnCompleteOpen()
		{
		}

		private void OnCellTaped(int index)
		{
			if (false == is_scrolled_)
			{
				if(null != OnTapCell)
				{
					var info = GetCellManageInfoAtIndex(index);
					info.CellScript.gameObject.SetActive(false);
					OnTapCell(index, info.CellScript.gameObject);
				}
			}
			is_scrolled_ = false;
		}
		private void OnCellLongTaped(int index)
		{
			if (false == is_scrolled_)
			{
				if(null != OnLongTapCell)
				{
					OnLongTapCell(index);
				}
			}
			is_scrolled_ = false;
		}


		// ----------------------------
		/// <summary>
		/// 落下開始時のコールバックです。
		/// TweenPlayerから再生される場合は、LoopOption毎の最初に一回呼ばれます。
		/// </summary>
		/// <param name="context">送信元コンテキスト</param>
		public void OnTweenStart(CpGalsalorTween context){
		}

		/// <summary>
		/// 落下中は毎フレーム呼ばれます。
		/// そのため、落下中にドキドキさせたいだけど問題ですが
		/// パフォーマンス的に良くないので処理を記述しないでください。
		/// </summary>
		/// <param name="value">Tweenの割合値</param>
		/// <param name="context">送信元コンテキスト</param>
		public void OnTweenUpdate(float value, CpGalsalorTween context){
		}

		/// <summary>
		/// 落下完了時のコールバックです。
		/// TweenPlayerから再生される場合は、LoopOption毎の最後のみに一回呼ばれます。
		/// </summary>
		/// <param name="context">送信元コンテキスト</param>
		public void OnTweenComplete(CpGalsalorTween context){

			if (!is_open_) {
				gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// 再生中断時のコールバックです。
		/// </summary>
		/// <param name="context">送信元コンテキスト</param>
		public void OnTweenPause(CpGalsalorTween context){
		}
	}	
}
