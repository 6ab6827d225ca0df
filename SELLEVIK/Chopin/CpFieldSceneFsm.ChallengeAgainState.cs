/*
 * Runs part of the field scene's state machine: one state prepares the player's networked field
 * character and quest info, one optionally shows a notice for challenge quests, and one holds the
 * data for the main field loop. In ChallengeAgainState, OnInitField either sends the init request
 * or, given a successful response, stores it and starts pathfinding. The path callback runs Setup,
 * which spawns the character and ends in OnLoadComplete, either right away or after model
 * creation. Next, with or without a fade, reaches OnFadeEnd, which rebuilds quest info, opens the
 * header and footer, and sends END. The states share data through fsm_ (InitResponse,
 * FieldInfoItem) and the complete_init_ and complete_load_ flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;

namespace SELLEVIK.Chopin
{
	public partial class CpFieldSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		#region ChallengeAgainState :

		protected partial class ChallengeAgainState : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{

			/// <summary>
			/// Builds the local player's field presence in a fixed order: spawn point, field
			/// manager, clear flags, model container, footer, the Photon character, camera, an
			/// optional resumed battle scene, and finally model creation. It runs only from
			/// CallbackStartPath, so InitResponse is always set by then.
			/// </summary>
			private void Setup()
			{

				CpGameMain main_fsm = fsm_.GetGameMain();




				//フィールドマップ設定---------------------------------
				Vector3 spawn = Vector3.zero;
				// The server gives a 2D position whose x and y map to world x and z with height 0.
				// For example, (12, -3) gives spawn (12, 0, -3), while (0, 0) falls back to
				// SpawnLocator. CallbackStartPath zeroes the position when no path was found,
				// which forces this fallback.
				if( fsm_.InitResponse.Position.x != 0.0 || fsm_.InitResponse.Position.y != 0.0f ) {

					spawn = new Vector3( fsm_.InitResponse.Position.x, 0.0f, fsm_.InitResponse.Position.y );

				} else {
					spawn = fsm_.SpawnLocator.position;
				}

				fsm_.FieldManager.Initialize( fsm_.GetCanvas( "Canvas" ) );

				main_fsm.BattleSceneInfo.IsFieldJoined = true;
				// The flag comes from master data first; dungeon types 4 and 6 then override it to
				// true whatever that result was.
				main_fsm.BattleSceneInfo.IsClear = main_fsm.MasterData.CheckClearedDungeon(
					main_fsm.BattleSceneInfo.WorldDungeonData.WorldDungeonId
				);

				// 本当はWorldDungeonWinningTableに追加してるんだけど
				// クライアント対応する時間がない為、こちらで対応しています
				if (main_fsm.BattleSceneInfo.WorldDungeonData.Type == 4 ||
					main_fsm.BattleSceneInfo.WorldDungeonData.Type == 6)
				{
					main_fsm.BattleSceneInfo.IsClear = true;
				}

				
                // ForceBattleモデルを最適化を維持したまま一時的に展開
                CpCharacterModelContainer.Instance.ExpandCombatants();
                
                // 操作UI向けのアニメーションコントローラに切り替えておく
                CpCharacterModelContainer.Instance.SwitchToBattleAnimationController();

                // Emotion listeners are dropped before the footer attaches to this scene, so
                // listeners left over from an earlier scene are not kept.
                fsm_.GetFooter().RemoveChatEmotionListenerAll();
                fsm_.GetFooter().AttachToScene( fsm_ );

				fsm_.SetupFooterSetting();

				fsm_.FieldInfoItem.ResetQuestTime();
				fsm_.GetFooter().SetEmotionButtonState( true );

				GameObject chara_go = null;

				// pun_Room.Masterなのにルーム出た場合Nullになるです対策
				if( PhotonNetwork.room != null )
				{
					// The character is created through Photon so that the other clients in the
					// room get it too; the last argument is interest group 0.
					chara_go = PhotonNetwork.Instantiate( "FieldCharaObject" , spawn , Quaternion.identity , 0 );
				}

				chara_go.name = "mychara"; // 他クライアント拾えるように命名ルール統一

				// A kinematic body without gravity is not moved by physics; the character's
				// position comes only from code such as Setup and target_pos_.
				Rigidbody rb = chara_go.AddComponent<Rigidbody>();
				rb.useGravity  = false;
				rb.isKinematic = true;


				// ルームプロパティ設定
                PhotonHashtable pt_user_id = new PhotonHashtable
                {
					{ fsm_.KeyUserId, main_fsm.UserInfo.UserId.ToString() }
				};

				// Only the user id, written as a string under fsm_.KeyUserId, is published as a
				// player property.
				PhotonHashtable pt;
				pt = pt_user_id;

                PhotonNetwork.player.SetCustomProperties( pt, null, false );
				
				fsm_.ThirdpersonCamera.enabled = true;

				fsm_.FieldInputLayer.gameObject.SetActive( true );
				// The same PhotonView goes to both the network manager and BattleSceneInfo;
				// OnFadeEnd later reads its owner ID for the room data update.
				fsm_.GetPhotonNetworkManager().photonview_ = chara_go.GetComponent<PhotonView>();

				main_fsm.BattleSceneInfo.PhotonView = fsm_.GetPhotonNetworkManager().photonview_;

				CpCharacterController my_chara = chara_go.GetComponent<CpCharacterController>();
				my_chara.InitPosition = spawn;

				if ( my_chara != null ) {

					fsm_.GetPhotonNetworkManager().my_chara_ = my_chara;

					// UnityEditor再生時は MasterState の Empty から始まっていないため、キャラの情報の初期化がされていない
					// このインスタンス単独で再生されても、クエストライクな動きをさせるためのスポーン地点を決定
					if (fsm_.GetGameMain().BattleSceneInfo.QuestInfoResponse != null)
					{
						fsm_.GetPhotonNetworkManager().my_chara_.transform.position = spawn;
						my_chara.target_pos_ = spawn;
						my_chara.ID = 0;
					}

					// Setup takes the tutorial flag and runs before Initialize.
					my_chara.Setup( fsm_.IsTutorial );
					my_chara.Initialize();
				}
			
				// The camera's velocity is cleared before Initialize and Adjust, so it starts at
				// rest on the new character instead of drifting from old motion.
				fsm_.ThirdpersonCamera.rb_.velocity = Vector3.zero;
				fsm_.ThirdpersonCamera.Initialize();
				fsm_.ThirdpersonCamera.Adjust();

                // A non-empty battle session id marks a resume, so the battle scene is pushed
                // beneath the field right away.
                if ( !string.IsNullOrEmpty(fsm_.GetGameMain().BattleSceneInfo.BattleSessionId)) {
					// 再開の場合は、バトルシーンを起こしておく.
					fsm_.PushScene( "Battle", GetBattleBg(), false );
                }

				// After Reset, a non-empty build list starts creation and hooks OnLoadComplete as
				// the callback. An empty list calls OnLoadComplete directly with null, so
				// complete_load_ is set on both paths.
				fsm_.FieldCharaModelCreater.Reset();

				// 生成チャンスあるかどうかチェック
				if ( fsm_.FieldCharaModelCreater.ModelBuildingInfoList.Count > 0 ) {
					
					fsm_.FieldCharaModelCreater.Create();
					fsm_.FieldCharaModelCreater.OnComplete = OnLoadComplete;
				}
				else {

					OnLoadComplete( null );
				}
				//-----------------------------------------------------

			}

			/// <summary>
			/// Clearing OnComplete first keeps a later creation run from calling back into this
			/// state. The character then takes the locator's rotation, while its position was
			/// already set in Setup.
			/// </summary>
			private void OnLoadComplete( CpFieldCharaModelCreater.BuilderData builder_data )
			{
				// 登録リスナー解除---
				fsm_.FieldCharaModelCreater.OnComplete = null;
				//---------

				complete_load_ = true;

				// フィールドに追加したキャラの初期位置代入--
				fsm_.GetPhotonNetworkManager().my_chara_.transform.rotation = fsm_.SpawnLocator.rotation;
				//--------
			}

			/// <summary>
			/// Plays two roles. With a successful response, it stores the response, applies the
			/// winning counts and event score, and sets complete_init_; the character is spawned
			/// later through the path callback. With a failed response, it sends OpInitField with
			/// the locator's x and z, but only when in a room and not in the tutorial.
			/// </summary>
			private void OnInitField( CpPhotonServerRequest.CpInitFieldResponse init_data ) {

				if (init_data.Result)
				{
					// 初期化.
					fsm_.InitResponse = init_data;

					Vector3 this_position = new Vector3( fsm_.InitResponse.Position.x, 0.0f, fsm_.InitResponse.Position.y );

					// Setup runs from this callback, so spawning the character waits on
					// pathfinding from the server position to the origin.
					Pathfinder.Instance.FindPath( this_position, Vector3.zero, CallbackStartPath );

					if (fsm_.InitResponse != null)
					{
						for (int i = 0; i < fsm_.InitResponse.WinningList.Length; ++i)
						{
							fsm_.FieldInfoItem.SetDataCounter( fsm_.InitResponse.WinningList[i].TargetId, fsm_.InitResponse.WinningList[i].Count );
						}
					}

					// Only the first event-score entry is shown; an empty list hides the event
					// score.
					if (fsm_.InitResponse.EventScoreTypeList.Count() > 0 )
					{
						fsm_.FieldInfoItem.SetActiveEventScore( true );
						fsm_.FieldInfoItem.InitEventScore( fsm_.InitResponse.EventScoreTypeList[0].name, (EnumDefine.QUEST_SCORE_EVENT_TYPE)fsm_.InitResponse.EventScoreTypeList[0].eventScoreType );
					}
					else
					{
						fsm_.FieldInfoItem.SetActiveEventScore( false );
					}

					complete_init_ = true;

					return;
				}

				int field_map_asset_id = fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.FieldMapAssetId;

				// 初期化要求.
				if ( PhotonNetwork.room != null && !fsm_.IsTutorial ) {

					//初期化要求.
					CpPhotonServerRequest.OpInitField(field_map_asset_id, new Vector2(fsm_.SpawnLocator.position.x, fsm_.SpawnLocator.position.z), fsm_.GetGameMain(), fsm_.GetGameMain().BattleSceneInfo.IsSoloMode, fsm_.GetGameMain().BattleSceneInfo.IsResume, fsm_.UserFinderID );
				}
			}

			private void CallbackStartPath( List<Vector3> path )
			{
				// An empty path means the server position cannot be reached, so the zeroed
				// position makes Setup use SpawnLocator.
				if ( path.Count <= 0 ) {
					fsm_.InitResponse.Position = Vector3.zero;
				}

				Setup  ();
			}

			/// <summary>
			/// Rebuilds the win conditions from master data. Each winning row adds its description,
			/// its enemy display data, and a target-to-count victory condition. Server progress
			/// counts are then applied, followed by the time limit and the lose-condition data.
			/// </summary>
			private void SetupQuestInfoToNormal()
			{
				fsm_.VictoryConditionsEnemyData.Clear();
				fsm_.FieldInfoItem.WinInfoDataList	.Clear();
				fsm_.FieldInfoItem.WinInfoList		.Clear();

				//! AssetBundleのFieldSceneに未配置なのでとりあえずヌルガードを導入
				if (fsm_.FieldInfoItem == null)
				{
					fsm_.FieldInfoItem = fsm_.GetHeader().HeaderField.FieldInfoItem;
				}

				fsm_.FieldInfoItem.Clear( );

				List<WorldDungeonWinningTable.WorldDungeonWinningData> win_list =  fsm_.MasterData.GetDungeonWinningData( fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.WorldDungeonId );

				// 0はとばす
				if ( win_list.Count == 0 ) {
					return;
				}

				for ( int i = 0; i < win_list.Count(); i ++ ) {
					
					string txt = win_list[i].WorldDungeonWinningDescription;

					fsm_.FieldInfoItem.WinInfoList.Add( txt );

					CpFieldInfoItem.WinInfoEnemyData data = new CpFieldInfoItem.WinInfoEnemyData(win_list[i].WorldDungeonWinningTypeTarget, win_list[i].WorldDungeonWinningTypeNum, fsm_.GetSpriteManager(), fsm_.GetMasterData());

					fsm_.FieldInfoItem.WinInfoDataList.Add( data );

					// ここで、勝利条件を入れている
					fsm_.VictoryConditionsEnemyData.Add( win_list[i].WorldDungeonWinningTypeTarget, win_list[i].WorldDungeonWinningTypeNum );

				}

				if (fsm_.InitResponse != null)
				{
					for (int i = 0; i < fsm_.InitResponse.WinningList.Length; ++i)
					{
						fsm_.FieldInfoItem.SetDataCounter( fsm_.InitResponse.WinningList[i].TargetId, fsm_.InitResponse.WinningList[i].Count );
					}
				}

				// TimeLimit設定
				fsm_.FieldInfoItem.SetUpTimeLimit(fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.TimeLimit);

				// クエストごとのLoseConditions(=制限時間表示)有効化条件取得
				fsm_.LoseConditionsData = fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.LoseLimit;
			  
			}

			/// <summary>
			/// The quest detail popup is created before either path. A resume skips the fade and
			/// runs OnFadeEnd at once.
			/// </summary>
			private void Next()
			{
				CpGameMain main_fsm = fsm_.GetGameMain();

				fsm_.CreateQuestDetailPopup();

				if ( !main_fsm.BattleSceneInfo.IsResume ) {
					fsm_.FadeIn( OnFadeEnd, false );
				}
				else {
					OnFadeEnd();
				}
			}

			/// <summary>
			/// A transparent loading overlay stays up until OnResponse_GetQuestClearRewardList
			/// hides it.
			/// </summary>
			private void GetQuestReward() {

				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				GenericClient<GetQuestClearRewardListRequest, GetQuestClearRewardListResponse>.DoRequest(

					// request
					( GetQuestClearRewardListRequest request ) =>
					{
						request.world_dungeon_id = fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.WorldDungeonId;
					},
					// response
					OnResponse_GetQuestClearRewardList, true
				);
			}

			/// <summary>
			/// The overlay is hidden before the result check, so a failed request still clears it.
			/// A nonzero result leaves QuestClearRewardDataList as it was; on success, the list is
			/// rebuilt from scratch.
			/// </summary>
			private void OnResponse_GetQuestClearRewardList(GetQuestClearRewardListResponse response)
			{
				fsm_.GetCommonLoading().Hide();

				if (response.result != 0) { return; }

				fsm_.QuestClearRewardDataList = new List<CpRewardData>();
				for (int i = 0; i < response.questClearRewardList.Count(); ++i)
				{
					// 空票は収容数緩和してるので、スルー
					if(response.questClearRewardList[i].acid == 8)
					{
						continue;
					}

					var data = new CpRewardData(response.questClearRewardList[i].acid, response.questClearRewardList[i].aid, response.questClearRewardList[i].num, EnumDefine.Element.RANDOM);
					fsm_.QuestClearRewardDataList.Add(data);

					// 会話イベントスキップ後は、クエスト報酬応援スキルも表示させない
					if (!fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
					{
						fsm_.GetGameMain().UserInfo.AbilityContainer.RemoveAbility(response.questClearRewardList[i].aid, (EnumDefine.ASSET_CATEGORY)response.questClearRewardList[i].acid);
					}
				}
			}

			/// <summary>
			/// Runs last in the entry sequence. Quest info is rebuilt before the header opens; the
			/// header type depends on the tutorial flag. BGM and the previous result are cleared,
			/// the room's character data is sent, and the quest timer is turned on. Sending END
			/// then moves the state machine on.
			/// </summary>
			private void OnFadeEnd()
			{
				SetupQuestInfoToNormal();

				fsm_.GetHeader().SetUp( fsm_.GetGameMain().UserInfo, fsm_.IsTutorial == false ? CpHeader.HeaderType.Field : CpHeader.HeaderType.FieldTutorial );
				
				fsm_.GetHeader().Open();
				fsm_.GetHeader().SetOptionBtnCallback( fsm_.OnClickOptionButton );

				fsm_.GetHeader().HeaderField.SetTp( 0.0, 0.0, 0.5f );
				fsm_.GetFooter().ChangeType ( CpFooter.FOOTER_TYPE.FIELD, 0.0f );
				fsm_.GetFooter().Open       (  );

				fsm_.BGM = null;

				fsm_.ResultResponse = null;

				// ルームのキャラクター情報を更新
				CpPhotonServerRequest.OpCpUpdateRoomDataRequest( fsm_.GetGameMain().UserInfo, fsm_.GetPhotonNetworkManager().photonview_.owner.ID, fsm_.GetPhotonNetworkManager().my_chara_.SharedData, fsm_.GetGameMain().BattleSceneInfo.IsResume );

				//クエスト残り時間更新
				fsm_.FieldInfoItem.DoUpdateQuestTime = true;
				fsm_.GetCommonLoading().Hide();

				//semi-private
				Fsm.SendEvent( eStateEvent.END );
			}

			/// <summary>
			/// The reference is set to null after destroying so that later null checks treat the
			/// popup as gone.
			/// </summary>
			private void DestroyObject()
			{
				if ( fsm_.QuestDetailUi != null ) {

					//Monobehaviourが付いているオブジェクトはType.Null!!!
					//GameObject.Destroyいfいゃんとさせておかないと、へるぷくんがFsm内部アクセスでクラッシュする
					GameObject.Destroy( fsm_.QuestDetailUi.gameObject ); 
					fsm_.QuestDetailUi = null;
				}
			}

		}//ChallengeAgainState.
		#endregion

		/// <summary>
		/// All of its work happens in Enter. Next is passed as the popup's button callback, so
		/// challenge and other quests leave through the same END event.
		/// </summary>
		protected class ChallengeInfoState : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{

			public override void Enter()
			{
				var fsm = Owner as CpFieldSceneFsm;

				// Challenge quests show a notice first; the state advances only once the player
				// presses OK.
				if ( fsm.GetGameMain().BattleSceneInfo.WorldDungeonData.Type == (int)EnumDefine.QUEST_DUNGEON_TYPE.CHALLENGE ) {
					fsm.ShowCommonPopS1Btn( TextTablePeer.GetText( TextTablePeer.KEY.COMMON_23020 ), Next , "ＯＫ" );
				} else {
					Next();
				}

			}

			private void Next()
			{
				// semi-private
				Fsm.SendEvent( eStateEvent.END );
			}

		}//ChallengeInfoState.

		#region ExecState :

		protected partial class ExecState : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, Graphic.ICpTransitionEventListener, ICpChatEmotionListener, Audio.ICpAudioListener
		{
			private CpFieldSceneFsm fsm_;
			private CpGameMain       main_fsm_;
			private GameObject       go_field;
			private GameObject       go_object;
			private GameObject       go_place;
			private bool             is_fadein_;

			private CpFieldPunEvents pun_event_;

			//! BattleSceneへのインスタンスのキャッシュ 破棄にはDestroy(*, time)を推奨
			private CpBattleSceneFsm battle_ = null;
			private bool             do_start_effect_ = false;
			private float            wait_show_clear_button = 1.0f;

			private float   auto_mode_battle_interval = 2.0f;

			/// <summary>
			/// A Stopwatch measures elapsed real time and must be started before it counts.
			/// </summary>
			private System.Diagnostics.Stopwatch stop_watch_ = new System.Diagnostics.Stopwatch();

			private List<CpFieldPunEvents.BattleSession> battle_session_ = null;
			private int lose_count_ = 0;

			// 職レベルと職アビリティ数(クエスト別登録)
			private int job_lv_ = 0;
			private int job_ability_num_ = 0; 

			//! クリアしてから成果報酬までの表示時間
			private const float clear_wait_        = 60.0f;
			private const float clear_effect_wait_ = 10.0f;
			private float auto_mode_interval_ = -1.0f;

			/// <summary>
			/// 0xf is only the starting capacity of 15; the list grows past it.
			/// </summary>
			private List	<CharaData>			character_enable_list_ = new List<CharaData>(0xf);
			private Queue	<int>				hit_queue_ = new Queue<int>(5);
			private Dictionary<int, int>		temp_faith_lv_ = new Dictionary<int, int>(3);
			private string						quest_clear_ = "クエストクリア";
			private Vector3						backup_cam_position = Vector3.zero;
			private Vector3						backup_cam_lposition = Vector3.zero;
			private Quaternion					backup_cam_rotation = Quaternion.identity;
			private Audio.CpAudioController		clear_bgm_ = null;
			private Audio.CpAudioController		start_se_ = null;
			private List<int> battle_clear_condition_list_ = new List<int>();

			private Transform	AutoTarget
			{
				get; set;
			}

			private bool		do_judge_ = false;
			private bool		do_after_judge_ = false;
			private int			ui_state_;
			private CpFieldCharaInfoItem my_chara_info_ = null;
			private CpUserTp     tp_info_ = null;
			private IDisposable  timer_disposable_ = null;
			private List<Transform> field_map_childlist_ = null;
			private bool  do_battle_ = false;
			private bool  auto_mode_time_out_ = false;
			private CpPhotonServerRequest.CpJoinBattleSessionResponse join_battle_session_response_;
			private int world_dungeon_id_;
			private bool	is_automode_;
			private int scene_count;
			
			#region Helper function collection.

			/// <summary>
			/// Stores the main camera's world position, local position and rotation for
			/// ReturnCameraParam. Before the first save, the backups hold zero and identity.
			/// </summary>
			private void SaveCameraParam()
			{
				backup_cam_position  = Camera.main.transform.position  ;
				backup_cam_lposition = Camera.main.transform.localPosition  ;
				backup_cam_rotation  = Camera.main.transform.rotation  ;
			}

			/// <summary>
			/// localPosition is written after position, so if the camera's parent moved since the
			/// save, the local value decides where the camera ends up.
			/// </summary>
			private void ReturnCameraParam()
			{
				Camera.main.transform.position       = backup_cam_position;
				Camera.main.transform.localPosition  = backup_cam_lposition;
				Camera.main.transform.rotation       = backup_cam_rotation;
			}
			#endregion

		}//ExecState.
		#endregion
	}
}
