/*
 * Drives a three-tab guild roster popup for current members, pending join requests and outstanding
 * invitations, each kept as its own list in member_list_ indexed by Tab. Awake binds the UI
 * fields, and Setup copies the member list and converts the request and invitation entries from
 * the server response. The tab toggles wired in Open switch now_tab_ and redraw one shared
 * recycling scroll list. Clicking a cell stores it in select_member_user_ and enables the action
 * buttons that fit the tab and both players' authority levels. Button handlers only report intent
 * through EventCallback; the lists change only through AddMember and RemoveMember, followed by
 * RedrawList.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class GuildManagementPopup : CpApplicationPopupUIBase
	{
		/// <summary>
		/// Actions reported through EventCallback, together with a PlayerSummary or null and a long
		/// argument whose meaning depends on the action.
		/// </summary>
		public enum EventId
		{
			Change_AuthorityLevel,
			Kick_Player,
			Apply_Join,
			Refusal_Join,
			Invitation_Cancel,
			Show_User_Info,
			Close,
		}

		/// <summary>
		/// Values double as indexes into member_list_; MAX_COUNT is not a tab but the array length,
		/// so a new tab must go before it.
		/// </summary>
		public enum Tab
		{
			MEMBER_LIST,
			WAIT_CONFIRM_LIST,
			INVITATION_LIST,
			MAX_COUNT,
		}

		/// <summary>
		/// Filled by Bind from the popup's transform; the three component classes below are bound
		/// to lsmcp_contents_1, 2 and 3, so each holds one tab's controls.
		/// </summary>
		private class MainComponents : ITransformToClassBinder
		{
			public Toggle lsmcp_btn_memberlist = null;
			public Toggle lsmcp_btn_appuserlist = null;
			public Toggle lsmcp_btn_solicitation = null;
			public Transform lsmcp_appuser_aplistbtn_badge = null;
			public Text lsmcp_appuser_aplistbtn_badge_tx_var = null;
			public Transform lsmcp_solicitation_aplistbtn_badge = null;
			public Text lsmcp_solicitation_aplistbtn_badge_tx_var = null;
			public Transform TableView = null;
			public Button lsmcp_btn_close = null;
			public Transform lsmcp_contents_1 = null;
			public Transform lsmcp_contents_2 = null;
			public Transform lsmcp_contents_3 = null;
		}

		private class MemberComponents : ITransformToClassBinder
		{
			public Text lsmcp_c1_list_num_1_var = null;
			public Text lsmcp_c1_list_num_2_var = null;
			public Button lsmcp_action_btn_1 = null;
			public Button lsmcp_action_btn_1b = null;
			public Button lsmcp_action_btn_2 = null;
			public Button lsmcp_action_btn_3 = null;
			public Text lsmcp_c1_nolist_tx_var = null;
		}

		private class WaitConfirmComponents : ITransformToClassBinder
		{
			public Button lsmcp_c2_action_btn_1 = null;
			public Button lsmcp_c2_action_btn_2 = null;
			public Text lsmcp_c2_num_1_var = null;
			public Text lsmcp_c2_num_2 = null;
			public Text lsmcp_c2_nolist_tx_var = null;
		}

		private class InvitationComponents : ITransformToClassBinder
		{
			public Button lsmcp_c3_action_btn_2 = null;
			public Text lsmcp_c3_num_1_var = null;
			public Text lsmcp_c3_num_2_var = null;
			public Text lsmcp_c3_nolist_tx_var = null;
		}

		private CpSceneBaseWithTitlePanelFsm scene_ = null;
		string guild_name_ = string.Empty;
		MainComponents main_components_ = null;
		MemberComponents member_components_ = null;
		WaitConfirmComponents wait_confirm_components_ = null;
		InvitationComponents invitation_components_ = null;
		protected CpDynamicScrollRectRecycle scroll_list_ = null;

		/// <summary>
		/// One list per Tab; Setup replaces the whole array, so a second Setup does not add to
		/// earlier contents.
		/// </summary>
		List<GroupMember>[] member_list_ = null;
		/// <summary>
		/// Stays -1 until Setup; it is used only for the guild info shown on the member tab.
		/// </summary>
		int guild_group_id_ = -1;
		GroupMembersListResponse member_list_response_ = null;
		Tab now_tab_ = Tab.MEMBER_LIST;
		/// <summary>
		/// When false, MemberCellShow adds or updates no long-press handler on cells.
		/// </summary>
		bool enabel_show_member_detail_ = true;

		/// <summary>
		/// Cleared on Open and on every tab switch, so an action button cannot act on a row picked
		/// on another tab.
		/// </summary>
		PlayerSummary select_member_user_ = null;
		/// <summary>
		/// Set by Setup; every handler checks it for null before invoking.
		/// </summary>
		private Action<EventId, PlayerSummary, long> EventCallback = null;

		/// <summary>
		/// Must run before Open and Setup, which use the bound components. Member action buttons
		/// start disabled, and the count labels stay hidden until Setup fills them.
		/// </summary>
		private void Awake()
		{
			main_components_ = new MainComponents();
			member_components_ = new MemberComponents();
			wait_confirm_components_ = new WaitConfirmComponents();
			invitation_components_ = new InvitationComponents();

			main_components_.Bind(transform);
			member_components_.Bind(main_components_.lsmcp_contents_1);
			wait_confirm_components_.Bind(main_components_.lsmcp_contents_2);
			invitation_components_.Bind(main_components_.lsmcp_contents_3);
			
			member_components_.lsmcp_action_btn_3.interactable = false;
			member_components_.lsmcp_action_btn_2.interactable = false;
			member_components_.lsmcp_action_btn_1b.interactable = false;
			member_components_.lsmcp_action_btn_1.interactable = false;

			main_components_.lsmcp_appuser_aplistbtn_badge.gameObject.SetActive(false);
			main_components_.lsmcp_solicitation_aplistbtn_badge.gameObject.SetActive(false);
			member_components_.lsmcp_c1_list_num_1_var.gameObject.SetActive(false);
			member_components_.lsmcp_c1_list_num_2_var.gameObject.SetActive(false);
		}

		public override void Open()
		{
			base.Open();

			now_tab_ = Tab.MEMBER_LIST;
			select_member_user_ = null;

			// RemoveAllListeners before AddListener keeps repeated Open calls from stacking
			// handlers.
			main_components_.lsmcp_btn_memberlist.onValueChanged.RemoveAllListeners();
			main_components_.lsmcp_btn_memberlist.onValueChanged.AddListener(OnMemeberListToggle);
			main_components_.lsmcp_btn_memberlist.isOn = true;
			// Setting isOn fires the listener only when the value changes, so this explicit call
			// resets the member tab even when its toggle was already on.
			OnMemeberListToggle(true);
			
			main_components_.lsmcp_btn_appuserlist.onValueChanged.RemoveAllListeners();
			main_components_.lsmcp_btn_appuserlist.onValueChanged.AddListener(OnWaitConfirmListToggle);
			// Turning the other toggles off reaches their handlers with false, which they ignore.
			main_components_.lsmcp_btn_appuserlist.isOn = false;
			
			main_components_.lsmcp_btn_solicitation.onValueChanged.RemoveAllListeners();
			main_components_.lsmcp_btn_solicitation.onValueChanged.AddListener(OnInvitiationListToggle);
			main_components_.lsmcp_btn_solicitation.isOn = false;
		}

		public void Setup(
			CpSceneBaseWithTitlePanelFsm scene,
			int group_id,
			string guild_name,
			List<GroupMember> member_list,
			GroupMembersListResponse member_list_response,
			bool enabel_show_member_detail,
			Action<EventId, PlayerSummary, long> event_callback
		)
		{
			enabel_show_member_detail_ = enabel_show_member_detail;
			scene_ = scene;
			guild_group_id_ = group_id;
			guild_name_ = guild_name;
			member_list_response_ = member_list_response;
			EventCallback = event_callback;

			// A fresh array on each Setup; both request lists start empty so SetMemberList can
			// append to them.
			member_list_ = new List<GroupMember>[(int)Tab.MAX_COUNT];
			// Copying the caller's list means AddMember and RemoveMember never change it.
			member_list_[(int)Tab.MEMBER_LIST] = new List<GroupMember>(member_list);
			member_list_[(int)Tab.WAIT_CONFIRM_LIST] = new List<GroupMember>();
			member_list_[(int)Tab.INVITATION_LIST] = new List<GroupMember>();

			// member_list_response_ must be non-null here; max_member_cnt fills one label and the
			// current member count fills the other.
			member_components_.lsmcp_c1_list_num_1_var.text = member_list_response_.max_member_cnt.ToString();
			member_components_.lsmcp_c1_list_num_2_var.text = member_list_[(int)Tab.MEMBER_LIST].Count.ToString();
			member_components_.lsmcp_c1_list_num_1_var.gameObject.SetActive(true);
			member_components_.lsmcp_c1_list_num_2_var.gameObject.SetActive(true);
			
			main_components_.lsmcp_btn_close.onClick.RemoveAllListeners();
			main_components_.lsmcp_btn_close.onClick.AddListener(OnCloseButton);

			// The scroll list is created once, and its creation callback calls RedrawList. When it
			// already exists, Setup does not redraw, so the refreshed lists show only after a tab
			// toggle or a RedrawList call.
			if (scroll_list_ == null)
			{
				SetMemberListScroll();
			}
			
			SetMemberList();
		}

		/// <summary>
		/// Returns the first entry in that tab with the given user_id, or null when there is none.
		/// </summary>
		public GroupMember GetMember(Tab tab, long target_id)
		{
			return member_list_[(int)tab].Find(member => member.user_id == target_id);
		}

		/// <summary>
		/// No duplicate check and no redraw; call RedrawList afterwards to update cells, badges and
		/// counts.
		/// </summary>
		public void AddMember(Tab tab, GroupMember member_info)
		{
			member_list_[(int)tab].Add(member_info);
		}

		/// <summary>
		/// Removes only the first match and ignores an absent id. Like AddMember, it leaves the
		/// display unchanged until RedrawList.
		/// </summary>
		public void RemoveMember(Tab tab, long target_id)
		{
			GroupMember target_member = member_list_[(int)tab].Find( member => member.user_id == target_id );
			
			if (target_member != null)
			{
				member_list_[(int)tab].Remove(target_member);
			}
		}

		public int GetMemberCount(Tab tab)
		{
			return member_list_[(int)tab].Count;
		}
		
		/// <summary>
		/// Converts approval_list into the wait-confirm tab and invited_list into the invitation
		/// tab. It appends, so it relies on Setup having just created both lists empty.
		/// authority_level is not copied and stays at its default; MemberCellShow reads it only on
		/// the member tab.
		/// </summary>
		private void SetMemberList()
		{
			for (int i = 0; i < member_list_response_.approval_list.Count; i++)
			{
				GroupMember member = new GroupMember();
				member.user_id = member_list_response_.approval_list[i].user_id;
				member.total_pow = member_list_response_.approval_list[i].total_pow;
				member.user_name = member_list_response_.approval_list[i].user_name;
				member.user_exp = member_list_response_.approval_list[i].user_exp;
				member.user_rank = member_list_response_.approval_list[i].user_rank;
				member.main_job_id = member_list_response_.approval_list[i].main_job_id;
				member.main_job_exp = member_list_response_.approval_list[i].main_job_exp;
				member.sub_job_id = member_list_response_.approval_list[i].sub_job_id;
				member.sub_job_exp = member_list_response_.approval_list[i].sub_job_exp;
				member.last_login_date = member_list_response_.approval_list[i].last_login_date;
				member.room = member_list_response_.approval_list[i].room;
				member.condition_status = member_list_response_.approval_list[i].condition_status;
				member.world_dungeon_id = member_list_response_.approval_list[i].world_dungeon_id;
				member_list_[(int)Tab.WAIT_CONFIRM_LIST].Add(member);
			}

			for (int i = 0; i < member_list_response_.invited_list.Count; i++)
			{
				GroupMember member = new GroupMember();
				member.user_id = member_list_response_.invited_list[i].user_id;
				member.total_pow = member_list_response_.invited_list[i].total_pow;
				member.user_name = member_list_response_.invited_list[i].user_name;
				member.user_exp = member_list_response_.invited_list[i].user_exp;
				member.user_rank = member_list_response_.invited_list[i].user_rank;
				member.main_job_id = member_list_response_.invited_list[i].main_job_id;
				member.main_job_exp = member_list_response_.invited_list[i].main_job_exp;
				member.sub_job_id = member_list_response_.invited_list[i].sub_job_id;
				member.sub_job_exp = member_list_response_.invited_list[i].sub_job_exp;
				member.last_login_date = member_list_response_.invited_list[i].last_login_date;
				member.room = member_list_response_.invited_list[i].room;
				member.condition_status = member_list_response_.invited_list[i].condition_status;
				member.world_dungeon_id = member_list_response_.invited_list[i].world_dungeon_id;
				member_list_[(int)Tab.INVITATION_LIST].Add(member);
			}
		}

		/// <summary>
		/// Each new cell gets a PlayerSummary component, which MemberCellShow and the click handler
		/// rely on. Until this callback stores the list, RedrawList finds scroll_list_ null and
		/// skips drawing, so the callback draws once itself.
		/// </summary>
		private void SetMemberListScroll()
		{
			CpDynamicScrollRectRecycle.Create(main_components_.TableView.gameObject, "UI/Common/PlayerSummary",
				(CpDynamicScrollRectRecycle list) =>
				{
					scroll_list_ = list;
					scroll_list_.SetCellInstantiateCallback((GameObject go) =>
					{
						go.AddComponent<PlayerSummary>();
					});
					scroll_list_.SetCellShowCallback(MemberCellShow);
					RedrawList();
				}, true);
		}
		
		/// <summary>
		/// All four buttons start disabled, so a combination matching no branch leaves nothing
		/// clickable. Example: a level-2 viewer selecting a level-1 member gets 1b (dismiss), 2
		/// (transfer) and 3 (kick). Selecting level 0 enables 1 (appoint) instead of 1b, and
		/// selecting level 2 enables none. A level-1 viewer can only kick, and not a level-2
		/// member; below level 1 nothing is enabled.
		/// </summary>
		private void SetupLeaderMenuUI()
		{
			member_components_.lsmcp_action_btn_3.interactable = false;
			member_components_.lsmcp_action_btn_2.interactable = false;
			member_components_.lsmcp_action_btn_1b.interactable = false;
			member_components_.lsmcp_action_btn_1.interactable = false;

			if (scene_.GetGameMain().UserInfo.Guild.authority_level >= 2)
			{
				if (select_member_user_.info_.Guild.authority_level == 0)
				{
					member_components_.lsmcp_action_btn_1.interactable = true;
					// Listeners are replaced on each selection so a click runs its handler once.
					member_components_.lsmcp_action_btn_1.onClick.RemoveAllListeners();
					member_components_.lsmcp_action_btn_1.onClick.AddListener(OnAppointSubLeader);
					member_components_.lsmcp_action_btn_1b.gameObject.SetActive(false);
				}
				else if (select_member_user_.info_.Guild.authority_level == 1)
				{
					member_components_.lsmcp_action_btn_1b.gameObject.SetActive(true);
					member_components_.lsmcp_action_btn_1b.interactable = true;
					member_components_.lsmcp_action_btn_1b.onClick.RemoveAllListeners();
					member_components_.lsmcp_action_btn_1b.onClick.AddListener(OnDismissalSubLeader);
				}

				if (select_member_user_.info_.Guild.authority_level != 2)
				{
					member_components_.lsmcp_action_btn_2.interactable = true;
					member_components_.lsmcp_action_btn_2.onClick.RemoveAllListeners();
					member_components_.lsmcp_action_btn_2.onClick.AddListener(OnTransferLeader);

					member_components_.lsmcp_action_btn_3.interactable = true;
					member_components_.lsmcp_action_btn_3.onClick.RemoveAllListeners();
					member_components_.lsmcp_action_btn_3.onClick.AddListener(OnKickMember);
				}
			}
			else if (scene_.GetGameMain().UserInfo.Guild.authority_level == 1 && 
					 select_member_user_.info_.Guild.authority_level != 2)
			{
				member_components_.lsmcp_action_btn_3.interactable = true;
				member_components_.lsmcp_action_btn_3.onClick.RemoveAllListeners();
				member_components_.lsmcp_action_btn_3.onClick.AddListener(OnKickMember);
			}
		}

		/// <summary>
		/// Both request buttons are enabled for any selection on that tab; OnWaitConfirmListToggle
		/// disables them again.
		/// </summary>
		private void SetupConfirmUI()
		{
			wait_confirm_components_.lsmcp_c2_action_btn_1.interactable = true;
			wait_confirm_components_.lsmcp_c2_action_btn_2.interactable = true;
			
			wait_confirm_components_.lsmcp_c2_action_btn_1.onClick.RemoveAllListeners();
			wait_confirm_components_.lsmcp_c2_action_btn_1.onClick.AddListener(OnApplyJoin);
			wait_confirm_components_.lsmcp_c2_action_btn_2.onClick.RemoveAllListeners();
			wait_confirm_components_.lsmcp_c2_action_btn_2.onClick.AddListener(OnRefusalJoin);
		}

		private void SetupInvitationUI()
		{
			// Enabled only once a row is selected; OnInvitiationListToggle disables it again.
			invitation_components_.lsmcp_c3_action_btn_2.interactable = true;
			invitation_components_.lsmcp_c3_action_btn_2.onClick.RemoveAllListeners();
			invitation_components_.lsmcp_c3_action_btn_2.onClick.AddListener(OnCancelInvitation);
		}
				
		/// <summary>
		/// Called by the scroll list per cell; DataIndex is the row in the current tab's list, and
		/// cells past its end are hidden.
		/// </summary>
		private void MemberCellShow( CpScrollRectRecycleCellBase cellbase )
		{
			if (cellbase.DataIndex >= member_list_[(int)now_tab_].Count)
			{
				cellbase.gameObject.SetActive(false);
				return;
			}
			
			CpServerTimeUpdater server_time = scene_.GetGameMain().GetComponent<CpServerTimeUpdater>();
			
			cellbase.gameObject.SetActive(true);			

			cellbase.gameObject.TryGetComponent<PlayerSummary>((PlayerSummary cell) =>
			{
				// Read at show time, so the cell reflects whatever tab is current when it is
				// repainted.
				GroupMember member = member_list_[(int)now_tab_][cellbase.DataIndex];
				FollowerInfo info = new FollowerInfo();
				info.UserId = member.user_id;
				info.UserName = member.user_name;
				info.MainJobId = member.main_job_id;
				info.TotalPow = member.total_pow;
				info.SubJobId = member.sub_job_id;
				info.SetupParamater();
				info.LastLoginDate = member.last_login_date;
				info.SetMainJobExp(member.main_job_exp);
				info.SetSubJobExp(member.sub_job_exp);
				info.SetUserExp(member.user_exp);
				info.UserRank = member.user_rank;
				// Each flag is one bit of condition_status; for instance, a status holding only
				// the ONLINE and FOLLOW bits yields IsOnline and IsFollow true and the other three
				// false.
				info.IsOnline = ((member.condition_status & (byte)FollowerInfo.CONDITION_BIT.ONLINE) != 0 ? true : false);
				
				info.IsFollow = ((member.condition_status & (byte)FollowerInfo.CONDITION_BIT.FOLLOW) != 0 ? true : false);
				info.IsFollower = ((member.condition_status & (byte)FollowerInfo.CONDITION_BIT.FOLLOWER) != 0 ? true : false);
				info.IsScout = ((member.condition_status & (byte)FollowerInfo.CONDITION_BIT.SCOUT) != 0 ? true : false);
				info.IsBlacklistUser = ((member.condition_status & (byte)FollowerInfo.CONDITION_BIT.BLACKLIST) != 0 ? true : false);
				info.WorldDungeonId = member.world_dungeon_id;

				// A recycled cell that held the selection but now shows a different user drops it,
				// so the action handlers cannot act on the wrong player.
				if (select_member_user_ == cell && cell.info_.UserId != member.user_id)
				{
					select_member_user_ = null;
					cell.Deselect();
				}

				// Guild fields are filled only for current members, and the leader menu compares
				// the selected cell's guild authority_level.
				if (now_tab_ == Tab.MEMBER_LIST)
				{
					info.Guild.name = guild_name_;
					info.Guild.user_group_id = guild_group_id_;
					info.Guild.authority_level = member.authority_level;
				}
				
				cell.Show(info, server_time.ServerTime, this);

				cell.SetOnClickPlayerSummary((PlayerSummary sum) =>
					{
						// Clearing every cell's highlight first leaves only the clicked cell
						// highlighted.
						scroll_list_.TraverseCells((CpScrollRectRecycleCellBase c)=>
						{
							c.GetComponent<PlayerSummary>().Deselect();
						});
						sum.Selected(0);
						// The selection keeps the PlayerSummary cell itself, not the data row. A
						// recycled cell can be shown again with another player's data, so the
						// selection is dropped when that happens; the action handlers read info_
						// from it at click time.
						select_member_user_ = sum;

						// Only the active tab's buttons are configured; the others keep the
						// disabled state set by their toggle handlers.
						switch (now_tab_)
						{
							case Tab.MEMBER_LIST:
								SetupLeaderMenuUI();
								break;
							case Tab.WAIT_CONFIRM_LIST:
								SetupConfirmUI();
								break;
							case Tab.INVITATION_LIST:
								SetupInvitationUI();
								break;
						}
					}
				);

				if (enabel_show_member_detail_)
				{
					LongPressHandler long_press_handler = null;

					// Reusing an existing handler avoids adding another component each time the
					// cell is repainted.
					long_press_handler = cell.gameObject.GetComponent<LongPressHandler>();
					if (long_press_handler == null) long_press_handler = cell.gameObject.AddComponent<LongPressHandler>();

					// The callback reads cell.info_ when it fires, so it reports the user the cell
					// shows at that moment. The summary argument is null and the id goes in the
					// long slot.
					long_press_handler.SetUp( (target) =>
											  {
												  if( null != EventCallback )
												  {
													  EventCallback( EventId.Show_User_Info, null, cell.info_.UserId );
												  }
											  }, 0.5f );
				}
			});
		}

		/// <summary>
		/// Only the toggle turning on does work; the off event from the tab being left is ignored.
		/// The response check lets this run from Open before Setup has filled the lists.
		/// </summary>
		private void OnMemeberListToggle(bool active)
		{
			if (active)
			{
				member_components_.lsmcp_action_btn_3.interactable = false;
				member_components_.lsmcp_action_btn_2.interactable = false;
				member_components_.lsmcp_action_btn_1b.interactable = false;
				member_components_.lsmcp_action_btn_1.interactable = false;
				select_member_user_ = null;
				now_tab_ = Tab.MEMBER_LIST;
				
				if (member_list_response_ != null)
				{
					member_components_.lsmcp_c1_list_num_1_var.text = member_list_response_.max_member_cnt.ToString();
					member_components_.lsmcp_c1_list_num_2_var.text = member_list_[(int)Tab.MEMBER_LIST].Count.ToString();
				}
				
				RedrawList();
			}
		}

		/// <summary>
		/// Shows the current request count against the limit read from ConstantNumberTablePeer,
		/// then rebuilds the cells for this tab.
		/// </summary>
		private void OnWaitConfirmListToggle(bool active)
		{
			if (active)
			{
				wait_confirm_components_.lsmcp_c2_action_btn_1.interactable = false;
				wait_confirm_components_.lsmcp_c2_action_btn_2.interactable = false;
				select_member_user_ = null;
				now_tab_ = Tab.WAIT_CONFIRM_LIST;
				wait_confirm_components_.lsmcp_c2_num_1_var.text = member_list_[(int)Tab.WAIT_CONFIRM_LIST].Count.ToString();
				wait_confirm_components_.lsmcp_c2_num_2.text = ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.MAX_REQUEST_GUILD_JOIN).ToString();
				
				RedrawList();
			}
		}

		/// <summary>
		/// Same pattern as the request tab: clear the selection, disable the button, show count
		/// against the table limit, and redraw.
		/// </summary>
		private void OnInvitiationListToggle(bool active)
		{
			if (active)
			{
				invitation_components_.lsmcp_c3_action_btn_2.interactable = false;
				select_member_user_ = null;
				now_tab_ = Tab.INVITATION_LIST;
				invitation_components_.lsmcp_c3_num_1_var.text = member_list_[(int)Tab.INVITATION_LIST].Count.ToString();
				invitation_components_.lsmcp_c3_num_2_var.text = ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.MAX_GUILD_INVITATION).ToString();
				
				RedrawList();
			}
		}

		/// <summary>
		/// Each badge is hidden at zero and otherwise shows its tab's count, whichever tab is open.
		/// </summary>
		private void RedrawBadge()
		{
			int wait_confirm_num = member_list_[(int)Tab.WAIT_CONFIRM_LIST].Count;
			main_components_.lsmcp_appuser_aplistbtn_badge.gameObject.SetActive(wait_confirm_num > 0);
			main_components_.lsmcp_appuser_aplistbtn_badge_tx_var.text = wait_confirm_num.ToString();
			
			int invitation_num = member_list_[(int)Tab.INVITATION_LIST].Count;
			main_components_.lsmcp_solicitation_aplistbtn_badge.gameObject.SetActive(invitation_num > 0);
			main_components_.lsmcp_solicitation_aplistbtn_badge_tx_var.text = invitation_num.ToString();
		}

		/// <summary>
		/// Shows each tab's empty-list notice when its count is zero and refreshes the count
		/// labels, so counts stay right after AddMember or RemoveMember followed by RedrawList.
		/// </summary>
		private void ResetNoticeText()
		{
			int member_num = member_list_[(int)Tab.MEMBER_LIST].Count;
			member_components_.lsmcp_c1_nolist_tx_var.gameObject.SetActive(member_num <= 0);
			
			member_num = member_list_[(int)Tab.WAIT_CONFIRM_LIST].Count;
			wait_confirm_components_.lsmcp_c2_nolist_tx_var.gameObject.SetActive(member_num <= 0);
			
			member_num = member_list_[(int)Tab.INVITATION_LIST].Count;
			invitation_components_.lsmcp_c3_nolist_tx_var.gameObject.SetActive(member_num <= 0);

			member_components_.lsmcp_c1_list_num_2_var.text = member_list_[(int)Tab.MEMBER_LIST].Count.ToString();
			wait_confirm_components_.lsmcp_c2_num_1_var.text = member_list_[(int)Tab.WAIT_CONFIRM_LIST].Count.ToString();
			invitation_components_.lsmcp_c3_num_1_var.text = member_list_[(int)Tab.INVITATION_LIST].Count.ToString();
		}

		/// <summary>
		/// Does nothing until the scroll list exists. It rebuilds one cell per entry of the current
		/// tab and repaints them, then updates badges and labels for all tabs.
		/// </summary>
		public void RedrawList()
		{
			if (scroll_list_ == null)
			{
				return;
			}

			scroll_list_.ClearCell();
			scroll_list_.AddCell(member_list_[(int)now_tab_].Count, false);
			scroll_list_.RepaintAllCell();
			RedrawBadge();
			ResetNoticeText();
		}

		//副会長解任
		private void OnDismissalSubLeader()
		{
			// Refuses an empty selection, the viewer's own entry, and a target not at level 1.
			if (null == select_member_user_ )
			{
				return;
			}

			if( select_member_user_.info_.UserId == scene_.GetGameMain().UserInfo.UserId )
			{
				return;
			}
			
			if( select_member_user_.info_.Guild.authority_level != 1 )
			{
				return;
			}

			if (null != EventCallback)
			{
				// The long argument carries the requested authority level, 0 here.
				EventCallback.Invoke(EventId.Change_AuthorityLevel, select_member_user_, 0);
			}
		}

		//副会長任命
		private void OnAppointSubLeader()
		{
			// Refuses an empty selection and the viewer's own entry, like the other member-tab
			// actions.
			if (null == select_member_user_)
			{
				return;
			}

			if (select_member_user_.info_.UserId == scene_.GetGameMain().UserInfo.UserId)
			{
				return;
			}

			if (null != EventCallback)
			{
				// Requests level 1 for the selected member.
				EventCallback.Invoke(EventId.Change_AuthorityLevel, select_member_user_, 1);
			}
		}

		//会長任命
		private void OnTransferLeader()
		{
			if (null == select_member_user_)
			{
				return;
			}

			if (select_member_user_.info_.UserId == scene_.GetGameMain().UserInfo.UserId)
			{
				return;
			}

			if (null != EventCallback)
			{
				// Requests level 2; the popup changes no levels itself and leaves updating the
				// lists to the callback receiver.
				EventCallback.Invoke(EventId.Change_AuthorityLevel, select_member_user_, 2);
			}
		}
		
		private void OnKickMember()
		{
			if (null == select_member_user_)
			{
				return;
			}

			if (select_member_user_.info_.UserId == scene_.GetGameMain().UserInfo.UserId)
			{
				return;
			}

			if (null != EventCallback)
			{
				// Kick sends 0 in the long slot; removing the row is left to the caller through
				// RemoveMember.
				EventCallback.Invoke(EventId.Kick_Player, select_member_user_, 0);
			}
		}

		//申請受諾
		private void OnApplyJoin()
		{
			// Unlike the member-tab actions, there is no self check; the selection here comes from
			// the wait-confirm list.
			if (null == select_member_user_)
			{
				return;
			}

			if (null != EventCallback)
			{
				EventCallback.Invoke(EventId.Apply_Join, select_member_user_, 0);
			}
		}

		//申請拒否
		private void OnRefusalJoin()
		{
			if (null == select_member_user_)
			{
				return;
			}

			if (null != EventCallback)
			{
				EventCallback.Invoke(EventId.Refusal_Join, select_member_user_, 0);
			}
		}

		private void OnCancelInvitation()
		{
			if (null == select_member_user_)
			{
				return;
			}

			if (null != EventCallback)
			{
				// Only the selection and callback are checked; the row stays until the caller
				// removes it.
				EventCallback.Invoke(EventId.Invitation_Cancel, select_member_user_, 0);
			}
		}

		private void OnCloseButton()
		{
			// The popup does not close itself; closing is left to the EventCallback receiver.
			if (null != EventCallback)
			{
				EventCallback.Invoke(EventId.Close, null, 0);
			}
		}
	}
}
