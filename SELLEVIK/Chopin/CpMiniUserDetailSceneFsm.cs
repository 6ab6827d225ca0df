/*
 * Shows another player's mini profile as a state machine. Initialize loads the profile and, when
 * needed, the dungeon conditions. UserDetail wires the popup's buttons, and short-lived states run
 * follow, blacklist, equipment view, teleport and report actions before returning to UserDetail.
 * States share data through the owning scene's properties (selected user, raid info, dungeon
 * conditions, report type and text) and through UI instances created on first use and then reused.
 * The caller passes a CpMiniUserDetailParam as the start parameter; its callback runs when the
 * scene is closed by the close button, by direct chat, or after a load failure.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	public class CpMiniUserDetailSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		#region STATE_EVENTS
		/// <summary>
		/// Event ids used by AddTransition and SendEvent. Finished is shared by every action state
		/// to step back, so where it leads depends on the state that sends it.
		/// </summary>
		private enum StateEvent
		{
			Finished = 0,
			Back,
			Init,
            Detail,
			Telepo,
            AddFollower,
            RemoveFollower,
            AddBlackList,
            RemoveBlackList,
            EquipmentDetail,
            InitAlertType,
            SelectAlertType,
            InputAlertReport,
            InputAlertReportVaridate,
            ExecutePostReport,
        }
		#endregion

		#region DEFINES
		#endregion

		#region PARAM_CLASS
		/// <summary>
		/// Start parameter built by the caller. The constructor runs after the field initializers,
		/// so a new instance has render order 107 rather than -1, and the button type is CAN_ALL.
		/// </summary>
		public class CpMiniUserDetailParam
		{
            /// <summary>
            /// Profile to show. ExecutePostReport also reports against this id, and the value 1
            /// takes the no-request path in Initialize.
            /// </summary>
            public long user_id;
			/// <summary>
			/// Invoked at most once with the loaded profile, then cleared.
			/// </summary>
			public System.Action<FollowerInfo> viewed_user_callback;
			/// <summary>
			/// Invoked at most once when the scene closes, then set to null so a second close path
			/// cannot repeat it.
			/// </summary>
			public System.Action callback;
			/// <summary>
			/// Forwarded to the popup's SetUp; Initialize forces it to false for user id 1.
			/// </summary>
			public bool can_use_telepo;
			/// <summary>
			/// Applied to the popup's CpUIRenderOrder only when it is above zero, and only when the
			/// popup is first looked up.
			/// </summary>
			public int override_render_order = -1;
			public CpUserMiniDetailPopup.ShowButtonType show_button_type;
			public bool show_group_detail_button = true;

			public CpMiniUserDetailParam()
			{
				this.override_render_order = 107;
				this.show_button_type = CpUserMiniDetailPopup.ShowButtonType.CAN_ALL;
			}
		}
		#endregion

		#region PARAMETER
        /// <summary>
        /// Static, so it holds one value for all instances: set true on Initialize entry and false
        /// on close, load failure and destroy.
        /// </summary>
        public static bool Opened = false;
		private FollowerInfo selected_user_ = null;
        public FollowerInfo SelectedUser
        {
            get { return selected_user_; }
            set { selected_user_ = value; }
        }

        /// <summary>
        /// Set by Initialize from the server response when the selected user has a nonzero area or
        /// dungeon id; Telepo's CheckRegulation filters it.
        /// </summary>
        public List<DungeonCondition> DungeonConditionDataList { get; set; }
        /// <summary>
        /// Built from the selected user's raid data in Initialize; IsRaidDungeon caches its IsValid
        /// result for CheckRaidCondition.
        /// </summary>
        public RaidInfo RaidInfo { get; set; }
        public bool IsRaidDungeon { get; set; }

		/// <summary>
		/// Inspector reference exposed read-only; the live popup is located separately under the
		/// foreground canvas.
		/// </summary>
		[SerializeField]
		private CpUserMiniDetailPopup user_mini_detail_base_ = null;
		public CpUserMiniDetailPopup UserMiniDetailPopupUIBase
		{
			get { return user_mini_detail_base_; }
		}
		/// <summary>
		/// Live popup, found on the first UserDetail entry and kept for every later entry.
		/// </summary>
		private CpUserMiniDetailPopup user_mini_detail_ui_ = null;
		public CpUserMiniDetailPopup UserMiniDetailPopupUI
		{
			get { return user_mini_detail_ui_; }
			set { user_mini_detail_ui_ = value; }
		}

	
		/// <summary>
		/// Written by UserDetail when an equipment icon is clicked, read by EquipmentDetail.
		/// </summary>
		public ulong SelectedUserEquipmentId { get; set; }

		[SerializeField]
		private CpUserAlertReportSelectTypePopup alert_type_popup_ui_base = null;
		public CpUserAlertReportSelectTypePopup UserAlertReportSelectTypeUIBase
		{
			get { return alert_type_popup_ui_base; }
		}
		/// <summary>
		/// Live type-selection list, instantiated from the inspector reference by SelectAlertType
		/// on first use.
		/// </summary>
		private CpUserAlertReportSelectTypePopup alert_type_popup_ui_ = null;
		public CpUserAlertReportSelectTypePopup UserAlertReportSelectTypeUI
		{
			get { return alert_type_popup_ui_; }
			set { alert_type_popup_ui_ = value; }
		}

		[SerializeField]
		private CpUserAlertReportInputPopup alert_input_popup_ui_base = null;
		public CpUserAlertReportInputPopup UserAlertReportInputUIBase
		{
			get { return alert_input_popup_ui_base; }
		}
		/// <summary>
		/// Live report input popup, instantiated by InputAlertReport on first use.
		/// </summary>
		private CpUserAlertReportInputPopup alert_input_popup_ui_ = null;
		public CpUserAlertReportInputPopup UserAlertReportInputUI
		{
			get { return alert_input_popup_ui_; }
			set { alert_input_popup_ui_ = value; }
		}

		/// <summary>
		/// Used both as the input field's character limit and as the validation upper bound.
		/// Validation counts characters after whitespace is stripped, so "ab cd" counts as 4.
		/// </summary>
		public static int MAX_REPORT_LENGTH = 400;
		/// <summary>
		/// With a minimum of 1, text made only of spaces, tabs or line breaks strips to length 0
		/// and is rejected.
		/// </summary>
		public static int MIN_REPORT_LENGTH = 1;

		[SerializeField]
		private CpCommonPopS2Btn common_popup_ui_base_ = null;
		public CpCommonPopS2Btn CommonPopupS2UIBase
		{
			get { return common_popup_ui_base_; }
		}
		/// <summary>
		/// Two-button confirmation instance, created once by UserDetail and reused for the follow
		/// and blacklist prompts.
		/// </summary>
		private CpCommonPopS2Btn common_popup_ui_ = null;
		public CpCommonPopS2Btn CommonPopupS2UI
		{
			get { return common_popup_ui_; }
			set { common_popup_ui_ = value; }
		}

		/// <summary>
		/// Taken from the start parameter in Initialize and read by later states for flags,
		/// callbacks and the report target.
		/// </summary>
		private CpMiniUserDetailParam param_ = null;
		public CpMiniUserDetailParam MiniUserDetailParam
		{
			get { return param_; }
			set { param_ = value; }
		}

		/// <summary>
		/// Set when a report type cell is tapped; supplies the input popup title and the
		/// ReportKindId sent with the post.
		/// </summary>
		private ReportKindTable.ReportKindData selected_alert_type_ = null;
		public ReportKindTable.ReportKindData SelectedAlertType
		{
			get { return selected_alert_type_; }
			set { selected_alert_type_ = value; }
		}

		/// <summary>
		/// Cleared when a new type is chosen and after a successful post. It is kept after a failed
		/// validation so the input reopens with the same text.
		/// </summary>
		private string inputed_alert_string_ = string.Empty;
		public string InputedAlert
		{
			get { return inputed_alert_string_; }
			set { inputed_alert_string_ = value; }
		}

		#endregion

		#region FSM_FUNCTIONS

		/// <summary>
		/// Registers the transition graph. For a report, the path runs UserDetail → InitAlertType →
		/// SelectAlertType → InputAlertReport → InputAlertReportVaridate → ExecutePostReport →
		/// UserDetail. Finished from InputAlertReport returns to SelectAlertType, and from
		/// InputAlertReportVaridate it returns to InputAlertReport, so each cancel steps back one
		/// screen.
		/// </summary>
		protected override void InitStateTableImpl_()
		{
			AddTransition<Initialize, UserDetail>((int)StateEvent.Detail);

			AddTransition<UserDetail, AddFollower>((int)StateEvent.AddFollower);
			AddTransition<AddFollower, UserDetail>((int)StateEvent.Finished);

			AddTransition<UserDetail, RemoveFollower>((int)StateEvent.RemoveFollower);
			AddTransition<RemoveFollower, UserDetail>((int)StateEvent.Finished);

			AddTransition<UserDetail, AddBlackList>((int)StateEvent.AddBlackList);
			AddTransition<AddBlackList, UserDetail>((int)StateEvent.Finished);

			AddTransition<UserDetail, RemoveBlackList>((int)StateEvent.RemoveBlackList);
			AddTransition<RemoveBlackList, UserDetail>((int)StateEvent.Finished);

			AddTransition<UserDetail, EquipmentDetail>((int)StateEvent.EquipmentDetail);
			AddTransition<EquipmentDetail, UserDetail>((int)StateEvent.Finished);

			// The Telepo event is sent twice along this path: first UserDetail moves to
			// CheckRaidCondition, then CheckRaidCondition moves on to Telepo once its checks pass.
			AddTransition<UserDetail, CheckRaidCondition>((int)StateEvent.Telepo);
			AddTransition<CheckRaidCondition, Telepo>((int)StateEvent.Telepo);
			AddTransition<CheckRaidCondition, UserDetail>((int)StateEvent.Finished);
			AddTransition<Telepo, UserDetail>((int)StateEvent.Finished);

			// InitAlertType has no Finished transition here; its failure path only offers a retry.
			AddTransition<UserDetail, InitAlertType>((int)StateEvent.InitAlertType);
			AddTransition<InitAlertType, SelectAlertType>((int)StateEvent.SelectAlertType);

			AddTransition<SelectAlertType, UserDetail>((int)StateEvent.Finished);
			AddTransition<SelectAlertType, InputAlertReport>((int)StateEvent.InputAlertReport);

			AddTransition<InputAlertReport, SelectAlertType>((int)StateEvent.Finished);
			AddTransition<InputAlertReport, InputAlertReportVaridate>((int)StateEvent.InputAlertReportVaridate);
			AddTransition<InputAlertReportVaridate, InputAlertReport>((int)StateEvent.Finished);
			AddTransition<InputAlertReportVaridate, ExecutePostReport>((int)StateEvent.ExecutePostReport);
			AddTransition<ExecutePostReport, UserDetail>((int)StateEvent.Finished);

			// Every run begins in Initialize, which needs StartParameter to be set.
			SetStartState<Initialize>();
		}

		/// <summary>
		/// Clears the static flag and closes the popup if it was ever found, before the base
		/// teardown.
		/// </summary>
		protected override void OnDestroy()
		{
            Opened = false;
			if (this.UserMiniDetailPopupUI != null)
			{
				this.UserMiniDetailPopupUI.Closed();
			}
			base.OnDestroy();
		}

		/// <summary>
		/// Fixed canvas depth handed to the base class.
		/// </summary>
		protected override float GetCanvasDepth()
		{
			return 5.0f;
		}

		#endregion
		#region FSM_STATES

		/// <summary>
		/// Loads the profile, then the dungeon conditions, and sends Detail only when both succeed;
		/// any failure runs the caller's callback and pops the scene.
		/// </summary>
		protected class Initialize : StateBase
		{
			CpMiniUserDetailSceneFsm scene;

			public override void Enter()
			{
                // Set before the parameter check and reset on the null path, so an early pop
                // leaves it false.
                Opened = true;
                scene = Owner as CpMiniUserDetailSceneFsm;
				if (this.Owner.StartParameter == null)
				{
                    Opened = false;
					scene.PopScene();
					return;
				}
				// A start parameter of any other type would fail this cast.
				CpMiniUserDetailParam info = (CpMiniUserDetailParam)this.Owner.StartParameter;
				scene.MiniUserDetailParam = info;

                // A user id of 1 skips the server request: a FollowerInfo holding only that id is
                // built, teleport is disabled, and the normal success path runs with it.
                if (info.user_id == 1L)
                {
                    FollowerInfo fi = new FollowerInfo();
                    fi.UserId = 1L;
                    info.can_use_telepo = false;

                    this.OnSuccessedReceiveSimpleUserInfo(fi);

                    return;
                }

				// Placeholder raid info for the duration of the request; the success path replaces
				// it with data imported from the profile.
				scene.RaidInfo = new RaidInfo();
				scene.IsRaidDungeon = this.scene.RaidInfo.IsValid();

				// The loading overlay is hidden in the callback before either branch runs, so
				// failure popups are not covered by it.
				scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				CpUserDetailClient.DoRequest(info.user_id, (bool result, string message, FollowerInfo result_info) =>
				{
					scene.GetCommonLoading().Hide();
					if (result == false)
					{
						this.OnFailedReceiveSimpleUserInfo();
					}
					else
					{
						this.OnSuccessedReceiveSimpleUserInfo(result_info);
					}
				});
			}

			/// <summary>
			/// Stores the profile, derives raid info, notifies the caller, then fetches dungeon
			/// conditions before moving to UserDetail.
			/// </summary>
			public void OnSuccessedReceiveSimpleUserInfo(FollowerInfo fi)
			{
                scene.SelectedUser = fi;

				// Raid data is read from the selected user and interpreted against the local
				// player's UserInfo.
				scene.RaidInfo = new RaidInfo().ImportReflection(scene.SelectedUser.QuestRaidData, scene.GetGameMain().UserInfo);

				scene.IsRaidDungeon = scene.RaidInfo.IsValid();

				// Fired before the conditions request, so the caller receives the profile even if
				// that request later fails and the scene closes.
				if (scene.MiniUserDetailParam != null && scene.MiniUserDetailParam.viewed_user_callback != null)
				{
					scene.MiniUserDetailParam.viewed_user_callback(fi);
					scene.MiniUserDetailParam.viewed_user_callback = null;
				}
                
				scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				// The overlay is hidden before the branch; success sends Detail, and failure takes
				// the same close path as a failed profile load.
				this.RequestGetQuestDungeonConditions((bool is_successe) => 
                {
                    scene.GetCommonLoading().Hide();
                    if (is_successe)
                    {
                        this.NextState();
                    }
                    else
                    {
                        this.OnFailedReceiveSimpleUserInfo();
                    }
                });

			}

			/// <summary>
			/// Shared failure exit: clears the flag, runs the caller's callback once, and pops this
			/// scene.
			/// </summary>
			public void OnFailedReceiveSimpleUserInfo()
			{
                Opened = false;
                if (scene.MiniUserDetailParam != null && scene.MiniUserDetailParam.callback != null)
				{
					scene.MiniUserDetailParam.callback();
					scene.MiniUserDetailParam.callback = null;
				}
				scene.PopScene();
			}

			/// <summary>
			/// When both the area id and dungeon id are zero, no request is sent and success is
			/// reported. Otherwise, with area 3 and dungeon 0 for example, the request goes out. A
			/// nonzero result shows the server's detail text and reports failure only after the
			/// popup is dismissed.
			/// </summary>
			private void RequestGetQuestDungeonConditions(System.Action<bool> callback)
			{
				if ((this.scene.SelectedUser.WorldAreaId == 0) && (scene.SelectedUser.WorldDungeonId == 0))
				{
					callback(true);
					return;
				}

				GenericClient<GetQuestDungeonConditionsRequest, GetQuestDungeonConditionsResponse>.
					DoRequest((GetQuestDungeonConditionsRequest request) =>
					{
						request.world_area_id = this.scene.SelectedUser.WorldAreaId;
						request.world_dungeon_id = this.scene.SelectedUser.WorldDungeonId;
					},
					(GetQuestDungeonConditionsResponse response) =>
					{
						if (response.result != 0)
						{
							this.scene.ShowCommonPopS1Btn(response.detail, () => { callback(false); }, "ＯＫ");
						}
						else
						{
							// Stored only on success; Telepo reads this list later.
							this.scene.DungeonConditionDataList = response.dungeonConditionsList;
							callback(true);
						}
					}, true);
			}

			/// <summary>
			/// Moves to UserDetail through the Detail transition.
			/// </summary>
			private void NextState()
			{
				this.Fsm.SendEvent((int)StateEvent.Detail);
			}
		}

		/// <summary>
		/// Main interactive state. Each entry builds the button map, attaches popup handlers and
		/// binds the back key. Exit detaches all of them and clears the map, so action states can
		/// return here without handlers stacking.
		/// </summary>
		protected class UserDetail : StateBase
		{
			private CpMiniUserDetailSceneFsm scene_;
			private Dictionary<CpUserMiniDetailPopup.BTN_TYPE, System.Action> button_func_ = null;

			private CpCommonPopS1Btn common_pop_1_ = null;

			public override void Enter()
			{
				scene_ = this.Owner as CpMiniUserDetailSceneFsm;
				// Rebuilt on every entry because Exit clears it.
				button_func_ = new Dictionary<CpUserMiniDetailPopup.BTN_TYPE, System.Action>()
				{
					{CpUserMiniDetailPopup.BTN_TYPE.CLOSE, OnCloseButton},
					{CpUserMiniDetailPopup.BTN_TYPE.BLACKLIST, OnBlackListButton},
					{CpUserMiniDetailPopup.BTN_TYPE.FOLLOW, OnFollwButton},
					{CpUserMiniDetailPopup.BTN_TYPE.DIRECT_CHAT, OnDirectChatButton},
					{CpUserMiniDetailPopup.BTN_TYPE.TELEPO, OnTelepoButton},
					{CpUserMiniDetailPopup.BTN_TYPE.DETAIL, OnDetailButton},
					{CpUserMiniDetailPopup.BTN_TYPE.REPORT, OnReportButton},
					{CpUserMiniDetailPopup.BTN_TYPE.GIFT, OnGiftButton},
					{CpUserMiniDetailPopup.BTN_TYPE.INVITE_PARTY, OnInvitePartyButton},
					{CpUserMiniDetailPopup.BTN_TYPE.JOIN_PARTY, OnJoinPartyButton},
					{CpUserMiniDetailPopup.BTN_TYPE.INVITE_GUILD, OnInviteGuildButton},
					{CpUserMiniDetailPopup.BTN_TYPE.GUILD_INFO, OnGuildInfoButton},
				};
				
				CpMiniUserDetailParam info = (CpMiniUserDetailParam)this.Owner.StartParameter;
				if (scene_.UserMiniDetailPopupUI == null)
				{
					// The true argument also searches inactive children, since the popup is hidden
					// until opened.
					scene_.UserMiniDetailPopupUI = scene_.GetForeGroundCanvas().Transform.GetComponentInChildren<CpUserMiniDetailPopup>(true);
					if (info.override_render_order > 0)
					{
						CpUIRenderOrder ro = scene_.UserMiniDetailPopupUI.gameObject.GetComponent<CpUIRenderOrder>();
						if (ro != null)
						{
							ro.Order = info.override_render_order;
						}
					}
				}
				// Open and SetUp run only when the popup is hidden. On return from an action state
				// the popup keeps its content, and the follow and blacklist states refresh it
				// directly.
				if (scene_.UserMiniDetailPopupUI.activeSelf == false)
				{
					scene_.UserMiniDetailPopupUI.Open(() =>
					{

					});
					scene_.UserMiniDetailPopupUI.SetUp(scene_, scene_.SelectedUser, this.scene_.GetGameMain().UserInfo, scene_.MiniUserDetailParam.can_use_telepo, scene_.MiniUserDetailParam.show_group_detail_button, scene_.MiniUserDetailParam.show_button_type);
				}
				// Added on every entry and removed in Exit; an entry without a matching exit would
				// deliver each click twice.
				scene_.UserMiniDetailPopupUI.OnClickBtnEvent += this.OnClickBtn;
				scene_.UserMiniDetailPopupUI.OnClickEquipmentIconEvent += this.OnClickEqBtn;
				scene_.UserMiniDetailPopupUI.OnClickAbilityIconEvent += this.OnClickAbilityIconBtn;

				// Created once and parented to the foreground canvas, then forced closed on each
				// entry so no stale confirmation shows.
				if (scene_.CommonPopupS2UI == null)
				{
					scene_.CommonPopupS2UI = GameObject.Instantiate(scene_.CommonPopupS2UIBase.gameObject).GetComponent<CpCommonPopS2Btn>();
					scene_.AddForeGroundCanvas(scene_.CommonPopupS2UI);
				}
				scene_.CommonPopupS2UI.Closed();
				// The back key acts like the close button while no confirmation is open.
				scene_.SetOnPressBackKeyCallback(OnTapBack4Close);
			}

			/// <summary>
			/// Removes the click handler first, so a later button click cannot start the close path
			/// again.
			/// </summary>
			private void OnTapBack4Close()
			{
				scene_.SetOnPressBackKeyCallback(null);
				scene_.UserMiniDetailPopupUI.OnClickBtnEvent -= this.OnClickBtn;
				OnClickBtn(CpUserMiniDetailPopup.BTN_TYPE.CLOSE);
			}

			/// <summary>
			/// Back key while a two-button confirmation is open: closes only the confirmation.
			/// </summary>
			private void OnTapBack4AlertClose()
			{
				scene_.SetOnPressBackKeyCallback(null);
				CloseCommonPopup();
			}

			/// <summary>
			/// Back key while a one-button result popup is open.
			/// </summary>
			private void OnTapBack4Alert1BtnClose()
			{
				scene_.SetOnPressBackKeyCallback(null);
				CloseCommon1BtnPopup();
			}

			/// <summary>
			/// Icons with an equipment_id of zero or less do nothing. Otherwise the
			/// user_equipment_id is stored for EquipmentDetail, and Exit is called before the event
			/// is sent.
			/// </summary>
			private void OnClickEqBtn(FollowerInfo.EquipmentStruct eq_info)
			{
				if (eq_info.equipment_id > 0)
				{
					scene_.PlaySE(CpSoundEnum.kOkSoundId);
					scene_.SelectedUserEquipmentId = eq_info.user_equipment_id;
					this.Exit();
					Fsm.SendEvent((int)StateEvent.EquipmentDetail);
				}
			}

			/// <summary>
			/// Opens ability detail without leaving this state; only positive ability ids are
			/// handled.
			/// </summary>
			private void OnClickAbilityIconBtn(FollowerInfo.AbilityStruct ability_data)
			{
				if (ability_data.aid > 0)
				{
					scene_.ShowAbilityDetail(ability_data.aid, ability_data.type, CpAbilityDetailSceneFsm.ViewType.OtherUser, ability_data.exp,null);
				}
			}

			/// <summary>
			/// Clears the back key and plays the cancel sound for CLOSE and the OK sound for
			/// everything else. Button types missing from the map only play the sound.
			/// </summary>
			private void OnClickBtn(CpUserMiniDetailPopup.BTN_TYPE btn_type)
			{
				scene_.SetOnPressBackKeyCallback(null);
				if(btn_type == CpUserMiniDetailPopup.BTN_TYPE.CLOSE)
				{
					scene_.PlaySE(CpSoundEnum.kCancelSoundId);
				}
				else
				{
					scene_.PlaySE(CpSoundEnum.kOkSoundId);
				}
				if (this.button_func_.ContainsKey(btn_type))
					this.button_func_[btn_type]();
			}

			/// <summary>
			/// Detaches handlers first; the caller's callback and PopScene run only after the close
			/// animation completes.
			/// </summary>
			private void OnCloseButton()
			{
				Exit ();
                scene_.UserMiniDetailPopupUI.Close(() =>
				{
                    Opened = false;
					if (scene_.MiniUserDetailParam != null && scene_.MiniUserDetailParam.callback != null)
					{
						scene_.MiniUserDetailParam.callback();
						scene_.MiniUserDetailParam.callback = null;
					}
					scene_.PopScene ();
				});
			}

			/// <summary>
			/// Removes earlier handlers before adding one, so reopening the prompt does not stack
			/// actions. The popup's IsInBlackList flag chooses between the remove and add handlers
			/// and their texts.
			/// </summary>
			private void OnBlackListButton()
			{
				scene_.CommonPopupS2UI.OnClickOkEvent -= this.ExecuteAddBlackList;
				scene_.CommonPopupS2UI.OnClickOkEvent -= this.ExecuteRemoveBlackList;
				scene_.CommonPopupS2UI.OnClickCancelEvent -= this.CloseCommonPopup;

				string alert_tittle = "ブラックリスト確認";
				string alert_message = scene_.SelectedUser.UserName + "さんをブラックリストに登録しますか？";
				string ok_text = "登録";
				
				if (scene_.UserMiniDetailPopupUI.IsInBlackList)
				{
					alert_message = scene_.SelectedUser.UserName + "さんは現在ブラックリストに登録中です。\n";
					alert_message += "ブラックリストから外しますか？";
					ok_text = "解除";
					scene_.CommonPopupS2UI.OnClickOkEvent += this.ExecuteRemoveBlackList;
				}
				else
				{
					scene_.CommonPopupS2UI.OnClickOkEvent += this.ExecuteAddBlackList;
				}
				scene_.CommonPopupS2UI.SetUp(alert_tittle, alert_message, ok_text, "キャンセル", false);
				scene_.CommonPopupS2UI.OnClickCancelEvent += this.CloseCommonPopup;
				scene_.CommonPopupS2UI.Open();
				scene_.SetOnPressBackKeyCallback(OnTapBack4AlertClose);
			}

			/// <summary>
			/// Same prompt pattern as the blacklist button; IsInFollowList chooses between the
			/// remove and add follow handlers.
			/// </summary>
			private void OnFollwButton()
			{
				scene_.CommonPopupS2UI.OnClickOkEvent -= this.ExecuteAddBlackList;
				scene_.CommonPopupS2UI.OnClickOkEvent -= this.ExecuteRemoveBlackList;
				scene_.CommonPopupS2UI.OnClickCancelEvent -= this.CloseCommonPopup;

				string alert_tittle = "フォロー確認";
				string alert_message = scene_.SelectedUser.UserName + "さんをフォローリストに追加しますか？";
				string ok_text = "追加";

				if (scene_.UserMiniDetailPopupUI.IsInFollowList)
				{
					alert_message = scene_.SelectedUser.UserName + "さんを現在フォロー中です。\n";
					alert_message += "フォローリストから外しますか？";
					ok_text = "解除";
					scene_.CommonPopupS2UI.OnClickOkEvent += this.ExecuteRemoveFollowList;
				}
				else
				{
					scene_.CommonPopupS2UI.OnClickOkEvent += this.ExecuteAddFollowList;
				}

				scene_.CommonPopupS2UI.SetUp(alert_tittle, alert_message, ok_text, "キャンセル", false);
				scene_.CommonPopupS2UI.OnClickCancelEvent += this.CloseCommonPopup;
				scene_.SetOnPressBackKeyCallback(OnTapBack4AlertClose);
				scene_.CommonPopupS2UI.Open();
			}

			/// <summary>
			/// Switches the footer to chat unless it is the field footer, requests a direct chat
			/// with the selected user, then closes the scene the same way as the close button.
			/// </summary>
			private void OnDirectChatButton()
			{
				long userid = scene_.SelectedUser.UserId;

				if (scene_.GetFooter().CurrentFooterType != CpFooter.FOOTER_TYPE.FIELD)
				{
					scene_.GetFooter().ChangeType(CpFooter.FOOTER_TYPE.CHAT);
				}

				scene_.GetFooter().RequestChangeDirectChat(userid);

				this.Exit();
                scene_.UserMiniDetailPopupUI.Close(() =>
				{
                    Opened = false;
					if (scene_.MiniUserDetailParam != null && scene_.MiniUserDetailParam.callback != null)
					{
						scene_.MiniUserDetailParam.callback();
						scene_.MiniUserDetailParam.callback = null;
					}
					scene_.PopScene();
				});
			}

			/// <summary>
			/// Starts the teleport path through CheckRaidCondition.
			/// </summary>
			private void OnTelepoButton()
			{
				Fsm.SendEvent((int)StateEvent.Telepo);
			}

			private void OnDetailButton()
			{
			}
            
            /// <summary>
            /// Detaches handlers, then starts the report flow by loading report types.
            /// </summary>
            private void OnReportButton()
            {
                Exit();
                Fsm.SendEvent((int)StateEvent.InitAlertType);
            }

			/// <summary>
			/// Shows the gift confirmation over the detail popup, passing the current server time.
			/// A true result disables the gift button so it cannot be used again while the popup is
			/// open.
			/// </summary>
			private void OnGiftButton()
			{
				GiftConfirmation.Popup(scene_, scene_.UserMiniDetailPopupUI.gameObject, scene_.UserMiniDetailPopupUI.follow_user_info_, this.scene_.GetGameMain().GetComponent<CpServerTimeUpdater>().ServerTime, ((b) => {
					if(b) { scene_.UserMiniDetailPopupUI.DisableGiftButton(); }
				}));
			}

			/// <summary>
			/// Does nothing unless the local player is in a party. It sends the party's group id
			/// with group_type 2 (the guild invite below sends 1), and the result popup shows the
			/// server's detail text on failure.
			/// </summary>
			private void OnInvitePartyButton()
			{
				if (!this.scene_.GetGameMain().UserInfo.JoinedParty())
				{
					return;
				}
				this.scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				GenericClient<GroupSolicitateRequest, GroupSolicitateResponse>.DoRequest(delegate(GroupSolicitateRequest request)
				{
					request.user_group_id = this.scene_.GetGameMain().UserInfo.Party.user_group_id;
					request.user_id = this.scene_.UserMiniDetailPopupUI.follow_user_info_.UserId;
					request.group_type = 2;
				}, delegate(GroupSolicitateResponse response)
				{
					this.scene_.GetCommonLoading().Hide();
					if (response.result == 0)
					{
						string okMessage = this.scene_.UserMiniDetailPopupUI.follow_user_info_.UserName + "さんに招待を送りました";
						string btn_txt = "OK";
						this.common_pop_1_ = this.scene_.GetNewCommonPopS1Btn(okMessage, btn_txt);
						common_pop_1_.OnClickOkEvent -= this.CloseCommon1BtnPopup;
						common_pop_1_.OnClickOkEvent += this.CloseCommon1BtnPopup;
						this.common_pop_1_.Open();
					}
					else
					{
						string okMessage = response.detail;
						string btn_txt = "OK";
						this.common_pop_1_ = this.scene_.GetNewCommonPopS1Btn(okMessage, btn_txt);
					}
					common_pop_1_.OnClickOkEvent -= this.CloseCommon1BtnPopup;
					common_pop_1_.OnClickOkEvent += this.CloseCommon1BtnPopup;
					this.common_pop_1_.Open();
				}, true);
			}

			/// <summary>
			/// Pushes the Party scene for the viewed user's group, with its render order one above
			/// the detail popup's.
			/// </summary>
			private void OnJoinPartyButton()
			{
				PartyScene.SceneStartParameter startParameter = new PartyScene.SceneStartParameter();
				startParameter.direct_open = true;
				startParameter.open_group_id = this.scene_.UserMiniDetailPopupUI.follow_user_info_.Party.user_group_id;
				startParameter.override_render_order = this.scene_.UserMiniDetailPopupUI.GetComponent<CpUIRenderOrder>().Order + 1;
                startParameter.show_member_detail = false;
				this.scene_.GetGameMain().PushScene("Party", startParameter, false);
			}

			/// <summary>
			/// Guild counterpart of the party invite: requires the local player to be in a guild
			/// and sends group_type 1.
			/// </summary>
			private void OnInviteGuildButton()
			{
				if (!this.scene_.GetGameMain().UserInfo.JoinedGuild())
				{
					return;
				}
				this.scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				GenericClient<GroupSolicitateRequest, GroupSolicitateResponse>.DoRequest(delegate(GroupSolicitateRequest request)
				{
					request.user_group_id = this.scene_.GetGameMain().UserInfo.Guild.user_group_id;
					request.user_id = this.scene_.UserMiniDetailPopupUI.follow_user_info_.UserId;
					request.group_type = 1;
				}, delegate(GroupSolicitateResponse response)
				{
					this.scene_.GetCommonLoading().Hide();
					if (response.result == 0)
					{
						string okMessage = this.scene_.UserMiniDetailPopupUI.follow_user_info_.UserName + "さんに勧誘しました";
						string btn_txt = "OK";
						this.common_pop_1_ = this.scene_.GetNewCommonPopS1Btn(okMessage, btn_txt);
						common_pop_1_.OnClickOkEvent -= this.CloseCommon1BtnPopup;
						common_pop_1_.OnClickOkEvent += this.CloseCommon1BtnPopup;
						this.common_pop_1_.Open();
					}
					else
					{
						string okMessage = response.detail;
						string btn_txt = "OK";
						this.common_pop_1_ = this.scene_.GetNewCommonPopS1Btn(okMessage, btn_txt);
					}
					common_pop_1_.OnClickOkEvent -= this.CloseCommon1BtnPopup;
					common_pop_1_.OnClickOkEvent += this.CloseCommon1BtnPopup;
					this.common_pop_1_.Open();
				}, true);
			}

			/// <summary>
			/// Opens guild details read-only (no management, no member detail), drawn one order
			/// above the detail popup.
			/// </summary>
			private void OnGuildInfoButton()
			{
				GuildDetailScene.SceneStartParameter startParameter = new GuildDetailScene.SceneStartParameter();
				startParameter.guild_id = this.scene_.UserMiniDetailPopupUI.follow_user_info_.Guild.user_group_id;
				startParameter.enable_guild_management =  false;
				startParameter.enable_show_member_detail = false;
				startParameter.popup_order_value = this.scene_.UserMiniDetailPopupUI.GetComponent<CpUIRenderOrder>().Order + 1;
				startParameter.group_type = 1;
				scene_.PushScene("GuildDetail", startParameter, false);
			}

			#region POPUP_CLOSE_EVENTS
			/// <summary>
			/// Removes every handler this state may have attached to the confirmation popups, so it
			/// can run no matter which prompt was shown.
			/// </summary>
			private void ClearPopUpEvent()
			{
				scene_.CommonPopupS2UI.OnClickCancelEvent -= this.CloseCommonPopup;
				scene_.CommonPopupS2UI.OnClickOkEvent -= this.CloseCommonPopup;

				scene_.CommonPopupS2UI.OnClickOkEvent -= this.ExecuteAddBlackList;
				scene_.CommonPopupS2UI.OnClickOkEvent -= this.ExecuteAddFollowList;
				scene_.CommonPopupS2UI.OnClickOkEvent -= this.ExecuteRemoveBlackList;
				scene_.CommonPopupS2UI.OnClickOkEvent -= this.ExecuteRemoveFollowList;

				if (common_pop_1_ != null)
				{
					common_pop_1_.OnClickOkEvent -= this.CloseCommonPopup;
				}
			}

			/// <summary>
			/// Cancel on a confirmation: closes it and points the back key back at closing the
			/// detail popup.
			/// </summary>
			private void CloseCommonPopup()
			{
				scene_.PlaySE(CpSoundEnum.kCancelSoundId);
				scene_.SetOnPressBackKeyCallback(null);
				this.ClearPopUpEvent();
				scene_.CommonPopupS2UI.Close();
				scene_.SetOnPressBackKeyCallback(OnTapBack4Close);
			}

			/// <summary>
			/// Same as CloseCommonPopup, but for the one-button result popup from the invite
			/// requests.
			/// </summary>
			private void CloseCommon1BtnPopup()
			{

                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
				scene_.SetOnPressBackKeyCallback(null);
				this.ClearPopUpEvent();
				common_pop_1_.Close();
				scene_.SetOnPressBackKeyCallback(OnTapBack4Close);
			}

			/// <summary>
			/// The state event is sent only in the close completion, so the confirmation is fully
			/// closed before the action state starts.
			/// </summary>
			private void ExecuteAddBlackList()
			{
				scene_.PlaySE(CpSoundEnum.kOkSoundId);
				this.ClearPopUpEvent();
				scene_.CommonPopupS2UI.Close(() =>
				{
					scene_.SendEvent((int)StateEvent.AddBlackList);
				});
			}

			private void ExecuteRemoveBlackList()
			{
				scene_.PlaySE(CpSoundEnum.kOkSoundId);
				this.ClearPopUpEvent();
				scene_.CommonPopupS2UI.Close(() =>
				{
					scene_.SendEvent((int)StateEvent.RemoveBlackList);
				});
			}

			private void ExecuteAddFollowList()
			{
				scene_.PlaySE(CpSoundEnum.kOkSoundId);
				this.ClearPopUpEvent();
				scene_.CommonPopupS2UI.Close(() =>
				{
					scene_.SendEvent((int)StateEvent.AddFollower);
				});
			}

			private void ExecuteRemoveFollowList()
			{
				scene_.PlaySE(CpSoundEnum.kOkSoundId);
				this.ClearPopUpEvent();
				scene_.CommonPopupS2UI.Close(() =>
				{
					scene_.SendEvent((int)StateEvent.RemoveFollower);
				});
			}

			#endregion
			
			/// <summary>
			/// Undoes everything Enter attached. It is called explicitly before some transitions
			/// and must stay balanced with Enter.
			/// </summary>
			public override void Exit()
			{
				scene_.SetOnPressBackKeyCallback(null);
				this.scene_.UserMiniDetailPopupUI.OnClickBtnEvent -= this.OnClickBtn;
				this.scene_.UserMiniDetailPopupUI.OnClickEquipmentIconEvent -= this.OnClickEqBtn;
				this.scene_.UserMiniDetailPopupUI.OnClickAbilityIconEvent -= this.OnClickAbilityIconBtn;
				button_func_.Clear();
			}
		}

		/// <summary>
		/// Sends the follow request and, on success, updates the local follow list and the popup,
		/// then returns to UserDetail. Result 110 shows a limit message and anything else,
		/// including null, shows the network error; both return to UserDetail after dismissal.
		/// </summary>
		protected class AddFollower : StateBase
		{
			private CpMiniUserDetailSceneFsm scene;
			private CpChangeFollowerOrBlackUser c_client_ = null;

			public override void Enter()
			{
				scene = this.Owner as CpMiniUserDetailSceneFsm;
				scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				long user_id = this.scene.SelectedUser.UserId;
				// Created on the first entry and kept on the state instance for later entries.
				if (c_client_ == null)
				{
					c_client_ = new CpChangeFollowerOrBlackUser();
				}
				c_client_.DoRequest(CpChangeFollowerOrBlackUser.PARAM_TYPE.FOLLOWER, user_id, CpChangeFollowerOrBlackUser.EDIT_TYPE.ADD, OnCompleteAddFollow);
			}

            void OnCompleteAddFollow(ChangeFollowerOrBlackUserResponse res)
			{
				scene.GetCommonLoading().Hide();
				if (res != null && res.result == 0)
				{
					scene.GetGameMain().UserInfo.AddFollow(this.scene.SelectedUser);
					// Raised after each successful follow or blacklist change in this file.
					scene.GetGameMain().FollowUpdateListFlg = true;
					scene.UserMiniDetailPopupUI.SetFollowData(this.scene.SelectedUser);
					scene.SendEvent((int)StateEvent.Finished);
				}
                else if(res != null && res.result == 110)
                {
					this.scene.ShowCommonPopS1Btn("これ以上フォローできません", () => { scene.SendEvent((int)StateEvent.Finished); });

                }
				else
				{
					this.scene.ShowCommonPopS1Btn(CpDefine.NetworkErrMsg, () => { scene.SendEvent((int)StateEvent.Finished); });
				}
			}

			public override void Exit()
			{
				if (c_client_ != null)
				{
					c_client_.Destruct();
				}
			}
		}
		/// <summary>
		/// Mirror of AddFollower for removal; there is no separate limit branch, so every failure
		/// shows the network error.
		/// </summary>
		protected class RemoveFollower : StateBase
		{
			private CpMiniUserDetailSceneFsm scene;
			private CpChangeFollowerOrBlackUser c_client_ = null;
			public override void Enter()
			{
				scene = this.Owner as CpMiniUserDetailSceneFsm;

				scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				long user_id = this.scene.SelectedUser.UserId;
				if (c_client_ == null)
				{
					c_client_ = new CpChangeFollowerOrBlackUser();
				}
				c_client_.DoRequest(CpChangeFollowerOrBlackUser.PARAM_TYPE.FOLLOWER, user_id, CpChangeFollowerOrBlackUser.EDIT_TYPE.REMOVE, OnCompleteRemoveFollow);
			}

			void OnCompleteRemoveFollow(ChangeFollowerOrBlackUserResponse res)
			{
				scene.GetCommonLoading().Hide();
				if (res != null && res.result == 0)
				{
					scene.GetGameMain().UserInfo.RemoveFollow(this.scene.SelectedUser);
					scene.GetGameMain().FollowUpdateListFlg = true;
					scene.UserMiniDetailPopupUI.SetFollowData(this.scene.SelectedUser);
					scene.SendEvent((int)StateEvent.Finished);
				}
				else
				{
					this.scene.ShowCommonPopS1Btn(CpDefine.NetworkErrMsg, () => { scene.SendEvent((int)StateEvent.Finished); });
				}
			}

			public override void Exit()
			{
				if (c_client_ != null)
				{
					c_client_.Destruct();
				}
			}
		}

		/// <summary>
		/// Blacklist counterpart of AddFollower, with the same 110 limit branch and the same return
		/// through Finished.
		/// </summary>
		protected class AddBlackList : StateBase
		{

			CpMiniUserDetailSceneFsm scene;
			private CpChangeFollowerOrBlackUser c_client_ = null;
			public override void Enter()
			{
				scene = this.Owner as CpMiniUserDetailSceneFsm;
				this.scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				long user_id = scene.SelectedUser.UserId;
				if (c_client_ == null)
				{
					c_client_ = new CpChangeFollowerOrBlackUser();
				}
				c_client_.DoRequest(CpChangeFollowerOrBlackUser.PARAM_TYPE.BLACKLIST, user_id, CpChangeFollowerOrBlackUser.EDIT_TYPE.ADD, OnCompleteAddBlackList);
			}

			void OnCompleteAddBlackList(ChangeFollowerOrBlackUserResponse res)
			{
				this.scene.GetCommonLoading().Hide();
				if (res != null && res.result == 0)
				{
					scene.GetGameMain().UserInfo.AddBlackList(this.scene.SelectedUser);
					scene.GetGameMain().FollowUpdateListFlg = true;
					scene.UserMiniDetailPopupUI.SetBlackListData(this.scene.SelectedUser);
					scene.SendEvent((int)StateEvent.Finished);
				}
                else if(res != null && res.result == 110)
                {
					this.scene.ShowCommonPopS1Btn("これ以上ブラックリストに追加できません", () => { scene.SendEvent((int)StateEvent.Finished); });

                }
				else
				{
					this.scene.ShowCommonPopS1Btn(CpDefine.NetworkErrMsg, () => { scene.SendEvent((int)StateEvent.Finished); });

				}
			}

			public override void Exit()
			{
				if (c_client_ != null)
				{
					c_client_.Destruct();
				}
			}
		}
		/// <summary>
		/// Blacklist counterpart of RemoveFollower.
		/// </summary>
		protected class RemoveBlackList : StateBase
		{
			CpMiniUserDetailSceneFsm scene;
			private CpChangeFollowerOrBlackUser c_client_ = null;
			public override void Enter()
			{
				scene = this.Owner as CpMiniUserDetailSceneFsm;
				this.scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				long user_id = scene.SelectedUser.UserId;
				if (c_client_ == null)
				{
					c_client_ = new CpChangeFollowerOrBlackUser();
				}
				c_client_.DoRequest(CpChangeFollowerOrBlackUser.PARAM_TYPE.BLACKLIST, user_id, CpChangeFollowerOrBlackUser.EDIT_TYPE.REMOVE, OnCompleteRemoveBlackList);
			}

			void OnCompleteRemoveBlackList(ChangeFollowerOrBlackUserResponse res)
			{
				scene.GetCommonLoading().Hide();
				if (res != null && res.result == 0)
				{
					scene.GetGameMain().UserInfo.RemoveBlackList(this.scene.SelectedUser);
					scene.GetGameMain().FollowUpdateListFlg = true;
					scene.UserMiniDetailPopupUI.SetBlackListData(this.scene.SelectedUser);
					scene.SendEvent((int)StateEvent.Finished);
				}
				else
				{
					this.scene.ShowCommonPopS1Btn(CpDefine.NetworkErrMsg, () => { scene.SendEvent((int)StateEvent.Finished); });
				}
			}

			public override void Exit()
			{
				if (c_client_ != null)
				{
					c_client_.Destruct();
				}
			}
		}

		/// <summary>
		/// Pushes the other-user equipment scene for the stored equipment id; that scene's callback
		/// sends Finished back to UserDetail.
		/// </summary>
		protected class EquipmentDetail : StateBase
		{
			CpMiniUserDetailSceneFsm scene;
			public override void Enter()
			{
				scene = this.Owner as CpMiniUserDetailSceneFsm;

				ulong user_equipment_id = scene.SelectedUserEquipmentId;
				long user_id = scene.SelectedUser.UserId;

				CpOtherUsersEquipmentSceneFsm.CpOtherUserEquipmentSceneParam param = new CpOtherUsersEquipmentSceneFsm.CpOtherUserEquipmentSceneParam();
				param.user_id = user_id;
				param.user_equipment_id = user_equipment_id;
				param.callback = OnCloseOtherUsersEquipment;
				this.scene.PushScene("OtherUsersEquipment", param);
			}
			private void OnCloseOtherUsersEquipment()
			{
				scene.SendEvent((int)StateEvent.Finished);
			}

			public override void Exit()
			{

			}
		}

		/// <summary>
		/// For non-raid dungeons it moves straight on to Telepo. For raids the server checks the
		/// raid boss condition id; an error shows its detail and returns to UserDetail.
		/// </summary>
		protected class CheckRaidCondition : StateBase
		{

			public override void Enter()
			{
				CpMiniUserDetailSceneFsm scene = this.Owner as CpMiniUserDetailSceneFsm;
				if (scene.IsRaidDungeon == false)
				{
					this.Fsm.SendEvent((int)StateEvent.Telepo);
					return;

				}
				GenericClient<CheckRaidConditionRequest, CheckRaidConditionResponse>.DoRequest((CheckRaidConditionRequest request) =>
				{
					request.userRaidBossConditionId = scene.RaidInfo.UserRaidBossConditionId;
				}, (CheckRaidConditionResponse response) =>
				{
					if (response.result != 0)
					{
						scene.ShowCommonPopS1Btn(response.detail, () => { this.Fsm.SendEvent((int)StateEvent.Finished); });
					}
					else
					{
						this.Fsm.SendEvent((int)StateEvent.Telepo);
					}
				},true);
			}
		}

		/// <summary>
		/// Validates the teleport target and, if every check passes, points the battle info at the
		/// selected user's dungeon and starts the ConnectPhoton scene toward that user's room.
		/// </summary>
		protected class Telepo : StateBase
		{
			CpMiniUserDetailSceneFsm scene_;
			public override void Enter()
			{
				scene_ = this.Owner as CpMiniUserDetailSceneFsm;

				// A teleport already in progress returns to UserDetail at once.
				if (scene_.GetPhotonNetworkManager().IsTelepo)
				{
					Fsm.SendEvent((int)StateEvent.Finished);
					return;
				}

				CpGameMain game_main = scene_.GetGameMain();

				bool result;
				WorldTable.WorldData worldData;
				WorldAreaTable.WorldAreaData worldAreaData;
				WorldDungeonTable.WorldDungeonData worldDungeonData;
				// Looks up world, area and dungeon records for the selected user's dungeon id.
				result = scene_.GetMasterData().FindDungeonId(scene_.SelectedUser.WorldDungeonId, true, out worldData, out worldAreaData, out worldDungeonData);
				//イベントクエストにテレポートできない問題
				if (worldData != null && worldAreaData != null && worldDungeonData != null && 
					worldAreaData.CategoryType == EnumDefine.QUEST_AREA_CATEGORY_TYPE.RAID)
				{
					// Raid-area dungeons count as found whenever all three records came back, even
					// if FindDungeonId returned false.
					result = true;
				}


				// Stamina check: with 10 stamina, a dungeon costing 10 leaves 0 and passes, while
				// a cost of 11 fails.
				if (result)
				{
					//スタミナチェック
					result = (game_main.UserInfo.StaminaInfo.Stamina.Value - worldDungeonData.StaminaNumber) >= 0;
				}
				if (result)
				{
					result = this.CheckRegulation();
				}

				// Teleport is also refused when the local player's equipment count reports
				// overflow.
				if (result == true && scene_.GetGameMain().UserInfo.CheckEquipmentOverflow(scene_.GetGameMain().UserInfo.EquipmentContainer.EquipmentCount))
				{
					result = false;
				}

				if (result)
				{
					scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

					// Snapshot of the current battle location, taken before it is overwritten; it
					// supplies the previous map id and is passed as TempInfo.
					CpBattleSceneInfo befor_info = new CpBattleSceneInfo(scene_.GetMasterData()) { WorldData = game_main.BattleSceneInfo.WorldData, WorldAreaData = game_main.BattleSceneInfo.WorldAreaData, WorldDungeonData = game_main.BattleSceneInfo.WorldDungeonData };
					game_main.BattleSceneInfo.WorldData = worldData;
					game_main.BattleSceneInfo.WorldAreaData = worldAreaData;
					game_main.BattleSceneInfo.WorldDungeonData = worldDungeonData;
					game_main.BattleSceneInfo.RaidInfo = scene_.RaidInfo;

					CpConnectPhotonSceneFsm.CpConnectPhotonParamater param = new CpConnectPhotonSceneFsm.CpConnectPhotonParamater();
					param.MapAssetID = worldDungeonData.FieldMapAssetId.ToString();
					param.UserName = game_main.UserInfo.UserName.Value;
					// A negative result hides the loading overlay and returns to UserDetail. Any
					// other result closes the detail popup if it is still shown.
					param.EndCallback = (result_param) =>
					{
						if (result_param < 0)
						{
							scene_.GetCommonLoading().Hide();
							Fsm.SendEvent((int)StateEvent.Finished);
						}
						else
						{
							if (scene_.UserMiniDetailPopupUI.activeSelf)
								scene_.UserMiniDetailPopupUI.Close();
						}
					};

					param.NextState = CpConnectPhotonSceneFsm.NEXT_STATE.Telepo;
					param.SelectRoomName = scene_.SelectedUser.Room;
					param.BeforeMapAssetId = befor_info.WorldDungeonData.FieldMapAssetId.ToString();
					param.BeforeRoomName = PhotonNetwork.room != null ? PhotonNetwork.room.Name : string.Empty;
					param.TempInfo = befor_info;
					// Inside a Photon room, ConnectPhoton is started with StartScene; outside one
					// it is pushed.
					if (PhotonNetwork.room != null)
					{
						scene_.StartScene("ConnectPhoton", param);
					}
					else
					{
						scene_.PushScene("ConnectPhoton", param);
					}

					// Set after the scene request; while it is set, the guard at the top of Enter
					// turns later attempts into an immediate Finished.
					scene_.GetPhotonNetworkManager().IsTelepo = true;
				}
				else
				{
					// Every failed check shows the same message, then returns to UserDetail.
					scene_.ShowCommonPopS1Btn(TextTablePeer.GetText(TextTablePeer.KEY.QUEST_TELEPO_NOT_TELEPO), () => { Fsm.SendEvent((int)StateEvent.Finished);  });
				}
			}

			/// <summary>
			/// True only when no condition has is_challenge equal to 0. For example, [1, 1] passes,
			/// [1, 0] fails, and an empty list passes.
			/// </summary>
			private bool CheckRegulation()
			{
				return (scene_.DungeonConditionDataList.FindAll((DungeonCondition data) => { return data.is_challenge == 0;
                }).Count <= 0);
			}
		}


		/// <summary>
		/// Fetches the report kind master and replaces the global ReportKindTable with it, then
		/// moves to SelectAlertType. A failure shows the network error and OK retries the request.
		/// </summary>
		protected class InitAlertType : StateBase
		{

			CpMiniUserDetailSceneFsm scene;
			CpGetReportMasterClient client_;
			CpCommonPopS1Btn common_dialog;
			public override void Enter()
			{
				scene = this.Owner as CpMiniUserDetailSceneFsm;

				if (client_ == null)
				{
					client_ = new CpGetReportMasterClient();
				}
				if (common_dialog == null)
				{
					// The dialog is instantiated once per state instance, parented to the
					// foreground canvas and kept hidden until needed.
					common_dialog = GameObject.Instantiate(scene.GetCommonPopS1Btn());
					scene.AddForeGroundCanvas(common_dialog);
					common_dialog.Closed();
				}

				this.RequestGetMaster();
			}

			private void RequestGetMaster()
			{
				scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				client_.DoRequest(this.OnCompleteCallback);
			}

			private void OnCompleteCallback(GetReportMasterResponse res)
			{
				if (res == null || res.result != 0)
				{
					scene.GetCommonLoading().Hide();
					common_dialog.SetUp(scene.GetNetworkErrMsg(), "ＯＫ");
					common_dialog.OnClickOkEvent += this.HandleOnClickOkRetryEvent;
					common_dialog.Open();
					return;
				}

				// The master table is replaced each time the report flow starts, so the selection
				// list always shows the latest response.
				MasterDataPeer.GetMasterData().ReportKindTable = new ReportKindTable(res.reportKind);
				this.NextState();
			}

			private void NextState()
			{
				scene.GetCommonLoading().Hide();
				Fsm.SendEvent((int)StateEvent.SelectAlertType);
			}
			/// <summary>
			/// Detaches itself before closing, so each error dialog triggers exactly one retry.
			/// </summary>
			private void HandleOnClickOkRetryEvent()
			{
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				common_dialog.OnClickOkEvent -= this.HandleOnClickOkRetryEvent;
				common_dialog.Close();
				RequestGetMaster();
			}

			/// <summary>
			/// Destroys and nulls the client, so the next entry builds a fresh one.
			/// </summary>
			public override void Exit()
			{
				if (client_ != null)
				{
					client_.Destruct();
					client_ = null;
				}
			}
		}


		/// <summary>
		/// Shows the report type list. Handlers are removed before being added, so reentry from the
		/// input screen does not duplicate them.
		/// </summary>
		protected class SelectAlertType : StateBase
		{
			CpMiniUserDetailSceneFsm scene;
			public override void Enter()
			{
				scene = this.Owner as CpMiniUserDetailSceneFsm;

				if (scene.UserAlertReportSelectTypeUI == null)
				{
					scene.UserAlertReportSelectTypeUI = GameObject.Instantiate(scene.UserAlertReportSelectTypeUIBase);
					scene.AddForeGroundCanvas(scene.UserAlertReportSelectTypeUI);
				}
				scene.UserAlertReportSelectTypeUI.OnTapCellEvent -= this.HandleOnTapCellEvent;
				scene.UserAlertReportSelectTypeUI.OnTapCellEvent += this.HandleOnTapCellEvent;
				scene.UserAlertReportSelectTypeUI.OnTapCancelEvent -= this.HandleOnTapCancelEvent;
				scene.UserAlertReportSelectTypeUI.OnTapCancelEvent += this.HandleOnTapCancelEvent;

				// The list is filled from the table loaded by InitAlertType on every entry.
				scene.UserAlertReportSelectTypeUI.SetUp(ReportKindTablePeer.GetAll());
				// Returning from the input screen leaves the list open, so Open runs only when it
				// is hidden.
				if (scene.UserAlertReportSelectTypeUI.activeSelf == false)
				{
					scene.UserAlertReportSelectTypeUI.Open();
				}
				scene.SetOnPressBackKeyCallback(OnTapBack4Close);
			}

			/// <summary>
			/// Closes the list and returns to UserDetail.
			/// </summary>
			private void HandleOnTapCancelEvent()
			{
				CancelEvent();
				scene.PlaySE(CpSoundEnum.kCancelSoundId);
				scene.UserAlertReportSelectTypeUI.Close();
				this.Fsm.SendEvent((int)StateEvent.Finished);
			}

			/// <summary>
			/// Stores the type and clears any earlier text, then opens input; the list stays open
			/// underneath.
			/// </summary>
			private void HandleOnTapCellEvent(ReportKindTable.ReportKindData obj)
			{
				CancelEvent();
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				scene.SelectedAlertType = obj;
				scene.InputedAlert = string.Empty;
				this.Fsm.SendEvent((int)StateEvent.InputAlertReport);
				return;
			}

			private void CancelEvent()
			{
				scene.SetOnPressBackKeyCallback(null);
				scene.UserAlertReportSelectTypeUI.OnTapCellEvent -= this.HandleOnTapCellEvent;
				scene.UserAlertReportSelectTypeUI.OnTapCancelEvent -= this.HandleOnTapCancelEvent;
			}

			/// <summary>
			/// The back key behaves like the cancel button.
			/// </summary>
			private void OnTapBack4Close()
			{
				CancelEvent();
				HandleOnTapCancelEvent();
			}

			public override void Exit()
			{
				CancelEvent();
			}
		}



		/// <summary>
		/// Opens the report text input with the chosen type's name and the current text, so text
		/// survives a failed validation.
		/// </summary>
		protected class InputAlertReport : StateBase
		{
			CpMiniUserDetailSceneFsm scene;
			public override void Enter()
			{
				scene = this.Owner as CpMiniUserDetailSceneFsm;

				if (scene.UserAlertReportInputUI == null)
				{
					scene.UserAlertReportInputUI = GameObject.Instantiate(scene.UserAlertReportInputUIBase);
					scene.AddForeGroundCanvas(scene.UserAlertReportInputUI);
				}
				scene.UserAlertReportInputUI.SetUp(scene.SelectedAlertType.Name, scene.InputedAlert);
				scene.UserAlertReportInputUI.SetCharacterLimit(MAX_REPORT_LENGTH);
				if (scene.UserAlertReportInputUI.activeSelf == false)
				{
					scene.UserAlertReportInputUI.Open();
				}
				// Detaches before attaching, so each entry leaves one handler per event.
				this.CancelEvent();
				scene.UserAlertReportInputUI.OnClickPostEvent += this.HandleOnClickPostEvent;
				scene.UserAlertReportInputUI.OnClickCancelEvent += this.HandleOnClickCancelEvent;
				scene.SetOnPressBackKeyCallback(OnTapBack4Close);
			}
			/// <summary>
			/// Closes the input and returns to SelectAlertType, which reattaches its own handlers.
			/// </summary>
			private void HandleOnClickCancelEvent()
			{
				scene.PlaySE(CpSoundEnum.kCancelSoundId);
				this.CancelEvent();
				scene.UserAlertReportInputUI.Close();
				this.Fsm.SendEvent((int)StateEvent.Finished);
			}
			/// <summary>
			/// Copies the typed text and moves to validation; the input stays open behind any error
			/// dialog.
			/// </summary>
			private void HandleOnClickPostEvent()
			{
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				scene.InputedAlert = scene.UserAlertReportInputUI.InputedString;
				this.CancelEvent();
				this.Fsm.SendEvent((int)StateEvent.InputAlertReportVaridate);
			}

			private void CancelEvent()
			{
				scene.SetOnPressBackKeyCallback(null);
				scene.UserAlertReportInputUI.OnClickPostEvent -= this.HandleOnClickPostEvent;
				scene.UserAlertReportInputUI.OnClickCancelEvent -= this.HandleOnClickCancelEvent;
			}

			private void OnTapBack4Close()
			{
				CancelEvent();
				HandleOnClickCancelEvent();
			}
			public override void Exit()
			{
				CancelEvent();
			}
		}

		/// <summary>
		/// Checks the report text and either moves on to posting or shows an error whose OK returns
		/// to the input screen.
		/// </summary>
		protected class InputAlertReportVaridate : StateBase
		{
			CpMiniUserDetailSceneFsm scene;
			CpCommonPopS1Btn common_dialog;
			public override void Enter()
			{
				scene = this.Owner as CpMiniUserDetailSceneFsm;

                long user_id = scene.MiniUserDetailParam.user_id;
				int report_kind_id = scene.SelectedAlertType.ReportKindId;
				string src = scene.InputedAlert;
				// 半角スペース、全角スペース、改行文字、\n,\r,\t、タブを消す
				string str = src.Replace(" ", string.Empty);
				str = str.Replace("　", string.Empty);
				str = str.Replace("\n", string.Empty);
				str = str.Replace("\r", string.Empty);
				str = str.Replace("\t", string.Empty);



				// For example, "   \n" strips to length 0 and is rejected, and "a b" strips to 2
				// and passes.
				if (str.Length < MIN_REPORT_LENGTH || str.Length > MAX_REPORT_LENGTH)
				{
					// The message is built from the two limits, so changing either one updates the
					// text too.
					string str_text = "通報内容を" + MIN_REPORT_LENGTH + "〜" + MAX_REPORT_LENGTH + "文字で入力してください";
					this.ViewError(str_text);
				}
				else
				{
					this.ExecState();
				}



			}

			private void ExecState()
			{
				this.Fsm.SendEvent((int)StateEvent.ExecutePostReport);
			}

			/// <summary>
			/// The dialog is created once per state instance. The OK handler is added on each show
			/// and removed on click or Exit.
			/// </summary>
			private void ViewError(string error_text)
			{
				if (common_dialog == null)
				{
					common_dialog = GameObject.Instantiate(scene.GetCommonPopS1Btn());
					scene.AddForeGroundCanvas(common_dialog);
					common_dialog.Closed();
				}
				common_dialog.SetUp(error_text, "ＯＫ");
				common_dialog.OnClickOkEvent += this.OnClickOkErrorPopup;
				common_dialog.Open();
			}

			/// <summary>
			/// Returns to InputAlertReport, which reopens with the stored text.
			/// </summary>
			private void OnClickOkErrorPopup()
			{
				common_dialog.OnClickOkEvent -= this.OnClickOkErrorPopup;
				common_dialog.Close();
				this.Fsm.SendEvent((int)StateEvent.Finished);
			}

			public override void Exit()
			{
				if (common_dialog != null)
				{
					common_dialog.OnClickOkEvent -= this.OnClickOkErrorPopup;
				}
			}
		}

		/// <summary>
		/// Posts the report with the unstripped text. On success it closes both report popups,
		/// clears the text and returns to UserDetail. A failure shows the network error and OK
		/// resends.
		/// </summary>
		protected class ExecutePostReport : StateBase
		{
			CpMiniUserDetailSceneFsm scene;
			CpCommonPopS1Btn common_dialog;
			CpExecReportClient client_;
			public override void Enter()
			{
				scene = this.Owner as CpMiniUserDetailSceneFsm;

				if (client_ == null)
				{
					client_ = new CpExecReportClient();
				}
				if (common_dialog == null)
				{
					common_dialog = GameObject.Instantiate(scene.GetCommonPopS1Btn());
					scene.AddForeGroundCanvas(common_dialog);
					common_dialog.Closed();
				}

				RequestPost();
			}

			/// <summary>
			/// Reads the target, type and text on every call, so a retry sends the same values as
			/// the first attempt.
			/// </summary>
			private void RequestPost()
			{
				long user_id = scene.MiniUserDetailParam.user_id;
				int report_kind_id = scene.SelectedAlertType.ReportKindId;
				string report_text = scene.InputedAlert;

				scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				client_.DoRequest(user_id, report_kind_id, report_text, this.OnCompleteCallback);
			}

			private void OnCompleteCallback(ExecReportResponse res)
			{
				scene.GetCommonLoading().Hide();
				if (res == null || res.result != 0)
				{
					common_dialog.SetUp(scene.GetNetworkErrMsg(), "ＯＫ");
					common_dialog.OnClickOkEvent += this.HandleOnClickOkRetryEvent;
					common_dialog.Open();
					return;
				}

				common_dialog.SetUp("通報しました", "ＯＫ");
				common_dialog.OnClickOkEvent += this.HandleOnClickOkCompleteEvent;
				common_dialog.Open();
			}
			/// <summary>
			/// Closes the confirmation, then both report popups if they exist, and clears the text
			/// so the next report starts empty.
			/// </summary>
			private void HandleOnClickOkCompleteEvent()
			{
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				common_dialog.OnClickOkEvent -= this.HandleOnClickOkCompleteEvent;
				common_dialog.Close();
				if (scene.UserAlertReportSelectTypeUI != null)
				{
					scene.UserAlertReportSelectTypeUI.Close();
				}
				if (scene.UserAlertReportInputUI != null)
				{
					scene.UserAlertReportInputUI.Close();
				}
				scene.InputedAlert = string.Empty;
				this.Fsm.SendEvent((int)StateEvent.Finished);
				return;
			}
			/// <summary>
			/// Detaches itself before resending, so each error dialog triggers exactly one new
			/// request.
			/// </summary>
			private void HandleOnClickOkRetryEvent()
			{
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				common_dialog.OnClickOkEvent -= this.HandleOnClickOkRetryEvent;
				common_dialog.Close();
				RequestPost();
			}

			/// <summary>
			/// Destroys and nulls the client, so the next post builds a fresh one.
			/// </summary>
			public override void Exit()
			{
				if (client_ != null)
				{
					client_.Destruct();
					client_ = null;
				}
			}
		}

		#endregion
	}
}
