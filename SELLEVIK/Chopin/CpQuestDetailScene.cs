/*
 * Drives the quest detail screen as a state machine in which each nested state class reads and
 * writes the scene's public properties through Owner, and hands values to the next state as the
 * parameter of SendEvent. Initialize resolves the dungeon from the start parameter and creates the
 * UI instances. An equipment check follows, then four server fetches run in a fixed order, and any
 * failed fetch leads to an error popup and then ExitScene. QuestDetail is the hub: its buttons
 * lead to sub-states that come back to it, or into one of two entry paths. Quick enter runs
 * through raid check, raid release choice, faith set registration, a maintenance check and a
 * Photon connection before the battle scene starts; room select connects to a lobby, lets the user
 * pick a server or room, and then joins. ExitScene pops this scene and reports a bool result
 * through the caller's CancelCallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Only one state is active at a time, and the transitions registered in InitStateTableImpl_
	/// decide where each SendEvent leads. State classes keep their own fields between entries, so a
	/// value cached in Enter is still there when a callback fires later.
	/// </summary>
	public class CpQuestDetailScene : CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// Start parameter the caller hands in as StartParameter; Initialize uses a new default
		/// instance when StartParameter is null or of another type.
		/// </summary>
		public class SceneParameter
		{
			public int SelectedDungeonId { get; set; }
			public RaidInfo SelectedRaidInfo { get; set; }
			/// <summary>
			/// When true, a failed quick-enter connection or room join leaves the scene through
			/// Exit with result false, instead of going back to the detail popup through Error.
			/// </summary>
			public bool IsConnectPhotonErrorExit { get; set; }
			/// <summary>
			/// Invoked once at the end of Initialize, which then swaps it for a no-op.
			/// </summary>
			public Action InitializedCallback { get; set; }
			/// <summary>
			/// Receives ExitScene's result: true unless the Exit event carried a bool, which the
			/// data-error and connection-error paths set to false.
			/// </summary>
			public Action<bool> CancelCallback { get; set; }
			/// <summary>
			/// The defaults make both callbacks no-ops and give RaidInfo an instance, so Initialize
			/// can call IsValid on it and the states can invoke the callbacks without null checks.
			/// </summary>
			public SceneParameter()
			{
				this.SelectedRaidInfo = new RaidInfo();
				this.InitializedCallback = () => { };
				this.CancelCallback = (result) => { };
			}
		}

		/// <summary>
		/// Prefabs that Initialize clones into QuestDetailUi, QuestRoomSelectUi and
		/// QuestMembersEntranceUi; the states work only on those clones.
		/// </summary>
		[Tooltip("クエスト詳細")]
		[SerializeField]
		private CpQuestDetailPopup quest_detail_ui_base_ = null;
		///<summary>ルーム選択</summary>
		[Tooltip("ルーム選択")]
		[SerializeField]
		private CpQuestRoomSelectItem quest_room_select_ui_base_ = null;
		///<summary>メンバー募集入り口</summary>
		[Tooltip("メンバー募集入り口")]
		[SerializeField]
		private CpQuestMembersEntrance quest_members_entrance_ui_base_ = null;
		/// <summary>
		/// Live UI instances; null until Initialize instantiates them, and a non-null value stops
		/// Initialize from creating a second copy.
		/// </summary>
		public CpQuestDetailPopup QuestDetailUi { get; set; }
		public CpQuestRoomSelectItem QuestRoomSelectUi { get; set; }
		public CpQuestMembersEntrance QuestMembersEntranceUi { get; set; }
		/// <summary>
		/// Cache filled lazily by GetConnectPhotonSceneFsm; it stays null while no connection scene
		/// exists.
		/// </summary>
		private CpConnectPhotonSceneFsm connect_photon_scene_ = null;
		public SceneParameter SceneParam { get; set; }
		/// <summary>
		/// These three rows are resolved from SceneParameter.SelectedDungeonId by Initialize and
		/// copied into BattleSceneInfo there and again in GotoNextScene.
		/// </summary>
		public WorldTable.WorldData WorldData { get; set; }
		public WorldAreaTable.WorldAreaData AreaData { get; set; }
		public WorldDungeonTable.WorldDungeonData DungeonData { get; set; }
		/// <summary>
		/// Rebuilt from scratch by GetQuestClearRewardList on each fetch, with status-up category
		/// rewards left out.
		/// </summary>
		public List<CpRewardData> QuestClearRewardDataList { get; set; }
		/// <summary>
		/// QuestDetail sets up the stamp button from whether this is null.
		/// </summary>
		public StampCard StampCardData { get; set; }
		/// <summary>
		/// First entry of the pickup list from the server, or null when the list is empty.
		/// </summary>
		public EnemyPickupData EnemyPickupData { get; set; }
		/// <summary>
		/// Entry through any of the three start buttons is refused when any element has
		/// is_challenge equal to 0.
		/// </summary>
		public List<DungeonCondition> ConditionDataList { get; set; }
		public RaidInfo RaidInfo { get; set; }
		/// <summary>
		/// Set from RaidInfo.IsValid() in Initialize; it decides whether raid checks run, which
		/// button layout is shown and whether quick enter uses RAID_ROOM.
		/// </summary>
		public bool IsRaidDungeon { get; set; }
		public EnumDefine.QUEST_RAID_RELEASE_TYPE RaidReleaseType { get; set; }
		/// <summary>
		/// Written by the server toggle in RoomSelect and read by SavePhotonServer to look up the
		/// server entry.
		/// </summary>
		public int SelectedPhotonSeverNo { get; set; }
		/// <summary>
		/// Room number picked in RoomSelect; JoinPhotonRoom appends it to the lobby name to form
		/// the room name.
		/// </summary>
		public int SelectedRoomId { get; set; }
		/// <summary>
		/// Chosen by the QuestDetail buttons or by ContentFinder; ConnectPhotonForQuickEnter maps
		/// it to the connection scene's next state and GotoNextScene derives solo mode from it.
		/// </summary>
		public QUICK_ENTER_TYPE QuickEnterType { get; set; }
		/// <summary>
		/// Stays 0 unless ContentFinder returns a finder id; GotoNextScene reports
		/// IsUsedContentFinder only when it is above 0.
		/// </summary>
		public int ContentFinderId { get; set; }
		/// <summary>
		/// Starts as the character's current faith set, may be changed in the popup, and is sent to
		/// the server only when RegisterFaithSet finds it differs.
		/// </summary>
		public FaithSetInfo SelectedFaithSetInfo { get; set; }

		protected override void OnDestroy()
		{
			base.OnDestroy();
			this.quest_detail_ui_base_ = null;
			this.quest_room_select_ui_base_ = null;
		}

		/// <summary>
		/// Each AddTransition&lt;From, To&gt;(event) sends the machine to To when that event is
		/// raised while From is active; an event with no entry for the current state leads nowhere
		/// here. The start of the chain runs Initialize, the equipment check and then four fetches,
		/// each fetch with its own Error branch.
		/// </summary>
		protected override void InitStateTableImpl_()
		{
			this.AddTransition<Initialize, CheckEquipmentPossessionOver>((int)StateEvent.Finished);

			this.AddTransition<CheckEquipmentPossessionOver, GetDungeonConditions>((int)StateEvent.Finished);

			this.AddTransition<GetDungeonConditions, GetQuestClearRewardList>((int)StateEvent.Finished);
			this.AddTransition<GetDungeonConditions, GetDataApiError>((int)StateEvent.Error);

			this.AddTransition<GetQuestClearRewardList, GetStampCardData>((int)StateEvent.Finished);
			this.AddTransition<GetQuestClearRewardList, GetDataApiError>((int)StateEvent.Error);

			this.AddTransition<GetStampCardData, GetEnemyPickupData>((int)StateEvent.Finished);
			this.AddTransition<GetStampCardData, GetDataApiError>((int)StateEvent.Error);

			this.AddTransition<GetEnemyPickupData, QuestDetail>((int)StateEvent.Finished);
			this.AddTransition<GetEnemyPickupData, GetDataApiError>((int)StateEvent.Error);

			// A failed fetch can only leave the scene; there is no route from the error popup back
			// into the chain.
			this.AddTransition<GetDataApiError, ExitScene>((int)StateEvent.Exit);

			// QuestDetail is the hub, and most sub-states return to it with Finished.
			this.AddTransition<QuestDetail, CheckSubTutorial>((int)StateEvent.CheckSubTutorial);
			this.AddTransition<QuestDetail, RewardItemDetail>((int)StateEvent.RewardItemDetail);
			this.AddTransition<QuestDetail, StampCardView>((int)StateEvent.StampCard);
			this.AddTransition<QuestDetail, Closet>((int)StateEvent.Closet);
			this.AddTransition<QuestDetail, CheckRaidCondition>((int)StateEvent.QuickEnter);
			this.AddTransition<QuestDetail, ConnectPhotonForRoomSelect>((int)StateEvent.RoomSelect);
			this.AddTransition<QuestDetail, MembersEntrance>((int)StateEvent.MembersEntrance);
			this.AddTransition<QuestDetail, Help>((int)StateEvent.Help);
			this.AddTransition<QuestDetail, QuestDetailError>((int)StateEvent.Error);
			this.AddTransition<QuestDetail, ExitScene>((int)StateEvent.Exit);

			// These sub-states leave the detail popup open, so re-entering QuestDetail only
			// reattaches the button handlers.
			this.AddTransition<CheckSubTutorial, QuestDetail>((int)StateEvent.Finished);
			this.AddTransition<RewardItemDetail, QuestDetail>((int)StateEvent.Finished);
			this.AddTransition<StampCardView, QuestDetail>((int)StateEvent.Finished);
			// Returning from the closet reruns the whole fetch chain from GetDungeonConditions, so
			// conditions and rewards are reloaded before the popup opens again.
			this.AddTransition<Closet, GetDungeonConditions>((int)StateEvent.Finished); // 装備をつけ外し
			this.AddTransition<Help, QuestDetail>((int)StateEvent.Finished);

			// Quick enter path: raid check, release choice, faith set registration, maintenance
			// check, then the connection.
			this.AddTransition<CheckRaidCondition, RaidReleaseSelect>((int)StateEvent.Finished);
			this.AddTransition<CheckRaidCondition, QuestDetail>((int)StateEvent.Error);

			this.AddTransition<RaidReleaseSelect, RegisterFaithSet>((int)StateEvent.Finished);

			this.AddTransition<RegisterFaithSet, CheckQuestMaintenanceForQuickEnter>((int)StateEvent.Finished);
			this.AddTransition<RegisterFaithSet, QuestDetail>((int)StateEvent.Error);

			// Maintenance leads to a popup that sends the user home, so there is no way back from
			// it.
			this.AddTransition<CheckQuestMaintenanceForQuickEnter, ConnectPhotonForQuickEnter>((int)StateEvent.Finished);
			this.AddTransition<CheckQuestMaintenanceForQuickEnter, QuestMaintenance>((int)StateEvent.QuestMaintenance);

			this.AddTransition<ConnectPhotonForQuickEnter, GotoNextScene>((int)StateEvent.Finished);
			this.AddTransition<ConnectPhotonForQuickEnter, QuestDetail>((int)StateEvent.Error);
			this.AddTransition<ConnectPhotonForQuickEnter, ExitScene>((int)StateEvent.Exit);

			// The lobby connection has only a Finished branch.
			this.AddTransition<ConnectPhotonForRoomSelect, RoomSelect>((int)StateEvent.Finished);

			// Room select loops through SavePhotonServer after a server change, and goes back to
			// the members entrance when closed.
			this.AddTransition<RoomSelect, CheckQuestMaintenanceForRoomSelect>((int)StateEvent.JoinPhotonRoom);
			this.AddTransition<RoomSelect, SavePhotonServer>((int)StateEvent.SavePhotonServer);
			this.AddTransition<RoomSelect, MembersEntrance>((int)StateEvent.MembersEntrance);

			this.AddTransition<SavePhotonServer, RoomSelect>((int)StateEvent.Finished);

			this.AddTransition<CheckQuestMaintenanceForRoomSelect, JoinPhotonRoom>((int)StateEvent.Finished);
			this.AddTransition<CheckQuestMaintenanceForRoomSelect, QuestMaintenance>((int)StateEvent.QuestMaintenance);

			this.AddTransition<JoinPhotonRoom, GotoNextScene>((int)StateEvent.Finished);
			this.AddTransition<JoinPhotonRoom, QuestDetail>((int)StateEvent.Error);
			this.AddTransition<JoinPhotonRoom, ExitScene>((int)StateEvent.Exit);

			// The content finder reaches the quick-enter maintenance check directly, so a
			// recruited room skips the raid check and faith set registration.
			this.AddTransition<MembersEntrance, ContentFinder>((int)StateEvent.ContentFinder);
			this.AddTransition<MembersEntrance, ConnectPhotonForRoomSelect>((int)StateEvent.RoomSelect);
			this.AddTransition<MembersEntrance, QuestDetail>((int)StateEvent.Finished);

			this.AddTransition<ContentFinder, CheckQuestMaintenanceForQuickEnter>((int)StateEvent.QuickEnter);
			this.AddTransition<ContentFinder, MembersEntrance>((int)StateEvent.Finished);

			// The stamina shortage popup can branch to recovery, and both branches end back at
			// QuestDetail.
			this.AddTransition<QuestDetailError, QuestDetail>((int)StateEvent.Finished);
			this.AddTransition<QuestDetailError, StaminaRecovery>((int)StateEvent.StaminaRecovery);

			this.AddTransition<StaminaRecovery, QuestDetail>((int)StateEvent.Finished);

			// 遷移開始状態を設定する
			this.SetStartState<Initialize>();
		}

		/// <summary>
		/// CONNECT_PHOTON_SCENE取得
		/// </summary>
		/// <returns></returns>
		private CpConnectPhotonSceneFsm GetConnectPhotonSceneFsm()
		{
			// Searches the loaded objects only while nothing is cached, so every call repeats the
			// search until a connection scene exists.
			if (this.connect_photon_scene_ == null)
			{
				this.connect_photon_scene_ = GameObject.FindObjectOfType<CpConnectPhotonSceneFsm>();
			}

			return this.connect_photon_scene_;
		}

		/// <summary>
		/// 切断されていなければ切断する
		/// <para>接続していなければ切断する</para>
		/// </summary>
		private void TerminatePhoton()
		{
			// CONNECT_PHOTON_SCENEを消す(破棄)
			if (this.GetConnectPhotonSceneFsm() != null)
			{
				// Pops the connection scene before disconnecting; the disconnect is skipped while
				// the peer is still in its freshly created state.
				this.GetConnectPhotonSceneFsm().ThisPopScene();
			}

			// 切断されていなければ切断する
			if (PhotonNetwork.networkingPeer.State != ClientState.PeerCreated)
			{
				// 接続していれば切断する
				PhotonNetwork.Disconnect();
			}
		}

		/// <summary> イベントフラグ更新リクエスト送信 </summary>
		public void SaveEventFlg(Action complete_callback = null)
		{
			// The loading overlay covers the request and is hidden before either outcome is
			// handled.
			this.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
			// A null callback becomes a no-op so the success branch can always invoke it.
			complete_callback = complete_callback ?? CpChopinGameUtility.DummyFunction;

			// CheckError済
			this.RequestEventFlgSave((result, result_message) =>
			{
				this.GetCommonLoading().Hide();
				if (result)
				{
					complete_callback();
				}
				else
				{
					// On failure the popup button calls this method again with the same callback,
					// so the request repeats until it succeeds, and complete_callback runs only
					// after a success.
					this.ShowCommonPopS1Btn(result_message, () => this.SaveEventFlg(complete_callback));
				}
			});
		}

		#region State
		/// <summary>
		/// Lets the flow go on only when the equipment limit is strictly above the count held. With
		/// a limit of 300 and 300 items held, a popup shows and the scene fades out to home. No
		/// event is sent on that branch, so the machine stays in this state.
		/// </summary>
		protected class CheckEquipmentPossessionOver : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				var fsm = (CpQuestDetailScene)this.Owner;
				var game_main = fsm.GetGameMain();

				if (game_main.UserInfo.MaxEquipmentCount > game_main.UserInfo.EquipmentContainer.EquipmentCount)
				{
					this.Fsm.SendEvent((int)StateEvent.Finished);
				}
				else
				{
					fsm.ShowCommonPopS1Btn("装備品の所持枠がいっぱいです\nホームに戻ります", () =>
					{
						fsm.FadeOut(() => fsm.StartScene(CpSceneDatTableData.KEY.HOME));
					});
				}
			}
		}

		/// <summary>
		/// Maintenance check on the room-select path. This path has already connected through
		/// ConnectPhotonForRoomSelect, so on failure the connection is torn down first.
		/// </summary>
		protected class CheckQuestMaintenanceForRoomSelect : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestDetailScene fsm_;

			public override void Enter()
			{
				this.fsm_ = this.Owner as CpQuestDetailScene;
				this.fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				// The request carries no fields; OnResponse_CheckMaintenance handles the reply.
				GenericClient<CheckMaintenanceRequest, CheckMaintenanceResponse>.DoRequest(
					(request) => { }, this.OnResponse_CheckMaintenance, true);
			}

			private void OnResponse_CheckMaintenance(CheckMaintenanceResponse response)
			{
				this.fsm_.GetCommonLoading().Hide();

				// Any result other than SUCCESS counts as maintenance, and response.detail goes
				// along as the message for QuestMaintenance.
				if (response.result != (int)ApiResult.SUCCESS)
				{
					fsm_.TerminatePhoton();
					// メンテナンス中.
					this.Fsm.SendEvent((int)StateEvent.QuestMaintenance, response.detail);
					return;
				}

				// 成功
				this.Fsm.SendEvent((int)StateEvent.Finished);
			}
		}
		/// <summary>
		/// Same check for the quick-enter path; here the connection is only made after this state,
		/// so nothing has to be torn down on failure.
		/// </summary>
		protected class CheckQuestMaintenanceForQuickEnter : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestDetailScene fsm_;

			public override void Enter()
			{
				this.fsm_ = this.Owner as CpQuestDetailScene;
				this.fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				GenericClient<CheckMaintenanceRequest, CheckMaintenanceResponse>.DoRequest(
					(request) => { }, this.OnResponse_CheckMaintenance, true);
			}

			private void OnResponse_CheckMaintenance(CheckMaintenanceResponse response)
			{
				this.fsm_.GetCommonLoading().Hide();
				
				if (response.result != (int)ApiResult.SUCCESS)
				{
					// メンテナンス中.
					this.Fsm.SendEvent((int)StateEvent.QuestMaintenance, response.detail);
					return;
				}

				// 成功
				this.Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// A non-raid dungeon passes at once. For a raid, the server checks the user's raid boss
		/// condition id; a failure shows its detail and goes back to QuestDetail through Error.
		/// </summary>
		protected class CheckRaidCondition : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				var fsm = (CpQuestDetailScene)this.Owner;

				if (!fsm.IsRaidDungeon)
				{
					this.Fsm.SendEvent((int)StateEvent.Finished);
					return;
				}

				GenericClient<CheckRaidConditionRequest, CheckRaidConditionResponse>.DoRequest((request) =>
				{
					request.userRaidBossConditionId = fsm.RaidInfo.UserRaidBossConditionId;

				},
				delegate (CheckRaidConditionResponse response)
				{
					if (response.result != (int)ApiResult.SUCCESS)
					{
						fsm.ShowCommonPopS1Btn(response.detail, () => this.Fsm.SendEvent((int)StateEvent.Error));
					}
					else
					{
						this.Fsm.SendEvent((int)StateEvent.Finished);
					}
				}, true);
			}
		}

		/// <summary>
		/// Shows a one-time tutorial popup the first time a quest that costs stamina is opened. For
		/// example, a StaminaNumber of 0 or a flag that is already set skips straight to Finished.
		/// </summary>
		protected class CheckSubTutorial : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private readonly string kEventFlagSearchKey = "QUEST_USE_BP";
			private readonly string kPopupSearchKey = "QUEST_USE_BP";

			public override void Enter()
			{
				var scene = (CpQuestDetailScene)this.Owner;

				if (scene.DungeonData.StaminaNumber <= 0 || CpGameEventFlagAccessor.GetFlag(this.kEventFlagSearchKey))
				{
					this.Fsm.SendEvent((int)StateEvent.Finished);
					return;
				}

				// The flag is set locally before it is saved. SaveEventFlg retries until the save
				// succeeds, so the popup appears only after the server has the flag.
				CpGameEventFlagAccessor.SetFlag(this.kEventFlagSearchKey, true);
				scene.SaveEventFlg(() =>
				{
					scene.ShowTutorialPopup(this.kPopupSearchKey, () => this.Fsm.SendEvent((int)StateEvent.Finished));
				});
			}
		}

		/// <summary>
		/// Opens the closet limited to equipping. Its completion raises Finished, which the table
		/// routes to GetDungeonConditions so the data is fetched again.
		/// </summary>
		protected class Closet : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				var scene = (CpQuestDetailScene)this.Owner;

				var closet_param = new CpClosetSceneFsm.SceneStartParameter()
				{
					CompleteCallback = () => { this.Fsm.SendEvent((int)StateEvent.Finished); },
				};
				closet_param.UseEquippingOnly();
				scene.PushScene(CpSceneDatTableData.KEY.CLOSET, closet_param);
			}
		}

		///<summary>
		///高速クエスト予約
		///マッチングリトライ
		///ルームから抜けてルーム作成・参加
		///キャベ一覧
		///フレンド一覧
		///</summary>
		protected class ConnectPhotonForQuickEnter : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// Kept so that OnComplete_Connection, which runs later from the connection scene, can
			/// reach the scene.
			/// </summary>
			private CpQuestDetailScene scene_ = null;

			public override void Enter()
			{
				this.scene_ = (CpQuestDetailScene)this.Owner;
				var game_main = this.scene_.GetGameMain();

				// Adventure quests need no network session, so they go straight to GotoNextScene
				// without pushing the connection scene.
				if (this.scene_.DungeonData.Type == (int)WorldDungeonTable.DUNGEON_TYPE.ADVENTURE_QUEST)
				{
					this.Fsm.SendEvent((int)StateEvent.Finished);
					return;
				}

				// 通信中
				this.scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				// 接続時に毎回渡す情報(基本的にサーバーへの要求は無い前提)
				var connect_paramater = new CpConnectPhotonSceneFsm.CpConnectPhotonParamater()
				{
					MapAssetID = this.scene_.DungeonData.FieldMapAssetId.ToString(),
					UserName = game_main.UserInfo.UserName.Value,
					EndCallback = this.OnComplete_Connection,
					FinderId = scene_.ContentFinderId,
					UserRaidBossConditionId = scene_.RaidInfo.UserRaidBossConditionId,
				};

				// Maps the entry type to the connection scene's next state; only the raid case
				// also names a room, taken from the raid's connection info. A QuickEnterType value
				// outside these four cases leaves NextState at the parameter's default.
				switch (this.scene_.QuickEnterType)
				{
					case QUICK_ENTER_TYPE.JOIN_ROOM: // 高速クエスト予約
						connect_paramater.NextState = CpConnectPhotonSceneFsm.NEXT_STATE.Default;
						break;

					case QUICK_ENTER_TYPE.CREATE_ROOM: // メンバー募集
						connect_paramater.NextState = CpConnectPhotonSceneFsm.NEXT_STATE.ContentFinder;
						break;

					case QUICK_ENTER_TYPE.SOLO_ROOM: // ソロ
						connect_paramater.NextState = CpConnectPhotonSceneFsm.NEXT_STATE.Solo;
						break;

					case QUICK_ENTER_TYPE.RAID_ROOM: // レイドクエスト
						connect_paramater.NextState = CpConnectPhotonSceneFsm.NEXT_STATE.Raid;
						connect_paramater.SelectRoomName = this.scene_.RaidInfo.ConnectInfo.Room;
						break;
				}

				// The connection scene reports back through EndCallback, which is
				// OnComplete_Connection.
				this.scene_.PushScene(CpSceneDatTableData.KEY.CONNECT_PHOTON, connect_paramater);
			}

			/// <summary>
			/// A result_code of 0 means success and leads to GotoNextScene. Any other value tears
			/// the connection down, then either exits with result false or goes back to
			/// QuestDetail, depending on IsConnectPhotonErrorExit.
			/// </summary>
			private void OnComplete_Connection(int result_code)
			{
				this.scene_.GetCommonLoading().Hide();

				if (result_code != 0)
				{
					this.scene_.TerminatePhoton();

					if (this.scene_.SceneParam.IsConnectPhotonErrorExit)
					{
						this.Fsm.SendEvent((int)StateEvent.Exit, false);
					}
					else
					{
						this.Fsm.SendEvent((int)StateEvent.Error);
					}
				}
				else
				{
					this.Fsm.SendEvent((int)StateEvent.Finished);
				}
			}
		}

		/// <summary>
		/// Connects only as far as the lobby and reports through ConnectedLobby. The connection
		/// scene stays pushed, so JoinPhotonRoom can reuse it later through
		/// GetConnectPhotonSceneFsm.
		/// </summary>
		protected class ConnectPhotonForRoomSelect : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestDetailScene fsm_ = null;

			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestDetailScene;
				var game_main = fsm_.GetGameMain();

				// 通信中
				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				// 接続時に毎回渡す情報(基本的にサーバーへの要求は無い前提)
				var connect_paramater = new CpConnectPhotonSceneFsm.CpConnectPhotonParamater();
				connect_paramater.MapAssetID = fsm_.DungeonData.FieldMapAssetId.ToString();
				connect_paramater.UserName = game_main.UserInfo.UserName.Value;
				connect_paramater.NextState = CpConnectPhotonSceneFsm.NEXT_STATE.RoomSelect;
				connect_paramater.ConnectedLobby = this.OnComplete_ConnectLobby;

				fsm_.PushScene(CpSceneDatTableData.KEY.CONNECT_PHOTON, connect_paramater);
			}

			/// <summary>
			/// Hides the loading overlay shown in Enter, then moves on to RoomSelect.
			/// </summary>
			private void OnComplete_ConnectLobby()
			{
				fsm_.GetCommonLoading().Hide();
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Opens the content finder in recruiting mode for the area and dungeon that Initialize
		/// stored in BattleSceneInfo.
		/// </summary>
		protected class ContentFinder : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestDetailScene fsm_ = null;

			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestDetailScene;
				var game_main = fsm_.GetGameMain();

				ContentFinderSceneFsm.ContentFinderSceneParam param = new ContentFinderSceneFsm.ContentFinderSceneParam();
				param.WorldAreaID = game_main.BattleSceneInfo.WorldAreaData.AreaId;
				param.WorldDungeonID = game_main.BattleSceneInfo.WorldDungeonData.WorldDungeonId;
				param.NextState = ContentFinderSceneFsm.NEXT_STATE.Recruiting;
				param.Callback = this.OnComplete_ContentFinder;

				fsm_.PushScene(CpSceneDatTableData.KEY.CONTENTS_FINDER, param);
			}

			/// <summary>
			/// Failed or Cancel returns to MembersEntrance. Any other code stores the finder id,
			/// marks the entry as CREATE_ROOM and raises QuickEnter, which the connection scene
			/// turns into its ContentFinder next state.
			/// </summary>
			private void OnComplete_ContentFinder(int result_code, int finder_id)
			{
				if (result_code == (int)ContentFinderSceneFsm.CALLBACK_CODE.Failed || result_code == (int)ContentFinderSceneFsm.CALLBACK_CODE.Cancel)
				{
					Fsm.SendEvent((int)StateEvent.Finished);
				}
				else
				{
					fsm_.ContentFinderId = finder_id;
					fsm_.QuickEnterType = QUICK_ENTER_TYPE.CREATE_ROOM;

					Fsm.SendEvent((int)StateEvent.QuickEnter);
				}
			}
		}

		/// <summary>
		/// Ends the scene and reports the result to the caller.
		/// </summary>
		protected class ExitScene : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestDetailScene scene_ = null;
			/// <summary>
			/// Defaults to true; it is overwritten only when the Exit event carries a parameter.
			/// </summary>
			private bool quest_detail_result_ = true;

			public override void Enter()
			{
				this.scene_ = (CpQuestDetailScene)this.Owner;
				// The error paths send Exit with false. A parameter that is present but not a bool
				// would make this cast throw.
				this.quest_detail_result_ = (this.scene_.state_machine_.TransitionParameter != null) ? (bool)this.scene_.state_machine_.TransitionParameter : this.quest_detail_result_;
				this.scene_.StartCoroutineCall(this.PopSceneCoroutine());
			}

			/// <summary>
			/// Waits until this scene is on top again, for example after the connection scene is
			/// popped, then pops itself and calls CancelCallback. The callback is replaced by a
			/// no-op right after, so a later exit cannot report twice.
			/// </summary>
			private IEnumerator PopSceneCoroutine()
			{
				while (!(this.scene_.GetGameMain().TopScene is CpQuestDetailScene))
				{
					yield return null;
				}

				this.scene_.PopScene();
				this.scene_.SceneParam.CancelCallback(this.quest_detail_result_);

				// 何度も呼ばれないように空のメソッドをセット
				this.scene_.SceneParam.CancelCallback = (result) => { };
			}
		}

		/// <summary>
		/// Uses the server's detail string when the failing fetch passed one with Error, otherwise
		/// the generic network message, and then exits with result false.
		/// </summary>
		protected class GetDataApiError : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				var scene = (CpQuestDetailScene)this.Owner;

				var error_mag = scene.state_machine_.TransitionParameter as string ?? scene.GetNetworkErrMsg();
				scene.ShowCommonPopS1Btn(error_mag, () => { this.Fsm.SendEvent((int)StateEvent.Exit, false); });
			}
		}

		/// <summary>
		/// First of the four fetches; it is also where the flow comes back to after the closet.
		/// </summary>
		protected class GetDungeonConditions : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				var fsm = (CpQuestDetailScene)this.Owner;

				fsm.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				GenericClient<GetQuestDungeonConditionsRequest, GetQuestDungeonConditionsResponse>.DoRequest(
					(request) =>
					{
						request.world_area_id = fsm.AreaData.WorldAreaId;
						request.world_dungeon_id = fsm.DungeonData.WorldDungeonId;
					},
					(response) =>
					{
						fsm.GetCommonLoading().Hide();

						if (response.result != (int)ApiResult.SUCCESS)
						{
							this.Fsm.SendEvent((int)StateEvent.Error, response.detail);
							return;
						}

						// Stores the conditions that QuestDetail checks before any entry button
						// proceeds.
						fsm.ConditionDataList = response.dungeonConditionsList;
						this.Fsm.SendEvent((int)StateEvent.Finished);
					}, true);
			}
		}

		/// <summary>
		/// Fetches the pickup enemy data keyed by dungeon id, keeping only the first entry of the
		/// list.
		/// </summary>
		protected class GetEnemyPickupData : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestDetailScene fsm_ = null;

			public override void Enter()
			{
				this.fsm_ = (CpQuestDetailScene)this.Owner;

				this.fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				GenericClient<GetEnemyPickupDataRequest, GetEnemyPickupDataResponse>.DoRequest(
					(request) =>
					{
						//// 0:味方, 1:イベント, 2:クエスト
						request.argType = 2;
						request.targetId = this.fsm_.DungeonData.WorldDungeonId;
					},
					(response) => this.OnResponse_GetEnemyPickupData(response), true);
			}

			private void OnResponse_GetEnemyPickupData(GetEnemyPickupDataResponse response)
			{
				fsm_.GetCommonLoading().Hide();

				if (response.result != (int)ApiResult.SUCCESS)
				{
					this.Fsm.SendEvent((int)StateEvent.Error, response.detail);
					return;
				}

				// FirstOrDefault leaves EnemyPickupData null when the list is empty.
				this.fsm_.EnemyPickupData = response.enemyPickupList.FirstOrDefault();
				this.Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Builds the reward list shown in the popup from the server's clear rewards for this
		/// dungeon.
		/// </summary>
		protected class GetQuestClearRewardList : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestDetailScene fsm_ = null;

			public override void Enter()
			{
				this.fsm_ = this.Owner as CpQuestDetailScene;

				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				GenericClient<GetQuestClearRewardListRequest, GetQuestClearRewardListResponse>.DoRequest(
					(request) => { request.world_dungeon_id = this.fsm_.DungeonData.WorldDungeonId; },
					(response) => this.OnResponse_GetQuestClearRewardList(response), true);
			}

			private void OnResponse_GetQuestClearRewardList(GetQuestClearRewardListResponse response)
			{
				fsm_.GetCommonLoading().Hide();

				if (response.result != (int)ApiResult.SUCCESS)
				{
					this.Fsm.SendEvent((int)StateEvent.Error, response.detail);
					return;
				}

				// A new list on every fetch, so entries do not pile up when the chain reruns after
				// the closet.
				this.fsm_.QuestClearRewardDataList = new List<CpRewardData>();
				foreach (var reward_data in response.questClearRewardList)
				{
					// Rewards in the status-up category are left out of the list.
					if (reward_data.acid == (int)EnumDefine.ASSET_CATEGORY.STATUS_UP)
					{
						continue; // 限界突破素材非表示.
					}
					this.fsm_.QuestClearRewardDataList.Add(new CpRewardData(reward_data.acid, reward_data.aid, reward_data.num));

					// While the tutorial is unfinished, each listed reward's ability is also
					// removed from the local ability container.
					if (!this.fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
					{
						this.fsm_.GetGameMain().UserInfo.AbilityContainer.RemoveAbility(reward_data.aid, (EnumDefine.ASSET_CATEGORY)reward_data.acid);
					}
				}

				this.Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Loads the stamp card for this dungeon; its reply is stored as is, null included.
		/// </summary>
		protected class GetStampCardData : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestDetailScene fsm_ = null;

			public override void Enter()
			{
				this.fsm_ = (CpQuestDetailScene)this.Owner;

				this.fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				GenericClient<StampCardRequest, StampCardResponse>.DoRequest(
					(request) => { request.did = this.fsm_.DungeonData.WorldDungeonId; },
					(response) => this.OnResponse_GetStampCardData(response), true);
			}

			private void OnResponse_GetStampCardData(StampCardResponse response)
			{
				fsm_.GetCommonLoading().Hide();

				if (response.result != (int)ApiResult.SUCCESS)
				{
					this.Fsm.SendEvent((int)StateEvent.Error, response.detail);
					return;
				}

				this.fsm_.StampCardData = response.stampCard;
				this.Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		///<summary>次のシーンへ</summary>
		protected class GotoNextScene : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// Copies the selection into the shared BattleSceneInfo and then starts the quest
			/// scene. Solo mode holds only when the entry type is SOLO_ROOM.
			/// </summary>
			public override void Enter()
			{
				var scene = (CpQuestDetailScene)this.Owner;
				var game_main = scene.GetGameMain();
				var battle_scene_info = game_main.BattleSceneInfo;

				battle_scene_info.WorldData = scene.WorldData;
				battle_scene_info.WorldAreaData = scene.AreaData;
				battle_scene_info.WorldDungeonData = scene.DungeonData;
				// IsClear is worked out again here from master data, overwriting the value
				// Initialize took from the user's clear container.
				battle_scene_info.IsClear = game_main.MasterData.CheckClearedDungeon(scene.DungeonData.WorldDungeonId);
				battle_scene_info.IsSoloMode = scene.QuickEnterType == QUICK_ENTER_TYPE.SOLO_ROOM;
				battle_scene_info.RaidInfo = scene.RaidInfo;

				scene.FadeOut(() =>
				{
					// Loading and tips are shown after the fade so they cover the scene switch.
					scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
					scene.GetCommonTips().Show(scene.GetGameMain().UserInfo.UserLv.Value, -1, CpCommonPopTips.CpBaseType.Transparent);
					// IsUsedContentFinder is true only for a finder id above 0; with the default 0
					// it is false.
					scene.StartScene(CpSceneDatTableData.KEY.QUEST_ADV, new CpQuestAdvScene.CpSceneStartInfo()
					{
						SelectedDungeonId = scene.DungeonData.WorldDungeonId,
						IsUsedContentFinder = scene.ContentFinderId > 0,
					});
				});
			}
		}

		/// <summary>
		/// Turns off the popup's back-key close while help is shown and turns it back on when help
		/// closes, before returning to QuestDetail.
		/// </summary>
		protected class Help : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				var fsm = (CpQuestDetailScene)this.Owner;

				fsm.QuestDetailUi.IsEnableBackKeyClose = false;
				fsm.ShowHelpDetail(HelpTablePeer.KEY.WHIAT_IS_STATUS_SYNC_77, () =>
				{
					fsm.QuestDetailUi.IsEnableBackKeyClose = true;
					Fsm.SendEvent((int)StateEvent.Finished);
				});
			}
		}

		protected class Initialize : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				var scene = (CpQuestDetailScene)this.Owner;
				var game_main = scene.GetGameMain();
				var user_info = game_main.UserInfo;

				// Takes the start parameter and clears StartParameter so it is not read twice.
				scene.SceneParam = scene.StartParameter as SceneParameter ?? new SceneParameter();
				scene.StartParameter = null;

				WorldTable.WorldData world_data = null;
				WorldAreaTable.WorldAreaData area_data = null;
				WorldDungeonTable.WorldDungeonData dungeon_data = null;
				// Resolves the world, area and dungeon rows from the dungeon id through out
				// parameters; the later lines use DungeonData without a null check.
				game_main.MasterData.FindDungeonId(scene.SceneParam.SelectedDungeonId, out world_data, out area_data, out dungeon_data);

				scene.WorldData = world_data;
				scene.AreaData = area_data;
				scene.DungeonData = dungeon_data;
				scene.RaidInfo = scene.SceneParam.SelectedRaidInfo;
				// The raid flag comes only from the RaidInfo given by the caller, which is the
				// empty default when the caller gave none.
				scene.IsRaidDungeon = scene.RaidInfo.IsValid();

				// Fills BattleSceneInfo now, so ContentFinder can read the area and dungeon from
				// it before GotoNextScene runs.
				game_main.BattleSceneInfo.IsClear = user_info.DungeonClearContainer.CheckClearedDungeon(scene.DungeonData.WorldDungeonId);
				game_main.BattleSceneInfo.WorldData = scene.WorldData;
				game_main.BattleSceneInfo.WorldAreaData = scene.AreaData;
				game_main.BattleSceneInfo.WorldDungeonData = scene.DungeonData;

				// 詳細UI
				if (scene.QuestDetailUi == null)
				{
					// The render-order call and the foreground canvas placement come before
					// Closed(), so the popup is in place and starts in its closed state;
					// QuestDetail opens it through IsOpened.
					scene.QuestDetailUi = GameObject.Instantiate(scene.quest_detail_ui_base_) as CpQuestDetailPopup;
					scene.QuestDetailUi.EnableUiRenderOrder(false);
					scene.AddForeGroundCanvas(scene.QuestDetailUi);
					scene.QuestDetailUi.Closed();
				}

				// ルーム選択
				if (scene.QuestRoomSelectUi == null)
				{
					scene.QuestRoomSelectUi = GameObject.Instantiate(scene.quest_room_select_ui_base_) as CpQuestRoomSelectItem;
					scene.AddForeGroundCanvas(scene.QuestRoomSelectUi);
					scene.QuestRoomSelectUi.Closed();
				}

				// メンバー募集入り口
				if (scene.QuestMembersEntranceUi == null)
				{
					scene.QuestMembersEntranceUi = GameObject.Instantiate(scene.quest_members_entrance_ui_base_) as CpQuestMembersEntrance;
					scene.AddForeGroundCanvas(scene.QuestMembersEntranceUi);
					scene.QuestMembersEntranceUi.Closed();
				}

				// The faith set selection starts from the character's current set number.
				scene.SelectedFaithSetInfo = user_info.FaithSetContainer.GetFaithSetInfo(user_info.CurrentCharacter.CurrentFaithSetNo.Value);

				// Runs the caller's callback once, then replaces it so a later run cannot call it
				// again.
				scene.SceneParam.InitializedCallback();
				scene.SceneParam.InitializedCallback = CpChopinGameUtility.DummyFunction;

				this.Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		///<summary>
		///クリックしたルームに入室
		///キャベ一覧から
		///フレンド一覧から
		///</summary>
		protected class JoinPhotonRoom : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestDetailScene scene_ = null;
			
			/// <summary>
			/// Joining reuses the connection scene that ConnectPhotonForRoomSelect pushed instead
			/// of pushing a new one.
			/// </summary>
			public override void Enter()
			{
				this.scene_ = (CpQuestDetailScene)this.Owner;

				// 通信中
				this.scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				// The room name is the lobby name, an underscore and the room id; a lobby named L
				// and room 12 give L_12.
				string join_room = PhotonNetwork.lobby.Name + "_" + this.scene_.SelectedRoomId;

				// Setting the callback, the RoomSelect flag and the room name on the live
				// connection scene hands the join over to it, and it reports through
				// OnComplete_Connection.
				this.scene_.GetConnectPhotonSceneFsm().InParamater.EndCallback = this.OnComplete_Connection;
				this.scene_.GetConnectPhotonSceneFsm().RoomSelect = true;
				this.scene_.GetConnectPhotonSceneFsm().JoinRoomName = join_room;
			}


			private void OnComplete_Connection(int result_code)
			{
				// The callback is cleared first, so later results from the connection scene no
				// longer reach this state.
				this.scene_.GetConnectPhotonSceneFsm().InParamater.EndCallback = null;
				this.scene_.GetCommonLoading().Hide();
				
				if (result_code != 0)
				{
					this.scene_.TerminatePhoton();

					if (this.scene_.SceneParam.IsConnectPhotonErrorExit)
					{
						this.Fsm.SendEvent((int)StateEvent.Exit, false);
					}
					else
					{
						this.Fsm.SendEvent((int)StateEvent.Error);
					}
				}
				else
				{
					this.Fsm.SendEvent((int)StateEvent.Finished);
				}
			}
		}

		/// <summary>
		/// Shows the members entrance panel, where the user can recruit through the content finder
		/// or pick a room.
		/// </summary>
		protected class MembersEntrance : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestDetailScene fsm_ = null;

			public override void Enter()
			{
				this.fsm_ = (CpQuestDetailScene)this.Owner;

				this.fsm_.QuestMembersEntranceUi.SetUp(this.fsm_.AreaData);

				// When the panel has to open, handlers are attached only after the open finishes;
				// when it is already open they are attached at once.
				if (!this.fsm_.QuestMembersEntranceUi.IsOpened)
				{
					this.fsm_.QuestMembersEntranceUi.Open(() => this.SetUiEvent());
				}
				else
				{
					this.SetUiEvent();
				}
			}

			/// <summary>
			/// Handlers are removed with -= so the next entry does not attach them twice, and the
			/// back-key callback is cleared.
			/// </summary>
			public override void Exit()
			{
				if (this.fsm_.QuestMembersEntranceUi != null)
				{
					this.fsm_.QuestMembersEntranceUi.OnClickWantedMembersButtonEvent -= this.OnClick_WantedMembersButton;
					this.fsm_.QuestMembersEntranceUi.OnClickSelectRoomButtonEvent -= this.OnClick_SelectRoomButton;
					this.fsm_.QuestMembersEntranceUi.OnClickCloseButtonEvent -= this.OnClick_CloseButton;
				}

				// 戻るボタン履歴削除
				this.fsm_.SetOnPressBackKeyCallback(null);
			}

			private void SetUiEvent()
			{
				this.fsm_.QuestMembersEntranceUi.OnClickWantedMembersButtonEvent += this.OnClick_WantedMembersButton;
				this.fsm_.QuestMembersEntranceUi.OnClickSelectRoomButtonEvent += this.OnClick_SelectRoomButton;
				this.fsm_.QuestMembersEntranceUi.OnClickCloseButtonEvent += this.OnClick_CloseButton;
				// 戻るボタンに追加
				this.fsm_.SetOnPressBackKeyCallback(this.OnClick_CloseButton);
			}

			/// <summary>
			/// The IsOpened guard drops clicks that arrive after a close has started, so only one
			/// event is sent.
			/// </summary>
			private void OnClick_WantedMembersButton()
			{
				if (!this.fsm_.QuestMembersEntranceUi.IsOpened)
				{
					return;
				}

				this.fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				this.fsm_.QuestMembersEntranceUi.Close(() => this.Fsm.SendEvent((int)StateEvent.ContentFinder));
			}

			private void OnClick_SelectRoomButton()
			{
				if (!this.fsm_.QuestMembersEntranceUi.IsOpened)
				{
					return;
				}

				this.fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				this.fsm_.QuestMembersEntranceUi.Close(() => this.Fsm.SendEvent((int)StateEvent.RoomSelect));
			}

			/// <summary>
			/// Closing goes back to QuestDetail with Finished.
			/// </summary>
			private void OnClick_CloseButton()
			{
				if (!this.fsm_.QuestMembersEntranceUi.IsOpened)
				{
					return;
				}

				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				fsm_.QuestMembersEntranceUi.Close(() => this.Fsm.SendEvent((int)StateEvent.Finished));
			}
		}

		/// <summary>
		/// Hub state that opens the detail popup and routes its buttons.
		/// </summary>
		protected class QuestDetail : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestDetailScene scene_ = null;
			private CpGameMain game_main_ = null;
			private CpUserInfo uset_info_ = null;

			public override void Enter()
			{
				this.scene_ = (CpQuestDetailScene)this.Owner;
				this.game_main_ = this.scene_.GetGameMain();
				this.uset_info_ = this.game_main_.UserInfo;

				// When the popup is closed, it is filled and opened, and its open callback raises
				// CheckSubTutorial. That state returns here with Finished, and on that second
				// entry the popup is open, so only then are the button handlers attached.
				if (!this.scene_.QuestDetailUi.IsOpened)
				{
					this.scene_.QuestDetailUi.SetUpStampButton(this.scene_.StampCardData != null);
					this.scene_.QuestDetailUi.SetUp(
						this.scene_.AreaData,
						this.scene_.DungeonData,
						this.scene_.EnemyPickupData,
						this.scene_.QuestClearRewardDataList,
						this.scene_.ConditionDataList,
						this.game_main_.MasterData.GetDungeonWinningData(this.scene_.DungeonData.WorldDungeonId),
						this.scene_.RaidInfo, // レイドクエストの場合は、引数内の設定が初期表示に影響するので、クエスト選択シーンから受け取った値で初期化する
						this.uset_info_,
						this.GetButtonViewType(), // 引数内の設定が初期表示に影響するので、常に最新の値で更新する
						this.CanUseSoloMode());
					this.scene_.QuestDetailUi.Open(() => this.Fsm.SendEvent((int)StateEvent.CheckSubTutorial));
				}
				else
				{
					this.SetUpButtonEvent();
				}
			}

			/// <summary>
			/// Clicks on the popup do nothing while any other state is active, because Exit swaps
			/// every handler for a no-op.
			/// </summary>
			public override void Exit()
			{
				// 戻るボタンの削除
				this.scene_.QuestDetailUi.OnClickHelpButton = CpChopinGameUtility.DummyFunction;
				this.scene_.QuestDetailUi.OnClickCloseButton = CpChopinGameUtility.DummyFunction;
				this.scene_.QuestDetailUi.OnClickEnterButton = CpChopinGameUtility.DummyFunction;
				this.scene_.QuestDetailUi.OnClickMembersEnterButton = CpChopinGameUtility.DummyFunction;
				this.scene_.QuestDetailUi.OnClickSoloButton            = CpChopinGameUtility.DummyFunction;
				this.scene_.QuestDetailUi.OnClickStampCardButton       = CpChopinGameUtility.DummyFunction;
				this.scene_.QuestDetailUi.OnClickClosetButton          = CpChopinGameUtility.DummyFunction;
				this.scene_.QuestDetailUi.OnSelectedReward = CpChopinGameUtility.DummyFunction;
				this.scene_.QuestDetailUi.OnSelectedFaithSet = CpChopinGameUtility.DummyFunction;
			}

			private void SetUpButtonEvent()
			{
				this.scene_.QuestDetailUi.OnClickHelpButton = this.OnClick_HelpButton;
				this.scene_.QuestDetailUi.OnClickCloseButton = this.OnClick_CloseButton;
				this.scene_.QuestDetailUi.OnClickEnterButton = this.OnClick_EnterButton;
				this.scene_.QuestDetailUi.OnClickMembersEnterButton = this.OnClick_MembersEnterButton;
				this.scene_.QuestDetailUi.OnClickSoloButton = this.OnClick_SoloButton;
				this.scene_.QuestDetailUi.OnClickStampCardButton = this.OnClick_StampCardButton;
				this.scene_.QuestDetailUi.OnClickClosetButton = this.OnClick_ClosetButton;
				this.scene_.QuestDetailUi.OnSelectedReward = this.OnSelected_Reward;
				this.scene_.QuestDetailUi.OnSelectedFaithSet = this.OnSelected_FaithSet;
			}

			/// <summary>
			/// True when any condition has is_challenge equal to 0; an empty list gives false.
			/// </summary>
			private bool IsNotMeetEnterCondisions()
			{
				return this.scene_.ConditionDataList.Any(data => data.is_challenge == 0);
			}

			/// <summary>
			/// A shortage only when stamina is strictly below the cost: stamina 9 against cost 10
			/// is short, 10 against 10 is not.
			/// </summary>
			private bool IsUserStaminaShortage()
			{
				return this.uset_info_.StaminaInfo.Stamina.Value < this.scene_.DungeonData.StaminaNumber;
			}

			private bool CanUseSoloMode()
			{
				// 引数のチェック不足あり
				return CpUtility.CheckBitFlag(this.scene_.DungeonData.PlaymodeType, (int)WorldDungeonTable.BATTLE_REQUIREMENT.SOLO);
			}

			/// <summary>
			/// Unlike CanUseSoloMode, this needs PlaymodeType to equal the SOLO value exactly, not
			/// just to contain that bit.
			/// </summary>
			private bool IsOnlySoloMode()
			{
				return this.scene_.DungeonData.PlaymodeType == (int)WorldDungeonTable.BATTLE_REQUIREMENT.SOLO;
			}

			/// <summary>
			/// The first match wins: tutorial, then adventure quest, then raid, then solo only,
			/// then default.
			/// </summary>
			private CpQuestDetailPopup.BUTTON_VIEW_TYPE GetButtonViewType()
			{
				if (!this.game_main_.UserInfo.IsFinishedTutorial)
				{
					return CpQuestDetailPopup.BUTTON_VIEW_TYPE.TUTORIAL;
				}
				else if (this.scene_.DungeonData.Type == (int)WorldDungeonTable.DUNGEON_TYPE.ADVENTURE_QUEST)
				{
					return CpQuestDetailPopup.BUTTON_VIEW_TYPE.ADV;
				}
				else if (this.scene_.IsRaidDungeon)
				{
					return CpQuestDetailPopup.BUTTON_VIEW_TYPE.RAID;
				}
				else if (this.IsOnlySoloMode())
				{
					return CpQuestDetailPopup.BUTTON_VIEW_TYPE.SOLO;
				}
				else
				{
					return CpQuestDetailPopup.BUTTON_VIEW_TYPE.DEFAULT;
				}
			}

			private void OnClick_EnterButton()
			{
				this.scene_.PlaySE(CpSoundEnum.kOkSoundId);

				// While the tutorial is unfinished, the enter button closes the popup and sends
				// Exit with no parameter, so the caller gets true.
				if (!this.game_main_.UserInfo.IsFinishedTutorial)
				{
					this.scene_.QuestDetailUi.Close(() => this.Fsm.SendEvent((int)StateEvent.Exit));
					return;
				}

				// The checks run after the popup has closed: entry conditions first, then stamina,
				// each sending its own error type.
				this.scene_.QuestDetailUi.Close(() => 
				{
					if (this.IsNotMeetEnterCondisions())
					{
						this.Fsm.SendEvent((int)StateEvent.Error, QuestDetailError.ERROR_TYPE.NOT_MEET_ENTER_CONDISIONS);
					}
					else if (this.IsUserStaminaShortage())
					{
						this.Fsm.SendEvent((int)StateEvent.Error, QuestDetailError.ERROR_TYPE.STAMINA_SHORTAGE);
					}
					else
					{
						// A raid dungeon enters its raid room; any other dungeon joins by quick
						// entry.
						this.scene_.QuickEnterType = this.scene_.IsRaidDungeon ? QUICK_ENTER_TYPE.RAID_ROOM : QUICK_ENTER_TYPE.JOIN_ROOM;
						this.Fsm.SendEvent((int)StateEvent.QuickEnter);
					}
				}); 
			}

			/// <summary>
			/// Same checks as the enter button, but it leads to MembersEntrance and leaves
			/// QuickEnterType as it is; ContentFinder sets it later if used.
			/// </summary>
			private void OnClick_MembersEnterButton()
			{
				this.scene_.PlaySE(CpSoundEnum.kOkSoundId);

				this.scene_.QuestDetailUi.Close(() =>
				{
					if (this.IsNotMeetEnterCondisions())
					{
						this.Fsm.SendEvent((int)StateEvent.Error, QuestDetailError.ERROR_TYPE.NOT_MEET_ENTER_CONDISIONS);
					}
					else if (this.IsUserStaminaShortage())
					{
						this.Fsm.SendEvent((int)StateEvent.Error, QuestDetailError.ERROR_TYPE.STAMINA_SHORTAGE);
					}
					else
					{
						this.Fsm.SendEvent((int)StateEvent.MembersEntrance);
					}
				});
				
			}

			/// <summary>
			/// Same checks as the enter button, with SOLO_ROOM as the entry type.
			/// </summary>
			private void OnClick_SoloButton()
			{
				this.scene_.PlaySE(CpSoundEnum.kOkSoundId);

				this.scene_.QuestDetailUi.Close(() =>
				{
					if (this.IsNotMeetEnterCondisions())
					{
						this.Fsm.SendEvent((int)StateEvent.Error, QuestDetailError.ERROR_TYPE.NOT_MEET_ENTER_CONDISIONS);
					}
					else if (this.IsUserStaminaShortage())
					{
						this.Fsm.SendEvent((int)StateEvent.Error, QuestDetailError.ERROR_TYPE.STAMINA_SHORTAGE);
					}
					else
					{
						this.scene_.QuickEnterType = QUICK_ENTER_TYPE.SOLO_ROOM;
						this.Fsm.SendEvent((int)StateEvent.QuickEnter);
					}
				});
			}

			/// <summary>
			/// Opens the stamp card while the popup stays open, so returning only reattaches the
			/// handlers.
			/// </summary>
			private void OnClick_StampCardButton()
			{
				this.scene_.PlaySE(CpSoundEnum.kOkSoundId);

				this.Fsm.SendEvent((int)StateEvent.StampCard);
			}

			private void OnClick_ClosetButton()
			{
				this.scene_.PlaySE(CpSoundEnum.kOkSoundId);

				this.scene_.QuestDetailUi.Close(() => this.Fsm.SendEvent((int)StateEvent.Closet));
			}

			/// <summary>
			/// The chosen reward travels as the transition parameter to RewardItemDetail.
			/// </summary>
			private void OnSelected_Reward(CpRewardData reward_data)
			{
				this.Fsm.SendEvent((int)StateEvent.RewardItemDetail, reward_data);
			}

			/// <summary>
			/// Only records the choice; RegisterFaithSet sends it to the server when entry starts.
			/// </summary>
			private void OnSelected_FaithSet(FaithSetInfo faith_set_info)
			{
				//同じのでなければ更新する
				if (this.scene_.SelectedFaithSetInfo.SetNo != faith_set_info.SetNo)
				{
					this.scene_.SelectedFaithSetInfo = faith_set_info;
				}
			}

			private void OnClick_CloseButton()
			{
				this.scene_.PlaySE(CpSoundEnum.kCancelSoundId);

				this.scene_.QuestDetailUi.Close(() => this.Fsm.SendEvent((int)StateEvent.Exit));
			}

			private void OnClick_HelpButton()
			{
				this.scene_.PlaySE(CpSoundEnum.kOkSoundId);

				this.Fsm.SendEvent((int)StateEvent.Help);
			}
		}

		protected class QuestDetailError : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private readonly string kTitle = "BP不足";
			private readonly string kOkButtonLabel = "BPを回復";
			private readonly string kCancelButtonLabel = "閉じる";

			/// <summary>
			/// Values that QuestDetail passes with Error to pick the popup text.
			/// </summary>
			public enum ERROR_TYPE
			{
				INVALID = 0,
				NOT_MEET_ENTER_CONDISIONS,
				STAMINA_SHORTAGE,
			}

			/// <summary>
			/// A null parameter means INVALID. That is what CheckRaidCondition, RegisterFaithSet
			/// and the connection failures produce when they send Error without a parameter, and it
			/// shows the generic network message.
			/// </summary>
			public override void Enter()
			{
				var fsm = (CpQuestDetailScene)this.Owner;
				var error_type = ERROR_TYPE.INVALID;
				if (fsm.state_machine_.TransitionParameter != null)
				{
					error_type = (ERROR_TYPE)fsm.state_machine_.TransitionParameter;
				}

				// A stamina shortage gets a two-button popup: one button goes to StaminaRecovery,
				// the other returns to QuestDetail.
				if (error_type == ERROR_TYPE.STAMINA_SHORTAGE)
				{
					fsm.ShowCommonPopS2Btn(this.kTitle, TextTablePeer.GetText(TextTablePeer.KEY.QUEST_23000),
						() => this.Fsm.SendEvent((int)StateEvent.StaminaRecovery),
						() => this.Fsm.SendEvent((int)StateEvent.Finished),
						this.kOkButtonLabel, this.kCancelButtonLabel, false, false);
				}
				else
				{
					string err_msg = fsm.GetNetworkErrMsg();
					if (error_type == ERROR_TYPE.NOT_MEET_ENTER_CONDISIONS)
					{
						err_msg = "クエスト挑戦条件を満たしていません";
					}
					fsm.ShowCommonPopS1Btn(err_msg, () => this.Fsm.SendEvent((int)StateEvent.Finished));
				}
			}
		}

		/// <summary>
		/// Shows the maintenance detail passed in, or the generic network message when none came,
		/// and then fades out to the home scene.
		/// </summary>
		protected class QuestMaintenance : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				var fsm = (CpQuestDetailScene)this.Owner;

				string err_msg = fsm.GetNetworkErrMsg();
				if (fsm.state_machine_.TransitionParameter != null)
				{
					err_msg = (string)fsm.state_machine_.TransitionParameter;
				}

				fsm.ShowCommonPopS1Btn(err_msg, () => fsm.FadeOut(() => fsm.StartScene(CpSceneDatTableData.KEY.HOME), false));
			}
		}

		// レイドボス用連絡ウィンドウ
		protected class RaidReleaseSelect : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// The release choice is asked only for a raid that the user reached themselves and
			/// whose release type is still NONE; every other case passes straight on.
			/// </summary>
			public override void Enter()
			{
				var scene = (CpQuestDetailScene)this.Owner;

				if (!scene.IsRaidDungeon)
				{
					Fsm.SendEvent((int)StateEvent.Finished);
					return;
				}

				if (!scene.RaidInfo.IsArrivalMyself)
				{
					Fsm.SendEvent((int)StateEvent.Finished);
					return;
				}

				if (scene.RaidInfo.ReleaseType != EnumDefine.QUEST_RAID_RELEASE_TYPE.NONE)
				{
					Fsm.SendEvent((int)StateEvent.Finished);
					return;
				}

				// The OK button opens the raid to all users with a rescue request; the other
				// button keeps it to the user alone with no request. Both buttons continue to
				// RegisterFaithSet.
				scene.ShowCommonPopS2Btn(TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10008), TextTablePeer.GetText(TextTablePeer.KEY.QUEST_RAID_RELEASE_TEXT), () =>
				{
					scene.RaidInfo.ReleaseType = EnumDefine.QUEST_RAID_RELEASE_TYPE.ALL_USERS;
					scene.RaidInfo.IsRescueRequest = true;

					Fsm.SendEvent((int)StateEvent.Finished);
				}, () =>
				{
					scene.RaidInfo.ReleaseType = EnumDefine.QUEST_RAID_RELEASE_TYPE.MYSELF_ONLY;
					scene.RaidInfo.IsRescueRequest = false;

					Fsm.SendEvent((int)StateEvent.Finished);
				}, TextTablePeer.GetText(TextTablePeer.KEY.QUEST_RAID_RELEASE_OK_LABEL), TextTablePeer.GetText(TextTablePeer.KEY.QUEST_RAID_RELEASE_NO_LABEL)
				, false, true);
			}
		}

		protected class RegisterFaithSet : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// Sends the chosen faith set only when it differs from the character's current one.
			/// </summary>
			public override void Enter()
			{
				var scene = (CpQuestDetailScene)Owner;
				var user_info = scene.GetGameMain().UserInfo;

				//選択した陣営が現在の陣営と同じならリクエストしない
				if (scene.SelectedFaithSetInfo.SetNo == user_info.CurrentCharacter.CurrentFaithSetNo.Value)
				{
					Fsm.SendEvent((int)StateEvent.Finished);
					return;
				}

				scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				GenericClient<FaithSetInfoRequest, FaithSetInfoResponse>.DoRequest(
				(request) =>
				{
					// act 1 with the chosen set number is the request shape used to register the
					// set.
					request.act = 1;
					request.setno = scene.SelectedFaithSetInfo.SetNo;
				}, delegate (FaithSetInfoResponse response)
				{
					scene.GetCommonLoading().Hide();

					if (response.result != (int)ApiResult.SUCCESS)
					{
						// A failure shows the detail and returns to QuestDetail, and the local set
						// number stays unchanged.
						scene.ShowCommonPopS1Btn(response.detail, () => Fsm.SendEvent((int)StateEvent.Error));
					}
					else
					{
						// Updates the local set number only after the server accepts the change.
						user_info.CurrentCharacter.CurrentFaithSetNo.Value = scene.SelectedFaithSetInfo.SetNo;
						Fsm.SendEvent((int)StateEvent.Finished);
					}
				}, true);
			}
		}

		protected class RewardItemDetail : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				var scene = (CpQuestDetailScene)this.Owner;
				// A missing parameter falls back to an empty CpRewardData so the detail call still
				// gets values.
				var reward_data = scene.state_machine_.TransitionParameter as CpRewardData ?? new CpRewardData();

				scene.ShowAssetDetail(
					reward_data.AssetCategory, reward_data.AssetId, reward_data.AssetNum,
					() => this.Fsm.SendEvent((int)StateEvent.Finished), reward_data.EquipmentStatusInfo.Element);
			}
		}

		/// <summary>
		/// Lists the rooms of the connected lobby and lets the user change server or pick a room.
		/// </summary>
		protected class RoomSelect : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestDetailScene fsm_ = null;

			// ルームの作成上限数
			private readonly int kRoomMaxCount = 100;
			// UIに設定できる上限の人数
			private readonly int kRoomMaxCountLimit = 999;

			public override void Enter()
			{
				// Server toggles and the room list are refreshed on every entry, including the
				// return from SavePhotonServer.
				this.fsm_ = this.Owner as CpQuestDetailScene;

				// サーバー最新化
				this.fsm_.QuestRoomSelectUi.SetToggleNum(this.fsm_.GetGameMain().GameLoginInfo.PhotonServerList, this.fsm_.GetGameMain().UserInfo.PhotonServerNo);
				// ルーム一覧
				this.fsm_.QuestRoomSelectUi.SetUp(this.fsm_.DungeonData.WorldDungeonName, this.fsm_.DungeonData.ElementId, PhotonNetwork.GetRoomList(), this.GetRoomMaxCount());

				// キャベ閉じている
				if (!this.fsm_.QuestRoomSelectUi.IsOpened)
				{
					this.fsm_.QuestRoomSelectUi.Open(() => { this.SetUpEvent(); });
				}
				else
				{
					this.SetUpEvent();
				}
			}

			/// <summary>
			/// Removing the handlers with -= keeps them from doubling when SavePhotonServer brings
			/// the flow back here.
			/// </summary>
			public override void Exit()
			{
				if (this.fsm_.QuestRoomSelectUi != null)
				{
					this.fsm_.QuestRoomSelectUi.OnClickToggle -= this.OnClick_PhotonServerToggle;
					this.fsm_.QuestRoomSelectUi.OnSelectedPhotonRoomCellEvent -= this.OnSelected_PhotnRoomCell;
					this.fsm_.QuestRoomSelectUi.OnClickCloseButtonEvent -= this.OnClick_CloseButton;
				}
			}

			private void SetUpEvent()
			{
				this.fsm_.QuestRoomSelectUi.OnClickToggle += this.OnClick_PhotonServerToggle;
				this.fsm_.QuestRoomSelectUi.OnSelectedPhotonRoomCellEvent += this.OnSelected_PhotnRoomCell;
				this.fsm_.QuestRoomSelectUi.OnClickCloseButtonEvent += this.OnClick_CloseButton;
			}

			private void OnUpdate_RoomList()
			{
				this.fsm_.QuestRoomSelectUi.UpdateRoomList(PhotonNetwork.GetRoomList());
			}

			/// <summary>
			/// Closing drops the lobby connection before going back to MembersEntrance.
			/// </summary>
			private void OnClick_CloseButton()
			{
				this.fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

				this.fsm_.TerminatePhoton();
				this.fsm_.QuestRoomSelectUi.Close(() => this.Fsm.SendEvent((int)StateEvent.MembersEntrance));
			}

			/// <summary>
			/// Back-key close is turned off before the save. The choice is stored on the scene and
			/// read by SavePhotonServer, which returns here with Finished.
			/// </summary>
			private void OnClick_PhotonServerToggle(int server_no)
			{
				this.fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				this.fsm_.SelectedPhotonSeverNo = server_no;
				this.fsm_.QuestRoomSelectUi.IsEnableBackKeyClose = false;
				this.Fsm.SendEvent((int)StateEvent.SavePhotonServer);
			}

			/// <summary>
			/// The picked room id is stored for JoinPhotonRoom, which runs after the maintenance
			/// check.
			/// </summary>
			private void OnSelected_PhotnRoomCell(int room_id )
			{
				this.fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				this.fsm_.SelectedRoomId = room_id;
				this.fsm_.QuestRoomSelectUi.Close(() => this.Fsm.SendEvent((int)StateEvent.JoinPhotonRoom));
			}

			/// <summary>
			/// The table value is raised to at least 100 and capped at 999: 50 gives 100, 500 stays
			/// 500, 2000 gives 999.
			/// </summary>
			private int GetRoomMaxCount()
			{
				int max_count = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.ROOM_SELECT_MAX);
				return Math.Min(this.kRoomMaxCountLimit, Math.Max(max_count, this.kRoomMaxCount));
			}
		}

		protected class SavePhotonServer : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestDetailScene fsm_ = null;
			private CpGameMain game_main_ = null;
			private CpUserInfo user_info_ = null;
			private PhotonServerData photon_server_data_ = null;

			/// <summary>
			/// Looks up the chosen server and sends a request only when its number differs from the
			/// user's current server; otherwise it returns at once.
			/// </summary>
			public override void Enter()
			{
				this.fsm_ = (CpQuestDetailScene)this.Owner;
				this.game_main_ = this.fsm_.GetGameMain();
				this.user_info_ = this.game_main_.UserInfo;

				// 選択したサーバー情報取得
				this.photon_server_data_ = this.GetPhotonServerData(this.fsm_.SelectedPhotonSeverNo);

				// サーバーが違えば保存する
				if (this.photon_server_data_.no != this.user_info_.PhotonServerNo)
				{
					// 通信中
					this.fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

					// サーバー選択
					GenericClient<SetPhotonServerRequest, SetPhotonServerResponse>.DoRequest(
						(request) => { request.server_id = this.photon_server_data_.server_id; },
						(response) => this.OnSetPhotonServerResponse(response), true);
				}
				else
				{
					this.Fsm.SendEvent((int)StateEvent.Finished);
				}
			}

			/// <summary>
			/// Success or failure, the flow returns to RoomSelect. On failure the detail is shown
			/// and the user's server data stays unchanged.
			/// </summary>
			public void OnSetPhotonServerResponse(SetPhotonServerResponse response)
			{
				// 通信中
				this.fsm_.GetCommonLoading().Hide();

				if (response.result != (int)ApiResult.SUCCESS)
				{
					this.fsm_.ShowCommonPopS1Btn(response.detail, () => this.Fsm.SendEvent((int)StateEvent.Finished));
					return;
				}

				// On success the user's server number, name and id are updated before the network
				// settings are touched.
				this.user_info_.PhotonServerNo = photon_server_data_.no;
				this.user_info_.PhotonServerName = photon_server_data_.name;
				this.user_info_.PhotonServerId = photon_server_data_.server_id;

				// The server id becomes the server address when self-hosted and the app id on the
				// cloud; other host types are left unchanged.
				if (PhotonNetwork.PhotonServerSettings.HostType == ServerSettings.HostingOption.SelfHosted)
				{
					PhotonNetwork.PhotonServerSettings.ServerAddress = user_info_.PhotonServerId;
				}
				else if (PhotonNetwork.PhotonServerSettings.HostType == ServerSettings.HostingOption.PhotonCloud)
				{
					PhotonNetwork.PhotonServerSettings.AppID = user_info_.PhotonServerId;
				}

				Fsm.SendEvent((int)StateEvent.Finished);
			}

			/// <summary>
			/// Returns the first server entry whose no matches, or null when none does.
			/// </summary>
			private PhotonServerData GetPhotonServerData(int server_num)
			{
				return this.game_main_.GameLoginInfo.PhotonServerList.Find(data => data.no == server_num);
			}
		}

		/// <summary>
		/// Pushes the recovery medicine scene and returns to QuestDetail when it completes.
		/// </summary>
		protected class StaminaRecovery : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				var scene = (CpQuestDetailScene)this.Owner;

				CpRecoveryMedicineUseFsm.CpSceneStartInfo info = new CpRecoveryMedicineUseFsm.CpSceneStartInfo();
				info.CompleteCallback = () => this.Fsm.SendEvent((int)StateEvent.Finished);
				scene.PushScene(CpSceneDatTableData.KEY.RECOVERY_MEDICINE_USE, info);
			}
		}

		///<summary>スタンプカードシーンへ</summary>
		protected class StampCardView : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// Input stays off from the push until the stamp card scene reports it has initialized,
			/// so no click reaches this scene in between.
			/// </summary>
			public override void Enter()
			{
				var fsm = (CpQuestDetailScene)this.Owner;

				fsm.EventSystem.enabled = false;

				fsm.PushScene(CpSceneDatTableData.KEY.STAMP_CARD,
					new CpStampCardFsm.SceneStartParameter()
					{
						StampCardData = fsm.StampCardData,
						InitializedCallback = () => fsm.EventSystem.enabled = true,
						CompleteCallback = () => this.Fsm.SendEvent((int)StateEvent.Finished),
					}
				);
			}
		}
		#endregion

		#region Enum
		/// <summary>
		/// Event ids sent through SendEvent as int; Finished is 0 and the rest follow in
		/// declaration order.
		/// </summary>
		private enum StateEvent : int
		{
			// 終了
			Finished = 0,
			// サブチュートリアル確認
			CheckSubTutorial,
			///<summary>報酬詳細</summary>
			RewardItemDetail,
			///<summary>スタンプカード</summary>
			StampCard,
			///<summary>よそおい</summary>
			Closet,
			///<summary>高速クエスト予約/メンバー募集</summary>
			QuickEnter,
			///<summary>ルーム選択</summary>
			RoomSelect,
			///<summary>メンバー募集入り口</summary>
			MembersEntrance,
			///<summary>ソロ</summary>
			Solo,
			///<summary>ヘルプ</summary>
			Help,
			///<summary>コンテンツファインダー</summary>
			ContentFinder,
			///<summary>回復薬使用</summary>
			StaminaRecovery,
			///<summary>選択したフォトンサーバ入替</summary>
			SavePhotonServer,
			///<summary>クリックしたルームに入室</summary>
			JoinPhotonRoom,
			///<summary>クエストメンテナンス</summary>
			QuestMaintenance,
			///<summary>
			///エラー
			///自分でExit送るのでExitと分ける
			///</summary>
			Error,
			///<summary>同じシーンを呼べない場合はシーン削除</summary>
			Exit,
		}

		/// <summary>
		/// Entry mode for quick enter; ConnectPhotonForQuickEnter turns each value into the
		/// connection scene's next state.
		/// </summary>
		public enum QUICK_ENTER_TYPE
		{
			///<summary>高速クエスト予約</summary>
			JOIN_ROOM,
			///<summary>メンバー募集</summary>
			CREATE_ROOM,
			///<summary>ソロ</summary>
			SOLO_ROOM,
			///<summary>レイドクエスト</summary>
			RAID_ROOM,
		}
		#endregion
	}
}
