/*
 * Shows one guild's details and lets the player join, leave, manage or edit that guild, using a
 * state machine of nested states. InitializeState stores the start parameter, or a default one, in
 * SceneStartParam_ and moves to DetailState. DetailState fetches the guild detail from the server
 * and opens a popup whose type depends on whether the guild is the player's own. The detail
 * popup's events close it and send the machine to ManagementState or UpdateGuildState, passing the
 * detail response as the transition parameter; both states lead back to DetailState, whose Enter
 * requests the detail again. ExitState either fades to the Home scene when force_move_home_ is set
 * or pops this scene once it is on top. The popups are instantiated once, cached on scene
 * properties and reused on later entries.
 */
using SELLEVIK.Chopin.Graphic;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK
{
	namespace Chopin
	{
		public class GuildDetailScene : CpSceneBaseWithTitlePanelFsm
		{
			/// <summary>
			/// Prefab cloned by DetailState. The popup component is added to the clone with
			/// AddComponent, and its subclass is chosen by whose guild is shown, so the prefab
			/// itself only supplies the visuals.
			/// </summary>
			[SerializeField]
			private GameObject guild_detail_popup_ui_;
			/// <summary>
			/// Prefab cloned into GuildManagement the first time ManagementState opens its popup;
			/// later entries reuse that instance.
			/// </summary>
			[SerializeField]
			private GuildManagementPopup guild_management_popup_ui_;
			/// <summary>
			/// Prefab cloned into SetupGuild by UpdateGuildState when no instance exists yet.
			/// </summary>
			[SerializeField]
			private SetupGuildPopup guild_setup_popup_ui_;

			/// <summary>
			/// Null until OpenGuildDetailPopup first creates it. After that the same component,
			/// with the subclass and visitor mode chosen at creation, is reused and only Setup is
			/// called again.
			/// </summary>
			public GuildDetailPopup GuildDetail { get; set; }
			public GuildManagementPopup GuildManagement { get; set; }
			public SetupGuildPopup SetupGuild { get; set; }
			/// <summary>
			/// Assigned by InitializeState and not null afterwards, because a default instance
			/// replaces a missing or mistyped StartParameter. Every other state reads it, and
			/// ManagementState.Close may clear management_badge on it.
			/// </summary>
			public GuildDetailScene.SceneStartParameter SceneStartParam_ { get; set; }
			/// <summary>
			/// Read by ExitState: when true the scene fades to Home instead of popping back. It is
			/// set when the guild id is negative and after a successful withdrawal.
			/// </summary>
			protected bool force_move_home_ { get; set; }

			/// <summary>
			/// Only DetailState can reach ManagementState, UpdateGuildState or ExitState, and both
			/// sub-states return only to DetailState. InitializeState is the start state and leaves
			/// only through Detail.
			/// </summary>
			protected override void InitStateTableImpl_()
			{
				state_machine_.AddTransition<InitializeState, DetailState>((int)StateEvent.Detail);
				state_machine_.AddTransition<DetailState, ManagementState>((int)StateEvent.Management);
				state_machine_.AddTransition<ManagementState, DetailState>((int)StateEvent.Detail);
				state_machine_.AddTransition<DetailState, UpdateGuildState>((int)StateEvent.UpdateGuild);
				state_machine_.AddTransition<UpdateGuildState, DetailState>((int)StateEvent.Detail);
				state_machine_.AddTransition<DetailState, ExitState>((int)StateEvent.Exit);
				state_machine_.SetStartState<InitializeState>();
			}

			/// <summary>
			/// Finds the first master-data row whose join_type_id_ equals join and decodes its
			/// action_ bitmask into the three flags. For example, action_ 5 (binary 101) gives
			/// posible_join true, auto_approval false and posible_invite true. If no row matches,
			/// the ref arguments keep the values the caller passed in.
			/// </summary>
			public void GetJoinTypeFlagByJoinId(int join, ref bool posible_join, ref bool auto_approval, ref bool posible_invite)
			{
				List<GroupJoinTypeTable.GroupJoinTypeData> list = MasterDataPeer.GetMasterData().GroupJoinTypeTable.GetAllData;
				foreach (GroupJoinTypeTable.GroupJoinTypeData data in list)
				{
					if (data.join_type_id_ == join)
					{
						posible_join = ((data.action_ & (int)JoinTypeFlag.POSIBLE_JOIN) != 0);
						auto_approval = ((data.action_ & (int)JoinTypeFlag.AUTO_APPROVAL) != 0);
						posible_invite = ((data.action_ & (int)JoinTypeFlag.POSIBLE_INVITE) != 0);
						break;
					}
				}
			}

			/// <summary>
			/// Start parameter of this scene. Member detail and management are enabled by default,
			/// and the -1 values mean "not set".
			/// </summary>
			public class SceneStartParameter
			{
				/// <summary>
				/// A negative value makes DetailState skip the request and exit to Home.
				/// </summary>
				public int guild_id;
				public bool enable_show_member_detail = true;
				/// <summary>
				/// Passed to the detail popup's SetManagementBadge on every open.
				/// ManagementState.Close resets it to false when both pending tabs are empty.
				/// </summary>
				public bool management_badge = false;
				public bool enable_guild_management = true;
				public System.Action close_callback;
				/// <summary>
				/// -1 leaves the popup's CpUIRenderOrder untouched; any other value overwrites its
				/// Order when the popup is created.
				/// </summary>
				public int popup_order_value = -1;
				/// <summary>
				/// Sent with the detail request. When leaving, 1 selects the normal guild
				/// withdrawal and 3 the beginner-room withdrawal; any other value makes
				/// Guild_Secede do nothing.
				/// </summary>
				public int group_type = -1;
			}

			/// <summary>
			/// Bit masks tested against GroupJoinTypeData.action_ in GetJoinTypeFlagByJoinId.
			/// </summary>
			public enum JoinTypeFlag : byte
			{
				POSIBLE_JOIN = 1 << 0,
				AUTO_APPROVAL = 1 << 1,
				POSIBLE_INVITE = 1 << 2,
			}

			public enum JoinTypeResult : int
			{
				NONE = 0,
				REQUEST = 1,
				JOIN = 2,
			}

			/// <summary>
			/// Cast to int and sent through SendEvent; a value only causes a transition where
			/// InitStateTableImpl_ registered it for the current state.
			/// </summary>
			private enum StateEvent
			{
				Finished,
				Detail,
				UpdateGuild,
				Management,
				Exit
			}

			/// <summary>
			/// Holds the latest detail response in guild_detail_. Every join, leave and close
			/// action reads the guild id and name from it, so those actions depend on a successful
			/// RequestDetailInfo having run first.
			/// </summary>
			protected class DetailState : StateBase
			{
				private GuildDetailScene scene_;
				private int guild_id_;
				private GroupDetailResponse guild_detail_;

				/// <summary>
				/// Runs on entry from InitializeState and on each return from a sub-state.
				/// RequestJoinButton also calls it directly to reload, so each call issues a fresh
				/// detail request.
				/// </summary>
				public override void Enter()
				{
					scene_ = Owner as GuildDetailScene;
					guild_id_ = scene_.SceneStartParam_.guild_id;
					// A negative id skips the server call. force_move_home_ is set first so that
					// ExitState goes to Home rather than popping the scene.
					if (guild_id_ < 0)
					{
						scene_.force_move_home_ = true;
						scene_.SendEvent((int)StateEvent.Exit);
						return;
					}
					RequestDetailInfo(guild_id_);
				}

				#region event

				/// <summary>
				/// Creates the popup only on the first call. Later calls reuse it and just refresh
				/// it with Setup, the badge and Open, using the response passed in.
				/// </summary>
				protected void OpenGuildDetailPopup(GroupDetailResponse detail)
				{
					guild_detail_ = detail;

					if (scene_.GuildDetail == null)
					{
						// When the shown guild is the player's own, the popup is the
						// management-capable subclass, unless the start parameter disables
						// management.
						if (scene_.GetGameMain().UserInfo.Guild.user_group_id == guild_id_)
						{
							GameObject ui = UnityEngine.Object.Instantiate<GameObject>(scene_.guild_detail_popup_ui_);
							if (scene_.SceneStartParam_.enable_guild_management)
							{
								scene_.GuildDetail = ui.AddComponent<GuildDetailForMyGuildPopup>();
							}
							else
							{
								scene_.GuildDetail = ui.AddComponent<GuildDetailPopup>();
							}
						}
						else
						{
							GameObject ui = UnityEngine.Object.Instantiate<GameObject>(scene_.guild_detail_popup_ui_);
							scene_.GuildDetail = ui.AddComponent<GuildDetailForVisitorPopup>();
							// A visitor who is in no guild gets CONFIRM_JOIN when own_invited_flag
							// is positive and REQUEST_JOIN otherwise. A visitor who already
							// belongs to a guild gets NONE.
							if (!scene_.GetGameMain().UserInfo.JoinedGuild())
							{
								if (guild_detail_.own_invited_flag > 0)
								{
									((GuildDetailForVisitorPopup)scene_.GuildDetail).SetMode(GuildDetailForVisitorPopup.Mode.CONFIRM_JOIN);
								}
								else
								{
									((GuildDetailForVisitorPopup)scene_.GuildDetail).SetMode(GuildDetailForVisitorPopup.Mode.REQUEST_JOIN);
								}
							}
							else
							{
								((GuildDetailForVisitorPopup)scene_.GuildDetail).SetMode(GuildDetailForVisitorPopup.Mode.NONE);
							}
						}
						// Hands the popup its own Image and RectTransform from the same
						// GameObject.
						scene_.GuildDetail.Attach(scene_.GuildDetail.GetComponent<Image>(), scene_.GuildDetail.GetComponent<RectTransform>());
						// Only applied at creation, so a popup reused on a later entry keeps the
						// order it already has.
						if (scene_.SceneStartParam_.popup_order_value != -1)
						{
							scene_.GuildDetail.GetComponent<CpUIRenderOrder>().Order = scene_.SceneStartParam_.popup_order_value;
						}
						// Put on the foreground canvas once, right after creation.
						scene_.AddForeGroundCanvas(scene_.GuildDetail.gameObject);
					}
					// Re-run on every open with the latest response. OnEvent is the callback
					// through which all popup buttons reach this state.
					scene_.GuildDetail.Setup(scene_, guild_detail_, scene_.SceneStartParam_.enable_show_member_detail, OnEvent);
					scene_.GuildDetail.SetManagementBadge(scene_.SceneStartParam_.management_badge);
					// The scroll list is built inside Open's completion callback, so it is made
					// only after Open invokes that callback.
					scene_.GuildDetail.Open(() =>
					{
						scene_.GuildDetail.MakeScrollList();
					});

					// While the popup is up, the back key does the same as the close button.
					// Handlers that show dialogs clear this and restore Close when the dialog is
					// cancelled.
					scene_.SetOnPressBackKeyCallback(Close);
				}

				/// <summary>
				/// Routes popup events. For Select_User, param is the user id to show. Update_Guild
				/// and Guild_Management close the popup first and send the event from the close
				/// callback, passing guild_detail_, which the target state reads as
				/// TransitionParameter.
				/// </summary>
				private void OnEvent(GuildDetailEventId event_id, long param)
				{
					switch (event_id)
					{
						case GuildDetailEventId.Select_User:
							scene_.ShowUserDetail(param);
							break;
						case GuildDetailEventId.Request_Join:
							scene_.PlaySE(CpSoundEnum.kOkSoundId);
							RequestJoinButton();
							break;
						case GuildDetailEventId.Revoke_Join:
							scene_.PlaySE(CpSoundEnum.kOkSoundId);
							RevokeJoinButton();
							break;
						case GuildDetailEventId.Refuse_Join:
							scene_.PlaySE(CpSoundEnum.kOkSoundId);
							RefuseJoinButton();
							break;
						case GuildDetailEventId.Update_Guild:
							scene_.PlaySE(CpSoundEnum.kOkSoundId);
							scene_.GuildDetail.Close(() =>
							{
								scene_.SendEvent((int)StateEvent.UpdateGuild, guild_detail_);
							});
							break;
						case GuildDetailEventId.Guild_Management:
							scene_.PlaySE(CpSoundEnum.kOkSoundId);
							scene_.GuildDetail.Close(() =>
							{
								scene_.SendEvent((int)StateEvent.Management, guild_detail_);
							});
							break;
						case GuildDetailEventId.Guild_Secede:
							scene_.PlaySE(CpSoundEnum.kOkSoundId);
							// group_type 1 uses the confirmation with the join-term warning, 3 the
							// beginner-room confirmation, and any other value ignores the button.
							if (scene_.SceneStartParam_.group_type == 1)
							{
								ConfirmGuildSecede();
							}
							else if (scene_.SceneStartParam_.group_type == 3)
							{
								ConfirmBeginnerGuildSecede();
							}
							break;
						case GuildDetailEventId.Close:
							Close();
							break;
					}
				}

				/// <summary>
				/// Removes the back-key handler before the close animation. ExitState is entered
				/// only after the popup has finished closing.
				/// </summary>
				private void Close()
				{
					scene_.PlaySE(CpSoundEnum.kCancelSoundId);
					scene_.SetOnPressBackKeyCallback(null);
					scene_.GuildDetail.Close(() =>
						{
							scene_.SendEvent((int)StateEvent.Exit);
						});
				}

				#endregion event

				/// <summary>
				/// ギルド情報を問い合わせます.
				/// </summary>
				/// <param name="guild_id">ギルドID</param>
				private void RequestDetailInfo(int guild_id)
				{
					// Shows the transparent loading overlay, which every response path hides
					// first.
					scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
					GenericClient<GroupDetailRequest, GroupDetailResponse>.DoRequest(request =>
					{
						// This is the one request in DetailState that uses group_type from the
						// start parameter; the join, cancel, deny and withdraw requests send 1.
						request.group_type = scene_.SceneStartParam_.group_type;
						request.user_group_id = guild_id;
					}, response =>
					{
						scene_.GetCommonLoading().Hide();
						if (response.result == 0)
						{
							OpenGuildDetailPopup(response);
						}
						else
						{
							// On failure the server's detail text is shown. No popup is opened and
							// no state change happens, so on first entry the scene stays in
							// DetailState with nothing on screen but the message.
							scene_.ShowCommonPopS1Btn(response.detail, null, "ＯＫ");
						}
					});
				}

				/// <summary>
				/// ギルド参加ボタンを押した時の動作.
				/// </summary>
				private void RequestJoinButton()
				{
					// Sends a join request for the displayed guild. The response status picks the
					// outcome: 2 is handled as an immediate join and 1 as a pending request.
					scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
					GenericClient<GroupJoinRequest, GroupJoinResponse>.DoRequest(request =>
					{
						request.user_group_id = guild_detail_.user_group_id;
						request.group_type = 1;
					}, response =>
					{
						scene_.GetCommonLoading().Hide();
						if (response.result == 0)
						{
							// The back key is cleared before either result dialog so it cannot
							// close the detail popup underneath it.
							scene_.SetOnPressBackKeyCallback(null);
							if (response.status == 2)
							{
								// Status 2 stores a CpGroupInfo built from the detail response as
								// the player's guild. OK then closes the popup and exits the
								// scene.
								string msg = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95007), guild_detail_.name);
								CpGroupInfo group_info = new CpGroupInfo();
								group_info.user_group_id = guild_detail_.user_group_id;
								group_info.rank = guild_detail_.rank;
								group_info.name = guild_detail_.name;
								// The player's own authority level comes from own_authority_level
								// in the detail response.
								group_info.authority_level = guild_detail_.own_authority_level;
								scene_.GetGameMain().UserInfo.Guild = group_info;
								scene_.ShowCommonPopS1Btn(msg, () =>
								{
									scene_.GuildDetail.Close();
									scene_.SendEvent((int)StateEvent.Exit);
								}, "ＯＫ");
							}
							else if (response.status == 1)
							{
								// Status 1 shows GUILD_95008. OK then closes the popup and re-runs
								// Enter, which requests the detail again and reopens the same
								// reused popup.
								string msg = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95008), guild_detail_.name);
								scene_.ShowCommonPopS1Btn(msg, () =>
								{
									scene_.GuildDetail.Close(() =>
									{
										Enter();
									});
								}, "ＯＫ");
							}
						}
						else
						{
							scene_.ShowCommonPopS1Btn(response.detail, null, "ＯＫ");
						}
					});
				}

				/// <summary>
				/// 参加申請撤回ボタンを押した時の動作.
				/// </summary>
				private void RevokeJoinButton()
				{
					// Cancels the player's pending join request. On success a message is shown and
					// its OK runs Close, which plays the cancel sound and exits the scene.
					scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
					GenericClient<GroupJoinCancelRequest, GroupJoinCancelResponse>.DoRequest(request =>
					{
						request.user_group_id = guild_detail_.user_group_id;
						request.group_type = 1;
					}, response =>
					{
						scene_.GetCommonLoading().Hide();
						if (response.result == 0)
						{
							// The guild name from the cached detail fills the text's placeholder.
							string msg = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95009), guild_detail_.name);
							scene_.SetOnPressBackKeyCallback(null);
							scene_.ShowCommonPopS1Btn(msg, () =>
							{
								Close();
							}, "ＯＫ");
						}
						else
						{
							scene_.ShowCommonPopS1Btn(response.detail, null, "ＯＫ");
						}
					});
				}

				/// <summary>
				/// ギルド勧誘を拒否する.
				/// </summary>
				private void RefuseJoinButton()
				{
					// Declines this guild's invitation. The back key is cleared before either
					// result dialog, and a success dialog's OK exits through Close.
					scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
					GenericClient<GroupSolicitationDenyRequest, GroupSolicitationDenyResponse>.DoRequest(request =>
					{
						request.user_group_id = guild_detail_.user_group_id;
						request.group_type = 1;
					}, response =>
					{
						scene_.GetCommonLoading().Hide();
						scene_.SetOnPressBackKeyCallback(null);
						if (response.result == 0)
						{
							scene_.ShowCommonPopS1Btn(guild_detail_.name + "からの勧誘を断りました", () =>
							{
								Close();
							}, "ＯＫ");
						}
						else
						{
							scene_.ShowCommonPopS1Btn(response.detail, null, "ＯＫ");
						}
					});
				}

				/// <summary>
				/// ギルド脱退時の確認ポップアップ.
				/// </summary>
				private void ConfirmGuildSecede()
				{
					// Builds a two-button confirmation. If the player joined less than
					// ENTER_GUILD_TERM hours ago, a remaining-time warning is put in front of the
					// standard leave text.
					CpCommonPopS2Btn msgbox = scene_.GetCommonPopS2Btn();
					scene_.SetOnPressBackKeyCallback(null);
					string termMsg = string.Empty;
					// Converts the configured term from hours to seconds. For example, 24 becomes
					// 24 * 60 * 60 = 86400.
					int term = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.ENTER_GUILD_TERM) * 60 * 60;
					// ServerTime and own_join_date_time are compared as seconds. With a term of
					// 86400 and a join 3600 seconds ago, the elapsed 3600 is below the term, so
					// the warning is added.
					if (scene_.GetServerTimeUpdater().ServerTime - guild_detail_.own_join_date_time < term)
					{
						// Remaining seconds: with the example above, 86400 - 3600 = 82800, which
						// is a TimeSpan of 23 hours 0 minutes.
						TimeSpan ts = TimeSpan.FromSeconds(term - (scene_.GetServerTimeUpdater().ServerTime - guild_detail_.own_join_date_time));
						// (int)TotalHours is used rather than Hours, so a remaining time of, say,
						// 30 hours shows as 30 instead of wrapping to 6.
						string hourString = string.Format(
							TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_DATE_TIME_HOUR),
							(int)ts.TotalHours
						);
						string minuteString = string.Format(
							TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_DATE_TIME_MINUTE),
							ts.Minutes
						);
						// GUILD_95024 gets the configured hours as {0} and the joined hour and
						// minute text as {1}. The appended blank line separates it from
						// GUILD_95001.
						termMsg = string.Format(
							TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95024) + "\n\n",
							(int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.ENTER_GUILD_TERM),
							hourString+minuteString
						);
					}

					string msg = string.Format(
						"{0}{1}",
						termMsg,
						TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95001)
					);
					
					msgbox.SetUp(
						Chopin.TextTablePeer.GetText(Chopin.TextTablePeer.KEY.SYSTEM_10008),
						msg,
						"ＯＫ",
						"キャンセル",
						false);

					// Cancel gives the back key back to the detail popup's Close.
					msgbox.OnClickCancelEvent += () =>
					{
						scene_.PlaySE(CpSoundEnum.kCancelSoundId);
						msgbox.Close();
						scene_.SetOnPressBackKeyCallback(Close);
					};
					// OK waits for the dialog's close callback before sending the withdrawal, so
					// the loading overlay appears after the dialog is gone.
					msgbox.OnClickOkEvent += () =>
					{
						scene_.PlaySE(CpSoundEnum.kOkSoundId);
						msgbox.Close(() =>
						{
							GuildSecede();
						});
					};

					msgbox.Open();
				}

				/// <summary>
				/// ギルド脱退.
				/// </summary>
				private void GuildSecede()
				{
					// Withdraws from the displayed guild. On success the player's cached guild
					// info is cleared, and the OK closes the popup and forces the exit to Home.
					scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

					GenericClient<GroupWithdrawRequest, GroupWithdrawResponse>.DoRequest(request =>
					{
						request.user_group_id = guild_detail_.user_group_id;
						request.group_type = 1;
					}, response =>
					{
						scene_.GetCommonLoading().Hide();
						if (response.result == 0)
						{
							scene_.GetGameMain().UserInfo.ClearGuildInfo();
							string msg = string.Format(Chopin.TextTablePeer.GetText(Chopin.TextTablePeer.KEY.GUILD_95003), guild_detail_.name);
							scene_.ShowCommonPopS1Btn(msg, () =>
							{
								scene_.GuildDetail.Close();
								scene_.force_move_home_ = true;
								scene_.SendEvent((int)StateEvent.Exit);
							}, "ＯＫ");
						}
						else
						{
							scene_.ShowCommonPopS1Btn(response.detail, null, "ＯＫ");
						}
					});
				}

				/// <summary>
				/// Same two-button flow as ConfirmGuildSecede, but without the join-term warning;
				/// OK leads to BeginnerGuildSecede.
				/// </summary>
				private void ConfirmBeginnerGuildSecede()
				{
					CpCommonPopS2Btn msgbox = scene_.GetCommonPopS2Btn();
					scene_.SetOnPressBackKeyCallback(null);
					string termMsg = string.Empty;
					string msg = string.Format(
						"{0}",
						TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95001)
					);

					msgbox.SetUp(
						Chopin.TextTablePeer.GetText(Chopin.TextTablePeer.KEY.SYSTEM_10008),
						msg,
						"ＯＫ",
						"キャンセル",
						false);

					msgbox.OnClickCancelEvent += () =>
					{
						scene_.PlaySE(CpSoundEnum.kCancelSoundId);
						msgbox.Close();
						scene_.SetOnPressBackKeyCallback(Close);
					};
					msgbox.OnClickOkEvent += () =>
					{
						scene_.PlaySE(CpSoundEnum.kOkSoundId);
						msgbox.Close(() =>
						{
							BeginnerGuildSecede();
						});
					};

					msgbox.Open();
				}

				/// <summary>
				/// ビギナールーム脱退.
				/// </summary>
				private void BeginnerGuildSecede()
				{
					// The request initializer sets no fields, so this withdrawal sends no guild id
					// or group type. Success is handled like GuildSecede: guild info cleared,
					// popup closed, exit to Home.
					scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

					GenericClient<BeginnerGroupWithdrawRequest, BeginnerGroupWithdrawResponse>.DoRequest(request =>
					{

					}, response =>
					{
						scene_.GetCommonLoading().Hide();
						if (response.result == 0)
						{
							scene_.GetGameMain().UserInfo.ClearGuildInfo();
							string msg = string.Format(Chopin.TextTablePeer.GetText(Chopin.TextTablePeer.KEY.GUILD_95003), guild_detail_.name);
							scene_.ShowCommonPopS1Btn(msg, () =>
							{
								scene_.GuildDetail.Close();
								scene_.force_move_home_ = true;
								scene_.SendEvent((int)StateEvent.Exit);
							}, "ＯＫ");
						}
						else
						{
							scene_.ShowCommonPopS1Btn(response.detail, null, "ＯＫ");
						}
					});
				}
			}

			/// <summary>
			/// Final state; which exit it takes depends on force_move_home_.
			/// </summary>
			protected class ExitState : StateBase
			{
				private GuildDetailScene scene_;

				public override void Enter()
				{
					scene_ = Owner as GuildDetailScene;
					if (scene_.force_move_home_)
					{
						// Fades out first and starts the Home scene from the fade's completion
						// callback.
						scene_.FadeOut(() =>
						{
							scene_.StartScene("Home");
						}, false);
					}
					else
					{
						scene_.StartCoroutineCall(PopSceneCoroutine());
					}
				}

				/// <summary>
				/// Waits one frame at a time while the top scene is not a GuildDetailScene. It then
				/// runs close_callback, if any, before PopScene.
				/// </summary>
				private IEnumerator PopSceneCoroutine()
				{
					// The check is on the scene type, not on this instance.
					while (!(scene_.GetGameMain().TopScene is GuildDetailScene))
					{
						yield return null;
					}
					if (scene_.SceneStartParam_.close_callback != null)
					{
						scene_.SceneStartParam_.close_callback();
					}
					scene_.PopScene();
				}
			}

			protected class InitializeState : StateBase
			{
				private GuildDetailScene scene_;

				/// <summary>
				/// Must run before any other state, since the others dereference SceneStartParam_
				/// without a null check.
				/// </summary>
				public override void Enter()
				{
					scene_ = Owner as GuildDetailScene;
					scene_.SceneStartParam_
						= scene_.StartParameter as GuildDetailScene.SceneStartParameter ?? new GuildDetailScene.SceneStartParameter();
					scene_.SendEvent((int)StateEvent.Detail);
				}
			}

			protected class ManagementState : StateBase
			{
				private GuildDetailScene scene_;
				private GroupDetailResponse guild_detail_;
				private GroupMembersListResponse member_list_response_;

				/// <summary>
				/// Requires the detail response as the transition parameter. If it is missing,
				/// control goes straight back to DetailState. A non-null parameter of another type
				/// would throw on the explicit cast.
				/// </summary>
				public override void Enter()
				{
					scene_ = Owner as GuildDetailScene;

					if (scene_.state_machine_.TransitionParameter == null)
					{
						scene_.SendEvent((int)StateEvent.Detail);
						return;
					}
					guild_detail_ = (GroupDetailResponse)scene_.state_machine_.TransitionParameter;
					if (guild_detail_ == null)
					{
						scene_.SendEvent((int)StateEvent.Detail);
						return;
					}

					// The popup opens only after the member list arrives, because
					// OpenManagementPopup needs member_list_response_.
					RequestMemberInfo();
				}

				#region event

				/// <summary>
				/// ポップアップを開きます.
				/// </summary>
				private void OpenManagementPopup()
				{
					// Copied into a local before Open, so the Setup callback uses the value read
					// at this point.
					bool enable_show_member_detail = scene_.SceneStartParam_.enable_show_member_detail;
					if (scene_.GuildManagement == null)
					{
						// Created and added to the foreground canvas only once; later entries
						// reuse the instance.
						scene_.GuildManagement = UnityEngine.Object.Instantiate<GuildManagementPopup>(scene_.guild_management_popup_ui_);
						scene_.AddForeGroundCanvas(scene_.GuildManagement.gameObject);
					}
					scene_.SetOnPressBackKeyCallback(Close);

					// Setup runs in Open's completion callback, so the popup's content is filled
					// only once Open invokes that callback.
					scene_.GuildManagement.Open(() =>
					{
						scene_.GuildManagement.Setup(
							scene_,
							guild_detail_.user_group_id,
							guild_detail_.name,
							guild_detail_.member_list,
							member_list_response_,
							enable_show_member_detail,
							OnEvent
						);
					});
				}

				/// <summary>
				/// For Change_AuthorityLevel, param is the target level; for Show_User_Info, it is
				/// a user id. Promotion to LEADER and kicking first ask for confirmation; the other
				/// actions go to the server right away.
				/// </summary>
				private void OnEvent(GuildManagementPopup.EventId event_id, PlayerSummary select_player, long param)
				{
					switch (event_id)
					{
						case GuildManagementPopup.EventId.Change_AuthorityLevel:
							scene_.PlaySE(CpSoundEnum.kOkSoundId);
							if (param == (int)GuildScene.MemberAuthLevel.LEADER)
							{
								// The back key is cleared during the confirmation and given back
								// to Close only on cancel; OK goes on to the request.
								scene_.SetOnPressBackKeyCallback(null);
								string msg = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95026), select_player.info_.UserName);
								scene_.ShowCommonPopS2Btn(Chopin.TextTablePeer.GetText(Chopin.TextTablePeer.KEY.SYSTEM_10008),
									msg,
									() =>
									{
										RequestChangeAuthorityLevel(select_player, (GuildScene.MemberAuthLevel)param);
									},
									() =>
									{
										scene_.SetOnPressBackKeyCallback(Close);
									},
									"ＯＫ",
									"キャンセル"
								);
							}
							else
							{
								RequestChangeAuthorityLevel(select_player, (GuildScene.MemberAuthLevel)param);
							}
							break;
						case GuildManagementPopup.EventId.Apply_Join:
							scene_.PlaySE(CpSoundEnum.kOkSoundId);
							RequestApplyJoin(select_player);
							break;
						case GuildManagementPopup.EventId.Kick_Player:
							scene_.PlaySE(CpSoundEnum.kOkSoundId);
							scene_.SetOnPressBackKeyCallback(null);
							string kick_message = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95025), select_player.info_.UserName);
							scene_.ShowCommonPopS2Btn(Chopin.TextTablePeer.GetText(Chopin.TextTablePeer.KEY.SYSTEM_10008),
								kick_message,
								() =>
								{
									RequestKickMember(select_player);
								},
								() =>
								{
									scene_.SetOnPressBackKeyCallback(Close);
								},
								"ＯＫ",
								"キャンセル"
							);
							break;
						case GuildManagementPopup.EventId.Refusal_Join:
							scene_.PlaySE(CpSoundEnum.kOkSoundId);
							ReqeustRefusalJoin(select_player);
							break;
						case GuildManagementPopup.EventId.Invitation_Cancel:
							scene_.PlaySE(CpSoundEnum.kOkSoundId);
							RequestInvitationCancel(select_player);
							break;
						case GuildManagementPopup.EventId.Show_User_Info:
							scene_.ShowUserDetail(param);
							break;
						case GuildManagementPopup.EventId.Close:
							Close();
							break;
					}
				}

				/// <summary>
				/// 閉じる
				/// </summary>
				private void Close()
				{
					// Clears management_badge when both the wait-confirm and invitation tabs are
					// empty. OpenGuildDetailPopup applies that flag to the badge when DetailState
					// reopens the popup.
					scene_.PlaySE(CpSoundEnum.kCancelSoundId);
					scene_.SetOnPressBackKeyCallback(null);
					if (scene_.GuildManagement.GetMemberCount(GuildManagementPopup.Tab.WAIT_CONFIRM_LIST) == 0
						&& scene_.GuildManagement.GetMemberCount(GuildManagementPopup.Tab.INVITATION_LIST) == 0)
					{
						scene_.SceneStartParam_.management_badge = false;
					}
					scene_.GuildManagement.Close(() =>
					{
						scene_.SendEvent((int)StateEvent.Detail);
					});
				}

				#endregion event

				/// <summary>
				/// ギルドメンバーの情報を問い合わせます.
				/// </summary>
				private void RequestMemberInfo()
				{
					// Fetches the member list with group_type 1. On success the response is kept
					// for RequestApplyJoin and the popup opens.
					scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
					GenericClient<GroupMembersListRequest, GroupMembersListResponse>.DoRequest(request =>
					{
						request.group_type = 1;
						request.user_group_id = guild_detail_.user_group_id;
					}, response =>
					{
						scene_.GetCommonLoading().Hide();
						if (response.result == 0)
						{
							member_list_response_ = response;
							OpenManagementPopup();
						}
						else
						{
							// On failure the error is shown without opening the management popup;
							// its OK gives the back key back to this state's Close.
							CpCommonPopS1Btn msgbox = scene_.GetCommonPopS1Btn();
							scene_.SetOnPressBackKeyCallback(null);
							msgbox.SetUp(
								response.detail,
								"ＯＫ"
							);
							msgbox.OnClickOkEvent += () =>
							{
								scene_.PlaySE(CpSoundEnum.kOkSoundId);
								msgbox.Close();
								scene_.SetOnPressBackKeyCallback(Close);
							};
							msgbox.Open();
						}
					});
				}

				/// <summary>
				/// 役職を変更する
				/// </summary>
				/// <param name="player">役職権限を変更するユーザー</param>
				/// <param name="auth_level">変更する権限レベル</param>
				private void RequestChangeAuthorityLevel(PlayerSummary player, GuildScene.MemberAuthLevel auth_level)
				{
					// Sends the new level for one member. On success the local MEMBER_LIST entry
					// is changed instead of reloading the whole list.
					scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
					GenericClient<GroupChangeAuthorityRequest, GroupChangeAuthorityResponse>.DoRequest(request =>
					{
						request.user_group_id = guild_detail_.user_group_id;
						request.user_id = player.info_.UserId;
						request.authority_level = (int)auth_level;
						request.group_type = 1;
					}, response =>
					{
						scene_.GetCommonLoading().Hide();
						CpCommonPopS1Btn msgbox = scene_.GetCommonPopS1Btn();

						if (response.result == 0)
						{
							// After a transfer to LEADER, the player's own cached authority level
							// becomes 0. The OK closes the management popup and returns to
							// DetailState, which reloads the detail.
							if (auth_level == GuildScene.MemberAuthLevel.LEADER)
							{
								string message = string.Format(TextTablePeer.GetText(
									TextTablePeer.KEY.GUILD_95017),
									player.info_.UserName
								);
								msgbox.SetUp(
									message,
									"ＯＫ"
								);
								scene_.GetGameMain().UserInfo.Guild.authority_level = 0;

								GroupMember member = scene_.GuildManagement.GetMember(
									GuildManagementPopup.Tab.MEMBER_LIST, player.info_.UserId);
								if (member != null)
								{
									member.authority_level = 0;
								}

								msgbox.OnClickOkEvent += () =>
								{
									scene_.PlaySE(CpSoundEnum.kOkSoundId);
									msgbox.Close();
									scene_.GuildManagement.Close();
									scene_.SendEvent((int)StateEvent.Detail);
								};
							}
							else if (auth_level == GuildScene.MemberAuthLevel.SUBLEADER)
							{
								string message = string.Format(TextTablePeer.GetText(
									TextTablePeer.KEY.GUILD_95018),
									player.info_.UserName
								);
								msgbox.SetUp(
									message,
									"ＯＫ"
								);

								GroupMember member = scene_.GuildManagement.GetMember(
									GuildManagementPopup.Tab.MEMBER_LIST, player.info_.UserId);

								if (member != null)
								{
									// The local entry is set to 1 for a sub-leader and to 0 for a
									// plain member. RedrawList on OK then shows the change.
									member.authority_level = 1;
								}

								msgbox.OnClickOkEvent += () =>
								{
									scene_.PlaySE(CpSoundEnum.kOkSoundId);
									scene_.GuildManagement.RedrawList();
									scene_.SetOnPressBackKeyCallback(Close);
									msgbox.Close();
								};
							}
							else if (auth_level == GuildScene.MemberAuthLevel.MEMBER)
							{
								string message = string.Format(TextTablePeer.GetText(
									TextTablePeer.KEY.GUILD_95023),
									player.info_.UserName
								);
								msgbox.SetUp(
									message,
									"ＯＫ"
								);

								GroupMember member = scene_.GuildManagement.GetMember(
									GuildManagementPopup.Tab.MEMBER_LIST, player.info_.UserId);
								if (member != null)
								{
									member.authority_level = 0;
								}

								msgbox.OnClickOkEvent += () =>
								{
									scene_.PlaySE(CpSoundEnum.kOkSoundId);
									scene_.GuildManagement.RedrawList();
									msgbox.Close();
									scene_.SetOnPressBackKeyCallback(Close);
								};
							}
							// Clears the back key while the result dialog is open. The SUBLEADER
							// and MEMBER OK handlers give it back to Close.
							scene_.SetOnPressBackKeyCallback(null);
							msgbox.Open();
						}
						else
						{
							msgbox.SetUp(
								response.detail,
								"ＯＫ"
							);
							// Handlers are attached before Open, so they exist before the dialog
							// is shown.
							msgbox.OnClickOkEvent += () =>
							{
								scene_.PlaySE(CpSoundEnum.kOkSoundId);
								msgbox.Close();
							};
							scene_.SetOnPressBackKeyCallback(null);
							msgbox.Open();
						}
					});
				}

				/// <summary>
				/// ギルドからメンバーを脱退させます.
				/// </summary>
				/// <param name="player">脱退させるユーザー</param>
				private void RequestKickMember(PlayerSummary player)
				{
					// Kicks one member. On success it removes them from the local MEMBER_LIST tab
					// and redraws the list when OK is pressed.
					scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
					GenericClient<GroupMemberKickRequest, GroupMemberKickResponse>.DoRequest(request =>
					{
						request.user_group_id = guild_detail_.user_group_id;
						request.user_id = player.info_.UserId;
						request.group_type = 1;
					}, response =>
					{
						scene_.GetCommonLoading().Hide();
						CpCommonPopS1Btn msgbox = scene_.GetCommonPopS1Btn();
						if (response.result == 0)
						{
							string message = string.Format(TextTablePeer.GetText(
								TextTablePeer.KEY.GUILD_95019),
								player.info_.UserName
							);
							msgbox.SetUp(
								message,
								"ＯＫ"
							);

							scene_.GuildManagement.RemoveMember(GuildManagementPopup.Tab.MEMBER_LIST, player.info_.UserId);
							
							msgbox.OnClickOkEvent += () =>
							{
								scene_.PlaySE(CpSoundEnum.kOkSoundId);
								scene_.GuildManagement.RedrawList();
								msgbox.Close();
								scene_.SetOnPressBackKeyCallback(Close);
							};
							scene_.SetOnPressBackKeyCallback(null);
							msgbox.Open();
						}
						else
						{
							msgbox.SetUp(
								response.detail,
								"ＯＫ"
							);
							msgbox.OnClickOkEvent += () =>
							{
								scene_.PlaySE(CpSoundEnum.kOkSoundId);
								msgbox.Close();
							};
							msgbox.Open();
						}
					});
				}

				/// <summary>
				/// ギルド加入申請の承諾.
				/// </summary>
				/// <param name="player">応募ユーザー情報</param>
				private void RequestApplyJoin(PlayerSummary player)
				{
					// Approves one applicant. On success the applicant is moved locally from the
					// wait-confirm tab to the member tab and also added to
					// guild_detail_.member_list.
					scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
					GenericClient<GroupJoinAllowRequest, GroupJoinAllowResponse>.DoRequest(request =>
					{
						request.user_group_id = guild_detail_.user_group_id;
						request.user_id = player.info_.UserId;
						request.group_type = 1;
					}, response =>
					{
						scene_.GetCommonLoading().Hide();
						CpCommonPopS1Btn msgbox = scene_.GetCommonPopS1Btn();
						if (response.result == 0)
						{
							string message = string.Format(TextTablePeer.GetText(
								TextTablePeer.KEY.GUILD_95020),
								player.info_.UserName
							);
							msgbox.SetUp(
								message,
								"ＯＫ"
							);

							// The applicant is looked up in the cached approval_list. If no entry
							// matches, the success message still appears but no list changes.
							GroupApplicant member = member_list_response_.approval_list.Find(e => e.user_id == player.info_.UserId);
							if (member != null)
							{
								// Copies the applicant's fields into a new GroupMember. Any field
								// not copied here keeps its default value.
								GroupMember new_member = new GroupMember();
								new_member.user_id = member.user_id;
								new_member.user_name = member.user_name;
								new_member.user_exp = member.user_exp;
								new_member.user_rank = member.user_rank;
								new_member.total_pow = member.total_pow;
								new_member.last_login_date = member.last_login_date;
								new_member.condition_status = member.condition_status;
								new_member.main_job_id = member.main_job_id;
								new_member.main_job_exp = member.main_job_exp;
								new_member.sub_job_id = member.sub_job_id;
								new_member.sub_job_exp = member.sub_job_exp;
								new_member.world_dungeon_id = member.world_dungeon_id;

								scene_.GuildManagement.RemoveMember(GuildManagementPopup.Tab.WAIT_CONFIRM_LIST, member.user_id);
								scene_.GuildManagement.AddMember(GuildManagementPopup.Tab.MEMBER_LIST, new_member);
								guild_detail_.member_list.Add(new_member);
							}

							msgbox.OnClickOkEvent += () =>
							{
								scene_.PlaySE(CpSoundEnum.kOkSoundId);
								scene_.GuildManagement.RedrawList();
								msgbox.Close();
								scene_.SetOnPressBackKeyCallback(Close);
							};
							scene_.SetOnPressBackKeyCallback(null);
							msgbox.Open();
						}
						else
						{
							msgbox.SetUp(
								response.detail,
								"ＯＫ"
							);
							msgbox.OnClickOkEvent += () =>
							{
								scene_.PlaySE(CpSoundEnum.kOkSoundId);
								msgbox.Close();
							};
							msgbox.Open();
						}
					});
				}

				/// <summary>
				/// ギルド参加申請の拒否.
				/// </summary>
				private void ReqeustRefusalJoin(PlayerSummary player)
				{
					// Rejects one applicant. On success it removes them from the local
					// wait-confirm tab and redraws the list when OK is pressed.
					scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
					GenericClient<GroupJoinDenyRequest, GroupJoinDenyResponse>.DoRequest(request =>
					{
						request.user_group_id = guild_detail_.user_group_id;
						request.user_id = player.info_.UserId;
						request.group_type = 1;
					}, response =>
					{
						scene_.GetCommonLoading().Hide();
						CpCommonPopS1Btn msgbox = scene_.GetCommonPopS1Btn();
						if (response.result == 0)
						{
							string message = string.Format(TextTablePeer.GetText(
								TextTablePeer.KEY.GUILD_95021),
								player.info_.UserName
							);
							msgbox.SetUp(
								message,
								"ＯＫ"
							);

							scene_.GuildManagement.RemoveMember(GuildManagementPopup.Tab.WAIT_CONFIRM_LIST, player.info_.UserId);

							msgbox.OnClickOkEvent += () =>
							{
								scene_.PlaySE(CpSoundEnum.kOkSoundId);
								scene_.GuildManagement.RedrawList();
								msgbox.Close();
								scene_.SetOnPressBackKeyCallback(Close);
							};
							scene_.SetOnPressBackKeyCallback(null);
							msgbox.Open();
						}
						else
						{
							msgbox.SetUp(
								response.detail,
								"ＯＫ"
							);
							msgbox.OnClickOkEvent += () =>
							{
								scene_.PlaySE(CpSoundEnum.kOkSoundId);
								msgbox.Close();
							};
							msgbox.Open();
						}
					});
				}

				/// <summary>
				/// ギルド加入勧誘の取消.
				/// </summary>
				private void RequestInvitationCancel(PlayerSummary player)
				{
					// Withdraws an invitation to one player. On success it removes them from the
					// local invitation tab and redraws the list when OK is pressed.
					scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
					GenericClient<GroupSolicitateCancelRequest, GroupSolicitateCancelResponse>.DoRequest(request =>
					{
						request.user_group_id = guild_detail_.user_group_id;
						request.user_id = player.info_.UserId;
						request.group_type = 1;
					}, response =>
					{
						scene_.GetCommonLoading().Hide();
						CpCommonPopS1Btn msgbox = scene_.GetCommonPopS1Btn();
						if (response.result == 0)
						{
							string message = string.Format(TextTablePeer.GetText(
								TextTablePeer.KEY.GUILD_95022),
								player.info_.UserName
							);
							msgbox.SetUp(
								message,
								"ＯＫ"
							);

							scene_.GuildManagement.RemoveMember(GuildManagementPopup.Tab.INVITATION_LIST, player.info_.UserId);

							msgbox.OnClickOkEvent += () =>
							{
								scene_.PlaySE(CpSoundEnum.kOkSoundId);
								scene_.GuildManagement.RedrawList();
								msgbox.Close();
								scene_.SetOnPressBackKeyCallback(Close);
							};
							scene_.SetOnPressBackKeyCallback(null);
							msgbox.Open();
						}
						else
						{
							msgbox.SetUp(
								response.detail,
								"ＯＫ"
							);
							msgbox.OnClickOkEvent += () =>
							{
								scene_.PlaySE(CpSoundEnum.kOkSoundId);
								msgbox.Close();
							};
							msgbox.Open();
						}
					});
				}
			}

			protected class UpdateGuildState : StateBase
			{
				private GuildDetailScene scene_;
				private GroupDetailResponse guild_detail_;

				/// <summary>
				/// Uses the same guard as ManagementState: the detail response must arrive as the
				/// transition parameter, or control returns to DetailState.
				/// </summary>
				public override void Enter()
				{
					scene_ = Owner as GuildDetailScene;

					if (scene_.state_machine_.TransitionParameter == null)
					{
						scene_.SendEvent((int)StateEvent.Detail);
						return;
					}
					guild_detail_ = (GroupDetailResponse)scene_.state_machine_.TransitionParameter;
					if (guild_detail_ == null)
					{
						scene_.SendEvent((int)StateEvent.Detail);
						return;
					}

					if (scene_.SetupGuild == null)
					{
						scene_.SetupGuild = UnityEngine.Object.Instantiate<SetupGuildPopup>(scene_.guild_setup_popup_ui_).GetComponent<SetupGuildPopup>();
						scene_.AddForeGroundCanvas(scene_.SetupGuild.gameObject);
					}
					// Fills the edit form from the current detail response; the response's info
					// field becomes the form's comment.
					GuildScene.GuildInfo guild_info = new GuildScene.GuildInfo();
					guild_info.name = guild_detail_.name;
					guild_info.comment = guild_detail_.info;
					guild_info.join = guild_detail_.join;
					guild_info.mood = guild_detail_.mood;
					// The UPDATE type is passed together with OnConfirm and OnClose, which the
					// form calls for submit and close.
					scene_.SetupGuild.Setup(scene_, SetupGuildPopup.Type.UPDATE, OnConfirm, OnClose, guild_info);
					scene_.SetupGuild.Open();
					scene_.SetOnPressBackKeyCallback(OnClose);
				}

				/// <summary>
				/// Asks for confirmation before sending. Cancel gives the back key back to OnClose
				/// and leaves the form open.
				/// </summary>
				private void OnConfirm(GuildScene.GuildInfo guild_info)
				{
					scene_.PlaySE(CpSoundEnum.kOkSoundId);
					scene_.SetOnPressBackKeyCallback(null);
					scene_.ShowCommonPopS2Btn(Chopin.TextTablePeer.GetText(Chopin.TextTablePeer.KEY.SYSTEM_10008),
						Chopin.TextTablePeer.GetText(Chopin.TextTablePeer.KEY.GUILD_95015),
						() =>
						{
							RequestUpdate(guild_info);
						},
						() =>
						{
							scene_.SetOnPressBackKeyCallback(OnClose);
						},
						"ＯＫ",
						"キャンセル"
					);
				}

				private void RequestUpdate(GuildScene.GuildInfo guild_info)
				{
					// Sends every edited field, with max_member_cnt taken from the GUILD_116
					// constant rather than from the form.
					GenericClient<GroupUpdateRequest, GroupUpdateResponse>.DoRequest(request =>
					{
						request.user_group_id = guild_detail_.user_group_id;
						request.group_type = 1;
						request.name = guild_info.name;
						request.info = guild_info.comment;
						request.join = guild_info.join;
						request.mood = guild_info.mood;
						request.max_member_cnt = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.GUILD_116);
					}, response =>
					{
						scene_.GetCommonLoading().Hide();
						CpCommonPopS1Btn msgbox = scene_.GetCommonPopS1Btn();

						if (response.result == 0)
						{
							// On success only the guild name is updated in the player's cached
							// guild info. The OK closes the form and returns to DetailState, which
							// loads the rest of the detail again.
							scene_.GetGameMain().UserInfo.Guild.name = guild_info.name;
							msgbox.SetUp(
								Chopin.TextTablePeer.GetText(Chopin.TextTablePeer.KEY.GUILD_95002),
								"ＯＫ"
							);

							msgbox.OnClickOkEvent += () =>
							{
								scene_.PlaySE(CpSoundEnum.kOkSoundId);
								msgbox.Close();
								scene_.SetupGuild.Close(() =>
								{
									scene_.SendEvent((int)StateEvent.Detail);
								});
							};
						}
						else
						{
							// On failure only the error dialog is shown; the form stays open for
							// another try.
							msgbox.SetUp(
								response.detail,
								"ＯＫ"
							);
							msgbox.OnClickOkEvent += () =>
							{
								scene_.PlaySE(CpSoundEnum.kOkSoundId);
								msgbox.Close();
							};
						}
						msgbox.Open();
					});
				}

				/// <summary>
				/// Used by the form's close button and the back key. It leaves after the form's
				/// close animation completes.
				/// </summary>
				private void OnClose()
				{
					scene_.PlaySE(CpSoundEnum.kCancelSoundId);
					scene_.SetOnPressBackKeyCallback(null);
					scene_.SetupGuild.Close(() =>
					{
						scene_.SendEvent((int)StateEvent.Detail);
					});
				}
			}
		}
	}
}
