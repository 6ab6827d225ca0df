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
	public class CpQuestRoomSelectTableViewController : CpTableViewController,ICpGalsalorTweenListener
	{
		const int kNumberOfIconsInLine = 1;
		// Cell
		[SerializeField] private UnityEngine.Object cell_prefab_;
		[SerializeField] public float item_height_ = 124f;
		[SerializeField] private string quest_name_ = string.Empty;
		[SerializeField] private int icon_id_ = -1;


		List<int> index_sort_list_ = null;
		public List<int> IndexSortList
		{
			get{ return index_sort_list_;}
			set{ index_sort_list_ = value;}
		}
		protected ScrollRect scroll_rect_script_ = null;
		// cs制御用
		public event Action<int, UnityEngine.GameObject> OnTapCell;
		public event Action<int> OnLongTapCell;

		bool is_open_ = false;
		RoomInfo[] room_list_ = new RoomInfo[0];

		/**
		 * @brief 「CpItemListViewController」にコンポーネント付与　同時にフィールドに登録
		 **/
		public static CpQuestRoomSelectTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab)
		{
			CpQuestRoomSelectTableViewController controller = target.AddComponent<CpQuestRoomSelectTableViewController>();
			controller.table_view_ = target.GetComponentInChildren<CpTableView>();
			controller.table_view_.ViewController = controller;
			controller.cell_prefab_ = prefab;
			controller.scroll_rect_script_ = target.GetComponentInChildren<ScrollRect>();
			return controller;
		}

		public override int GetReserveCacheCount()
		{
			return 64;
		}

		protected override GameObject CreateCell ()
		{
			UnityEngine.GameObject cell = UnityEngine.GameObject.Instantiate (cell_prefab_) as UnityEngine.GameObject;

			if (cell.GetComponent<CpQuestRoomSelectTableViewCell> () == null)
			{
				CpQuestRoomSelectTableViewCell.AddComponentTo (cell);
			}

			return cell;
		}
		// 必須オーバーライド
		// Indexを起点として「各ラインの高さ（各ラインだからIndexの説明要らない）」を受け取る
		public override float CellSizeForRowAtIndexPath(int index)
		{		
			// 今回は何も考えなくkNumberOfIconsInLineは1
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
			CpQuestRoomSelectTableViewCell target_cell = GetCellAtIndex (index) as CpQuestRoomSelectTableViewCell;
			if (null == target_cell)
				return;
			
			target_cell.OnTapCell -= OnCellTaped;
			target_cell.OnLongTapCell -= OnCellLongTaped;
		}
		// 必須オーバーライド
		// Indexを起点として各ItemのUIを生成する
		public override ICpTableViewCell CellForRowAtIndexPath(int index)
		{
			CpQuestRoomSelectTableViewCell target_cell = GetCellAtIndex (index) as CpQuestRoomSelectTableViewCell;
			if (null == target_cell)
				return null;

			bool hit_flg = false;
			int team_id = (index + 1);
			string hit_token = string.Empty;
			int cnt = 0;
			for (int i = 0; i < room_list_.Length; i++) {
				cnt = room_list_ [i].name.LastIndexOf ("_");
				hit_token = room_list_[i].name.Substring(cnt+1);

				if ( hit_token == team_id.ToString()) {
					hit_flg = true;
					float attendance = 0f;
					if (room_list_ [i].maxPlayers > 0 && room_list_ [i].playerCount > 0)
					{
						attendance = (room_list_ [i].playerCount * 100) / room_list_ [i].maxPlayers;
					}
					target_cell.CellItemComponent.Setup (team_id, quest_name_, icon_id_, attendance);
				}
			}
			if (hit_flg == false) {
				target_cell.CellItemComponent.Setup (team_id, quest_name_, icon_id_, 0f);
			}
			
			target_cell.CellIndex = index;

			target_cell.OnTapCell -= OnCellTaped;
			target_cell.OnLongTapCell -= OnCellLongTaped;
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
			gameObject.SetActive (true);
			gameObject.GetComponent<CpTableView> ().Setup ();
			gameObject.GetComponent<CpTableView> ().UpdateLayout ();
		}
		public void SetParamater(string quest_name, int icon_id)
		{
			quest_name_ = quest_name;
			icon_id_ = icon_id;
			room_list_ = PhotonNetwork.GetRoomList();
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
					info.CellScript.gameObject.SetActive( false );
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
			gameObject.GetComponent<CpTableView> ().UpdateLayout ();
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
		// ----------------------------
	}	
}
