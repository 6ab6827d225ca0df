/*
 * Prepares the field scene and plays its opening before control passes on. SetupState.Create
 * builds the input layer, UI, camera, player character and quest conditions, starts model and
 * audio loading, and outside the tutorial spawns symbols and asks the Photon server to initialise
 * the field. SetupState.Update then polls load flags, room state, symbol readiness and player
 * presence each frame until Next can run. Next runs at least twice: once to push the Battle scene
 * while the field is on top, and again after that to finish camera setup and send END or a
 * tutorial variation event. Connection failures open a one-button popup whose OK fades out and
 * sends RETRY. StartState then sets up cameras and the remaining time, and either skips straight
 * on for a resumed battle or fades in and plays a jingle and stage effect whose end sends END.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Audio;

namespace SELLEVIK.Chopin
{
    public partial class CpFieldSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        /// <summary>
        /// セットアップステート
        /// </summary>
        protected partial class SetupState : StateBase, ICpTransitionEventListener, ICpResourceEventListener , ICpAudioManagerListener
        {
            /// <summary>
            /// デリゲート
            /// </summary>
            private delegate void Delegate( object resource );

            /// <summary>
            /// 作成
            /// </summary>
            private void Create()
            {
                // フィールド入力制御
                fsm_.FieldInputLayer = UnityEngine.Object.Instantiate(fsm_.FieldInputLayerPrefab) as GameObject;
                // The input layer is added to the main canvas and moved to the last sibling, so it
                // draws above the other UI there.
                fsm_.GetCanvas().AddUI(fsm_.FieldInputLayer);
                fsm_.FieldInputLayer.GetComponent<Transform>().SetAsLastSibling();
                fsm_.FieldInputLayerScript = fsm_.FieldInputLayer.GetComponent<CpFieldInputLayer>();
                // Input stays disabled for the whole setup.
                fsm_.FieldInputLayerScript.Disable();
                fsm_.GetCanvas().Depth = 1;
                // FindObjectOfType returns the first active CpEmotionControllerTimeOut in the
                // scene, so the scene must already contain one before Init is called.
                fsm_.EmotionController = FindObjectOfType<CpEmotionControllerTimeOut>();
                fsm_.EmotionController.Init(fsm_.GetCanvas(), Camera.main);

                // ステージエフェクトの初期化
                fsm_.StageEffects.initialize(fsm_.GetForeGroundCanvas());

                // Must run before the Photon branch below, because it fills
                // fsm_.VictoryConditionsEnemyData, which is handed to the enemy manager there.
                SetupQuestInfo(gamemain_fsm_);

                Camera main = Camera.main;
                CpThirdpersonCamera tpCamera = main.GetComponent<CpThirdpersonCamera>();
                // Reuses a CpThirdpersonCamera already on the main camera, or adds one, so there
                // is never a second copy.
                if (tpCamera == null)
                {
                    fsm_.ThirdpersonCamera = main.gameObject.AddComponent<CpThirdpersonCamera>();
                }
                else
                {
                    fsm_.ThirdpersonCamera = tpCamera;
                }

                // キャラクターデータ設置
                InitializeCharacterData();

                // UIのデータ

                InitializeUIData();

                // こころの読み込みがスキップされてたら別の読み込みキューを追加でスキップするのはやめる
                if (LoadFaith())
                {
                    // The load-complete path only starts when LoadFaith returns true; otherwise
                    // load_complete_ is not set by Create.
                    if (fsm_.FieldCharaModelCreater.ModelBuildingInfoList.Count > 0)
                    {
                        fsm_.FieldCharaModelCreater.Create();
                        // OnLoadComplete sets load_complete_, which Update waits for before
                        // calling Next.
                        fsm_.FieldCharaModelCreater.OnComplete = OnLoadComplete;
                    }
                    else
                    {
                        // With no models to build there is nothing to wait for, so completion is
                        // reported straight away with a null builder.
                        OnLoadComplete(null);
                    }
                }


                // Re-sorts the foreground canvas after the UI above has been added to the
                // canvases.
                fsm_.GetForeGroundCanvas().ReorderUI();

                fsm_.FieldGimmickManager.Initialize(fsm_.GetForeGroundCanvas(), fsm_.GetCanvas());
                fsm_.FieldGimmickManager.CommonLoading = fsm_.GetCommonLoading();

                if (fsm_.IsTutorial == false)
                {
                    // Outside the tutorial the field can only be set up while connected; otherwise
                    // the failure popup is shown at once.
                    if (PhotonNetwork.connectionState == ConnectionState.Connected)
                    {
                        fsm_.FieldManager.FieldEnemyManager.VictoryConditionsEnemyData = fsm_.VictoryConditionsEnemyData;
                        // Symbol spawning sets FieldManager.IsReadySYmbol, one of the conditions
                        // Update checks before moving on.
                        fsm_.FieldManager.SpawnSymbol(gamemain_fsm_.BattleSceneInfo.WorldDungeonData);

                        if (PhotonNetwork.room != null)
                        {
                            // The spawn locator's world x and z are sent as a 2D position; a
                            // failed result in OnInitField sends this same request again.
                            CpPhotonServerRequest.OpInitField(gamemain_fsm_.BattleSceneInfo.WorldDungeonData.FieldMapAssetId, new Vector2(fsm_.SpawnLocator.position.x, fsm_.SpawnLocator.position.z), gamemain_fsm_, fsm_.GetGameMain().BattleSceneInfo.IsSoloMode, fsm_.GetGameMain().BattleSceneInfo.IsResume, fsm_.UserFinderID);
                        }
                    }
                    else
                    {
                        FailedInitialize();
                    }
                }
                else
                {
                    // The tutorial has no server-side victory targets, so the enemy manager gets
                    // an empty table.
                    fsm_.FieldManager.FieldEnemyManager.VictoryConditionsEnemyData = new Dictionary<int, int>();
                    // The tutorial skips the path search that otherwise starts the audio queue, so
                    // it starts here; an empty queue counts as loaded.
                    if (!LoadNextQueue())
                    {
                        audio_load_complete_ = true;
                    }
                }
            }

            /// <summary>
            /// Places the player character: a local prefab in the tutorial, a networked object
            /// otherwise.
            /// </summary>
            private void InitializeCharacterData()
            {
                // キャラクターの配置
                GameObject myCharacter = null;

                // The scene must contain this exact object path; the spawn locator is used later
                // for position, rotation and the init request.
                fsm_.SpawnLocator = GameObject.Find("Field/Locator/pl_spawn_001").transform;

                if (fsm_.IsTutorial == true)
                {
                    // チュートリアルの時はプレハブを読み込む
                    myCharacter = UnityEngine.Object.Instantiate(fsm_.CharacterBase);

                    // photon 要素追加
                    // まずは photon 用のスクリプト
                    CpPhotonRPCs photon_rpcs_ = myCharacter.AddComponent<CpPhotonRPCs>();
                    // The RPC component needs the controller reference to forward calls to the
                    // character.
                    CpCharacterController my_chara_controller_ = myCharacter.GetComponent<CpCharacterController>();
                    photon_rpcs_.CharacterController = my_chara_controller_;
                }
                else
                {
                    if (PhotonNetwork.room != null)
                    {
                        // Without a room no character is created, and the setup block below is
                        // skipped.
                        myCharacter = PhotonNetwork.Instantiate("FieldCharaObject", Vector3.zero, Quaternion.identity, 0);
                    }

                    // Publishes the user id as a string under fsm_.KeyUserId in the local player's
                    // custom properties, so other room members can read it.
                    Hashtable property = new Hashtable
                    {
                        { fsm_.KeyUserId, gamemain_fsm_.UserInfo.UserId.ToString() }
                    };

                    PhotonNetwork.player.SetCustomProperties(property);
                }

                // Resets the exit type so no earlier exit choice carries into this visit.
                fsm_.Exittype = CpFieldSceneFsm.ExitType.None;

                if (myCharacter != null)
                {
                    myCharacter.name = "mychara";

                    // 移動させやすいように Rigidbodyを付ける
                    Rigidbody rigidbody_ = myCharacter.AddComponent<Rigidbody>();
                    // Kinematic with no gravity, so the character moves only where code sets its
                    // position, not by physics.
                    rigidbody_.useGravity = false;
                    rigidbody_.isKinematic = true;

                    // PhotonObject/キャラクター の初期化
                    PhotonNetwork.isMessageQueueRunning = true;
                    // The character's PhotonView is stored on both the network manager and
                    // BattleSceneInfo, so the battle scene sees the same view.
                    fsm_.GetPhotonNetworkManager().photonview_ = myCharacter.GetComponent<PhotonView>();
                    gamemain_fsm_.BattleSceneInfo.PhotonView = fsm_.GetPhotonNetworkManager().photonview_;

                    CpCharacterController my_chara_controller_ = myCharacter.GetComponent<CpCharacterController>();
                    if (my_chara_controller_ != null)
                    {
                        fsm_.GetPhotonNetworkManager().my_chara_ = my_chara_controller_;
                        // Position and target_pos_ both start at the spawn point, so the
                        // controller does not begin walking towards an old target.
                        myCharacter.transform.position = fsm_.SpawnLocator.position;
                        my_chara_controller_.target_pos_ = fsm_.SpawnLocator.position;
                        my_chara_controller_.ID = 0L;
                        // Setup receives the tutorial flag first; Initialize follows it.
                        my_chara_controller_.Setup(fsm_.IsTutorial);
                        my_chara_controller_.Initialize();
                    }
                }
            }
            /// <summary>
            /// Creates the guideline box, clear button, quest detail popup and error popup, and
            /// picks the raid boss condition id.
            /// </summary>
            private void InitializeUIData()
            {
                // クエストガイドラインBOXの作成
                GameObject guideline_root = new GameObject();
                // A RectTransform lets the empty root be laid out as a UI element on the canvas.
                guideline_root.AddComponent<RectTransform>();
                guideline_root.name = "guideline_root";
                var prefab = UnityEngine.Object.Instantiate(fsm_.UIGuidelinePrefab) as GameObject;
                fsm_.GuidelineUI = prefab.GetComponent<CpFieldGuidelineItem>();
                fsm_.GuidelineUI.transform.SetParent(guideline_root.transform);
                // The guideline stays hidden until it is shown later.
                fsm_.GuidelineUI.gameObject.SetActive(false);
                fsm_.GetCanvas().AddUI(guideline_root);

                // クエストクリアボタン発生分のスプライトを作成
                GameObject clearbutton = UnityEngine.Object.Instantiate(fsm_.UIQuestClearButtonPrefab) as GameObject;
                fsm_.ClearButton = clearbutton.GetComponent<CpFieldButonItem>();
                fsm_.GetCanvas().AddUI(fsm_.ClearButton.gameObject);
                // The clear button is created hidden and is shown later.
                fsm_.ClearButton.gameObject.SetActive(false);

                // A positive raid condition id is kept; a missing RaidInfo or an id of zero or
                // below falls back to fsm_.not_user_raid_bosscondition_id.
                if (gamemain_fsm_.BattleSceneInfo.RaidInfo != null
                    && gamemain_fsm_.BattleSceneInfo.RaidInfo.UserRaidBossConditionId > 0)
                {
                    fsm_.UserRaidBossConditionId = gamemain_fsm_.BattleSceneInfo.RaidInfo.UserRaidBossConditionId;
                }
                else
                {
                    fsm_.UserRaidBossConditionId = fsm_.not_user_raid_bosscondition_id;
                }

                // クエスト詳細のポップアップを作成
                fsm_.CreateQuestDetailPopup();

                // エラーポップアップ
                fsm_.CommonPopS1Btn = UnityEngine.Object.Instantiate(fsm_.GetCommonPopS1Btn());
                // This popup is the one FailedToConnectedToPhoton fills and opens.
                fsm_.AddForeGroundCanvas(fsm_.CommonPopS1Btn);
            }

            /// <summary>
            /// 更新
            /// </summary>
            public override void Update()
            {
                // The tutorial waits only for model and audio loading; it has no room or symbols
                // to wait for.
                if (fsm_.IsTutorial == true)
                {
                    if (load_complete_ && audio_load_complete_)
                    {
                        Next();
                    }
                }
                else
                {
                    // A dirty room marks the PUN event inactive, which leads to the timeout branch
                    // below instead of Next.
                    if (fsm_.dirty_room_)
                    {
                        pun_event_.IsActive = false;
                    }

                    bool is_find_player = fsm_.FieldManager.FindPlayer(fsm_.GetPhotonNetworkManager().my_chara_);

                    // While the field manager cannot find the player, the character is
                    // re-initialised every frame until it is found.
                    if (is_find_player == false && fsm_.GetPhotonNetworkManager().my_chara_ != null)
                    {
                        fsm_.GetPhotonNetworkManager().my_chara_.Initialize();
                    }

                    // Normal path: models and audio loaded, PUN events active, symbols ready and
                    // the player present.
                    if (load_complete_ && audio_load_complete_ && pun_event_.IsActive && fsm_.FieldManager.IsReadySYmbol && is_find_player)
                    {
                        Next();
                    }
                    else if (load_complete_ && audio_load_complete_ && pun_event_.IsActive == false && fsm_.FieldManager.IsReadySYmbol == true)
                    {
                        // The timer only runs while loading is done and PUN events are inactive.
                        // For example, with a limit of 10 it fails after about 10 seconds of such
                        // frames; is_error_popup_ stops it firing twice.
                        if (photon_init_time_limit_count_ > fsm_.PhotonInitTimeLimit && is_error_popup_ == false)
                        {
                            gamemain_fsm_.BattleSceneInfo.IsFieldJoined = false;
                            FailedInitialize();
                        }
                        // Adds after the check, so the frame that crosses the limit triggers the
                        // failure on the next frame.
                        photon_init_time_limit_count_ += Time.deltaTime;
                    }
                }

                // Runs in every mode each frame these conditions hold; FailedToConnectedToPhoton
                // returns early while its popup is active, so the popup is not opened again.
                if (fsm_.FieldManager.IsReadySYmbol && !fsm_.PhotonDisconnected && !is_next_scene_)
                {
                    FailedInitialize();
                }
            }

            /// <summary>
            /// 次のステップへ
            /// </summary>
            private void Next()
            {
                if (gamemain_fsm_ != null)
                {
                    // While the field is still the top scene, the Battle scene is pushed once,
                    // guarded by create_battle_scene_; the rest of setup runs on a later call,
                    // after another scene is on top.
                    if (gamemain_fsm_.TopScene is CpFieldSceneFsm)
                    {
                        if (!create_battle_scene_)
                        {
                            fsm_.PushScene("Battle", fsm_.BattleBackGround, false);
                            create_battle_scene_ = true;
                        }
                    }
                    else
                    {
                        // The camera target is created once, the first time this branch runs after
                        // loading.
                        if (this.load_complete_ == true && fsm_.CameraTarget == null)
                        {
                            fsm_.CameraTarget = new GameObject();
                            if(gamemain_fsm_.BattleSceneInfo.IsResume && fsm_.InitResponse != null)
                            {
                                // A resumed position of exactly (0, 0) is treated as unset and the
                                // spawn position is kept; CallbackStartPath sets it to zero when
                                // no path was found.
                                if(fsm_.InitResponse.Position.x != 0 || fsm_.InitResponse.Position.y != 0)
                                {
                                    // The server position's x and y map to world x and z, for
                                    // example (12, -3) puts the character at (12, 0, -3).
                                    fsm_.GetPhotonNetworkManager().my_chara_.transform.position = new Vector3(fsm_.InitResponse.Position.x, 0f, fsm_.InitResponse.Position.y);
                                }
                            }
                            fsm_.CameraTarget.transform.position = fsm_.GetPhotonNetworkManager().my_chara_.transform.position;
                            // The third-person camera follows this separate target object, which
                            // starts at the character's position.
                            fsm_.ThirdpersonCamera.OriginObject = fsm_.CameraTarget.transform;
                        }

                        // フィールドカメラのクリアフラグの設定
                        fsm_.SetCameraToCanvas();
                        Camera main = Camera.main;
                        // Camera.main can be null, for example when no camera is tagged
                        // MainCamera, so camera setup is guarded.
                        if (main != null)
                        {
                            fsm_.Setup3DCamera(0.05f, ref main);
                            fsm_.SetupGlowCamera(main);
                        }

                        // Loading is done, so the loading screen is hidden before the next state
                        // begins.
                        fsm_.GetCommonLoading().Hide();

                        if (fsm_.IsTutorial)
                        {
                            fsm_.FieldInfoItem.SetActiveEventScore(false);

                            // Tutorial 1 goes to VARIATION_3, tutorial 2 to VARIATION_4, and any
                            // other id to VARIATION_2.
                            if (fsm_.TutorialID == 1)
                            {
                                Fsm.SendEvent((int)eStateEvent.VARIATION_3);
                            }
                            else if (fsm_.TutorialID == 2)
                            {
                                Fsm.SendEvent((int)eStateEvent.VARIATION_4);
                            }

                            else
                            {
                                Fsm.SendEvent((int)eStateEvent.VARIATION_2);
                            }
                        }
                        else
                        {
                            if (fsm_.GetCommonTips().isActiveAndEnabled)
                                fsm_.GetCommonTips().Hide();

                            // 準備完了イベントをルームの皆に送信
                            if ((fsm_.GetPhotonNetworkManager().photonview_ != null) && (fsm_.GetPhotonNetworkManager().my_chara_ != null))
                            {
                                // Tells the room this player is ready, sending its owner id,
                                // shared character data and the resume flag.
                                CpPhotonServerRequest.OpCpUpdateRoomDataRequest(gamemain_fsm_.UserInfo, fsm_.GetPhotonNetworkManager().photonview_.owner.ID, fsm_.GetPhotonNetworkManager().my_chara_.SharedData, gamemain_fsm_.BattleSceneInfo.IsResume);
                            }

                            // Stores the lobby name, room name and player limit on the scene.
                            fsm_.LobbyName = PhotonNetwork.lobby.Name;
                            fsm_.RoomName = PhotonNetwork.room.Name;
                            fsm_.MaxPlayers = PhotonNetwork.room.MaxPlayers;
                            // The restriction value is optional and is read as an int only when
                            // the room defines it.
                            if (PhotonNetwork.room.CustomProperties.ContainsKey("restriction"))
                            {
                                fsm_.Restriction = (int)PhotonNetwork.room.CustomProperties["restriction"];
                            }

                            if (PhotonNetwork.room != null)
                            {
                                CpProfiler.EndProfile();
                                // END moves the scene machine on to its next state.
                                Fsm.SendEvent((int)eStateEvent.END);
                            }
                        }
                        // 動作を始める。
                        fsm_.FieldInfoItem.DoUpdateQuestTime = true;
                    }
                }
            }

            /// <summary>
            /// クエスト情報パネルのセットアップ
            /// </summary>
            private void SetupQuestInfo(CpGameMain gamemain_fsm_)
            {
                // Takes the info panel from the header if none has been set yet.
                if (fsm_.FieldInfoItem == null)
                {
                    fsm_.FieldInfoItem = fsm_.GetHeader().HeaderField.FieldInfoItem;
                }

                SetupQuestInfoToNormal();
            }

            /// <summary>
            /// Resets the quest info panel and fills in victory conditions, counts, time limit and
            /// lose limit from the master data and any init response.
            /// </summary>
            private void SetupQuestInfoToNormal()
            {
                if (fsm_.FieldInfoItem == null)
                {
                    // Allows this method to be called on its own, not only through SetupQuestInfo.
                    fsm_.FieldInfoItem = fsm_.GetHeader().HeaderField.FieldInfoItem;
                }

                // 初期化
                fsm_.FieldInfoItem.Clear();

                var world_dungeon_winning_table = fsm_.MasterData.GetDungeonWinningData(gamemain_fsm_.BattleSceneInfo.WorldDungeonData.WorldDungeonId);
                // A dungeon with no winning rows returns here, which also leaves the time limit
                // and LoseConditionsData unset.
                if (world_dungeon_winning_table.Count == 0)
                    return;

                // 勝利条件をリストに入れる
                for (int i = 0; i < world_dungeon_winning_table.Count(); ++i)
                {
                    var description = world_dungeon_winning_table[i].WorldDungeonWinningDescription;
                    fsm_.FieldInfoItem.WinInfoList.Add(description);
                    // Each winning row also gets an entry for the panel, built from its target id,
                    // required count, sprite manager and master data.
                    var win_info_enemy_data = new CpFieldInfoItem.WinInfoEnemyData(
                        world_dungeon_winning_table[i].WorldDungeonWinningTypeTarget,
                        world_dungeon_winning_table[i].WorldDungeonWinningTypeNum,
                        fsm_.GetSpriteManager(),
                        fsm_.GetMasterData());

                    fsm_.FieldInfoItem.WinInfoDataList.Add(win_info_enemy_data);

                    // Maps target id to required count; the enemy manager receives this table in
                    // Create.
                    fsm_.VictoryConditionsEnemyData.Add(world_dungeon_winning_table[i].WorldDungeonWinningTypeTarget, world_dungeon_winning_table[i].WorldDungeonWinningTypeNum);
                }

                // When init data already exists, for example on a resume, the server's current
                // counts overwrite the starting counts.
                if (fsm_.InitResponse != null)
                {
                    for (int i = 0; i < fsm_.InitResponse.WinningList.Length; ++i)
                    {
                        fsm_.FieldInfoItem.SetDataCounter(fsm_.InitResponse.WinningList[i].TargetId, fsm_.InitResponse.WinningList[i].Count);
                    }
                }

                // TimeLimit is read as minutes here; StartState multiplies it by 60 for
                // TimelimitCount.
                fsm_.FieldInfoItem.SetUpTimeLimit(gamemain_fsm_.BattleSceneInfo.WorldDungeonData.TimeLimit);
                fsm_.LoseConditionsData = gamemain_fsm_.BattleSceneInfo.WorldDungeonData.LoseLimit;
            }

            /// <summary>
            /// Photonのフィールド初期化が終わったら呼ばれる
            /// </summary>
            private void OnInitField(CpPhotonServerRequest.CpInitFieldResponse init_data)
            {
                // On success the response is stored and a path search from the server position
                // starts the audio queue through CallbackStartPath.
                if (init_data.Result)
                {
                    fsm_.InitResponse = init_data;

                    Vector3 target_pos = new Vector3(fsm_.InitResponse.Position.x, 0.0f, fsm_.InitResponse.Position.y);
                    // The path runs from the server position to the world origin;
                    // CallbackStartPath gets the resulting points.
                    Pathfinder.Instance.FindPath(target_pos, Vector3.zero, CallbackStartPath);

                    if (fsm_.InitResponse != null)
                    {
                        // Applies the server's kill counts for each victory target to the panel.
                        for (int i = 0; i < fsm_.InitResponse.WinningList.Length; ++i)
                        {
                            fsm_.FieldInfoItem.SetDataCounter(fsm_.InitResponse.WinningList[i].TargetId, fsm_.InitResponse.WinningList[i].Count);
                        }
                    }

                    // Must run after InitResponse is stored; it resets fsm_.UserFinderID to 0
                    // before any new id arrives.
                    ContentsFinderRecruitmentPartyRequest();

                    // クエストイベントスコア
                    if (fsm_.InitResponse.EventScoreTypeList.Count() > 0)
                    {
                        // Only the first event score type is shown on the panel.
                        fsm_.FieldInfoItem.SetActiveEventScore(true);
                        fsm_.FieldInfoItem.InitEventScore(fsm_.InitResponse.EventScoreTypeList[0].name, (EnumDefine.QUEST_SCORE_EVENT_TYPE)fsm_.InitResponse.EventScoreTypeList[0].eventScoreType);
                    }
                    else
                    {
                        fsm_.FieldInfoItem.SetActiveEventScore(false);
                    }


                    return;
                }
                else
                {
                    // On a failed result the same init request is sent again with the current
                    // spawn position and finder id.
                    int assetbundle_id = gamemain_fsm_.BattleSceneInfo.WorldDungeonData.FieldMapAssetId;

                    // The retry is sent only inside a room and outside the tutorial.
                    if (PhotonNetwork.room != null && fsm_.IsTutorial == false)           // プレイモードでない場合は除外
                    {
                        CpPhotonServerRequest.OpInitField(assetbundle_id, new Vector2(fsm_.SpawnLocator.position.x, fsm_.SpawnLocator.position.z), gamemain_fsm_, fsm_.GetGameMain().BattleSceneInfo.IsSoloMode, fsm_.GetGameMain().BattleSceneInfo.IsResume, fsm_.UserFinderID);
                    }
                }
            }

            /// <summary>
            /// Receives the path search result; an empty path clears the resume position, so Next
            /// keeps the spawn position.
            /// </summary>
            private void CallbackStartPath(List<Vector3> path)
            {
                if (path.Count == 0)
                {
                    fsm_.InitResponse.Position = Vector3.zero;
                }

                // Starts loading the first queued audio; each load callback chains to the next
                // one, and an empty queue marks audio as loaded now.
                if (!LoadNextQueue())
                {
                    audio_load_complete_ = true;
                }
            }


            /// <summary>
            /// 初期化失敗
            /// </summary>
            private void FailedInitialize()
            {
                // Hides the loading screen and tips so the error popup is visible.
                fsm_.GetCommonLoading().Hide();

                if (fsm_.GetCommonTips().isActiveAndEnabled)
                    fsm_.GetCommonTips().Hide();
                FailedToConnectedToPhoton();
            }

            /// <summary>
            /// こころの読み込み終了
            /// </summary>
            private void OnLoadComplete(CpFieldCharaModelCreater.BuilderData builder_data)
            {
                // Clears the callback so a later completion does not mark loading again.
                fsm_.FieldCharaModelCreater.OnComplete = null;

                // キャラクターのローディングは裾へ
                load_complete_ = true;

                // Requires the player character to exist; it takes the spawn locator's facing.
                fsm_.GetPhotonNetworkManager().my_chara_.transform.rotation = fsm_.SpawnLocator.rotation;
            }

            /// <summary>
            /// トランジションエフェクトの終了
            /// </summary>
            public void OnTransitionEffectEnd()
            {

            }

            /// <summary>
            /// リソース読込
            /// </summary>
            public void OnResourceLoadSuccess(object resource, object user_data)
            {
                // user_data must be a Delegate; it is called with the loaded resource.
                Delegate del = user_data as Delegate;
                del(resource);
            }

            public void OnResourceLoadFailed(string uri, object user_data)
            {
                
            }

            /// <summary>
            /// Audio loads one at a time: each success starts the next item, and
            /// audio_load_complete_ is set when the queue is empty.
            /// </summary>
            public void OnAudioLoadSuccess(string audio_name, object user_data)
            {
                if (LoadNextQueue())
                {
                    return;
                }

                audio_load_complete_ = true;
            }

            /// <summary>
            /// A failed load still moves on to the next item; once the queue is empty, this path
            /// also pushes the Battle scene before marking audio as loaded.
            /// </summary>
            public void OnAudioLoadFailed(string uri, object user_data)
            {
                if (LoadNextQueue())
                {
                    return;
                }

                fsm_.PushScene("Battle", fsm_.BattleBackGround, false);
                audio_load_complete_ = true;
            }

            /// <summary>
            /// 次のロードキューが存在していたらロードして true
            /// </summary>
            private bool LoadNextQueue()
            {
                // Returns false when nothing is queued; callers then mark audio as loaded.
                if (load_audio_queue_.Count == 0)
                {
                    return false;
                }

                // Passes this state as the listener, so the result arrives at OnAudioLoadSuccess
                // or OnAudioLoadFailed.
                fsm_.GetAudioManager().Load(load_audio_queue_.Dequeue(), null, this);
                return true;
            }

            /// <summary>
            /// フィールドに失敗した時に呼ばれる
            /// </summary>
            private void FailedToConnectedToPhoton()
            {
                // An already open popup returns early, so OnClickChangeOk is not subscribed twice.
                if (fsm_.CommonPopS1Btn.isActiveAndEnabled)
                {
                    return;
                }

                fsm_.GetCommonLoading().Hide();
                // Setting is_error_popup_ stops the timeout branch in Update from failing again.
                is_error_popup_ = true;
                fsm_.CommonPopS1Btn.SetUp("クエストサーバーとの接続が失敗しました。\n再接続します。", "OK");
                // The handler removes itself when clicked.
                fsm_.CommonPopS1Btn.OnClickOkEvent += OnClickChangeOk;
                fsm_.CommonPopS1Btn.Open();
                // Re-sorts the foreground canvas so the popup draws above the other UI.
                fsm_.GetForeGroundCanvas().ReorderUI();
            }

            /// <summary>
            /// ポップアップボタンを押した時に呼ばれる
            /// </summary>
            private void OnClickChangeOk()
            {
                fsm_.PlaySE(CpSoundEnum.kTapSoundId);
                // Unsubscribes first so a later popup does not call this handler again.
                fsm_.CommonPopS1Btn.OnClickOkEvent -= OnClickChangeOk;
                fsm_.CommonPopS1Btn.Close();
                // This state is the transition listener; its OnTransitionEffectEnd does nothing.
                fsm_.GetTransitionEffect().StartEffect(CpTransitionType.FadeOut, this);
                fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
                // Field data is destroyed before RETRY is sent.
                fsm_.DataDestroy();
                // Stops the failure check at the end of Update from running again.
                is_next_scene_ = true;
                Fsm.SendEvent((int)eStateEvent.RETRY);
            }

            /// <summary>
            /// CFパーティの募集リクエスト
            /// </summary>
            private void ContentsFinderRecruitmentPartyRequest()
            {
                // The id is reset first, so with no selection, or a response id of 0 or below,
                // BattleSceneInfo gets 0.
                fsm_.UserFinderID = 0;

                if (select_data_ == null)
                {
                    return;
                }

                // The first lambda fills the request from the dungeon and select_data_, and the
                // second copies a positive user_finder_id from the response.
                GenericClient<ContentsFinderRecruitmentPartyRequest, ContentsFinderRecruitmentPartyResponse>.DoRequest(
                    (request) =>
                    {
                        request.world_dungeon_id = gamemain_fsm_.BattleSceneInfo.WorldDungeonData.WorldDungeonId;
                        request.description = select_data_.Description;
                        request.recruitJobIdList = select_data_.SelectJobId;
                        request.user_finder_id = select_data_.UserFinderID;
                    },
                    (response) =>
                    {
                        response_ = response;
                        if (response_.user_finder_id > 0)
                        {
                            fsm_.UserFinderID = response_.user_finder_id;
                        }
                        // Runs on every response, so BattleSceneInfo always ends up with the
                        // current fsm_ value.
                        gamemain_fsm_.BattleSceneInfo.UserFinderID = fsm_.UserFinderID;
                    },
                    true);
            }
        }

        // 開始
        protected class StartState : StateBase, ICpAudioListener
        {
            private CpFieldSceneFsm fsm_;
            private CpGameMain main_fsm_;
            /// <summary>
            /// Controller for the start jingle; this state is its audio listener.
            /// </summary>
            private CpAudioController start_se_ = null;

            public StartState() { }

            /// <summary>
            /// ステートに入る際の処理。
            /// </summary>
            public override void Enter()
            {
                // Owner and game main are looked up on each Enter.
                fsm_ = Owner as CpFieldSceneFsm;
                main_fsm_ = fsm_.GetGameMain();

                start_se_ = fsm_.GetAudioManager().Create(CpSoundEnum.kSeFieldStartJing + ".akb", 0x40000000u);
                // With this state as listener, OnAudioStop runs when the jingle stops.
                start_se_.SetListener(this);

                // Registers the stage effect callbacks and sets up the cameras before the time
                // limit and resume checks.
                SetupCamera();

                fsm_.FieldInfoItem.ShowContentFInderButton(false);
                // The status sync button follows whether PUN status sync is on.
                fsm_.FieldInfoItem.ShowStatusSyncButton(fsm_.field_punEvents.IsStatusSync);
                fsm_.FieldInfoItem.SetField();

                SetupQuestTimeLimit();

                // A resumed battle skips the fade-in, jingle and stage effect and sends SKIP
                // straight away.
                if (IsBattleResume())
                {
                    Skip();
                    return;
                }

                // After the fade-in, OnTransitionEffectEnd plays the jingle and starts the stage
                // effect.
                fsm_.FadeIn(OnTransitionEffectEnd, false);
            }

            /// <summary>
            /// 更新。
            /// </summary>
            public override void Update()
            {
                // Drives the stage effect every frame; its end calls OnAnimationEnd, which sends
                // END.
                fsm_.StageEffects.Exec();
            }

            /// <summary>
            /// ステートから去る際の処理。
            /// </summary>
            public override void Exit()
            {
                // Clears the callbacks so the stage effects do not call into this state after it
                // exits.
                fsm_.StageEffects.OnAnimationEnd = null;
                fsm_.StageEffects.OnOpenAnimationEnd = null;
            }

            /// <summary>
            /// クエストの残り時間
            /// </summary>
            private void SetupQuestTimeLimit()
            {
                // Without init data the existing TimelimitCount is left unchanged.
                if (fsm_.InitResponse != null)
                {
                    if (fsm_.InitResponse.LeftTime > 0)
                    {
                        // LeftTime is read as milliseconds. Example: LeftTime 600000 gives 600
                        // seconds, 10 minutes, and a TimeLimit of 30 gives (30 - 10) * 60 = 1200.
                        float time = fsm_.InitResponse.LeftTime / 1000;
                        float minute_time = time / 60;
                        fsm_.FieldInfoItem.TimelimitCount = (main_fsm_.BattleSceneInfo.WorldDungeonData.TimeLimit - minute_time) * 60;
                    }
                    else
                    {
                        // With no time left reported, the count starts from the full limit in
                        // seconds, for example 30 * 60 = 1800.
                        fsm_.FieldInfoItem.TimelimitCount = main_fsm_.BattleSceneInfo.WorldDungeonData.TimeLimit * 60;
                    }
                }
            }

            /// <summary>
            /// カメラのセットアップ
            /// </summary>
            private void SetupCamera()
            {
                // StageEffects calls these when its animations finish; Exit clears them again.
                fsm_.StageEffects.OnAnimationEnd = OnAnimationEnd;
                fsm_.StageEffects.OnOpenAnimationEnd = OnOpenAnimationEnd;

                // フィールドカメラのクリアフラグの設定
                Camera cam = Camera.main;
                cam.clearFlags = CameraClearFlags.SolidColor;

                // 3Dカメラの初期化
                fsm_.Setup3DCamera(0.05f, ref cam);
                // Glow uses the same main camera.
                fsm_.SetupGlowCamera(cam);

                // シーン側のカメラ セットアップ
                fsm_.SetupGlowScene();

                // カリングマスクでUIレイヤーを非表示にする
                if (fsm_.IsTutorial == false)
                {
                    // Clears the UI layer's bit from the mask, so with the UI layer at index 5 bit
                    // 32 is removed and the 3D camera no longer draws UI objects.
                    int cullingMask = LayerMask.NameToLayer("UI");
                    cam.cullingMask &= ~(1 << cullingMask);
                }

                // カメラのデフォルト
                fsm_.BackupCameraFov = cam.fieldOfView;

                // The input layer drives the third-person camera with player input.
                fsm_.FieldInputLayerScript.ThirdpersonCameraScript = fsm_.ThirdpersonCamera;
                if (fsm_.ThirdpersonCamera != null)
                {
                    fsm_.ThirdpersonCamera.SetZoomLimit(fsm_.CameraZoomLimitMin, fsm_.CameraZoomLimitMax, fsm_.CameraZoomStart);
                }

                // Runs after the zoom limits are set; it may move the camera out of the collision
                // mesh.
                InitializeCamera();

                // Input state is reset once the cameras are in place.
                fsm_.FieldInputLayerScript.Reset();

                // With no UI camera the managed scene gets a null HUD camera.
                Camera hud_camera = fsm_.UICamera != null ? fsm_.UICamera.UICamera : null;
                Camera bg_camera = cam;

                // シーンマネージャー
                fsm_.BeginManagedScene(bg_camera, hud_camera);
            }

            private void Next()
            {
                Fsm.SendEvent((int)eStateEvent.END);
            }

            private void Skip()
            {
                Fsm.SendEvent((int)eStateEvent.SKIP);
            }

            /// <summary>
            /// 戦闘再開しているかどうか
            /// </summary>
            private bool IsBattleResume()
            {
                // True only when resuming with a valid init response that has time left and a
                // numeric battle session id that matches a spawned enemy symbol.
                bool is_battle_resume = false;

                // The is test also rejects a null InitResponse.
                if (main_fsm_.BattleSceneInfo.IsResume
                    && fsm_.InitResponse is CpPhotonServerRequest.CpInitFieldResponse
                    && fsm_.InitResponse.LeftTime > 0
                    && !string.IsNullOrEmpty(main_fsm_.BattleSceneInfo.BattleSessionId))
                {
                    // int.Parse throws FormatException on a non-numeric id. Example: "42" gives
                    // spawn id 42, which must match a symbol's spawn_id_.
                    int spawnid = int.Parse(main_fsm_.BattleSceneInfo.BattleSessionId);
                    if (spawnid > 0)
                    {
                        int index = fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList.FindIndex(x => x.spawn_id_ == spawnid);
                        if (index != -1)
                        {
                            is_battle_resume = true;
                        }
                    }
                }

                return is_battle_resume;
            }

            /// <summary>
            /// カメラの初期化
            /// </summary>
            private void InitializeCamera()
            {
                // The camera is initialised before any collision adjustment.
                fsm_.ThirdpersonCamera.Initialize();

                // フィールドのオブジェクトを走査
                Transform trans = fsm_.FieldBackGround.Find("Cam_collision");
                // Without a Cam_collision object or mesh collider, the camera keeps its
                // initialised position.
                if (trans == null)
                {
                    return;
                }

                MeshCollider mesh = trans.GetComponent<MeshCollider>();
                if (mesh == null)
                {
                    return;
                }

                // The collider is convex only while ChackRePosition runs, and is set back to
                // non-convex afterwards.
                mesh.convex = true;

                fsm_.ThirdpersonCamera.ChackRePosition();

                mesh.convex = false;
            }

            /// <summary>
            /// トランジションエフェクトが終了時の処理。
            /// </summary>
            public void OnTransitionEffectEnd()
            {
                // The jingle starts together with the stage start effect once the fade-in ends.
                start_se_.Play();
                fsm_.StageEffects.SetAction(CpStageEffects.StageEffectsType.StageEffectsStart);
            }

            private void OnOpenAnimationEnd()
            {
            }

            /// <summary>
            /// 再生アニメーションの最後
            /// </summary>
            private void OnAnimationEnd()
            {
                // The end of the stage animation finishes the start state.
                Next();
            }

            /// <summary> 
            /// オーディオコールバック（再生） 
            /// </summary> 
            /// <param name="controller">再生したオーディオのコントローラ</param> 
            public void OnAudioPlay( CpAudioController controller )
            {
            }

            /// <summary>
            /// オーディオコールバック（停止）
            /// </summary>
            /// <param name="controller">停止したオーディオのコントローラ</param>
            public void OnAudioStop( CpAudioController controller )
            {
                // BGMがなぜか停止したら再生する。停止する可能性は有るみたいので。
                if (fsm_.BGM == null)
                {
                    // Rebuilds the field BGM if none exists, and plays it only when it is not
                    // already playing and no battle is running.
                    string name = fsm_.field_bgm_name_ + ".akb";

                    // The flag value is passed through to the audio manager unchanged.
                    fsm_.BGM = fsm_.GetAudioManager().Create(name, 0x80000000u);
                    if (fsm_.BGM != null)
                    {
                        if (fsm_.BGM.IsPlaying == false && fsm_.is_battle_ == false)
                        {
                            fsm_.BGM.Play();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ステータス同期　説明ポップ
        /// </summary>
        protected class StatusSyncInfoState : StateBase
        {
            private CpFieldSceneFsm fsm_;

            public StatusSyncInfoState() { }

            public override void Enter()
            {
                fsm_ = Owner as CpFieldSceneFsm;
                // With status sync on, the explanation popup is shown; otherwise the state sends
                // END at once.
                if (fsm_.field_punEvents.IsStatusSync == true)
                {
                    fsm_.ShowTutorialPopup("STATUS_SYNC", OnCompletePopup);
                }
                else
                {
                    Next();
                }
            }

            public override void Update()
            {
                // The back key closes the popup only when it is the top scene, then moves on.
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    ICpScene top_scene = fsm_.GetGameMain().TopScene;
                    if (top_scene as CpTutorialPopupSceneFsm != null)
                    {
                        fsm_.PopScene();
                        Next();
                    }
                }
            }

            /// <summary>
            /// ポップアップが閉じたら次へ
            /// </summary>
            private void OnCompletePopup()
            {
                Next();
            }
            /// <summary>
            /// Clears the popup's static opened flag before sending END, so the popup can open
            /// again later.
            /// </summary>
            private void Next()
            {
                CpTutorialPopupSceneFsm.Opened = false;
                Fsm.SendEvent((int)eStateEvent.END);
            }
        }

        /// <summary>
        /// チュートリアル実行
        /// </summary>
        protected partial class TutorialExecState : StateBase, ICpTransitionEventListener , ICpAudioListener
        {
            /// <summary>
            /// プライベート変数
            /// </summary>
            private CpFieldSceneFsm fsm_;
            private CpGameMain main_fsm_;
            private GameObject go_field;
            private GameObject go_object;
            private GameObject go_place;
            /// <summary>
            /// Counts defeated characters towards the tutorial win condition.
            /// </summary>
            private int win_count_ = 0;	// 勝利条件用キャラ撃破カウンター
            private CpBattleSceneFsm battle_ = null;

            /// <summary>
            /// Starts with room for 15 entries.
            /// </summary>
            private List<int> character_enable_list_ = new List<int>(15);

            private bool is_fadein_ = false;

            private List<int> symbol_data_ = new List<int>{ 1 };
            private List<int> enemy_data_ = new List<int> { 955 };

            /// <summary>
            ///    クリアボタンの表示までの待機時間
            /// </summary>
            private float wait_show_clear_button = 1.0f;

            /// <summary>
            /// Fixed waits used by the tutorial clear sequence.
            /// </summary>
            private const float clear_wait_ = 60.0f;
            private const float clear_effect_wait_ = 3.0f;

            private CpAudioController clear_bgm_ = null;
            private CpAudioController start_se_ = null;

            CpUserTp tp_info_ = null;

            /// <summary>
            /// Stores a camera's position, local position and rotation, starting at zero and
            /// identity.
            /// </summary>
            Vector3 backup_cam_position = Vector3.zero;
            Vector3 backup_cam_lposition = Vector3.zero;
            Quaternion backup_cam_rotation = Quaternion.identity;

            public TutorialExecState() { }
        }
    }
}
