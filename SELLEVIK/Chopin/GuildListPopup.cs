/*
 * Shows a scrollable list of guild summaries and reports selection, search, close and end-of-list
 * pulls to one callback taking an EventId and an int. Setup stores the callback and the list,
 * binds the widgets, wires the buttons and builds the recycled scroll list, whose cells read
 * guild_summry_list by DataIndex when shown. Once the scroll list exists it starts with no cells,
 * and rows appear only as the caller adds them through AddGuildCell.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class GuildListPopup : CpApplicationPopupUIBase
	{
		public enum EventId
		{
			Select_Guild,
			Request_NextPage,
			Search_Guild,
			Close,
		}

		private Components components_;
		private CpDynamicScrollRectRecycle scroll_list_;
		private List<GroupSummary> guild_summry_list;

		private Action<EventId, int> EventCallback;

		public GuildListPopup()
		{
		}

		public void Setup(List<GroupSummary> guild_list, Action<EventId, int> event_callback)
		{
			EventCallback = event_callback;
			guild_summry_list = guild_list;

			components_ = new Components();
			components_.Bind(transform);

			components_.guild_list_cell.gameObject.SetActive(false);
			// This label state holds only until the scroll list's Create callback runs
			// ClearGuildList, which shows the label again whatever the count.
			components_.lsl_empty_tx_var.gameObject.SetActive(guild_summry_list.Count <= 0);
	
			components_.lsl_search.onClick.RemoveAllListeners();	
			components_.lsl_search.onClick.AddListener(OnSetupSearchButton);

			components_.cgl_0903_win_btn.onClick.RemoveAllListeners();	
			components_.cgl_0903_win_btn.onClick.AddListener(OnCloseButton);

			MakeListUI();
		}

		private void MakeListUI()
		{
			CpDynamicScrollRectRecycle.Create(components_.TableView.gameObject, components_.guild_list_cell.gameObject,
				(CpDynamicScrollRectRecycle list) =>
				{
					scroll_list_ = list;
					
					scroll_list_.SetCellInstantiateCallback(GuildCellInstantiate);

					scroll_list_.SetCellShowCallback(GuildCellShow);
					
					// Pulling past the end raises Request_NextPage with 0 as its int.
					scroll_list_.SetMaxPullUpCallback(OnScrollMaxDown);
					scroll_list_.SetMaxPullCallbackTime(0.1f);

					ClearGuildList();
				}, true);
		}

		private void GuildCellInstantiate(GameObject go)
		{
			Button button = go.GetComponent<Button>();

			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(delegate{OnCellClick(go);});
		}

		private void GuildCellShow(CpScrollRectRecycleCellBase cellbase)
		{
			// A cell whose DataIndex is past the list, for example one added by AddGuildCell
			// before guild_summry_list grew, is hidden rather than filled.
			if (cellbase.DataIndex >= guild_summry_list.Count) {
				cellbase.gameObject.SetActive(false);
				return;
			}

			cellbase.gameObject.SetActive(true);

			cellbase.gameObject.TryGetComponent<GuildListCell>((GuildListCell cell) =>
														{
															cell.Set(guild_summry_list[cellbase.DataIndex]);
														});
		}

		private void OnScrollMaxDown()
		{
			if (EventCallback != null)
			{
				EventCallback(EventId.Request_NextPage, 0);
			}
		}

		/// <summary>
		/// scroll_list_ is assigned only in the Create callback, so this must run after it; the new
		/// cells read the list instance passed to Setup, which must by then hold that many more
		/// entries to fill them.
		/// </summary>
		public void AddGuildCell(int count)
		{
			components_.lsl_empty_tx_var.gameObject.SetActive(false);
			scroll_list_.AddCell(count, false, 0f);
			scroll_list_.RepaintAllCell();
		}

		private void ClearGuildList()
		{
			components_.lsl_empty_tx_var.gameObject.SetActive(true);

			scroll_list_.ClearCell();
			scroll_list_.RepaintAllCell();
		}

		private void OnCellClick(GameObject go)
		{
			if (EventCallback != null)
			{
				// cell_index stays -1 unless the cell's GuildListCell reports its DataIndex, and
				// then no event is raised; Select_Guild carries the guild's user_group_id, while
				// the other events pass 0.
				int cell_index = -1;

				go.TryGetComponent<GuildListCell>((GuildListCell cell) => { cell_index = cell.DataIndex; });

				if (cell_index >= 0)
				{
					EventCallback(EventId.Select_Guild, guild_summry_list[cell_index].user_group_id);
				}
			}
		}

		private void OnSetupSearchButton()
		{
			if (EventCallback != null)
			{
				EventCallback(EventId.Search_Guild, 0);
			}
		}

		private void OnCloseButton()
		{
			if (EventCallback != null)
			{
				EventCallback(EventId.Close, 0);
			}
		}


		class Components : ITransformToClassBinder
		{
			public Transform guild_list_cell;
			public Button lsl_search;
			public Button cgl_0903_win_btn;
			public Transform TableView;
			public Text lsl_empty_tx_var;
		}
	}
}
