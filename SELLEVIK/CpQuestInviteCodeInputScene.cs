/*
 * Runs a screen where the player types a quest invite code, looks the code up on the server, shows
 * an entrance panel for the dungeon it names and, once the entry checks pass, connects to Photon
 * and moves on to the field scene. The scene is a state machine: InitStateTableImpl_ links the
 * nested state classes by StateEvent values, and each state moves on by sending an event from a
 * button handler or a network callback. The states share data through the scene's properties: the
 * typed code, the CpInvitedQuestInfo built from the lookup response and the CpPhotonConnectInfo
 * that carries the room name. While the scene is open, it switches off the GraphicRaycasters on
 * other canvases so only its own canvas and the shared background and foreground canvases take
 * input, and it switches all of them back on when destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using UnityEngine.UI;

using UnityEngine.EventSystems;

namespace SELLEVIK
{
	namespace Chopin
	{
		// +--------------------------------------------------------------------------------------------------+
		// |                                                                                                  |
		// | 名称     : CpQuestInviteCodeInputSceneクラス                                                    |
		// |                                                                                                  |
		// | 概要     : クエスト招待コード入力シーンクラス                                                       |
		// |                                                                                                  |
		// +--------------------------------------------------------------------------------------------------+
		public class CpQuestInviteCodeInputScene : CpSceneBaseWithTitlePanelFsm
		{
			// 状態のイベント
			private enum StateEvent
			{
				/// <summary>
				/// Finished is reused by almost every state as its plain "done" event, so the state
				/// that follows depends on which state sends it, as wired in InitStateTableImpl_.
				/// </summary>
				Finished,
				InviteCodeInput,
				Help,
				GetByPhotonRoomKeyRequest,
				NbEntranceError,
				StaminaRecovery,
				PhotonConnect,
				GotoFiledScene,
				ApiError,
			};

			/// <summary>
			/// Prefab that Initialize copies once into QuestInviteCodeInputUi; the copy, not this
			/// field, is what the states open, close and bind to.
			/// </summary>
			[Tooltip("クエスト招待コード入力")]
			[SerializeField]
			CpQuestInviteCodeInput quest_invite_code_input_ui_base_;				// クエスト招待コード入力

			/// <summary>
			/// Prefab that NbEntrance copies on its first entry into NbEntranceUi and puts on the
			/// foreground canvas.
			/// </summary>
			[SerializeField]
			[Tooltip("クエスト招待コード入力用神獣戦入り口")]
			CpQuestInviteCodeInputNbEntrance nb_entrance_ui_base_;								// クエスト招待コード入力用神獣戦入り口

			public CpQuestInviteCodeInput QuestInviteCodeInputUi { get; set; }
			public CpQuestInviteCodeInputNbEntrance NbEntranceUi { get; set; }
			public List<GraphicRaycaster> OtherSceneGraphicRaycasterList { get; set; }

			public CpSceneStartParameter SceneParam { get; set; }
			// 入力クエスト招待コード
			public string InptedQuestInviteCode { get; set; }
			// 招待されたクエスト情報
			public CpInvitedQuestInfo InvitedQuestInfo { get; set; }
			// Photon接続情報
			public CpPhotonConnectInfo PhotonConnectInfo { get; set; }

			/// <summary>
			/// Everything the entrance panel, the entry checks and the battle setup need about the
			/// invited dungeon, resolved once from the dungeon id in the lookup response.
			/// </summary>
			public class CpInvitedQuestInfo
			{
				public WorldTable.WorldData WorldData { get; private set; }
				public WorldAreaTable.WorldAreaData AreaData { get; private set; }
				public WorldDungeonTable.WorldDungeonData DungeonData { get; private set; }
				public CpUserStaminaInfo UserStaminaInfo { get; private set; }
				public List<Chopin.DungeonCondition> ConditionDataList { get; private set; }
				public int NetherBeastTypeId { get; private set; }
				public CpInvitedQuestInfo(int dungeon_id, CpGameMain game_main)
				{
					WorldTable.WorldData world_data = null;
					WorldAreaTable.WorldAreaData area_data = null;
					WorldDungeonTable.WorldDungeonData dungeon_data = null;

					// FindDungeonId fills the world, area and dungeon records through out
					// parameters; the next lines read AreaData, so this call must come first.
					game_main.MasterData.FindDungeonId(dungeon_id, out world_data, out area_data, out dungeon_data);
					WorldData = world_data;
					AreaData = area_data;
					DungeonData = dungeon_data;
					NetherBeastTypeId = AreaData.NetherBeastTypeId;
					// Stamina is looked up per beast type of the area, so two dungeons in areas
					// with the same type share one stamina pool here.
					UserStaminaInfo = game_main.UserInfo.StaminaContainer.GetStaminaInfo(NetherBeastTypeId);
					// Each entry carries an ok flag that NbEntrance checks; the list is built at
					// lookup time against the current equipment and user info.
					ConditionDataList = game_main.MasterData.CheckDungeonCondition(dungeon_id, game_main.EquipmentContainer, game_main.UserInfo);
				}
			}

			/// <summary>
			/// Server, lobby and room names from a successful lookup; ConnectPhoton passes only
			/// RoomName on to the connect scene.
			/// </summary>
			public class CpPhotonConnectInfo
			{
				public string ServerName { get; private set; }
				public string LobbyName { get; private set; }
				public string RoomName { get; private set; }

				public CpPhotonConnectInfo(string server_name, string lobby_name, string room_name)
				{
					ServerName = server_name;
					LobbyName = lobby_name;
					RoomName = room_name;
				}
			}

			/// <summary>
			/// <para>マスターデータからの取得が完了しているシーンのstartパラメータ</para>
			/// </summary>
			public class CpSceneStartParameter
			{
				/// <summary>
				/// <para>タイトル名</para>
				/// </summary>
				public string TitleName { get; set; }
				/// <summary>
				/// <para>タイトルパネルを演出するかどうか</para>
				/// </summary>
				public bool IsTitleAnimation { get; set; }
				/// <summary>
				/// <para>キャンセルボタン押下時の処理</para>
				/// </summary>
				public Action CancelCallback { get; set; }
			}

			/// <summary>
			/// Runs when the scene object is destroyed, however the scene ends, so the raycasters
			/// switched off in Initialize are restored even if no close state ran.
			/// </summary>
			protected override void OnDestroy()
			{
				base.OnDestroy();

				quest_invite_code_input_ui_base_ = null;

				// Switches on every GraphicRaycaster found, not just the ones this scene switched
				// off.
				EnableAllGraphicRaycaster();
			}

			/// <summary>
			/// Each AddTransition maps a (from state, event) pair to a target state. Example: in
			/// InviteCodeInput, the Help event goes to Help and Finished goes to
			/// InviteCodeInputClose. In Help, Finished leads back to InviteCodeInput.
			/// </summary>
			protected override void InitStateTableImpl_()
			{
				/////////////////////
				// 状態の登録
				AddTransition<CpQuestInviteCodeInputScene.Initialize, CpQuestInviteCodeInputScene.InviteCodeInput>((int)StateEvent.Finished);

				// The back button in InviteCodeInput sends Finished, so Finished here means
				// leaving the scene.
				AddTransition<CpQuestInviteCodeInputScene.InviteCodeInput, CpQuestInviteCodeInputScene.InviteCodeInputClose>((int)StateEvent.Finished);
				AddTransition<CpQuestInviteCodeInputScene.InviteCodeInput, CpQuestInviteCodeInputScene.Help>((int)StateEvent.Help);
				AddTransition<CpQuestInviteCodeInputScene.InviteCodeInput, CpQuestInviteCodeInputScene.GetByPhotonRoomKey>((int)StateEvent.GetByPhotonRoomKeyRequest);

				AddTransition<CpQuestInviteCodeInputScene.Help, CpQuestInviteCodeInputScene.InviteCodeInput>((int)StateEvent.Finished);

				// A successful key lookup goes on to the entrance panel, and a failed one goes to
				// the error popup. Both paths end back at input.
				AddTransition<CpQuestInviteCodeInputScene.GetByPhotonRoomKey, CpQuestInviteCodeInputScene.NbEntrance>((int)StateEvent.Finished);
				AddTransition<CpQuestInviteCodeInputScene.GetByPhotonRoomKey, CpQuestInviteCodeInputScene.GetByPhotonRoomKeyApiError>((int)StateEvent.ApiError);
				AddTransition<CpQuestInviteCodeInputScene.GetByPhotonRoomKeyApiError, CpQuestInviteCodeInputScene.InviteCodeInput>((int)StateEvent.Finished);


				// An OK press on the entrance panel leads either to Photon or to an error popup.
				// Cancel sends Finished and goes through NbEntranceClose.
				AddTransition<CpQuestInviteCodeInputScene.NbEntrance, CpQuestInviteCodeInputScene.ConnectPhoton>((int)StateEvent.PhotonConnect);
				AddTransition<CpQuestInviteCodeInputScene.NbEntrance, CpQuestInviteCodeInputScene.NbEntranceError>((int)StateEvent.NbEntranceError);
				AddTransition<CpQuestInviteCodeInputScene.NbEntrance, CpQuestInviteCodeInputScene.NbEntranceClose>((int)StateEvent.Finished);
				AddTransition<CpQuestInviteCodeInputScene.NbEntranceClose, CpQuestInviteCodeInputScene.InviteCodeInput>((int)StateEvent.Finished);

				AddTransition<CpQuestInviteCodeInputScene.NbEntranceError, CpQuestInviteCodeInputScene.InviteCodeInput>((int)StateEvent.Finished);
				// From the stamina error, recovery returns to NbEntrance, which shows the panel
				// again with the same quest info.
				AddTransition<CpQuestInviteCodeInputScene.NbEntranceError, CpQuestInviteCodeInputScene.StaminaRecovery>((int)StateEvent.StaminaRecovery);
				AddTransition<CpQuestInviteCodeInputScene.StaminaRecovery, CpQuestInviteCodeInputScene.NbEntrance>((int)StateEvent.Finished);

				AddTransition<CpQuestInviteCodeInputScene.ConnectPhoton, CpQuestInviteCodeInputScene.GotoFiledScene>((int)StateEvent.GotoFiledScene);
				// A failed connection goes straight back to input without a popup from this class.
				AddTransition<CpQuestInviteCodeInputScene.ConnectPhoton, CpQuestInviteCodeInputScene.InviteCodeInput>((int)StateEvent.ApiError);

				/////////////////////
				// 割り込みによる状態変更は原則としてはBackを使うのが望ましい
				AddTransition<CpQuestInviteCodeInputScene.InviteCodeInput, CpQuestInviteCodeInputScene.InviteCodeInputClose>(-100);
				// Event -100 is an interrupt sent from outside the states; it closes whichever of
				// the two panels is active.
				AddTransition<CpQuestInviteCodeInputScene.NbEntrance, CpQuestInviteCodeInputScene.NbEntranceClose>(-100);

				/////////////////////
				// 開始する状態の登録
				SetStartState<CpQuestInviteCodeInputScene.Initialize>();
			}

			/// <summary>
			/// Depth that this scene reports to the base class for placing its canvas.
			/// </summary>
			protected override float GetCanvasDepth()
			{
				return 5.0f;
			}

			/// <summary>
			/// Matches by exact GameObject name with List.Contains. Example: with the list built in
			/// Initialize, a raycaster on a canvas with any other name is switched off, while the
			/// three named canvases keep working.
			/// </summary>
			public void DisableGraphicRaycaster(List<string> canvas_name_list)
			{
				GraphicRaycaster[] raycasters = GameObject.FindObjectsOfType<GraphicRaycaster>();
				foreach (var raycaster in raycasters)
				{
					// Skips names in the list but does not turn them on, so a listed canvas that
					// was already off stays off.
					if (canvas_name_list.Contains(raycaster.name))
					{
						continue;
					}
					raycaster.enabled = false;
				}
			}

			public void EnableAllGraphicRaycaster()
			{
				GraphicRaycaster[] raycasters = GameObject.FindObjectsOfType<GraphicRaycaster>();
				foreach (var raycaster in raycasters)
				{
					raycaster.enabled = true;
				}
			}

			// Photonとの接続処理
			protected class ConnectPhoton : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
			{
				CpQuestInviteCodeInputScene fsm_ = null;

				public override void Enter()
				{
					// The scene stores its own shared data on the owner, so each state casts Owner
					// to reach it.
					fsm_ = Owner as CpQuestInviteCodeInputScene;
					var game_main = fsm_.GetGameMain();

					// The loading overlay stays up until OnComplete_Connection hides it.
					fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);

					// 戦闘開始パラメータをセットアップ
					var invited_quest = fsm_.InvitedQuestInfo;
					// Fills the shared battle info before connecting, so the field and battle
					// scenes that follow find the chosen world, area and dungeon already set.
					var battle_scene_info = game_main.BattleSceneInfo;
					battle_scene_info.MasterData = game_main.MasterData;
					battle_scene_info.WorldData = invited_quest.WorldData;
					battle_scene_info.WorldId = invited_quest.DungeonData.WorldId;
					battle_scene_info.WorldAreaData = invited_quest.AreaData;
					battle_scene_info.AreaId = invited_quest.DungeonData.AreaId;
					battle_scene_info.WorldDungeonData = invited_quest.DungeonData;
					battle_scene_info.WorldDungeonId = invited_quest.DungeonData.WorldDungeonId;
					// IsClear records whether this dungeon was already cleared, checked against
					// master data at connect time.
					battle_scene_info.IsClear = game_main.MasterData.CheckClearedDungeon(invited_quest.DungeonData.WorldDungeonId);

					var connect_paramater = new CpConnectPhotonSceneFsm.CpConnectPhotonParamater();
					// The connect parameter takes the map asset id as a string, so the numeric id
					// is turned into text here.
					connect_paramater.MapAssetID = invited_quest.DungeonData.FieldMapAssetId.ToString();
					connect_paramater.UserName = game_main.UserInfo.UserName.Value;
					// 接続エラー(忘れ物対策なし)のものは除く
					connect_paramater.DirtyRoom = game_main.BattleSceneInfo.DirtyRoomList;
					// 接続成功した場合はroom selectに進む
					connect_paramater.NextState = CpConnectPhotonSceneFsm.NEXT_STATE.RoomSelect;
					// 接続終了時の結果取得
					connect_paramater.EndCallback = OnComplete_Connection;
					// 入力された部屋名を指定
					connect_paramater.SelectRoomName = fsm_.PhotonConnectInfo.RoomName;

					// Pushes the connect scene on top of this one. It reports back through
					// EndCallback, and this state waits there with no event of its own.
					fsm_.PushScene("ConnectPhoton", connect_paramater, false);
				}

				public override void Exit()
				{
				}

				// Photonへの接続完了
				private void OnComplete_Connection(int result_code)
				{
					// ローディングを非表示
					fsm_.GetCommonLoading().Hide();
					// Any non-zero result code counts as failure; only 0 leads on to the field
					// scene.
					if (result_code != 0)
					{
						// 接続処理の中断
						fsm_.GetPhotonNetworkManager().Exit(null, false);
						var photon_scene = UnityEngine.Object.FindObjectOfType<CpConnectPhotonSceneFsm>();
						if (photon_scene != null)
						{
							photon_scene.ThisPopScene();
						}
						if (PhotonNetwork.networkingPeer.State != ClientState.PeerCreated)
						{
							PhotonNetwork.Disconnect();
						}

						// エラーのためAPI_ERROR
						Fsm.SendEvent((int)StateEvent.ApiError);
					}
					else
					{
						// 成功のためGotoFiledScene
						Fsm.SendEvent((int)StateEvent.GotoFiledScene);
					}
				}
			}

			// キーコードによる依頼の取得
			protected class GetByPhotonRoomKey : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
			{
				CpQuestInviteCodeInputScene fsm_ = null;
				/// <summary>
				/// The one result code that gets its own message; every other non-zero result shows
				/// the general network error.
				/// </summary>
				readonly int INVALID_KEY_CODE = 1405;

				public override void Enter()
				{
					fsm_ = Owner as CpQuestInviteCodeInputScene;

					fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
					// Sends the typed code as keyCode; OnResponse_GetByPhotonRoomKey runs when the
					// request ends and hides the loading overlay.
					GenericClient<GetByPhotonRoomKeyRequest, GetByPhotonRoomKeyResponse>.DoRequest(request =>
					{
						// Reads the code that OnClick_QuestEnterButtonEvent stored just before it
						// sent the request event.
						request.keyCode = fsm_.InptedQuestInviteCode;
					}, OnResponse_GetByPhotonRoomKey, true);
				}

				public override void Exit()
				{
				}

				private void OnResponse_GetByPhotonRoomKey(GetByPhotonRoomKeyResponse response)
				{
					fsm_.GetCommonLoading().Hide();

					// Three outcomes: a null response or an unknown non-zero result gives
					// API_ERROR, the special result code gives INVALID_KEY_CODE, and 0 builds the
					// quest and connect info and goes on to NbEntrance.
					if (response == null)
					{
						Fsm.SendEvent((int)StateEvent.ApiError, GetByPhotonRoomKeyApiError.ERROR_TYPE.API_ERROR);
					}
					else if (response.result != 0)
					{
						if (response.result == INVALID_KEY_CODE)
						{
							Fsm.SendEvent((int)StateEvent.ApiError, GetByPhotonRoomKeyApiError.ERROR_TYPE.INVALID_KEY_CODE);
						}
						else
						{
							Fsm.SendEvent((int)StateEvent.ApiError, GetByPhotonRoomKeyApiError.ERROR_TYPE.API_ERROR);
						}
					}
					else
					{
						var main = fsm_.GetGameMain();
						// 招待依頼情報の生成
						fsm_.InvitedQuestInfo = new CpInvitedQuestInfo(response.did, main);
						// Photon接続情報の生成
						fsm_.PhotonConnectInfo = new CpPhotonConnectInfo(response.server, response.lobby, response.room);

						// Both info objects must be set before this event, because NbEntrance and
						// ConnectPhoton read them.
						Fsm.SendEvent((int)StateEvent.Finished);
					}
				}
			}

			// キーコードによる依頼の取得のAPIエラー
			protected class GetByPhotonRoomKeyApiError : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
			{
				CpQuestInviteCodeInputScene fsm_ = null;
				CpCommonPopS1Btn popup_ = null;
				readonly string kInvalidKeyCodeErrMsg = "使用できないパスワードです";

				public enum ERROR_TYPE
				{
					API_ERROR = 0,
					INVALID_KEY_CODE
				}

				public override void Enter()
				{
					fsm_ = Owner as CpQuestInviteCodeInputScene;

					var error_type = ERROR_TYPE.API_ERROR;
					// The error kind comes with the ApiError event as a transition parameter; with
					// none, the general network message is shown.
					if (fsm_.state_machine_.TransitionParameter != null)
					{
						error_type = (ERROR_TYPE)(int)fsm_.state_machine_.TransitionParameter;
					}

					// The popup is destroyed in Exit, so in practice a new one is made on each
					// entry and the OK handler is added once per popup.
					if (popup_ == null)
					{
						popup_ = GameObject.Instantiate<CpCommonPopS1Btn>(fsm_.GetCommonPopS1Btn());
						fsm_.AddForeGroundCanvas(popup_);
					}

					// Starts from the general network message and swaps in the fixed invalid-code
					// text only for INVALID_KEY_CODE.
					string message = fsm_.GetNetworkErrMsg();
					if (error_type == ERROR_TYPE.INVALID_KEY_CODE)
					{
						message = kInvalidKeyCodeErrMsg;
					}

					popup_.SetUp(message, "ＯＫ");
					popup_.OnClickOkEvent += OnClick_PopupOkBtn;
					popup_.Open();
				}

				public override void Exit()
				{
					if (popup_ != null)
					{
						popup_.OnClickOkEvent -= OnClick_PopupOkBtn;

						GameObject.Destroy(popup_.gameObject);
						popup_ = null;
					}
				}

				void OnClick_PopupOkBtn()
				{
					fsm_.PlaySE(CpSoundEnum.kOkSoundId);

					// Clears the stored code so the input screen opens empty after the error.
					fsm_.InptedQuestInviteCode = string.Empty;

					// Finished is sent only after the close animation ends, so the popup is gone
					// before InviteCodeInput opens.
					popup_.Close(delegate ()
					{
						Fsm.SendEvent((int)StateEvent.Finished);
					});
				}
			}

			// クエストのシーン移動
			protected class GotoFiledScene : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
			{
				public override void Enter()
				{
					var fsm = Owner as CpQuestInviteCodeInputScene;

					// フィールド遷移
					fsm.FadeOut(delegate ()
					{
						CpFieldSceneFsm.SceneStartParameter start_param = new CpFieldSceneFsm.SceneStartParameter();
						start_param.is_tutorial_ = false;
						start_param.tutorial_id_ = -1;
						start_param.do_pass_code_ = false;
						// The field scene reads its start parameter from key 0 of the dictionary;
						// tutorial and pass-code handling are both off for invite entries.
						fsm.StartScene("Field", new Dictionary<int, object>() { { 0, start_param } });
					}, false);
				}

				public override void Exit()
				{
				}
			}

			// ヘルプ
			protected class Help : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
			{
				/// <summary>
				/// Help entry shown for this screen, cast to HelpTablePeer.KEY when calling
				/// ShowHelpDetail.
				/// </summary>
				readonly int kNetherBeastHelpId = 76;

				public override void Enter()
				{
					var fsm = Owner as CpQuestInviteCodeInputScene;

					// ヘルプ画面
					fsm.ShowHelpDetail((HelpTablePeer.KEY)kNetherBeastHelpId, delegate ()
					{
						Fsm.SendEvent((int)StateEvent.Finished);
					}, false);
				}

				public override void Exit()
				{
				}
			}

			// 初期化
			protected class Initialize : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
			{
				public override void Enter()
				{
					var fsm = Owner as CpQuestInviteCodeInputScene;

					// The as cast gives null for a missing or different parameter type, and every
					// later use of SceneParam checks for null. Clearing StartParameter keeps it
					// from being read twice.
					fsm.SceneParam = fsm.StartParameter as CpSceneStartParameter;
					fsm.StartParameter = null;

					// UIを生成
					if (fsm.QuestInviteCodeInputUi == null)
					{
						fsm.QuestInviteCodeInputUi = GameObject.Instantiate<CpQuestInviteCodeInput>(fsm.quest_invite_code_input_ui_base_);
						fsm.Canvas.AddUI(fsm.QuestInviteCodeInputUi.gameObject);
						// Starts the new panel in the closed pose so InviteCodeInput sees IsOpened
						// as false and plays the open animation.
						fsm.QuestInviteCodeInputUi.Closed();
					}

					if (fsm.SceneParam != null && !string.IsNullOrEmpty(fsm.SceneParam.TitleName))
					{
						// タイトルを生成
						fsm.InstantiateTitlePanel();

						// With title animation on, the title starts closed and InviteCodeInput
						// opens it; otherwise it is shown at once.
						if (fsm.SceneParam.IsTitleAnimation)
						{
							fsm.SceneTitleBinderScript.Closed();
						}
						else
						{
							fsm.SceneTitleBinderScript.Opened();
						}
					}

					fsm.OtherSceneGraphicRaycasterList = new List<GraphicRaycaster>();

					// このシーンのGraphicRaycasterの制御を行うためCanvas名をユニークな名称で変更
					var canvas = fsm.QuestInviteCodeInputUi.transform.parent.GetComponent<Canvas>();
					canvas.name = "Canvas-QuestInviteCodeInput";
					fsm.DisableGraphicRaycaster(new List<string>() { canvas.name, "Canvas-Background", "Canvas-Foreground" });

					// ローカル変数初期化
					fsm.InptedQuestInviteCode = string.Empty;

					// Initialize runs once per scene start; every later return to input goes to
					// InviteCodeInput directly.
					Fsm.SendEvent((int)StateEvent.Finished);
				}

				public override void Exit()
				{
				}
			}

			// クエスト招待コード入力画面
			protected class InviteCodeInput : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
			{
				CpQuestInviteCodeInputScene fsm_ = null;

				/// <summary>
				/// Input length limit passed to the panel's SetUp.
				/// </summary>
				readonly int kNumberInputLimit = 6;

				/// <summary>
				/// Kept so Exit can stop a pending open, or the open callback would bind buttons
				/// after the state has been left.
				/// </summary>
				private IEnumerator open_coroutine_ = null;

				public override void Enter()
				{
					fsm_ = Owner as CpQuestInviteCodeInputScene;

					if (fsm_.SceneParam != null && !string.IsNullOrEmpty(fsm_.SceneParam.TitleName))
					{
						// タイトル切り替え
						fsm_.ChangeTitlePanel(fsm_.SceneParam.TitleName);
						// タイトル開帳
						if (fsm_.SceneParam.IsTitleAnimation)
						{
							fsm_.SceneTitleBinderScript.Open();
						}
					}

					// クエスト招待コード入力画面の開く
					fsm_.QuestInviteCodeInputUi.SetUp(kNumberInputLimit, false, fsm_.InptedQuestInviteCode);
					// Buttons are bound only once the panel is fully open, so clicks during the
					// open animation do nothing.
					if (fsm_.QuestInviteCodeInputUi.IsOpened == false)
					{
						open_coroutine_ = OpenCoroutine();
						fsm_.StartCoroutineCall(open_coroutine_);
					}
					else
					{
						SetButtonEvent();
					}
				}

				/// <summary>
				/// Removes every handler that SetButtonEvent adds, so on the next Enter each
				/// handler is attached once, not stacked.
				/// </summary>
				public override void Exit()
				{
					// ボタン共通の背景
					if (fsm_.ButtonEventBinderTitle != null)
					{
						fsm_.ButtonEventBinderTitle.onclick_delegater_ -= OnClick_BackButton;
					}

					// クエスト招待コード入力画面
					if (fsm_.QuestInviteCodeInputUi != null)
					{
						fsm_.QuestInviteCodeInputUi.OnClickNumberInputButtonEvent -= OnClick_NumberInputButtonEvent;
						fsm_.QuestInviteCodeInputUi.OnClickHelpButtonEvent -= OnClick_HelpButtonEvent;
						fsm_.QuestInviteCodeInputUi.OnClickInputClearButtonEvent -= OnClick_InputClearButtonEvent;
						fsm_.QuestInviteCodeInputUi.OnClickQuestEnterButtonEvent -= OnClick_QuestEnterButtonEvent;
					}

					// コルーチンの停止
					if (!object.ReferenceEquals(open_coroutine_, null))
					{
						fsm_.StopCoroutineCall(open_coroutine_);
					}
				}

				/// <summary>
				/// Waits to the end of the frame before opening, then binds buttons in the open
				/// callback.
				/// </summary>
				private IEnumerator OpenCoroutine()
				{
					// 正常にタイトルのUIを取得する為に一フレーム待つ
					yield return new WaitForEndOfFrame();

					fsm_.QuestInviteCodeInputUi.Open(() =>
					{
						SetButtonEvent();
					});
				}

				// ボタンの警鐘設定
				private void SetButtonEvent()
				{
					// ボタン共通の背景
					if (fsm_.ButtonEventBinderTitle != null)
					{
						fsm_.ButtonEventBinderTitle.onclick_delegater_ += OnClick_BackButton;
					}

					// クエスト招待コード入力画面
					fsm_.QuestInviteCodeInputUi.OnClickNumberInputButtonEvent += OnClick_NumberInputButtonEvent;
					fsm_.QuestInviteCodeInputUi.OnClickHelpButtonEvent += OnClick_HelpButtonEvent;
					fsm_.QuestInviteCodeInputUi.OnClickInputClearButtonEvent += OnClick_InputClearButtonEvent;
					fsm_.QuestInviteCodeInputUi.OnClickQuestEnterButtonEvent += OnClick_QuestEnterButtonEvent;
				}

				// ボタンイベント
				void OnClick_BackButton(GameObject item)
				{
					// 効果音再生
					fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

					// 閉じるボタンを押されたので画面を閉じる
					Fsm.SendEvent((int)StateEvent.Finished);
				}
				/// <summary>
				/// Plays the sound only; the digit is kept by the panel and reaches this scene
				/// through the clear and enter events.
				/// </summary>
				void OnClick_NumberInputButtonEvent(int inputed_number)
				{
					// 効果音再生
					fsm_.PlaySE(CpSoundEnum.kOkSoundId);

					// 何もしない
				}
				void OnClick_HelpButtonEvent()
				{
					// 効果音再生
					fsm_.PlaySE(CpSoundEnum.kOkSoundId);

					// ヘルプ画面
					Fsm.SendEvent((int)StateEvent.Help);
				}
				/// <summary>
				/// Keeps the scene's copy in step with the code the panel reports after a clear, so
				/// re-entry restores the same text.
				/// </summary>
				void OnClick_InputClearButtonEvent(string inputed_code)
				{
					// 効果音再生
					fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

					// 入力コードを保持
					fsm_.InptedQuestInviteCode = inputed_code;
				}
				/// <summary>
				/// Stores the code before sending the event, because GetByPhotonRoomKey reads it as
				/// soon as it enters.
				/// </summary>
				void OnClick_QuestEnterButtonEvent(string inputed_code)
				{
					// 効果音再生
					fsm_.PlaySE(CpSoundEnum.kOkSoundId);

					// 入力コードを保持
					fsm_.InptedQuestInviteCode = inputed_code;

					// クエストを挑むボタンが押されたので画面を閉じ次の画面
					Fsm.SendEvent((int)StateEvent.GetByPhotonRoomKeyRequest);
				}
			}

			// クエスト招待コード入力画面を閉じる
			protected class InviteCodeInputClose : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
			{
				public override void Enter()
				{
					var fsm = Owner as CpQuestInviteCodeInputScene;

					// Order after the close animation: the caller's CancelCallback runs first,
					// then the scene is popped.
					fsm.QuestInviteCodeInputUi.Close(() =>
					{
						// シーン開始時のキャンセル処理
						if (fsm.SceneParam != null && fsm.SceneParam.CancelCallback != null)
						{
							fsm.SceneParam.CancelCallback();
						}

						fsm.PopScene();
					});
				}

				public override void Exit()
				{
				}
			}

			// 神獣戦の入り口
			protected class NbEntrance : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
			{
				// FSM
				CpQuestInviteCodeInputScene fsm_ = null;

				// クエスト情報
				CpInvitedQuestInfo quest_info_ = null;

				/// <summary>
				/// The panel is made once and kept; later entries, such as a return from stamina
				/// recovery, reuse it with SetUp run again.
				/// </summary>
				public override void Enter()
				{
					// FSMを取得
					fsm_ = Owner as CpQuestInviteCodeInputScene;

					// 神獣戦の入り口UIのインスタンスを作る
					if (fsm_.NbEntranceUi == null)
					{
						fsm_.NbEntranceUi = GameObject.Instantiate<CpQuestInviteCodeInputNbEntrance>(fsm_.nb_entrance_ui_base_);
						fsm_.AddForeGroundCanvas(fsm_.NbEntranceUi);
					}

					// クエスト情報を取得
					quest_info_ = fsm_.InvitedQuestInfo;

					// 神獣戦の入り口のセットアップ
					fsm_.NbEntranceUi.SetUp(quest_info_.AreaData, quest_info_.DungeonData, quest_info_.ConditionDataList, quest_info_.UserStaminaInfo);


					// 始めるボタン、キャンセルボタンを押せるようにする
					fsm_.NbEntranceUi.Open(() =>
					{
						// Handlers are added in the open callback and removed in Exit, so each
						// visit adds them once.
						fsm_.NbEntranceUi.OnClickCancelButtonEvent += OnClick_CancelButtonEvent;
						fsm_.NbEntranceUi.OnClickOkButtonEvent += OnClick_OkButtonEvent;
					});
				}

				public override void Exit()
				{
					if (fsm_.NbEntranceUi != null)
					{
						fsm_.NbEntranceUi.OnClickCancelButtonEvent -= OnClick_CancelButtonEvent;
						fsm_.NbEntranceUi.OnClickOkButtonEvent -= OnClick_OkButtonEvent;
					}
				}

				// スタミナの残量不足かどうか
				private bool IsUserStaminaShortage()
				{
					// Example: StaminaCount 2 with StaminaNumber 3 is a shortage; 3 with 3 is
					// enough.
					return quest_info_.UserStaminaInfo.StaminaCount < quest_info_.DungeonData.StaminaNumber;
				}

				// クエスト挑戦条件を満たしているかどうか
				private bool IsNotMeetEnterCondisions()
				{
					// True as soon as any condition is not ok; an empty list means all conditions
					// are met.
					foreach (var data in fsm_.InvitedQuestInfo.ConditionDataList)
					{
						if (data.ok == false)
						{
							return true;
						}
					}
					return false;
				}

				// 装備品の所持数が上限いっぱいか
				private bool IsEquipmentPossessionOver()
				{
					var game_main = fsm_.GetGameMain();
					// Being at the cap counts as over. Example: max 100 with 100 owned blocks
					// entry.
					return game_main.UserInfo.MaxEquipmentCount <= game_main.EquipmentContainer.EquipmentCount;
				}

				private void OnClick_OkButtonEvent()
				{
					// 効果音再生
					fsm_.PlaySE(CpSoundEnum.kOkSoundId);

					{ // はじめるボタンが押された→入り口を閉じて挑戦可否を判定する
						// Checks run after the panel closes, in a fixed order: equipment cap, then
						// entry conditions, then stamina. Only the first failure is reported.
						fsm_.NbEntranceUi.Close(() =>
						{
							if (IsEquipmentPossessionOver())
							{
								Fsm.SendEvent((int)StateEvent.NbEntranceError, NbEntranceError.ERROR_TYPE.EQUIPMENT_POSSESSION_OVER);
							}
							else if (IsNotMeetEnterCondisions())
							{
								Fsm.SendEvent((int)StateEvent.NbEntranceError, NbEntranceError.ERROR_TYPE.NOT_MEET_ENTER_CONDISIONS);
							}
							else if (IsUserStaminaShortage())
							{
								Fsm.SendEvent((int)StateEvent.NbEntranceError, NbEntranceError.ERROR_TYPE.STAMINA_SHORTAGE);
							}
							else
							{
								Fsm.SendEvent((int)StateEvent.PhotonConnect);
							}
						});
					}
				}

				private void OnClick_CancelButtonEvent()
				{
					// 効果音再生
					fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
					{ // もどるボタンが押された→入力画面に戻る
						// Finished from here goes to NbEntranceClose, which closes the panel and
						// then returns to input.
						Fsm.SendEvent((int)StateEvent.Finished);
					}
				}
			}

			// 神獣戦の入り口を閉じる
			protected class NbEntranceClose : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
			{
				public override void Enter()
				{
					var fsm = Owner as CpQuestInviteCodeInputScene;

					fsm.NbEntranceUi.Close(() =>
					{
						Fsm.SendEvent((int)StateEvent.Finished);
					});
				}

				public override void Exit()
				{
				}
			}

			// エラー表示
			protected class NbEntranceError : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
			{
				// FSM
				CpQuestInviteCodeInputScene fsm_ = null;

				// エラーの種類
				public enum ERROR_TYPE
				{
					STAMINA_SHORTAGE,
					NOT_MEET_ENTER_CONDISIONS,
					EQUIPMENT_POSSESSION_OVER,
				}

				// ポップアップ
				CpCommonPopS1Btn popup_ = null;
				CpCommonPopS2Btn popup_select_ = null;

				// エラー種別
				ERROR_TYPE error_type_;

				public override void Enter()
				{
					fsm_ = Owner as CpQuestInviteCodeInputScene;
					{
						// 入力値のチェック
						if (fsm_.state_machine_.TransitionParameter != null)
						{ // パラメータがあったらエラー種別を取得
							// The kind is kept in a field; with no parameter the value from an
							// earlier entry stays, or STAMINA_SHORTAGE, the zero value, on first
							// entry.
							error_type_ = (ERROR_TYPE)(int)fsm_.state_machine_.TransitionParameter;
						}

						// A stamina shortage offers two buttons, recover or close; the other kinds
						// get a one-button message.
						if (error_type_ == ERROR_TYPE.STAMINA_SHORTAGE)
						{
							// BP不足の場合
							if (popup_select_ == null)
							{
								// Both popups are destroyed in Exit, so each entry makes a new
								// one.
								popup_select_ = MonoBehaviour.Instantiate<CpCommonPopS2Btn>(fsm_.GetCommonPopS2Btn());
								popup_select_.name = "NbEntranceErrorSelect";
								fsm_.AddForeGroundCanvas(popup_select_);
							}
							// BP不足メッセージ
							popup_select_.SetUp("BP不足", TextTablePeer.GetText(23008), "BPを回復", "閉じる");
							popup_select_.OnClickOkEvent += OnClick_PopupSelectOkBtn;
							popup_select_.OnClickCancelEvent += OnClick_PopupSelectCancelBtn;
							popup_select_.Open();
						}
						else
						{
							// Only the two non-stamina kinds reach this branch, and each sets a
							// description.
							string description = null;
							// エラー種別ごとのメッセージを表示するためのポップアップを生成
							if (error_type_ == ERROR_TYPE.NOT_MEET_ENTER_CONDISIONS)
							{
								description = "クエスト挑戦条件を満たしていません";
							}
							else if (error_type_ == ERROR_TYPE.EQUIPMENT_POSSESSION_OVER)
							{
								description = "装備品の所持枠がいっぱいです\nホームに戻ります";
							}

							if (popup_ == null)
							{
								popup_ = MonoBehaviour.Instantiate<CpCommonPopS1Btn>(fsm_.GetCommonPopS1Btn());
								popup_.name = "NbEntranceError";
								fsm_.AddForeGroundCanvas(popup_);
							}
							popup_.SetUp(description, "ＯＫ");
							popup_.OnClickOkEvent += OnClick_PopupOkBtn;
							popup_.Open();
						}
					}
				}

				public override void Exit()
				{
					if (popup_select_ != null)
					{
						popup_select_.OnClickOkEvent -= OnClick_PopupSelectOkBtn;
						popup_select_.OnClickCancelEvent -= OnClick_PopupSelectCancelBtn;

						GameObject.Destroy(popup_select_.gameObject);
						popup_select_ = null;
					}
					if (popup_ != null)
					{
						popup_.OnClickOkEvent -= OnClick_PopupOkBtn;

						GameObject.Destroy(popup_.gameObject);
						popup_ = null;
					}
				}

				private void OnClick_PopupSelectOkBtn()
				{
					// 効果音再生
					fsm_.PlaySE(CpSoundEnum.kOkSoundId);

					// Waits for the close animation, then goes to StaminaRecovery.
					popup_select_.Close(() =>
					{
						Fsm.SendEvent((int)StateEvent.StaminaRecovery);
					});
				}

				private void OnClick_PopupSelectCancelBtn()
				{
					// 効果音再生
					fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

					// Closing the stamina popup returns to the input screen, not to the entrance
					// panel.
					popup_select_.Close(() =>
					{
						Fsm.SendEvent((int)StateEvent.Finished);
					});
				}

				private void OnClick_PopupOkBtn()
				{
					// 効果音再生
					fsm_.PlaySE(CpSoundEnum.kOkSoundId);

					// ポップアップを閉じる
					if (error_type_ == ERROR_TYPE.EQUIPMENT_POSSESSION_OVER)
					{
						popup_.Close();
						// このエラーだけは特殊。ホーム画面へ戻る
						fsm_.FadeOut(delegate ()
						{
							fsm_.StartScene("Home", null);
						}, false);
					}
					else
					{
						popup_.Close(delegate ()
						{
							Fsm.SendEvent((int)StateEvent.Finished);
						});
					}
				}
			}

			// BP回復
			protected class StaminaRecovery : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
			{
				public override void Enter()
				{
					var fsm = Owner as CpQuestInviteCodeInputScene;

					CpRecoveryMedicineUseFsm.CpSceneStartInfo start_info = new CpRecoveryMedicineUseFsm.CpSceneStartInfo();
					// クエスト情報の神獣タイプから深度を割り出しBP薬の回復量を設定させる
					start_info.SelectedWorldId = fsm.InvitedQuestInfo.AreaData.WorldId;
					start_info.SelectedAreaId = fsm.InvitedQuestInfo.AreaData.AreaId;
					// Completing recovery sends Finished, which leads back to NbEntrance so the
					// entry checks can run again.
					start_info.CompleteCallback = delegate ()
					{
						Fsm.SendEvent((int)StateEvent.Finished);
					};
					// Pushed on top of this scene, so this scene stays alive and resumes through
					// CompleteCallback.
					fsm.PushScene("RecoveryMedicineUse", start_info, false);
				}

				public override void Exit()
				{
				}
			}
		} // CpQuestInviteCodeInputSceneクラス
	}
}
