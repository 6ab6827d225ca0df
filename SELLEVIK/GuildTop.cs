/*
 * Builds the guild top screen from a GroupDetailResponse and a GroupExtraDetail, and reports
 * button presses and two start-up conditions to one callback. Setup reparents the given background
 * under a locator, then picks either the normal or the beginner rank widget from accessor; the
 * mission texts and the ranking, mission and reward buttons are bound from that widget's node. The
 * guild rank drives both the background and rank animators. Setup may raise RewardRecieve and then
 * FirstJoined before it returns.
 */
using UnityEngine.UI;
using System;
using UnityEngine;



namespace SELLEVIK
{
	namespace Chopin
	{
		public class GuildTop : CpApplicationUIBase
		{
			public enum EventId
			{
				None,
				Guild_Detail,
				Click_Ranking,
				Click_Mission,
				Click_BegginerRanking,
				Click_RewardList,
				RewardRecieve,
				FirstJoined
			}
			
			/// <summary>
			/// Holds the max rank and the beginner and reward flags given to the constructor; the
			/// parameterless constructor leaves them at 0 and false.
			/// </summary>
			public class GroupExtraDetail
			{
				private int max_rank_;
				private bool beginner_guild_;
				private bool get_reward_;

				public GroupExtraDetail()
				{}

				public GroupExtraDetail(int max,  bool beginner, bool reward)
				{
					max_rank_ = max;
					beginner_guild_ = beginner;
					get_reward_ = reward;
				}

				public bool IsBeginnerGuild()
				{
					return beginner_guild_;
				}

				public bool HasReward()
				{
					return get_reward_;
				}

				public int MaxGuildRank()
				{
					return max_rank_;
				}
			}

			private NodeComponents components_;
			private Action<EventId> EventCallback;
			private GroupDetailResponse guild_detail_info_;
			private Animator bg_animator_;
			private BackObjectComponents bgcomponents_;

			public GuildTop()
			{
			}
			
			public void Setup(GroupDetailResponse guild_detail_info, GroupExtraDetail accessor, GameObject bg_object, Action<EventId> event_callback)
			{
				EventCallback = event_callback;
				guild_detail_info_ = guild_detail_info; 

				components_ = new NodeComponents();
				components_.Bind(transform);

				bg_animator_ = bg_object.GetComponent<Animator>();
				// Passing false keeps the background's local position, rotation and scale, so it
				// sits relative to the locator instead of keeping its world placement.
				bg_animator_.transform.SetParent(components_.GuildTopBg_locator, false);

				bgcomponents_ = new BackObjectComponents();
				bgcomponents_.Bind(bg_object.transform);
				// Animator parameter names are case-sensitive: the background uses "rank" while
				// the rank widget below uses "Rank".
				bg_animator_.SetInteger("rank", guild_detail_info_.rank);

				components_.guild_name.text = guild_detail_info_.name;

				UnionUIComponents unioncomponents = new UnionUIComponents();
				RankComponents rankcomponents = new RankComponents();

				bool is_draw_normal_rank_icon = false;
				bool is_draw_beginner_rank_icon = false;
				Transform rank_bind_node = null;
				Animator rank_binded_animator = null;

				// Exactly one of the two rank widgets and its icon ends up active, and the
				// matching tapestry is shown on the background.
				if (accessor.IsBeginnerGuild() == true)
				{
					is_draw_beginner_rank_icon = true;
					rank_binded_animator = components_.rank_animator_begginer;
					rank_bind_node = components_.rank_animator_begginer.transform;

					bgcomponents_.tapestry.gameObject.SetActive(false);
					bgcomponents_.tapestry_begginer.gameObject.SetActive(true);
				}
				else
				{
					is_draw_normal_rank_icon = true;
					rank_binded_animator = components_.rank_animator;
					rank_bind_node = components_.rank_animator.transform;

					bgcomponents_.tapestry.gameObject.SetActive(true);
					bgcomponents_.tapestry_begginer.gameObject.SetActive(false);
				}

				components_.rank_animator.gameObject.SetActive(is_draw_normal_rank_icon);
				components_.normal_icon.gameObject.SetActive(is_draw_normal_rank_icon);
				components_.rank_animator_begginer.gameObject.SetActive(is_draw_beginner_rank_icon);
				components_.beginner_icon.gameObject.SetActive(is_draw_beginner_rank_icon);

				// Both binders read from the chosen widget's node, so the mission texts and
				// buttons below belong to whichever rank widget is active.
				unioncomponents.Bind(rank_bind_node);
				rankcomponents.Bind(rank_bind_node);

				// At the top rank, for example rank 5 with MaxGuildRank 5, the rank mission block
				// is hidden, though its texts are still written below.
				if (accessor.MaxGuildRank() == guild_detail_info_.rank)
				{
					unioncomponents.rank_mission.gameObject.SetActive(false);
				}

				unioncomponents.text_mission_title.text = guild_detail_info_.rank_mission.title;
				unioncomponents.text_mission_comment.text = guild_detail_info_.rank_mission.description;
				unioncomponents.text_mission_proc_1.text = guild_detail_info_.rank_mission.molecule.ToString();
				unioncomponents.text_mission_proc_2.text = guild_detail_info_.rank_mission.denominator.ToString();

				// The mission button is hidden for beginner guilds but still gets OnMission below.
				unioncomponents.btn_mission_r.gameObject.SetActive(accessor.IsBeginnerGuild() == false);

				rank_binded_animator.SetInteger("Rank", guild_detail_info_.rank);
				// rank_up above 0 sets the animator's up flag; for beginner guilds it also opens
				// missioncompleted below.
				rank_binded_animator.SetBool("up", guild_detail_info_.rank_up > 0);

				components_.btn_guild_detail.onClick.RemoveAllListeners();	
				components_.btn_guild_detail.onClick.AddListener(OnGuildDetail);

				unioncomponents.btn_ranking.onClick.RemoveAllListeners();	
				if (accessor.IsBeginnerGuild() == true)
				{
					// For beginner guilds the button has no transition and its animator gets
					// Disabled, yet it stays clickable and raises Click_BegginerRanking.
					unioncomponents.btn_ranking.transition = Selectable.Transition.None;
					rankcomponents.btn_ranking.SetTrigger("Disabled");
					unioncomponents.btn_ranking.onClick.AddListener(OnBegginerRanking);

					// missioncompleted may be absent, so it is null-checked here and in
					// CloseCompleteAnimation.
					if (components_.missioncompleted != null && guild_detail_info_.rank_up > 0)
					{
						components_.missioncompleted.gameObject.SetActive(true);
					}
				}
				else
				{
					unioncomponents.btn_ranking.transition = Selectable.Transition.Animation;
					rankcomponents.btn_ranking.SetTrigger("Normal");
					unioncomponents.btn_ranking.onClick.AddListener(OnRanking);
				}

				unioncomponents.btn_mission_r.onClick.RemoveAllListeners();	
				unioncomponents.btn_mission_r.onClick.AddListener(OnMission);

				unioncomponents.btn_reward.gameObject.SetActive(true);
				unioncomponents.btn_reward.onClick.RemoveAllListeners();
				unioncomponents.btn_reward.onClick.AddListener(OnRewardList);

				// RewardRecieve fires during Setup, before it returns, so the handler runs with
				// the screen already wired.
				if (accessor.HasReward() == true && EventCallback != null)
				{
					EventCallback(EventId.RewardRecieve);
				}

				// FirstJoined is raised on every Setup where BEGINNER_UNION_DESCRIPTION is set and
				// BEGINNER_UNION_DESCRIPTION_SHOWED is not; the second flag is not changed here.
				if (CpGameEventFlagAccessor.GetFlag("BEGINNER_UNION_DESCRIPTION") == true
					&& CpGameEventFlagAccessor.GetFlag("BEGINNER_UNION_DESCRIPTION_SHOWED") == false
					&& EventCallback != null)
				{
					EventCallback(EventId.FirstJoined);
				}
			}

