/// <summary>
/// フォローリスト.
/// </summary>
namespace SELLEVIK.Chopin
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// The class.
	/// </summary>
	public class CpResultFollowList : CpApplicationPopupUIBase
	{
		/// <summary>
		/// The attach point 
		/// </summary>
		[SerializeField]
		private GameObject attach_point_;

		/// <summary>
		/// Dynamic Scroll
		/// </summary>
		private CpDynamicScrollRectRecycle scroll_table_;

		/// <summary>
		/// The follow user list.
		/// </summary>
		private List<FollowerInfo> follow_user_list_;

		private Action<FollowerInfo> OnCellClickCallBackEvent;

		private Action OnCloseButtonClickEvent;


		/// <summary>
		/// The server time.
		/// </summary>
		private long server_time_;

		public void SetUp (List<FollowerInfo> followlist, Action<FollowerInfo> cell_click_callback, Action close_callback, long server_time)
		{
			// The list is copied, so later changes to the caller's list cannot shift the rows that
			// cells read through DataIndex.
			follow_user_list_ = new List<FollowerInfo>(followlist);
			server_time_ = server_time;
			OnCellClickCallBackEvent = cell_click_callback;
			OnCloseButtonClickEvent = close_callback;

			// The callback receives the created scroll view. Both cell callbacks are registered
			// before CreateCell adds any cells, so every cell built afterwards is wired to them.
			CpDynamicScrollRectRecycle.Create (attach_point_, "UI/Common/PlayerSummary", list => {
				scroll_table_ = list;
				scroll_table_.SetCellInstantiateCallback(OnComplete_CellInstantiate);
				scroll_table_.SetCellShowCallback(OnShow_Cell);
				CreateCell();
			}, true);
		}

		/// <summary>
		/// セルのインスタンスが完了したしたときに呼ばれる
		/// </summary>
		/// <param name="cell_gameobject"></param>
		private void OnComplete_CellInstantiate(GameObject cell_gameobject)
		{
			PlayerSummary summary = cell_gameobject.AddComponent<PlayerSummary>();
			summary.SetOnClick(cell=>
				{
					// The clicked cell's DataIndex picks the follower from the copied list, and
					// the cell-click callback receives that entry.
					FollowerInfo info = follow_user_list_[cell.DataIndex];
					if (OnCellClickCallBackEvent != null) {
						OnCellClickCallBackEvent(info);
					}
				});
		}

		// セルを表示するときに呼ばれる
		private void OnShow_Cell(CpScrollRectRecycleCellBase cell)
		{
			PlayerSummary summary = cell as PlayerSummary;
			FollowerInfo info = follow_user_list_[summary.DataIndex];
			// Each time a recycled cell is shown, its DataIndex selects the follower to draw,
			// together with the server time kept from SetUp.
			summary.Show(info, server_time_, this, -1, true);
		}


		/// <summary>
		/// セルを生成する
		/// </summary>
		private void CreateCell ()
		{
			// Does nothing until the Create callback has set scroll_table_.
			if (scroll_table_ != null)
			{
				var scroll = scroll_table_.gameObject.GetComponentInChildren<ScrollRect> ();

				// Scrolling is stopped and reset to the top before the old cells are cleared, and
				// then one cell is added per follower.
				scroll.StopMovement ();
				scroll.verticalNormalizedPosition = 1;

				scroll_table_.ClearCell ();
				scroll_table_.AddCell (follow_user_list_.Count);
			}
		}

		/// <summary>
		/// Raises the close button click event.
		/// </summary>
		public void OnClickCloseButton()
		{
			// Closing only forwards to the callback given in SetUp; with a null callback the click
			// does nothing.
			if (OnCloseButtonClickEvent != null) {
				OnCloseButtonClickEvent();
			}
		}

	}
}
