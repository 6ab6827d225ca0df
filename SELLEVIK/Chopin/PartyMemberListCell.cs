/*
 * Fills one member row in the party detail list. Set shows the member's name, the online state or
 * last-login age, the leader and detail marks, and the job icon. The stored member and FSM are
 * used later by LongTab to open the user detail. Selected and Deselect toggle the row's frame for
 * the popup's selection logic.
 */
namespace SELLEVIK.Chopin {
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	public class PartyMemberListCell : CpScrollRectRecycleCellBase
	{
		[SerializeField]
		private Image			job_icon_;
		[SerializeField]
		private Text			member_name_;
		[SerializeField]
		private Text			state_text_;
		[SerializeField]
		private GameObject		leader_mark_;
		[SerializeField]
		private GameObject		online_mark_;
		[SerializeField]
		private GameObject		select_frame_;
		[SerializeField]
		private GameObject		enable_detail_mark_;

		private GroupMember member_ = null;
		public GroupMember Member
		{
			get{ return member_; }
		}

		private CpSceneBaseWithTitlePanelFsm fsm_ = null;

		public void Set(CpSceneBaseWithTitlePanelFsm fsm, GroupMember member, bool is_leader, bool enable_show_detail)
		{
			fsm_ = fsm;
			member_ = member;

			// Bit 0 of condition_status is the online flag; e.g. 3 counts as online and 2 as
			// offline.
			bool is_online = (member.condition_status & 1) != 0;

			member_name_.text = member_.user_name;
			long servertime = fsm_.GetServerTimeUpdater().ServerTime;
			if(!is_online)
			{
				// Elapsed time since last login, in seconds of server time.
				TimeSpan timeSpan = TimeSpan.FromSeconds(servertime - member.last_login_date);
				// Checked from largest unit down: 8 days gives 1週間以上前; exactly 7 days gives 7日前
				// because the test is strictly greater. 45 minutes gives 45分前. A negative span
				// under an hour, such as -30 minutes, falls to the Minutes < 0 branch and gives
				// 5分前.
				if(timeSpan.Days > 7)
				{
					state_text_.text = "1週間以上前";
				}
				else if(timeSpan.Days > 0)
				{
					state_text_.text = timeSpan.Days + "日前";
				}
				else if(timeSpan.Hours > 0)
				{
					state_text_.text = timeSpan.Hours + "時間前";
				}
				else if(timeSpan.Minutes < 0)
				{
					state_text_.text = "5分前";
				}
				else 
				{
					state_text_.text = timeSpan.Minutes + "分前";
				}
			}
			else
			{                
				// A world_dungeon_id of 0 shows the home text; any other id is looked up in master
				// data for its dungeon name.
				if(member.world_dungeon_id == 0)
				{
					state_text_.text = "ホーム";
				}
				else
				{
					state_text_.text = MasterDataPeer.GetMasterData().GetWorldDungeonData(member.world_dungeon_id).WorldDungeonName;
				}
			}

			leader_mark_.SetActive(is_leader);
			online_mark_.SetActive(is_online);
			enable_detail_mark_.SetActive(enable_show_detail);

			// Without job data the method returns before loading, so the icon keeps whatever
			// sprite it had.
			JobInfo job_info = new JobInfo(member.main_job_id, member.main_job_exp, true);
			if (job_info.JobData == null)
				return;

			string path = job_info.JobData.ThumbPath;
			
			// The sprite arrives through a callback; an empty or null result clears the override
			// sprite.
			fsm.LoadSprite(path, (Sprite[] sps) => {
				if(sps != null && 0 < sps.Length)
				{
					job_icon_.overrideSprite = sps[0];
				}
				else
				{
					job_icon_.overrideSprite = null;
				}
			});
		}

		public void SetOnClick(Action<PartyMemberListCell> action)
		{
			// Adds a Button when none exists and replaces its listeners, so repeated calls do not
			// stack handlers.
			Button btn = this.gameObject.GetComponent<Button>();
			if (btn == null) { btn = this.gameObject.AddComponent<Button>(); }
			if (btn != null)
			{
				btn.onClick.RemoveAllListeners();
				btn.onClick.AddListener(() => { action(this); });
			}
		}

		public void Selected()
		{
			select_frame_.gameObject.SetActive( true );
		}

		public void Deselect()
		{
			select_frame_.gameObject.SetActive( false );
		}

		public void LongTab()
		{
			// Does nothing before Set has stored a member.
			if(member_ == null) {
				return;
			}

			fsm_.ShowUserDetail( member_.user_id, null, false, true, false );
		}
	}

}