			public void SetGuildDetailBadge(bool active)
			{
				components_.guild_detail_badge.gameObject.SetActive(active);
			}

			private void OnRanking()
			{
				if (EventCallback != null)
				{
					EventCallback(EventId.Click_Ranking);
				}
			}
				
			private void OnMission()
			{
				if (EventCallback != null)
				{
					EventCallback(EventId.Click_Mission);
				}
			}

			private void OnGuildDetail()
			{
				if (EventCallback != null)
				{
					EventCallback(EventId.Guild_Detail);
				}
			}

			private void OnBegginerRanking()
			{
				if (EventCallback != null)
				{
					EventCallback(EventId.Click_BegginerRanking);
				}
			}

			private void OnRewardList()
			{
				if (EventCallback != null)
				{
					EventCallback(EventId.Click_RewardList);
				}
			}

			public void CloseCompleteAnimation()
			{
				// The close trigger is sent only when the animation object exists and is active,
				// such as after Setup shows it for a beginner guild with rank_up above 0.
				if (components_.missioncompleted != null && components_.missioncompleted.gameObject.activeSelf == true)
				{
					components_.missioncompleted.SetTrigger("close");
				}
			}

			class NodeComponents : ITransformToClassBinder
			{
				public Transform GuildTopBg_locator;
				public Animator rank_animator;
				public Animator rank_animator_begginer;
				public Button btn_guild_detail;
				public Image normal_icon;
				public Image beginner_icon;
				public Text guild_name;
				public Transform guild_detail_badge;
				public Animator missioncompleted;
			}
			
			class UnionUIComponents : ITransformToClassBinder
			{
				public Transform rank_mission;
				public Text text_mission_title;
				public Text text_mission_comment;
				public Text text_mission_proc_1;
				public Text text_mission_proc_2;
				public Button btn_ranking;
				public Button btn_mission_r;
				public Button btn_reward;
				public Transform guildiconbg;
			}

			class RankComponents : ITransformToClassBinder
			{
				public Animator btn_ranking;
			}
			
			class BackObjectComponents : ITransformToClassBinder
			{
				public Transform tapestry;
				public Transform tapestry_begginer;
			}
		}
	}
}
