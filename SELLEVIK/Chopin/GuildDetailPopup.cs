/*
 * Base popup that shows one guild's details and member list and reports the user's actions through
 * a callback. Awake binds the child objects into Components. Setup stores the scene, the detail
 * response, the member-detail flag and the callback, then calls the virtual SetDetailInfo, which
 * subclasses extend to choose their buttons. MakeScrollList builds the recycling member list, and
 * MemberCellShow turns each member into a FollowerInfo for a PlayerSummary cell.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
	public class GuildDetailPopup : CpApplicationPopupUIBase {
		/// <summary>
		/// Bind fills these in Awake from the popup's transform, and every method below assumes
		/// they are set.
		/// </summary>
		protected class Components : ITransformToClassBinder {
			public Button lsdp_btn_search;
			public Text lsdp_btns1_serch_tx;
			public Button lsdp_btn_denial;
			public Button sldp_secede_btn;
			public Transform GuildListCell;
			public Transform GuildListCell_begginer;
			public Transform lsdp_join_tip;
			public Button lsdp_conf_btn;
			public Button lsdp_memberconf_btn;
			public Transform lsmcp_aplistbtn_badge;
			public Transform TableView;

			public Button lsdp_btns1_btn_close;
		}

		/*----------------------------------------------------------------------------
			パブリックメソッド.
		*/
		protected bool enabel_show_member_detail_ = true;
		public GuildDetailPopup() {}
		private void Awake() {
			components_				= new Components();
			components_.Bind(transform);
		}

		/// <summary>
		/// Awake must have run first, since components_ is created there. The secede, settings and
		/// member-management buttons are hidden before SetDetailInfo, so a subclass shows only the
		/// ones it wants. scene_ and detail_info_ must be set before that call because
		/// SetDetailInfo reads both.
		/// </summary>
		public virtual void Setup(GuildDetailScene scene, GroupDetailResponse group_detail, bool enabel_show_member_detail, Action<GuildDetailEventId, long> event_callback) {
			components_.sldp_secede_btn.gameObject.SetActive(false);
			components_.lsdp_conf_btn.gameObject.SetActive(false);
			components_.lsdp_memberconf_btn.gameObject.SetActive(false);

			components_.lsdp_btns1_serch_tx.text = string.Empty;

			scene_ = scene;
			detail_info_ = group_detail;
			enabel_show_member_detail_ = enabel_show_member_detail;
			EventCallback = event_callback;

			components_.lsdp_btns1_btn_close.onClick.RemoveAllListeners();
			components_.lsdp_btns1_btn_close.onClick.AddListener(OnCloseButton);

			SetDetailInfo();
		}
		
		/// <summary>
		/// The list is created once: Create hands the new list to its callback, which registers the
		/// cell callbacks and then draws the members. Later calls only redraw.
		/// </summary>
		public void MakeScrollList() {
			if(scroll_list_ == null) {
				CpDynamicScrollRectRecycle.Create(
					components_.TableView.gameObject,
					"UI/Common/PlayerSummary", 
					(list) => {
						scroll_list_ = list;
						scroll_list_.SetCellInstantiateCallback((go) => {
							go.AddComponent<PlayerSummary>();
						});
						scroll_list_.SetCellShowCallback(MemberCellShow);
						RedrawMemberList();
					}, true);
			} else {
				RedrawMemberList();
			}
		}
		
		public void SetManagementBadge(bool active) {
			components_.lsmcp_aplistbtn_badge.gameObject.SetActive(active);
		}

		/*----------------------------------------------------------------------------
			プロテクトメソッド.
		*/
		protected virtual void SetDetailInfo() {
			components_.lsdp_btn_search.gameObject.SetActive(false);
			// A group_type of 3 uses the beginner cell and hides the normal one, and any other
			// value does the reverse.
			if(scene_.SceneStartParam_.group_type == 3) {
				components_.GuildListCell.gameObject.SetActive(false);
				components_.GuildListCell_begginer.gameObject.SetActive(true);
				detail_info_cell_		= components_.GuildListCell_begginer.GetComponent<GuildListCell>();
			} else {
				components_.GuildListCell.gameObject.SetActive(true);
				components_.GuildListCell_begginer.gameObject.SetActive(false);
				detail_info_cell_		= components_.GuildListCell.GetComponent<GuildListCell>();
			}
			if( detail_info_cell_ != null ) {
				// The header cell's own Button is disabled so it does not respond to clicks here.
				detail_info_cell_.TryGetComponent<Button>((c)=>{
					c.enabled		= false;
				});
			}
			
			GroupSummary groupInfo    = new GroupSummary();
			
			groupInfo.name			= detail_info_.name;
			groupInfo.info			= detail_info_.info;
			groupInfo.max_member_cnt	= detail_info_.max_member_cnt;
			groupInfo.member_cnt		= detail_info_.member_cnt;
			groupInfo.join			= detail_info_.join;
			groupInfo.mood			= detail_info_.mood;
			groupInfo.total_pow_ave		= detail_info_.total_pow_ave;

			// Without a leader, the summary's leader fields keep whatever GroupSummary starts
			// with.
			if (detail_info_.leader != null) {
				groupInfo.leader.user_id	= detail_info_.leader.user_id;
				groupInfo.leader.name		= detail_info_.leader.name;
			}
			groupInfo.rank			= detail_info_.rank;

			detail_info_cell_.Set(groupInfo);
			detail_info_cell_.SetArrowMark(false);
			detail_info_cell_.SetCommonMessage(detail_info_.rank_mission.description);
		}
		protected void MemberCellShow(CpScrollRectRecycleCellBase cellbase) {
			// Indexes past the member count hide the cell, so extra recycled cells show nothing.
			if (cellbase.DataIndex >= detail_info_.member_list.Count) {
				cellbase.gameObject.SetActive(false);
				return;
			}

			var server_time = scene_.GetGameMain().GetComponent<CpServerTimeUpdater>();
			cellbase.gameObject.SetActive(true);
			cellbase.gameObject.TryGetComponent<PlayerSummary>((cell)=> {
				var member = detail_info_.member_list[cellbase.DataIndex];
				FollowerInfo follower = new FollowerInfo();
				follower.UserId = member.user_id;
				follower.UserName = member.user_name;
				follower.MainJobId = member.main_job_id;
				follower.TotalPow = member.total_pow;
				follower.SubJobId = member.sub_job_id;
				follower.SetupParamater();
				follower.LastLoginDate = member.last_login_date;
				follower.SetMainJobExp(member.main_job_exp);
				follower.SetSubJobExp(member.sub_job_exp);
				follower.SetUserExp(member.user_exp);
				follower.UserRank = member.user_rank;
				// Each flag reads one bit of condition_status. For example, a status with only the
				// ONLINE and FOLLOW bits set gives IsOnline and IsFollow true and the other three
				// false.
				follower.IsOnline = ((member.condition_status & (int)FollowerInfo.CONDITION_BIT.ONLINE) != 0);
				follower.IsFollow = ((member.condition_status & (int)FollowerInfo.CONDITION_BIT.FOLLOW) != 0);
				follower.IsFollower = ((member.condition_status & (int)FollowerInfo.CONDITION_BIT.FOLLOWER) != 0);
				follower.IsScout = ((member.condition_status & (int)FollowerInfo.CONDITION_BIT.SCOUT) != 0);
				follower.IsBlacklistUser = ((member.condition_status & (int)FollowerInfo.CONDITION_BIT.BLACKLIST) != 0);
				follower.WorldDungeonId = member.world_dungeon_id;
				// クラン
				follower.Guild.name = detail_info_.name;
				follower.Guild.user_group_id = detail_info_.user_group_id;
				follower.Guild.authority_level = member.authority_level;

				cell.Show(follower, server_time.ServerTime, this, -1, true);
				// When member details are enabled, a click reports Select_User with the member's
				// user id as the long value. Otherwise the cell's button is disabled.
				if (enabel_show_member_detail_) {
					cell.SetOnClickPlayerSummary(sum => {
						if (EventCallback != null) {
							EventCallback(GuildDetailEventId.Select_User, sum.info_.UserId);
						}
					});
				} else {
					cell.DisableButton();
				}
			});
		}
		/// <summary>
		/// Does nothing until MakeScrollList has created the list. Otherwise it rebuilds one cell
		/// per member and repaints them, so changes to member_list appear only after this runs.
		/// </summary>
		public void RedrawMemberList() {
			if (scroll_list_ != null) {
				scroll_list_.ClearCell();
				scroll_list_.AddCell(detail_info_.member_list.Count, false, 0f);
				scroll_list_.RepaintAllCell();
			}
		}

		protected void OnCloseButton() {
			if (EventCallback != null) {
				EventCallback(GuildDetailEventId.Close, 0);
			}
		}

		/*----------------------------------------------------------------------------
			メンバ変数.
		*/
		protected Components components_;

		protected GuildDetailScene scene_;
		protected GroupDetailResponse detail_info_;
		protected GuildListCell detail_info_cell_;
		protected CpDynamicScrollRectRecycle scroll_list_ = null;
		/// <summary>
		/// The second argument is 0 for every event except Select_User, and each sender checks for
		/// null before calling.
		/// </summary>
		protected Action<GuildDetailEventId, long> EventCallback = null;
	}
}
