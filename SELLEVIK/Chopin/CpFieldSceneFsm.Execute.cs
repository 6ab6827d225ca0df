/*
 * Runs the field screen's execute state: it reacts to field buttons, quest clear or retire, audio
 * stop, Photon disconnects and enemy contact popups, and it tears the field down when the quest
 * ends. Most quest endings pass through OnAnimationEnd, which chooses between a raid-arrival
 * scene, the clear button and the FinishWait coroutine. FinishWait pops overlay scenes until two
 * remain and then runs Finish. Finish detaches callbacks and sends END to the state machine. The
 * type of the top scene on the main scene stack decides what the Hide helpers and ReOrder do, and
 * fsm_.Exittype carries the quest outcome across these handlers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Audio;
using SELLEVIK.Chopin.Graphic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using UniRx;

namespace SELLEVIK.Chopin
{
	public partial class CpFieldSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		///////////////////////////////////////////////////////////////////////////////////
		// 実行ステート
		///////////////////////////////////////////////////////////////////////////////////
		protected partial class ExecState : StateBase, ICpTransitionEventListener, ICpChatEmotionListener, ICpAudioListener
		{
            #region ICpScene の実装

            // ----------------------------------------
            // Userを非表示
            // ----------------------------------------
            private void HideUserDetail()
            {
                // The type of the main machine's top scene decides the action, but the pop goes
                // through fsm_, so the detail screen closes only when it is actually on top.
                ICpScene top = main_fsm_.TopScene;

                if (top as CpMiniUserDetailSceneFsm != null)
                {
                    fsm_.PopScene();
                    // The static Opened flag is cleared along with the pop, so a later open check
                    // does not see a closed screen as still shown.
                    CpMiniUserDetailSceneFsm.Opened = false;
                }
            }

            // ----------------------------------------
            // スタンプカードを非表示
            // ----------------------------------------
            private void HideStampCard()
            {
                ICpScene top = main_fsm_.TopScene;

                if (top as CpStampCardFsm != null)
                {
                    fsm_.PopScene();
                }
            }

            // ----------------------------------------
            // 装備詳細を非表示
            // ----------------------------------------
            private void HideEquipmentDetail()
            {
                ICpScene top = main_fsm_.TopScene;

                // The ability detail is checked first because it can sit above the equipment
                // screen. The top is read again afterwards, so one call can close both layers in
                // order.
                if (top as CpAbilityDetailSceneFsm != null)
                {
                    fsm_.PopScene();
                }

                top = main_fsm_.TopScene;

                if (top as CpMyEquipmentSceneFsm != null)
                {
                    fsm_.PopScene();
                }
            }

            // ----------------------------------------
            // チュートリアルポップアップを非表示
            // ----------------------------------------
            private void HideTutorialPopup()
            {
                ICpScene top = main_fsm_.TopScene;

                // The pop happens only when a tutorial popup is on top and its static Opened flag
                // is set, and the flag is cleared before the pop.
                if( top as CpTutorialPopupSceneFsm != null) {
                    if( CpTutorialPopupSceneFsm.Opened ) {
                        CpTutorialPopupSceneFsm.Opened = false;
                        fsm_.PopScene();
                    }
                }
            }

            #endregion

            #region フィールドイベント

            /// <summary>
            /// ハッピーパワーボタンが押された
            /// </summary>
            void OnClickHappyPower()
            {
                // NowChangeScene blocks a second push while the previous scene change is still in
                // progress, so repeated taps open the HappyPower scene only once.
                if (fsm_.NowChangeScene) return;

                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                fsm_.NowChangeScene = true;

                CpHappyPowerScene.CpSceneStartParameter parameter = new CpHappyPowerScene.CpSceneStartParameter();
                // The guard is released only when the pushed scene reports that it has
                // initialized. Cancelling instead resets the field input layer.
                parameter.InitializedCallback = () => fsm_.NowChangeScene = false;
                parameter.CancelCallback = () => fsm_.FieldInputLayerScript.Reset();
                fsm_.PushScene("HappyPower", parameter);
            }

            // ----------------------------------------
            // イベント系
            // ----------------------------------------
            // finish event
            void Finish()
            {
                // Overlay scenes are closed before the network room is left and callbacks are
                // detached, so nothing stays stacked above the field during teardown.
                HideUserDetail();
                HideStampCard();
                HideEquipmentDetail();
                HideTutorialPopup();

                PhotonNetwork.LeaveRoom();
                if (null != fsm_.QuestDetailUi)
                {
                    // Quest detail callbacks are cleared before the UI is closed, so closing it
                    // does not call back into this state.
                    ClearQuestDetailUiCallback(true);
                    if(fsm_.QuestDetailUi.IsOpened)
                        fsm_.QuestDetailUi.Close();
                }
                CpHappyPowerScene.CloseScene();

                // 停止
                fsm_.StopCurrentBGM();
                // クエスト完了演出中止
                fsm_.StageEffects.Skip();
                // オプションボタン削除
                fsm_.GetHeader().SetOptionBtnCallback(null);
                // The clear button, the option button, the target icon and the footer emotion
                // handler are all emptied, so taps that arrive during teardown reach no handler of
                // this state.
                fsm_.ClearButton.SetOnClickEvent = null;

                // Unsubscribing from OnBattleFinish and from the character's OnHitTrigger stops
                // battle and contact events from reaching this state after it has left.
                battle_.OnBattleFinish -= OnBattleFinish;

                fsm_.FieldInfoItem.OnClickTargetIcon = null;
                // カメラクリア
                fsm_.ThirdpersonCamera.rb_.detectCollisions = false;
                // Collisions and velocity on the camera's rigidbody are stopped before the camera
                // component is disabled, so the camera no longer drifts or collides.
                fsm_.ThirdpersonCamera.rb_.velocity = Vector3.zero;
                fsm_.ThirdpersonCamera.enabled = false;

                // キャラのコールバック解除
                fsm_.GetPhotonNetworkManager().my_chara_.AI.OnHitTrigger -= OnHitTrigger;

                fsm_.GetFooter().SetOnClickEmotion(null);

                // Client teardown and the finder-ID reset come before the hit queue is cleared.
                // Queued contacts from this session are therefore dropped rather than handled
                // later.
                fsm_.ClientDestruct();
                ResetFinderID();

                hit_queue_.Clear();

                // END is sent last, so the state machine changes state only after every piece of
                // field state has been released.
                Fsm.SendEvent(eStateEvent.END);
            }
            // ↑のfinishを待つ
            IEnumerator FinishWaitScene(Action callback)
            {
                // Unlike FinishWait, this coroutine does not null-check the camera rigidbody or
                // the player character before it disables them.
                fsm_.ThirdpersonCamera.rb_.detectCollisions = false;
                fsm_.ThirdpersonCamera.rb_.velocity = Vector3.zero;
                fsm_.GetFooter().DisableChatInput();
                fsm_.GetPhotonNetworkManager().my_chara_.CapsuleCollider.enabled = false;
                fsm_.GetPhotonNetworkManager().my_chara_.BoxCollider.enabled = false;

                var game_main = fsm_.GetGameMain();
                // Scenes are popped one at a time until a battle or field scene is on top. Each
                // pop is followed by a per-frame wait until the top scene changes, so the next
                // check sees the new top.
                while (true) {
                    var scene = game_main.TopScene;

                    // バトルシーンかどうかチェック
                    if (null != scene as CpBattleSceneFsm) {
                        break;
                    }
                    // フィールドシーンかどうかチェック
                    if (null != scene as CpFieldSceneFsm) {
                        break;
                    }

                    fsm_.PopScene();
                    while (scene == game_main.TopScene) {
                        yield return new WaitForEndOfFrame();
                    }
                }

                // The callback runs once, after the loop has exited with a battle or field scene
                // on top.
                if(callback != null) callback();
            }

            IEnumerator FinishWait(Action callback)
            {
                // The camera and the player character are null-checked, so this coroutine can also
                // run after those objects are gone, for example on a disconnect path.
                if (fsm_.ThirdpersonCamera.rb_ != null)
                {
                    fsm_.ThirdpersonCamera.rb_.detectCollisions = false;
                    fsm_.ThirdpersonCamera.rb_.velocity = Vector3.zero;
                }

                fsm_.GetFooter().DisableChatInput();
                if (fsm_.GetPhotonNetworkManager().my_chara_ != null)
                {
                    fsm_.GetPhotonNetworkManager().my_chara_.CapsuleCollider.enabled = false;
                    fsm_.GetPhotonNetworkManager().my_chara_.BoxCollider.enabled = false;
                }
                var game_main = fsm_.GetGameMain();
                while (true)
                {
                    // Scenes are popped while the stack holds more than two entries. A pop is
                    // issued only when the count differs from the recorded scene_count, so one
                    // frame with an unchanged count issues no second pop. For example, with four
                    // scenes and scene_count at a different value, it pops once, waits for the
                    // count to drop to 3, pops again, and stops at 2.
                    if (game_main.SceneStackCount > 2)
                    {
                        if(scene_count != game_main.SceneStackCount)
                        {
                            scene_count = game_main.SceneStackCount;
                            fsm_.PopScene();
                        }
                    }else{
                        break;
                    }
                    yield return new WaitForEndOfFrame();
                }
                // The common loading overlay is hidden only when a callback is given. With a null
                // callback the loading indicator stays on screen.
                if (callback != null)
                {
                    fsm_.GetCommonLoading().Hide();
                    callback();
                }

            }

            /// <summary>
            /// クエストクリア
            /// </summary>
            void OnQuestClear()
            {
                // A quest already marked as Miss cannot be turned into a clear, so a retire that
                // has already registered wins over a late clear notice.
                if (fsm_.Exittype == ExitType.Miss) return;
                fsm_.Exittype = ExitType.Clear;
                HideUserDetail();
                HideTutorialPopup();
                CpHappyPowerScene.CloseScene();

                // Non-raid quests play the clear effect and the clear jingle, and the flow goes on
                // later through OnAnimationEnd. A raid skips the effect and calls OnAnimationEnd
                // at once.
                if (main_fsm_.BattleSceneInfo.WorldDungeonData.Type != (int)Battleground.Raid)
                {
                    fsm_.GetHeader().SetAllBtnEnable(false);
                    // 演出開始
                    fsm_.StageEffects.SetAction(CpStageEffects.StageEffectsType.StageEffectsClear);
                    // BGM停止
                    fsm_.StopCurrentBGM();

                    // BGM完了終了
                    string bgm_file_name = string.Format("{0}.akb", CpSoundEnum.kQuestClearBgmId);
                    // The clear BGM is created with the ONCE play type. Play is called only when
                    // the controller exists and is not already playing.
                    clear_bgm_ = fsm_.GetAudioManager().Create(bgm_file_name, (uint)CpAudioController.PlayType.ONCE);
                    if (clear_bgm_ != null)
                    {
                        if (!clear_bgm_.IsPlaying)
                            clear_bgm_.Play();
                    }
                }
                else
                {
                    OnAnimationEnd();
                }
            }

            /// <summary>
            /// クリアボタンが押された
            /// </summary>
            void OnClickQuestClearButton()
            {
                // The clear button and the field input layer are hidden before the loading overlay
                // appears, so no further tap can start the finish sequence a second time.
                fsm_.ClearButton.Show(false);
                fsm_.FieldInputLayer.SetActive(false);

                fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
                fsm_.StartCoroutine(FinishWait(Finish));
            }

            // ----------------------------------------
            //コールバック
            // ----------------------------------------
            /// <summary>
            /// オープンアニメーション再生終了時
            /// </summary>
            void OnOpenAnimationEnd()
            {

            }
            /// <summary>
            /// アニメーション等終了時
            /// </summary>
            void OnAnimationEnd()
            {
                // The exit type chooses the reaction. Clear enables input and may schedule the
                // clear button. Miss plays the fade-out SE. None only resets the input layer.
                if (fsm_.Exittype == ExitType.Clear)
                {
                    fsm_.FieldInputLayerScript.Enable();

                    // ClearButton.IsActive is set by ShowClearButton, so once the button has been
                    // scheduled and shown, a later call neither schedules it again nor repeats the
                    // level-up check.
                    if (!fsm_.ClearButton.IsActive)
                    {
                        if (main_fsm_.BattleSceneInfo.WorldDungeonData.Type != (int)Battleground.Raid &&
                            main_fsm_.BattleSceneInfo.WorldDungeonData.Type != (int)Battleground.PrincessRoad)
                        {
                            // Raid and PrincessRoad quests get no clear button. For those quests
                            // the code further down leaves the field directly.
                            fsm_.InvokeCall(ShowClearButton, wait_show_clear_button);
                        } 

                        // レベルアップ判定
                        if (do_after_judge_)
                        {
                            // The level-up check runs only when do_after_judge_ is set.
                            JudgeLevelUp();
                        }
                    }
                }
                else if (fsm_.Exittype == ExitType.Miss)
                {
                    fsm_.PlaySE(CpSoundEnum.kSeFieldFaleOut);
                }
                else if (fsm_.Exittype == ExitType.None)
                {
                    fsm_.FieldInputLayerScript.Reset();
                }

                // クエスト失敗
                if (main_fsm_.BattleSceneInfo.WorldDungeonData.Type != (int)Battleground.Raid && 
                    main_fsm_.BattleSceneInfo.WorldDungeonData.Type != (int)Battleground.PrincessRoad)
                {
                    // For normal quests, only a Miss leaves automatically here. A Clear waits for
                    // the player to press the clear button.
                    if (fsm_.Exittype == ExitType.Miss)
                    {
                        // A positive arrivalRaidFlg in the result response shows the raid-arrival
                        // scene first. Otherwise the field is torn down through FinishWait and
                        // Finish.
                        if (fsm_.ResultResponse != null && fsm_.ResultResponse.arrivalRaidFlg > 0)
                        {
                            RaidEmergence();
                        } else
                        fsm_.StartCoroutine(FinishWait(Finish));
                    }
                }
                else
                {
                    
                    
                    // For Raid and PrincessRoad quests, any outcome other than None leaves at
                    // once, through the raid-arrival scene or FinishWait, because no clear button
                    // is shown.
                    if(fsm_.Exittype != ExitType.None)
                    {
                        if (fsm_.ResultResponse != null && fsm_.ResultResponse.arrivalRaidFlg > 0)
                        {
                            RaidEmergence();
                        }
                        else
                            fsm_.StartCoroutine(FinishWait(Finish));
                    }
                }
            }
            void RaidEmergence()
            {
                RaidEmergenceFsm.RaidEmergenceParam parameter = new RaidEmergenceFsm.RaidEmergenceParam();
                // The raid detail is looked up from the server's arrivalRaidDetailId, and its
                // arrival dungeon is passed to the raid-arrival scene.
                var raid_detail = RaidDetailTablePeer.GetData(fsm_.ResultResponse.arrivalRaidDetailId);
                parameter.world_dungeon_id_ = raid_detail.ArrivalWorldDungeonId;
                parameter.do_popscene_ = false;
                // When the raid-arrival scene ends with true, the player goes home to the raid
                // list. With false, the normal field teardown runs.
                parameter.end_callback = (flg) =>
                {
                    if (flg)
                    {
                        GoHome();
                    }
                    else
                    {
                        fsm_.StartCoroutine(FinishWait(Finish));
                    }
                };
                fsm_.PushScene("RaidEmergence", parameter);
            }
            void GoHome()
            {
                // Everything inside the callback runs after the fade-out completes, so the scene
                // switch happens while the screen is dark.
                fsm_.FadeOut(() =>
                {
                    int NS = LayerMask.NameToLayer("UI");
                    // The UI layer bit is ORed into the main camera's culling mask, so UI objects
                    // render again on the next scene. For example, if the UI layer index is 5, bit
                    // 1<<5 (32) is set.
                    Camera.main.cullingMask |= 1 << NS;

                    fsm_.ClearGlowModels();
                    fsm_.ShowGlowModels(false, PostGlow.ModelType.All);

                    // Disconnect is called only when the Photon peer has moved past the
                    // PeerCreated state.
                    if (PhotonNetwork.networkingPeer.State != ClientState.PeerCreated)
                    {
                        PhotonNetwork.Disconnect();
                    }


                    fsm_.DataDestroy();
                    fsm_.ReleaseGlowCamera(false);
                    // Home is started with its forced-open type set to the raid list, so the
                    // player lands on the raid the arrival scene offered.
                    fsm_.StartScene("Home", new CpHomeSceneFsm.SceneParameter()
                    {
                        FoceOpenType = CpHomeSceneFsm.FOCE_OPEN_TYPE.RAID_LIST
                    });
                });
            }
            /// <summary>
            /// FieldClearLayer.ShowClearButtonを呼んで、Tweenアニメーションを動作させる
            /// </summary>
            void ShowClearButton()
            {
                // クリアボタンを表示
                fsm_.PlaySE(CpSoundEnum.kSeFieldButtonSlide);
                // IsActive is set before the button is shown, and OnAnimationEnd reads it to avoid
                // scheduling the button again.
                fsm_.ClearButton.IsActive = true;
                fsm_.ClearButton.Show(true);
            }

            /// <summary>
            /// オプションポップアップ閉じる
            /// </summary>
            void OnClickOptionCloseButton()
            {
                fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
                fsm_.FieldInputLayerScript.Reset();

                // The close callback is empty. The input layer reset and the cancel SE happen
                // right away, not after the close finishes.
                fsm_.QuestDetailUi.Close(() =>
                {

                });
            }

            /// <summary>
            /// スタンプカードポップアップ表示
            /// </summary>
            void OnClickStampCard()
            {
                fsm_.PlaySE(CpSoundEnum.kTapSoundId);

                // While on the field, quest detail callbacks are removed for the time the stamp
                // card is open and put back by CompleteCallback, so the two popups do not handle
                // the same input.
                if (fsm_.IsField())
                {
                    ClearQuestDetailUiCallback(true);
                }

                CpStampCardFsm.SceneStartParameter parameter = new CpStampCardFsm.SceneStartParameter();
                parameter.StampCardData = fsm_.StampCardData;
                parameter.CompleteCallback = () =>
                {
                    if (fsm_.IsField())
                    {
                        SetupQuestDetailUiCallback(true);
                    }
                };

                fsm_.PushScene("StampCard", parameter);
            }
            void OnClick_OptionHelpButton()
            {
                // Back-key closing of the quest detail UI is switched off while the help popup is
                // open and switched back on in the help's close callback. Without this, the back
                // key would also close the window behind the help popup.
                fsm_.QuestDetailUi.IsEnableBackKeyClose = false;
                fsm_.ShowHelpDetail(
                    HelpTablePeer.KEY.WHIAT_IS_STATUS_SYNC_77,
                    ()=>
                    {
                        fsm_.QuestDetailUi.IsEnableBackKeyClose = true;
                    });
            }

            /// <summary>
            /// オーディオ再生開始したときに通知を受けて呼ばれる。
            /// </summary>
            public void OnAudioPlay(CpAudioController controller)
            {
            }

            /// <summary>
            /// オーディオ再生終了したときに通知を受けて呼ばれる。
            /// </summary>
            public void OnAudioStop(CpAudioController controller)
            {
                //再生終了したのが目的のものでなければ何もしない。
                if (fsm_.BGM != null)
                    return;

                {
                    //再生中じゃなかったら呼ぶ
                    string bgm_file_name = string.Format("{0}.akb", fsm_.field_bgm_name_);
                    // The field BGM is recreated with the ONCE play type, so each stop can create
                    // it again here. It does not start during a battle.
                    fsm_.BGM = fsm_.GetAudioManager().Create(bgm_file_name, (uint)CpAudioController.PlayType.ONCE);
                    if (fsm_.BGM != null && !fsm_.BGM.IsPlaying && !fsm_.is_battle_)
                        fsm_.BGM.Play();
                }
            }

            /// <summary>
            /// オプションボタン-リタイヤボタンが押された
            /// </summary>
            void OnClickOptionRetireButton()
            {
                // Any chat-area drag in progress is cancelled first, so the retire action is not
                // mixed with a drag gesture.
                fsm_.GetFooter().CancelChatAreaDragging();

                fsm_.PlaySE(CpSoundEnum.kTapSoundId);

                fsm_.QuestDetailUi.Close(() =>
                {

                });

                // The first retire while the quest is running counts as a failure and is sent to
                // the server. Once Exittype is no longer None, the same button leaves the field
                // at once.
                switch (fsm_.Exittype)
                {
                    case ExitType.None:
                        // クエストリタイヤ
                        if (main_fsm_.BattleSceneInfo.WorldDungeonData.Type != (int)Battleground.Raid)
                        {
                            // 演出開始
                            fsm_.StageEffects.SetAction(CpStageEffects.StageEffectsType.StageEffectsFailed);
                            // ミス判定
                            fsm_.Exittype = ExitType.Miss;
                            fsm_.PlaySE(CpSoundEnum.kSeFieldFaleIn);
                        }
                        else
                        {
                            fsm_.Exittype = ExitType.Clear;
                            OnAnimationEnd();
                        }
                        CpPhotonServerRequest.OpQuestRetire(fsm_.GetGameMain());
                        break;

                    // ミス判定をしたら、ウインドウ閉じボタンは非表示
                    default:
                        // Hiding the clear button and the input layer before FinishWait starts
                        // keeps further taps from starting the finish sequence again.
                        fsm_.ClearButton.Show(false);
                        fsm_.FieldInputLayer.SetActive(false);

                        fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
                        fsm_.StartCoroutine(FinishWait(Finish));
                        break;
                }
            }

            /// <summary>
            /// ターゲットアイコンが押された
            /// </summary>
            void OnClickTargetIcon()
            {
                // Returns early when the state machine or the camera is null, for example during
                // teardown.
                if (fsm_ == null) { return; }
                if (fsm_.ThirdpersonCamera == null) { return; }

                // 戦闘中は食わない
                if (fsm_.is_battle_ == false)
                {
                    // SE再生
                    fsm_.PlaySE(CpSoundEnum.kTapSoundId);
                    // 敵に向く
                    fsm_.ThirdpersonCamera.EnemyAdjustment();
                }
            }

            /// <summary>
            /// コンテンツファインダー（多分）押された
            /// </summary>
            void OnClickContentFinder()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);

                // host_user_id is read with a direct indexer and cast, while user_finder_id is
                // read only when the key is present and otherwise defaults to 0.
                long host_user_id = (long)PhotonNetwork.room.CustomProperties["host_user_id"];
                int finder_id = 0;
                if (PhotonNetwork.room.CustomProperties.ContainsKey("user_finder_id"))
                    finder_id = (int)PhotonNetwork.room.CustomProperties["user_finder_id"];

                ContentFinderSceneFsm.ContentFinderSceneParam param = new ContentFinderSceneFsm.ContentFinderSceneParam();
                param.NextState = ContentFinderSceneFsm.NEXT_STATE.DungeonList;
                param.Callback = OnClosedContentFinder;
                param.RecruitCallback = OnRecruit;
                // The player counts as host only when the room's host ID matches this user and a
                // finder ID above zero is set. For example, host 123 with user 123 and finder 0
                // gives false, and with finder 7 gives true.
                param.IsHost = host_user_id == main_fsm_.UserInfo.UserId && finder_id > 0;
                param.WorldAreaID = main_fsm_.BattleSceneInfo.WorldAreaData.WorldAreaId;
                param.WorldDungeonID = main_fsm_.BattleSceneInfo.WorldDungeonData.WorldDungeonId;

                fsm_.PushScene("ContentFinder", param);
            }

            void OnRecruit(int code, int finder_id)
            {
                // The room's whole custom property table is fetched, the finder ID is changed, and
                // the table is written back, so the other room properties go back unchanged.
                Hashtable custom_props = PhotonNetwork.room.CustomProperties;

                //主人を変える
                custom_props["user_finder_id"] = finder_id;
                PhotonNetwork.room.SetCustomProperties(custom_props);

                //主人を変える
                fsm_.UserFinderID = finder_id;
                // The finder ID is stored in three places: the room, the field state machine and
                // the battle scene info. The server request is sent last, using the stored value.
                fsm_.GetGameMain().BattleSceneInfo.UserFinderID = finder_id;

                //相棒を募集
                CpPhotonServerRequest.OpUserFinderID(fsm_.GetGameMain(), fsm_.UserFinderID);
                
            }

            void OnClosedContentFinder(int code, int finder_id)
            {

            }

            /// <summary>
            /// popUpを閉じるボタンイベント
            /// </summary>
            void CloseCommon1BtnPopup()
            {
                fsm_.CommonPopS1Btn.Close();
            }

            /// <summary>
            /// ステータス同調アイコンを押した時の処理
            /// </summary>
            void OnClickStatusSync()
            {
                //関連するチュートリアルIDを指定して、ポップアップを表示する。
                fsm_.ShowTutorialPopup( "STATUS_SYNC", OnClosePopup );//ポップアップが閉じた時のコールバックを渡す。
            }

            /// <summary>
            /// プレイヤーがゴブリン・ラットを目の前にした時の処理。
            /// 関与している敵IDは複数あり得るので、名前は縮めてある。
            /// 1つ目の会話イベントを開始させるための仕組みなので、名前を縮めてある。
            /// </summary>
            void OnHitMoogle( int title_id, int body_id, int enemy_character_id )
            {
                string title = TextTablePeer.GetText( (TextTablePeer.KEY)title_id );
                string body = TextTablePeer.GetText( (TextTablePeer.KEY)body_id );

                // The two-button popup is fetched lazily. When it is already showing, the contact
                // is ignored, so OK and Cancel handlers are not attached twice.
                if (fsm_.CommonPopS2Btn == null) fsm_.CommonPopS2Btn = fsm_.GetCommonPopS2Btn();
                if (fsm_.CommonPopS2Btn.isActiveAndEnabled)
                {
                    return;
                }
                // Auto mode is switched off before the popup opens, so the character does not keep
                // acting while the player decides.
                SetAutoMode(false);
                for( int i = 0; i < fsm_.GetMasterData().EnemyCharacterTable.GetAllData.Count; i++ ) {
                    // Each enemy table entry whose ID matches starts an asynchronous sprite load.
                    // The first loaded sprite is set on the popup when the load succeeds, which
                    // can be after the popup is already open.
                    if (enemy_character_id == fsm_.GetMasterData().EnemyCharacterTable.GetAllData[ i ].EnemyCharacterId )
                    {
                        string mob_image_path = fsm_.GetMasterData().EnemyCharacterTable.GetAllData[ i ].PrefabName;
                        fsm_.sprite_manager_.Load(mob_image_path, mob_image_path,
                             success_result =>
                             {
                                 if (success_result == null) return;
                                 if (success_result.LoadedSpriteList == null) return;

                                 if (success_result.LoadedSpriteList.Length > 0)
                                 {
                                     fsm_.CommonPopS2Btn.SetSprite(success_result.LoadedSpriteList[0]);
                                 }
                             }
                            , failed_result =>
                            {
                            }
                        );
                    }
                }
               
                // Handlers are added on every open. OK and Cancel both remove both handlers, so
                // each contact leaves one pair attached at most.
                fsm_.CommonPopS2Btn.SetUp(title, body, "はい", "いいえ", false);
                fsm_.CommonPopS2Btn.OnClickOkEvent += OnClickOkEvent;
                fsm_.CommonPopS2Btn.OnClickCancelEvent += OnClickCancelEvent;
                fsm_.CommonPopS2Btn.Open();
            }

            /// <summary>
            /// ケアル石ポップアップでOKを押した時の処理。
            /// 会話イベントIDを送る処理もここで行っている。
            /// </summary>
            void OnClickOkEvent()
            {
                // Both handlers are removed first, so this popup instance does not call them again
                // on its next use.
                fsm_.CommonPopS2Btn.OnClickOkEvent -= OnClickOkEvent;
                fsm_.CommonPopS2Btn.OnClickCancelEvent -= OnClickCancelEvent;
                fsm_.PlaySE(CpSoundEnum.kTapSoundId);

                int fieldevent_id = 0;

                // The collection is walked in enumeration order, and the first key whose value is
                // above zero becomes the talk event ID. When no value is positive, 0 is sent.
                for (int i = 0; i < fsm_.VictoryConditionsEnemyData.Count; i++ )
                {
                    if (fsm_.VictoryConditionsEnemyData.ElementAt(i).Value > 0)
                    {
                        fieldevent_id = fsm_.VictoryConditionsEnemyData.ElementAt(i).Key;
                        break;
                    }
                }
                CpPhotonServerRequest.OpQuestTalkEvent(fieldevent_id);
                fsm_.FieldInputLayerScript.Reset();
                fsm_.CommonPopS2Btn.Close();
            }

            /// <summary>
            /// ケアル石ポップアップでキャンセル押した時の処理。
            /// 敵を倒しに行く。
            /// </summary>
            void OnClickCancelEvent()
            {
                // Cancel removes the same pair of handlers as OK but sends no talk event, so the
                // player goes back to the field with the enemy still there.
                fsm_.CommonPopS2Btn.OnClickOkEvent -= OnClickOkEvent;
                fsm_.CommonPopS2Btn.OnClickCancelEvent -= OnClickCancelEvent;
                fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

                fsm_.FieldInputLayerScript.Reset();
                fsm_.CommonPopS2Btn.Close();
            }

            /// <summary>
            /// Photon接続失敗時の処理
            /// </summary>
            void FailedToConnectedToPhoton()
            {
                // The emotion drag object and any overlays are cleared before the disconnect popup
                // appears, so it is not hidden behind them.
                fsm_.GetFooter().ClearEmoDraggingObject();
                HideUserDetail();
                HideTutorialPopup();

                fsm_.GetCommonLoading().Hide();
                // When a one-button popup is already open, only the loading overlay is hidden, so
                // repeated disconnect notices produce one popup and one OK handler.
                if (fsm_.CommonPopS1Btn.isActiveAndEnabled)
                {
                    return;
                }
                fsm_.GetTransitionEffect().StartEffect(CpTransitionType.FadeOut, this);

                fsm_.GetCommonPopS1Btn().OnClickOk();
                fsm_.CommonPopS1Btn.SetUp("クエストサーバーとの接続が切れました。\n再接続します。", "OK");
                fsm_.CommonPopS1Btn.OnClickOkEvent += OnClickChangeOk;
                fsm_.CommonPopS1Btn.Open();

                // The battle is ended at once with the arguments 0 and false, while the popup
                // waits for the player's OK.
                QuickBattleFinish(0, false);
            }

            /// <summary>
            ///  OKを押した時の処理
            /// </summary>
            void OnClickChangeOk()
            {
                // The handler is removed before anything else, so each disconnect popup leads to
                // one reconnect attempt.
                fsm_.CommonPopS1Btn.OnClickOkEvent -= OnClickChangeOk;
                fsm_.CommonPopS1Btn.Close();

                fsm_.PlaySE(CpSoundEnum.kTapSoundId);

                fsm_.StopCurrentBGM();
                is_fadein_ = false;
                fsm_.is_battle_ = false;
                fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);

                fsm_.ClientDestruct();
                // IsResume is set before SKIP is sent, so the state that takes over can rejoin the
                // quest instead of starting it fresh.
                main_fsm_.BattleSceneInfo.IsResume = true;
                Fsm.SendEvent(eStateEvent.SKIP);
            }

            private void OnSelected_Reward(CpRewardData reward_data)
            {
                fsm_.ShowAssetDetail(reward_data.AssetCategory, reward_data.AssetId, reward_data.AssetNum, CpChopinGameUtility.DummyFunction, reward_data.EquipmentStatusInfo.Element);

                // The detail popup is moved to the last sibling 0.1f after it is requested. In
                // Unity UI, the last sibling draws on top of the other children.
                fsm_.InvokeCall(SetAsLastSibling, 0.1f);
            }
            private void SetAsLastSibling()
            {
                // FindObjectOfType returns one active popup. When none is found, nothing happens.
                CpEquipmentStatusDetailPopup detail = UnityEngine.Object.FindObjectOfType<CpEquipmentStatusDetailPopup>();
                if (detail != null)
                {
                    detail.transform.SetAsLastSibling();
                }
            }

            void ReOrder()
            {
                // ui_state_ records which of three overlay scenes was last seen on top (1, 2 or 3,
                // else 0). ReorderUI runs only when the state changes into one of them. For
                // example, entering the equipment scene from 0 reorders once, staying on it
                // reorders no more, and leaving it resets to 0, so the next entry reorders again.
                var scene = fsm_.GetGameMain().TopScene;

                if (scene as CpMyEquipmentSceneFsm != null)
                {
                    if(ui_state_ != 1){
                        fsm_.GetForeGroundCanvas().ReorderUI();
                    }
                    ui_state_ = 1;
                }
                else if (scene as CpMateriaPopupSceneFsm != null)
                {
                    if(ui_state_ != 2){
                        fsm_.GetForeGroundCanvas().ReorderUI();
                    }
                    ui_state_ = 2;
                }
                else if (scene as CpAbilityDetailSceneFsm != null)
                {
                    if(ui_state_ != 3){
                        fsm_.GetForeGroundCanvas().ReorderUI();
                    }
                    ui_state_ = 3;
                }
                else
                {
                    ui_state_ = 0;//通常
                }
            }

            void FaithAccompanying()
            {
                // Both tables are indexed by the follower count, so they hold entries for counts 0
                // through 5. The follower at position index is placed at start + add × index
                // degrees. For example, 3 followers give -45, 0 and 45, and 5 give -60, -30, 0, 30
                // and 60.
                float[] start_angle = { 0.0f, 0.0f, -45.0f, -45.0f, -50.0f, -60.0f };
                float[] add_angle = { 0.0f, 0.0f, 90.0f, 45.0f, 25.0f, 30.0f };
                var faith_count = fsm_.FieldManager.FaithCharaControllerList.Count;
                var my_trans = fsm_.GetPhotonNetworkManager().my_chara_.transform;
                int faith_wait = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.FIELD_FAITH_EX_MOTION_WAIT);
                int faith_wait_w = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.FIELD_FAITH_EX_MOTION_WAIT_WIDTH);
                int faith_ex_time = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.FIELD_FAITH_EX_MOTION_TIME);
                int faith_ex_time_w = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.FIELD_FAITH_EX_MOTION_TIME_WIDTH);

                // The low ends are clamped at zero, so a width larger than the base cannot give a
                // negative time. For example, a base of 2 and a width of 5 give a wait range from
                // 0 to 7.
                int wait_time_low = faith_wait - faith_wait_w > 0 ? faith_wait - faith_wait_w : 0;
                int wait_time_high = faith_wait + faith_wait_w;

                int ex_idle_time_width_low = faith_ex_time - faith_ex_time_w > 0 ? faith_ex_time - faith_ex_time_w : 0;
                int ex_idle_time_width_high = faith_ex_time + faith_ex_time_w;

                foreach (var data in fsm_.FieldManager.FaithCharaControllerList.Select((val, index) => new { val, index }))
                {
                    var val = data.val;

                    // Each follower is first placed at the player's position and then sent to its
                    // fan slot, so all of them start from the player.
                    val.transform.position = my_trans.position;

                    // The fan is built around the player's backward direction and scaled to 2
                    // units, so followers stand in an arc behind the player.
                    var start_direction = my_trans.forward * -1.0f;
                    var pos = my_trans.position + Quaternion.Euler(0, start_angle[faith_count] + add_angle[faith_count] * data.index, 0) * start_direction * 2.0f;
                    val.AI.Move(val.transform, pos, true);

                    // The integer overload of Random.Range excludes its upper bound, so the delay
                    // in seconds is at least wait_time_low and less than wait_time_high.
                    int time = UnityEngine.Random.Range(wait_time_low, wait_time_high);
                    // The AI state is polled each frame. Each time it changes to AI_Idle, the
                    // Field_Hello trigger fires after the random delay. The subscription lives as
                    // long as the field state machine's game object.
                    val.AI.ObserveEveryValueChanged(ai => ai.State())
                    .Where(state => state.GetType() == typeof(AI_Idle))
                    .Delay(TimeSpan.FromSeconds(time))
                    .Subscribe(state => val.AI.Animator.SetTrigger(CpCharacterController.Field_Hello))
                    .AddTo(fsm_.gameObject);

                    // Every half second, while this follower's index matches the last targeted ID,
                    // the player's Y rotation is copied from the player AI. The subscription is
                    // tied to the player character's lifetime.
                    Observable.Interval(TimeSpan.FromSeconds(0.5))
                    .Where(_ => fsm_.GetPhotonNetworkManager().last_targeted_id_ == data.index)
                    .Subscribe(_ =>
                    {
                        Vector3 rotation = my_trans.transform.localEulerAngles;
                        rotation.y = fsm_.GetPhotonNetworkManager().my_chara_.AI.Rotation.y;
                        my_trans.transform.localEulerAngles = rotation;
                    }).AddTo(fsm_.GetPhotonNetworkManager().my_chara_);
                }
                // The initial motion runs as a coroutine, so it starts after this setup has
                // finished.
                fsm_.StartCoroutine(InitialFaithMotion());
            }

            IEnumerator InitialFaithMotion()
            {
                // Waiting for the end of the frame lets the Move calls above take effect before
                // Field_Init is triggered on every follower.
                yield return new WaitForEndOfFrame();
                foreach (var data in fsm_.FieldManager.FaithCharaControllerList.Select((val, index) => new { val, index }))
                {
                    var val = data.val;
                    val.AI.Animator.SetTrigger("Field_Init");
                }
            }
            #endregion

        }
	}
}
