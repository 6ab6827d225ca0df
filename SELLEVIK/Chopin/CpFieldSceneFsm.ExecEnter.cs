/*
 * Runs the field scene's exec state, where the player's character moves around the field until it
 * touches an enemy symbol and a battle starts. Enter caches the owning FSM and the game main, then
 * subscribes to battle finish, symbol hits, Photon disconnects, PUN events and gimmick taps. It
 * also resets the per-entry flags and sets up the UI according to the dungeon type. When a session
 * is resumed, Enter restores the lose count and the gimmicks, and can send a join request for the
 * saved battle session at once. A symbol hit leads through OnHitTrigger to a join request, and
 * BattleStart hides the field and hands control to the battle FSM. Exit removes the event and UI
 * hooks that Enter set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using UniRx;
using PhotonRx;
using UnityEngine.SceneManagement;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Audio;

namespace SELLEVIK.Chopin 
{
	/// <summary>
	/// フィールドシーン用 Finite State Machine 
	/// （サイコロの旅で言うところのコマの盤面）
	/// </summary>
	public partial class CpFieldSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		protected partial class ExecState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpTransitionEventListener, ICpChatEmotionListener, ICpAudioListener {

			/// <summary>
			/// fsm_ and main_fsm_ must be set first, because every later step reaches the scene,
			/// the network manager and the battle info through them.
			/// </summary>
			public override void Enter() {
				fsm_ = Owner as CpFieldSceneFsm ;
				main_fsm_ = fsm_.GetGameMain() ;

				fsm_.GetFooter().AddChatEmotionListener(this);

				// battle_ and tp_info_ are found by type among the loaded scene objects; battle_
				// is used just below to subscribe to OnBattleFinish, and later to receive the
				// session response and start battles.
				battle_ = UnityEngine.Object.FindObjectOfType<CpBattleSceneFsm>();
				tp_info_ = UnityEngine.Object.FindObjectOfType<CpUserTp>();

				if (PhotonNetwork.room != null)	//★バトル関連
				{
					PhotonNetwork.room.IsOpen = true;
				}

				CpCharacterModelContainer.Instance.ExpandCombatants();

				battle_.OnBattleFinish += OnBattleFinish;
				fsm_.GetPhotonNetworkManager().my_chara_.AI.OnHitTrigger += OnHitTrigger ;
				// ハピネス効果
				fsm_.GetHeader().SetHappyPowerBtnCallback(OnClickHappyPower);


				// Per-entry flags are reset on every Enter. do_start_effect_ true selects the
				// normal start path, and the resume branch below may clear it to go straight into
				// a battle.
				is_fadein_ = true ;
				fsm_.DoUseInput = false ;

				fsm_.is_battle_ = false ;

				do_start_effect_ = true ;

				do_judge_ = false ;
				do_after_judge_ = false ;
				join_battle_session_response_  = null ;

				ui_state_ = 0 ;
				fsm_.UseExecState = true ;

				lose_count_ = 0 ;

				// The table value is multiplied by 1000, so a stored 3 becomes 3000, while
				// auto_mode_battle_interval below keeps its table value unscaled.
				auto_mode_interval_ = ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.BATTLE_AUTO_BATTLE_INTERVAL) * 1000;


				//シンボルのモデルの生成された時の作り終わった後のイベント
				fsm_.FieldCharaModelCreater.OnComplete = (builder_data) => {
					fsm_.SetupGlowPlayerModel(builder_data.user_id_, builder_data.builder_ as CpCharacterModelBuilder);
				};

				auto_mode_battle_interval = ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.FIELD_AUTO_BATTLE_INTERVAL);

				// The disconnect handler stays subscribed until Exittype leaves None or a teleport
				// is in progress, and that condition is checked on every update. AddTo ties the
				// subscription to the player character's GameObject, so it is also disposed when
				// that object is destroyed.
				fsm_.OnDisconnectedFromPhotonAsObservable()
					.TakeUntil(Observable.EveryUpdate()
							  .Where(_ => fsm_.Exittype != CpFieldSceneFsm.ExitType.None || fsm_.GetPhotonNetworkManager ().IsTelepo == true)
				).Subscribe(x => {
					FailedToConnectedToPhoton();
				}).AddTo(fsm_.GetPhotonNetworkManager().my_chara_);

				MonitoringGroup();

				// The start jingle gets this state as its listener, so OnAudioStop is called back
				// when it stops; several branches below call OnAudioStop(null) directly instead of
				// waiting for that callback.
				start_se_ = fsm_.GetAudioManager().Create(string.Format("{0}.akb",CpSoundEnum.kSeFieldStartJing), 1073741824u);
				start_se_.SetListener(this);

				// -1 means no battle target; OnHitTrigger(int, int) refuses a new join while
				// BattleEnemyID is greater than 0.
				fsm_.FieldManager.BattleEnemyID = -1;
				do_battle_ = false;

				fsm_.GuidelineUI.SetIsTutorial(false);

				fsm_.LeavingLimitCount = clear_effect_wait_;

				// Resume path, which runs only when the battle info is flagged as a resume and an
				// init response exists.
				if (main_fsm_.BattleSceneInfo.IsResume && fsm_.InitResponse != null)
				{
					// Losses already spent come from the limit minus what is left; for example, a
					// limit of 3 with LeftLose 1 gives lose_count_ 2.
					lose_count_ = main_fsm_.BattleSceneInfo.WorldDungeonData.LoseLimit - fsm_.InitResponse.LeftLose;
					fsm_.QuestDetailUi.SetUpBattleLoseCount(lose_count_);

					GetQuestInfoResponse quest_info_response = main_fsm_.BattleSceneInfo.QuestInfoResponse;
					if (quest_info_response!=null)
					{
						// Each saved spawn entry is recreated as a gimmick at the transform of its
						// spawn-point locator.
						for (int i=0;i<quest_info_response.spawnList.Count;i++)
						{
							Transform t = fsm_.FieldManager.FieldEnemyManager.GetLocator(quest_info_response.spawnList[i].spawn_point);
							fsm_.FieldGimmickManager.CreateGimmick(1,
							                                       quest_info_response.spawnList[i].user_special_spawn_id,
							                                       quest_info_response.spawnList[i].rarity,
							                                       quest_info_response.spawnList[i].open_timing,
							                                       quest_info_response.spawnList[i].spawn_point,
																   t.position,
																   t.rotation);
						}
					}

					// The session and position are restored only while the quest still has time
					// left.
					if (fsm_.InitResponse.LeftTime > 0)
					{
						if (!string.IsNullOrEmpty(main_fsm_.BattleSceneInfo.BattleSessionId))
						{
							// Int32.Parse throws on a non-numeric session id; a parsed value of 0
							// or less is treated as no session.
							int session_id = Int32.Parse(main_fsm_.BattleSceneInfo.BattleSessionId);
							if (session_id > 0)
							{
								// The saved session is matched to a symbol by spawn id. On a
								// match, the fade and the start effect are skipped and
								// OnHitTrigger is called with join type 1 for that list index.
								int index = fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList.FindIndex(x => x.spawn_id_ == session_id);
								if (index != -1)
								{
									is_fadein_ = false;
									do_start_effect_ = false;

									OnHitTrigger(index, 1);
									OnAudioStop(null);
								}

							}
							else
							{
								OnAudioStop(null);
							}
						}
						else
						{
							OnAudioStop(null);
						}

						// A saved position of (0, 0) counts as none. Otherwise the 2D position is
						// applied as world x/z and sent to the other players as a RePosition event
						// with a MessagePack payload.
						if (fsm_.InitResponse.Position.x != 0.0 || fsm_.InitResponse.Position.y != 0.0f)
						{
							fsm_.GetPhotonNetworkManager().my_chara_.transform.position = new Vector3(fsm_.InitResponse.Position.x, 0.0f, fsm_.InitResponse.Position.y);
							System.IO.MemoryStream buff = new System.IO.MemoryStream();
							CpInazumaMsgPack.Pack(fsm_.InitResponse.Position, buff);
							CpPhotonServerRequest.OpGenericEventRequest(fsm_.GetPhotonNetworkManager ().photonview_.owner.ID,
							                                            CpPhotonServerRequest.GenericEventCode.RePosition, 0, string.Empty, buff.ToArray());
						}
					}
				}
				UpdateGuideline();
				fsm_.GuidelineUI.gameObject.SetActive(true);

				// On the normal path the camera target is parented to the main camera and input is
				// reset; on the resume-into-battle path the transition end is handled at once.
				if (do_start_effect_) {
					is_fadein_ = false;
					fsm_.CameraTarget.transform.SetParent (Camera.main.transform);
					fsm_.FieldInputLayerScript.Reset() ;
				} else {
					OnTransitionEffectEnd();
				}
				fsm_.FieldInputLayerScript.Enable();

				fsm_.UICamera.UICamera.enabled = true;

				// Cleared so that a later Enter does not run the resume path again.
				main_fsm_.BattleSceneInfo.IsResume = false;

				PhotonNetwork.isMessageQueueRunning = true;	//★バトル関連

				fsm_.GetFooter().EnableChatInput();

				fsm_.ThirdpersonCamera.OnTap = OnTap;
				fsm_.ThirdpersonCamera.OnLongTap = OnLongTap;

				fsm_.GetFooter().SetOnClickEmotion(OnClickEmotion);

				// コンポーネントを受け取った方が良いかも。でもシーンからでも探してこれる

				pun_event_ = UnityEngine.Object.FindObjectOfType<CpFieldPunEvents>();

				// Scene objects are looked up only while still null, so later entries reuse the
				// cached references.
				if (go_place == null) {
					go_place = GameObject.Find("Field/Objects/mychara/PlaceData");
				}
				if (go_field == null) {
					// フィールド
					go_field = GameObject.Find("Field/Field");
				}
				if (go_object == null) {
					go_object = GameObject.Find("Field/Objects/Symbol/Data");
				}

				fsm_.FieldInfoItem.ShowContentFInderButton(false);

				// Dungeon type 4 (lobby) and type 6 show an exit button without a countdown and
				// skip the jingle wait; every other type shows the field clear button with a
				// countdown.
				if (main_fsm_.BattleSceneInfo.WorldDungeonData.Type == 4) {
					// ロビー
					fsm_.FieldInfoItem.SetLoby();
					fsm_.QuestDetailUi.SetUpButtonView(CpQuestDetailPopup.BUTTON_VIEW_TYPE.FIELD_EXIT);
					fsm_.ClearButton.ShowCountDownText(false);
					fsm_.ClearButton.SetButtonText(TextTablePeer.GetText(TextTablePeer.KEY.QUEST_DETAIL_EXIT_BTN));
					OnAudioStop(null);
				} else if (main_fsm_.BattleSceneInfo.WorldDungeonData.Type == 6) {
					// 外部コンテンツ

					fsm_.QuestDetailUi.SetUpButtonView(CpQuestDetailPopup.BUTTON_VIEW_TYPE.FIELD_EXIT);

					//ルーム参加
					fsm_.FieldInfoItem.SetRoop();
					fsm_.ClearButton.ShowCountDownText(false);
					fsm_.ClearButton.SetButtonText(TextTablePeer.GetText(TextTablePeer.KEY.QUEST_DETAIL_EXIT_BTN));
					OnAudioStop(null);
				} else {
					fsm_.QuestDetailUi.SetUpButtonView(CpQuestDetailPopup.BUTTON_VIEW_TYPE.FIELD);

					fsm_.FieldInfoItem.SetField();
					fsm_.ClearButton.ShowCountDownText(true);
					fsm_.ClearButton.SetButtonText(quest_clear_);

					// フィールドに入った時点でレスキュー依頼を送信する
					if (fsm_.GetGameMain ().BattleSceneInfo.RaidInfo.IsRescueRequest) {
						fsm_.GetCommonLoading().Show (CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
						GenericClient<RescueRequestRequest, RescueRequestResponse>.DoRequest ((request) => {
							request.userRaidBossConditionId = fsm_.GetGameMain ().BattleSceneInfo.RaidInfo.UserRaidBossConditionId;
						}, (response) => {
							fsm_.GetCommonLoading().Hide();
						});
					}
				}
				fsm_.TempAcquisition = new CpTempAcquisition();

				fsm_.GetPhotonNetworkManager().my_chara_.CapsuleCollider.enabled = true;
				fsm_.GetPhotonNetworkManager().my_chara_.BoxCollider.enabled = true;

				SetupQuestDetailUiCallback(true);
				fsm_.FieldInfoItem.OnClickTargetIcon = OnClickTargetIcon;
				fsm_.FieldInfoItem.OnClickContentFinder = OnClickContentFinder;
				fsm_.FieldInfoItem.OnClickStatusSync = OnClickStatusSync;

				fsm_.FieldInfoItem.ShowStatusSyncButton(fsm_.field_punEvents.IsStatusSync);

				// The TakeUntil condition of the disconnect subscription above reads Exittype on
				// later updates, so it sees this reset value.
				fsm_.Exittype = CpFieldSceneFsm.ExitType.None;

				fsm_.ClearButton.IsActive = false;

				fsm_.ClearButton.SetOnClickEvent = OnClickOptionRetireButton;

				fsm_.StageEffects.OnAnimationEnd = OnAnimationEnd;
				fsm_.StageEffects.OnOpenAnimationEnd = OnOpenAnimationEnd;

				// Job level and ability count are captured at entry; BattleStart re-reads job_lv_.
				job_lv_ = main_fsm_.UserInfo.CurrentCharacter.MainJob.JobLevel.Value;
				job_ability_num_ = main_fsm_.UserInfo.CurrentCharacter.MainJob.AbilityContainer.List.Count;
		
				SetAutoMode(CheckAutoFlag(EnumDefine.QUEST_AUTO_MODE.USE_AUTO));

				ChangeCameraParam();

				// A nonzero local finder id is written into the room properties. Otherwise the id
				// is read back from the room, or set to 0 if the room has none. Without a room the
				// previous fsm_.UserFinderID is kept, and it is sent to the server in every case.
				if (PhotonNetwork.room != null)
				{
					if (main_fsm_.BattleSceneInfo.UserFinderID > 0)
					{
						ExitGames.Client.Photon.Hashtable hash = PhotonNetwork.room.CustomProperties;
						hash["user_finder_id"] = main_fsm_.BattleSceneInfo.UserFinderID;
						PhotonNetwork.room.SetCustomProperties(hash);
						fsm_.UserFinderID = main_fsm_.BattleSceneInfo.UserFinderID;
					}
					else
					{
						if (PhotonNetwork.room.CustomProperties.ContainsKey("user_finder_id"))
						{
							fsm_.UserFinderID = (int)PhotonNetwork.room.CustomProperties["user_finder_id"];
						}
						else
						{
							fsm_.UserFinderID = 0;
						}
					}
				}
				CpPhotonServerRequest.OpUserFinderID(fsm_.GetGameMain(), fsm_.UserFinderID);

				// Events queued before this point are drained first, in order, and only then is
				// the live subject subscribed, so no event is handled out of sequence.
				while (pun_event_.EvcentQueue.Count() > 0) {
					var event_code = pun_event_.EvcentQueue.Dequeue();
					UpdatePhotonEvent(event_code);
				}
				pun_event_.Subject.Subscribe(event_data => {
					UpdatePhotonEvent(event_data);
				}).AddTo(fsm_.GetPhotonNetworkManager().my_chara_);

				// ThrottleFirstFrame(5) lets only the first gimmick emission within five frames
				// open the user detail, which collapses repeated triggers.
				fsm_.FieldGimmickManager.Subject.ThrottleFirstFrame(5).Subscribe (user_id => {
					fsm_.ShowUserDetail((uint)user_id, null);
				}).AddTo(fsm_.GetPhotonNetworkManager().my_chara_);

				FaithAccompanying();
				SetFooterAutoButtonEvent();

				world_dungeon_id_ = main_fsm_.BattleSceneInfo.WorldDungeonData.WorldDungeonId;
				List<WorldDungeonWinningTable.WorldDungeonWinningData> data_list = 
					fsm_.GetMasterData().WorldDungeonWinningTable.GetAllData.FindAll(x => x.WorldDungeonId==world_dungeon_id_ && x.world_dungeon_winning_type_==BATTLE_CLEAR_WINTYPE);
				// The list is cleared before it is filled so that re-entering does not duplicate
				// conditions; it holds the target of each winning row that matches this dungeon
				// and BATTLE_CLEAR_WINTYPE.
				battle_clear_condition_list_.Clear();
				foreach(WorldDungeonWinningTable.WorldDungeonWinningData data in data_list) {
					battle_clear_condition_list_.Add(data.WorldDungeonWinningTypeTarget);
				}
			}

			/// <summary>
			/// Exit reverses the hooks from Enter. my_chara_ is null-checked because the character
			/// may already be gone, and subscriptions tied to it with AddTo are not disposed here.
			/// </summary>
			public override void Exit() {
				fsm_.GetFooter().AutoBtnChangeEvent = (flg) => { };
				battle_.OnBattleFinish -= OnBattleFinish;
				if (fsm_.GetPhotonNetworkManager().my_chara_ != null)
				{
					fsm_.GetPhotonNetworkManager().my_chara_.AI.OnHitTrigger -= OnHitTrigger ;
				}
				fsm_.FieldInfoItem.OnClickTargetIcon = null;
				ClearQuestDetailUiCallback(true);
				fsm_.GetFooter().RemoveChatEmotionListener(this);
				fsm_.GetFooter().RemoveChatEmotionListenerAll();
				fsm_.ClearGlowModels();
			}

			/// <summary>
			/// all=true also wires the stamp card and reward callbacks; BattleStart clears with
			/// false, so those two stay set during a battle.
			/// </summary>
			private void SetupQuestDetailUiCallback(bool all)
			{
				if (fsm_.QuestDetailUi != null)
				{
					if (all)
					{
						fsm_.QuestDetailUi.OnClickStampCardButton = OnClickStampCard;
						fsm_.QuestDetailUi.OnSelectedReward = OnSelected_Reward;
					}
					fsm_.QuestDetailUi.OnClickCloseButton = OnClickOptionCloseButton;
					fsm_.QuestDetailUi.OnClickEnterButton = OnClickOptionRetireButton;
					fsm_.QuestDetailUi.OnClickHelpButton = OnClick_OptionHelpButton;
				}
			}
			
			/// <summary>
			/// Callbacks are replaced with a dummy function rather than null, so UI clicks during
			/// this time do nothing.
			/// </summary>
			private void ClearQuestDetailUiCallback(bool all)
			{
				if (fsm_.QuestDetailUi != null)
				{
					if (all)
					{
						fsm_.QuestDetailUi.OnClickStampCardButton = CpChopinGameUtility.DummyFunction;
						fsm_.QuestDetailUi.OnSelectedReward = CpChopinGameUtility.DummyFunction;
					}
					fsm_.QuestDetailUi.OnClickCloseButton = CpChopinGameUtility.DummyFunction;
					fsm_.QuestDetailUi.OnClickEnterButton = CpChopinGameUtility.DummyFunction;
					fsm_.QuestDetailUi.OnClickHelpButton = CpChopinGameUtility.DummyFunction;
				}
			}

			/// <summary>
			/// A hit is accepted only when no hit is queued and no battle is pending. Popups and
			/// options are closed before the Exittype check, so they close even when the hit is
			/// then dropped.
			/// </summary>
			private void OnHitTrigger(int id)
			{
				if (hit_queue_.Count>0)
				{
					return;
				}
				if (do_battle_)
				{
					return;
				}

				HideUserDetail();
				HideTutorialPopup();

				fsm_.CloseOption();

				if (fsm_.Exittype != CpFieldSceneFsm.ExitType.None)
				{
					return;
				}
				hit_queue_.Enqueue(id);
			}

			/// <summary>
			/// Guards run in order: battle already pending, a Miss exit, then a join already
			/// holding a target.
			/// </summary>
			private void OnHitTrigger(int id , int jointype)
			{
				if (do_battle_ )
				{
					return;
				}
				if (fsm_.Exittype == CpFieldSceneFsm.ExitType.Miss)
				{
					//miss済みなので以下処理はスルーする
					return;
				}

				if (fsm_.FieldManager.BattleEnemyID > 0) {
					return ;
				}

				CpFieldEnemyManager field_enemy_manager = fsm_.FieldManager.FieldEnemyManager;
				CpSymbolModelContainer container = field_enemy_manager.SymbolModelContainer;
				// id is used as an index into EnemySymbolDataList, so it must be a valid list
				// index.
				var container_data = container.GetModelData(fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList[id].id_);
				CpFieldSymbolAI ai = container_data.ai_;

				if (ai == null) {
					return ;
				}
				// メッセージ表示
				if (ai.Movetype == 4 || ai.Movetype == 5) {
					do_battle_ = false;
					OnHitMoogle(fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList[id].text_title_id_, fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList[id].text_body_id_, fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList[id].id_);
					return ;
				}
				// do_battle_ is set before the Clear check, so after a clear the hit still blocks
				// further hits but sends no join.
				do_battle_ = true;

				if (fsm_.Exittype == CpFieldSceneFsm.ExitType.Clear)
				{
					return ;
				}
				//バトルIDをあらかじめ保持
				fsm_.FieldManager.BattleEnemyID = id;

				// The request carries the symbol's spawn id, while BattleEnemyID keeps the list
				// index.
				CpPhotonServerRequest.OpJoinBattleSession(fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList[id].spawn_id_,jointype);
			}

			/// <summary>
			/// Outside the tutorial, the UI layer's bit is removed from the main camera's culling
			/// mask, so the field camera stops drawing that layer.
			/// </summary>
			private void ChangeCameraParam()
			{
				Camera.main.clearFlags = CameraClearFlags.SolidColor;

				if (!fsm_.IsTutorial) {
					// フレーム上描画錯綜改善のため
					int layer = LayerMask.NameToLayer("UI");
					Camera.main.cullingMask &= (~(1 << layer));
				}

				Camera cam = Camera.main;
				// The current field of view is stored before the zoom limits are applied to the
				// third-person camera.
				fsm_.BackupCameraFov = cam.fieldOfView;

				fsm_.FieldInputLayerScript.ThirdpersonCameraScript = fsm_.ThirdpersonCamera;
				if (fsm_.ThirdpersonCamera != null)
				{
					fsm_.ThirdpersonCamera.SetZoomLimit(fsm_.CameraZoomLimitMin, fsm_.CameraZoomLimitMax, fsm_.CameraZoomStart);
				}
			}

			/// <summary>
			/// BattleStart hides the field, the symbols, the characters and the field UI, then
			/// passes the join response to the battle FSM.
			/// </summary>
			private void BattleStart(CpPhotonServerRequest.CpJoinBattleSessionResponse data)
			{
				fsm_.BeginManagedScene_Battle();

				BackUpFaithLv();
				HideUserDetail();
				HideTutorialPopup();

				fsm_.ClearGlowModels();
				fsm_.EnableGlow(false);

				if (fsm_.CommonPopS2Btn != null && fsm_.CommonPopS2Btn.isActiveAndEnabled)
				{
					fsm_.CommonPopS2Btn.Close();
				}

				if (fsm_.FieldGimmickManager != null)
				{
					fsm_.FieldGimmickManager.ShowGimmick(false);
				}

				// The camera rigidbody is stopped so the camera does not keep drifting once it is
				// disabled below.
				fsm_.ThirdpersonCamera.rb_.velocity = Vector3.zero;

				// The battle target's model is set idle and hidden along with its effect, shadow
				// and overhead UI; each lookup is null-checked.
				var model_contaner = fsm_.FieldManager.FieldEnemyManager.SymbolModelContainer;
				var model = model_contaner.GetModel(fsm_.FieldManager.BattleEnemyID);
				if (model!=null)
				{
					var symbol_data = model.GetComponent<CpSymbolData>();
					if (symbol_data!=null)
					{
						var ai = model.GetComponent<CpSymbolData>().AiComponent;
						if (ai!=null)
						{
							ai.Idle(-1);
							ai.HideEffect(false);
							ai.ShadowObject.gameObject.SetActive(false);
							fsm_.FieldManager.SetActiveSymbolUI(fsm_.FieldManager.BattleEnemyID, false);
							ai.Gobj.SetActive(false);
						}
					}
				}

				// Every other symbol's effect is hidden and detached; symbols without an AI are
				// skipped.
				for (int i=0;i<fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList.Count;i++)
				{
					var model_data = model_contaner.GetModelData(fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList[i].id_);
					CpFieldSymbolAI ai = model_data.ai_;
					if (ai == null) {
						// A symbol without AI is skipped; the rest of battle setup continues.
						continue ;
					}
					ai.HideEffect(false);
					ai.Attach(false);
				}

				if (fsm_.GetPhotonNetworkManager().my_chara_ != null)
				{
					fsm_.GetPhotonNetworkManager ().my_chara_.AI.HideTargetPointEffect();
				}
				ClearQuestDetailUiCallback(false);

				fsm_.FieldInputLayerScript.Disable();

				fsm_.GuidelineUI.gameObject.SetActive(false);
				fsm_.ThirdpersonCamera.enabled = false;

				battle_.BattleSessionResponse = data;

				SaveCameraParam();
				// Field BGM is paused only when no non-battle BGM is configured.
				if (fsm_.FindUseBgmData().NonBattleBgm == 0 && fsm_.BGM != null) {
					fsm_.BGM.Pause(1.0f);
				}
				fsm_.ClearButton.Show(false);
				fsm_.FieldManager.SetActiveOverHeadInfo(false);
				
				// バトル開始
				CpFieldManager.FieldParticipant participant = new CpFieldManager.FieldParticipant();
				participant.playerid_ = fsm_.GetPhotonNetworkManager().photonview_.instantiationId;
				participant.enemyid_ = fsm_.FieldManager.BattleEnemyID;
				participant.parameter_ = null;
				// The field's child transforms are collected and deactivated on the first battle;
				// later battles reuse the cached list.
				if(field_map_childlist_ == null)
				{
					field_map_childlist_ = new List<Transform>(10) ;
					foreach(Transform t in go_field.transform)
					{
						field_map_childlist_.Add(t) ;
						t.gameObject.SetActive(false) ;
					}
				}
				else
				{
					for(int i = 0 ; i < field_map_childlist_.Count ; ++i)
					{
						field_map_childlist_[i].gameObject.SetActive(false) ;
					}
				}
				if (go_object != null) {
					go_object.SetActive(false);	// シンボル群
				}
				if (go_place != null) {
					go_place.SetActive(false);
				}
				if (fsm_.GetPhotonNetworkManager().my_chara_ != null)
				{
					fsm_.GetPhotonNetworkManager ().my_chara_.SetActiveModel (false);
				}

				// キャラクターモデルを非表示にする
				for (int i=0; i<fsm_.FieldManager.CharaControllerList.Count;i++)
				{
					if (fsm_.FieldManager.CharaControllerList[i]!=null)
					{
						fsm_.FieldManager.CharaControllerList[i].SetActiveModel(false);
					}
				}

				SendNowPosition();

				fsm_.is_battle_ = true ;

				job_lv_ = main_fsm_.UserInfo.CurrentCharacter.MainJob.JobLevel.Value;

				fsm_.FieldInfoItem.ShowStatusSyncButton(false);
				fsm_.FieldInfoItem.DisableTargetButton(false);

				// Only the path that skipped the start effect starts the battle here; otherwise
				// this method does not call StartBattle.
				if (!do_start_effect_)
				{
					battle_.StartBattle(fsm_.FieldManager.BattleEnemyID, CpLuaTransitionEffect.TransitionMode.Normal);
				}
				fsm_.EventSystem.enabled = true;
			}

			
			/// <summary>
			/// Forwards the battle result to QuickBattleFinish with true as its second argument.
			/// </summary>
			private void OnBattleFinish(int battle_result)
			{
				QuickBattleFinish(battle_result, true);
			}
		}
	}
}
