/*
 * Shows guilds in two tabs, REV_INVITATION and REQ_JOIN, each backed by its own list in
 * summry_list indexed by Tab. Awake binds the widgets and gives both tabs empty lists; Setup
 * stores the callback, selects the REV_INVITATION tab and builds the scroll list. Toggling a tab
 * only records now_tab_ and tells the caller, who supplies data with SetRevInvitationList or
 * SetReqJoinList; each rebuilds the visible cells from now_tab_ and updates both tab badges.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class GuildSolicitationPopup : CpApplicationPopupUIBase
	{
		public enum EventId
		{
			Change_Tab_Rev_Invitation,
			Change_Tab_Req_Join,
			Select_Guild,
			Close,
		}
		
		private enum Tab
		{
			REV_INVITATION,
			REQ_JOIN,
			/// <summary>
			/// MAX_COUNT is not a tab; it sizes summry_list, so any new tab goes before it.
			/// </summary>
			MAX_COUNT,
		}
		
		private Components components_;
		private CpDynamicScrollRectRecycle scroll_list_;
		private List<GroupSummary>[] summry_list;
		private Tab now_tab_;
		private Action<EventId, int> EventCallback;

		public GuildSolicitationPopup()
		{
		}

		private void Awake()
		{
			// Both slots are filled at once so RepaintGuildList and RedrawBadge can read Count on
			// either tab before any data arrives.
			summry_list = new List<GroupSummary>[(int)Tab.MAX_COUNT];

			components_ = new Components();
			components_.Bind(transform);

			summry_list[(int)Tab.REV_INVITATION] = new List<GroupSummary>();
			summry_list[(int)Tab.REQ_JOIN] = new List<GroupSummary>();
		}

		public void Setup(Action<EventId, int> callback)
		{
			EventCallback = callback;

			components_.lsl_search.gameObject.SetActive(false);
			components_.toggle_btn_1.gameObject.SetActive(true);
			components_.lsl_empty_tx_var.text = TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95016);

			components_.Toggle_btn_1_a.onValueChanged.RemoveAllListeners();
			components_.Toggle_btn_1_a.onValueChanged.AddListener(OnRevInvitationToggle);
			// The listener is already attached, so if the toggle was off this assignment calls
			// OnRevInvitationToggle and the caller can receive Change_Tab_Rev_Invitation during
			// Setup.
			components_.Toggle_btn_1_a.isOn = true;
	
			components_.Toggle_btn_1_b.onValueChanged.RemoveAllListeners();
			components_.Toggle_btn_1_b.onValueChanged.AddListener(OnReqJoinToggle);
			// Turning this toggle off reaches OnReqJoinToggle with false, which does nothing.
			components_.Toggle_btn_1_b.isOn = false;

			now_tab_ = Tab.REV_INVITATION;

			components_.Toggle_btn_1_a.Select();

			components_.cgl_0903_win_btn.onClick.RemoveAllListeners();	
			components_.cgl_0903_win_btn.onClick.AddListener(OnCloseButton);
			
			MakeListUI();
		}

		public void SetRevInvitationList(List<GroupSummary> list)
		{
			// The list reference is stored as given and replaces this tab's list even while the
			// other tab is current.
			summry_list[(int)Tab.REV_INVITATION] = list;

			RepaintGuildList();
			RedrawBadge();
		}

		public void SetReqJoinList(List<GroupSummary> list)
		{
			summry_list[(int)Tab.REQ_JOIN] = list;
			
			RepaintGuildList();
			RedrawBadge();
		}

		private void MakeListUI()
		{
			CpDynamicScrollRectRecycle.Create(components_.TableView.gameObject, components_.guild_list_cell.gameObject,
				(CpDynamicScrollRectRecycle list) =>
				{
					scroll_list_ = list;
					
					scroll_list_.SetCellInstantiateCallback(GuildCellInstantiate);

					scroll_list_.SetCellShowCallback(GuildCellShow);

					RepaintGuildList();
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
			// DataIndex is checked against the current tab's list only, so extra cells are hidden
			// instead of reading past it.
			if (cellbase.DataIndex >= summry_list[(int)now_tab_].Count) {
				cellbase.gameObject.SetActive(false);
				return;
			}

			cellbase.gameObject.SetActive(true);

			cellbase.gameObject.TryGetComponent<GuildListCell>((GuildListCell cell) =>
														{
															cell.Set(summry_list[(int)now_tab_][cellbase.DataIndex]);
														});
		}

		private void AddGuildCell(int count)
		{
			scroll_list_.AddCell(count, false, 0f);
			scroll_list_.RepaintAllCell();
		}

		private void ClearGuildList()
		{
			scroll_list_.ClearCell();
			scroll_list_.RepaintAllCell();
		}

		/// <summary>
		/// The whole list is rebuilt from the current tab's count; called before MakeListUI has
		/// finished, only the empty label is set, and MakeListUI repaints once the list exists.
		/// </summary>
		private void RepaintGuildList()
		{
			if (scroll_list_ != null)
			{
				scroll_list_.ClearCell();
				// For example, with 3 entries on the current tab this clears the cells, adds 3 and
				// repaints; with 0 it adds none and the empty label below is shown.
				scroll_list_.AddCell(summry_list[(int)now_tab_].Count, false, 0f);
				scroll_list_.RepaintAllCell();
			}

			components_.lsl_empty_tx_var.gameObject.SetActive(summry_list[(int)now_tab_].Count <= 0);
		}

		private void RedrawBadge()
		{
			// Both badges are hidden first and each is shown again only for a non-empty list, so 2
			// requests and 0 invitations shows just the second badge with "2".
			components_.btn_1_a_badge.gameObject.SetActive(false);
			components_.btn_1_b_badge.gameObject.SetActive(false);

			if (summry_list[(int)Tab.REV_INVITATION].Count > 0)
			{
				components_.btn_1_a_badge.gameObject.SetActive(true);
				components_.btn_1_a_badge_text.text = summry_list[(int)Tab.REV_INVITATION].Count.ToString();
			}

			if (summry_list[(int)Tab.REQ_JOIN].Count > 0)
			{
				components_.btn_1_b_badge.gameObject.SetActive(true);
				components_.btn_1_b_badge_text.text = summry_list[(int)Tab.REQ_JOIN].Count.ToString();
			}
		}

		private void OnCellClick(GameObject go)
		{
			int cell_index = -1;
			go.TryGetComponent<GuildListCell>((GuildListCell cell) => { cell_index = cell.DataIndex; });

			if (cell_index >= 0 && EventCallback != null)
			{
				// The index is looked up in the list of whichever tab is current when the click
				// happens.
				EventCallback(EventId.Select_Guild, summry_list[(int)now_tab_][cell_index].user_group_id);
			}
		}

		private void OnRevInvitationToggle(bool active)
		{
			if (active == true)
			{
				// Only the tab and the event change here; the cells are rebuilt when a list setter
				// next runs RepaintGuildList.
				now_tab_ = Tab.REV_INVITATION;

				if (EventCallback != null)
				{
					EventCallback(EventId.Change_Tab_Rev_Invitation, 0);
				}
			}
		}

		private void OnReqJoinToggle(bool active)
		{
			if (active == true)
			{
				now_tab_ = Tab.REQ_JOIN;

				if (EventCallback != null)
				{
					EventCallback(EventId.Change_Tab_Req_Join, 0);
				}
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
			public Transform toggle_btn_1;
			public Toggle Toggle_btn_1_a;
			public Toggle Toggle_btn_1_b;
			public Transform btn_1_a_badge;
			public Transform btn_1_b_badge;
			public Text btn_1_a_badge_text;
			public Text btn_1_b_badge_text;
			public Button lsl_search;
			public Button cgl_0903_win_btn;
			public Transform TableView;
			public Text lsl_empty_tx_var;
		}
	}
}
