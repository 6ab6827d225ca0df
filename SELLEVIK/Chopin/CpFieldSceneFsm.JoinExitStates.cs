/*
 * Implements the entry, join, exit and result states of the field scene's state machine, and the
 * auto-move part of its running state. Each state takes its owner as CpFieldSceneFsm and moves on
 * with an END, RETRY or SKIP event. Entry builds the field's enemy encounter list and joins the
 * area chat and any Photon room's content-finder party. During play, footer auto-button presses
 * are throttled before they change BattleSceneInfo.AutoModeFlag, and Rx intervals tied to the
 * player character re-send move commands. On exit, the scene leaves any content-finder
 * recruitment, disconnects Photon and fades to Home or Quest, while ResultState shows the clear
 * result and handles a retry.
 */
using SELLEVIK.Chopin.Audio;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using System;
using ExitGames.Client.Photon;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// フィールドのシーンを制御します。
    /// </summary>
    public partial class CpFieldSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        /// <summary>
        /// Prepares the field before loading, then always sends END. Outside the tutorial it fills
        /// FieldEnemyManager.WorldEnemyEncountData with the master-table rows for the current
        /// dungeon's field map.
        /// </summary>
        protected class InitializeState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            public override void Enter()
            {
                CpProfiler.BeginProfile();
                CpFieldSceneFsm fsm = Owner as CpFieldSceneFsm;
                if (!fsm.IsTutorial)
                {
                    // Keeps only the encounter rows whose MapAssetId equals the dungeon's
                    // FieldMapAssetId. For example, with rows for maps 3, 7 and 3 and a field map
                    // of 3, the list holds the first and third rows. If nothing matches, the list
                    // is empty rather than null.
                    List<WorldEnemyEncountTable.WorldEnemyEncountData> list = new List<WorldEnemyEncountTable.WorldEnemyEncountData>();
                    for (int i = 0; i < fsm.GetGameMain().MasterData.WorldEnemyEncountTable.GetAllData.Count; i++)
                    {
                        if (fsm.GetGameMain().MasterData.WorldEnemyEncountTable.GetAllData[i].MapAssetId ==
                            fsm.GetGameMain().BattleSceneInfo.WorldDungeonData.FieldMapAssetId)
                        {
                            list.Add(fsm.GetGameMain().MasterData.WorldEnemyEncountTable.GetAllData[i]);
                        }
                    }
                    fsm.FieldManager.FieldEnemyManager.WorldEnemyEncountData = list;
                }
                //ロードできる
                Fsm.SendEvent(eStateEvent.END);
            }
        }

        /// <summary>
        /// Shows the post-result notice popup when there is one, then moves on. The advancing event
        /// here is RETRY, not END.
        /// </summary>
        protected class JobAppealState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            CpFieldSceneFsm fsm_;

            public override void Enter()
            {
                fsm_ = Owner as CpFieldSceneFsm;

                // Players who have not finished the tutorial skip the notice and advance straight
                // away.
                if (!fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
                {
                    Next();
                    return;
                }

                if (fsm_.ResultResponse != null)
                {
                    CpNoticePopupScene.CpSceneStartParameter param = new CpNoticePopupScene.CpSceneStartParameter();
                    param.CategoryId = fsm_.ResultResponse.NewPopupCategoryID;
                    // The state waits for the popup. It advances only when the notice reports
                    // POP_SCENE, so any other completion type leaves it in this state.
                    param.CompleteCallback = (complete_type) =>
                    {
                        if (complete_type == CpNoticePopupScene.COMPLETE_TYPE.POP_SCENE)
                        {
                            Next();
                        }
                    };
                    fsm_.PushScene("NoticePopup", param, false);
                    return;
                }

                Next();
            }

            private void Next()
            {
                Fsm.SendEvent(eStateEvent.RETRY);
            }
        }

        /// <summary>
        /// エリアチャットに参加する
        /// </summary>
        protected class JoinAreaChatState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            /// <summary>
            /// Clears old area-chat messages before asking the footer to switch to the room given
            /// in InitResponse, so the earlier area's log does not mix with the new one.
            /// </summary>
            public override void Enter()
            {
                CpFieldSceneFsm fsm = Owner as CpFieldSceneFsm;
                fsm.GetFooter().ClearChatArea(CpChatRoom.Type.Area);
                fsm.GetFooter().RequestChangeAreaChat(fsm.InitResponse.ChatRoomId);
                Fsm.SendEvent(eStateEvent.END);
            }
        }

        /// <summary>
        /// クエストシーンから遷移してきたパーティにコンテンツファインダーからの参加が必要かどうかの判定
        /// </summary>
        protected class JoinContentFinderState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            private CpFieldSceneFsm fsm_;
            private CpGameMain main_fsm_;

            /// <summary>
            /// Caches the owner and the game main so the server callback and the popup handlers
            /// below can use them after Enter has returned.
            /// </summary>
            public override void Enter()
            {
                fsm_ = Owner as CpFieldSceneFsm;
                main_fsm_ = fsm_.GetGameMain();
                ConnectContentFInder();
            }

            /// <summary>
            /// コンテンツファインダーからのクエスト参加
            /// </summary>
            private void ConnectContentFInder()
            {
                // finder_id stays 0 when the room has no "user_finder_id" property, and the state
                // then sends END at the bottom without making any request.
                var finder_id = 0;
                if (PhotonNetwork.room.CustomProperties.ContainsKey("user_finder_id"))
                {
                    // This is an unboxing cast, so the room property must hold a boxed int or the
                    // cast throws.
                    finder_id = (int)PhotonNetwork.room.CustomProperties["user_finder_id"];

                    // A resumed battle, or a finder id of zero or less, needs no join request and
                    // ends at once.
                    if (main_fsm_.BattleSceneInfo.IsResume || finder_id <= 0)
                    {
                        Fsm.SendEvent(eStateEvent.END);
                        return;
                    }
                    // Joins the content-finder party on the server. The third argument is true
                    // here and in the cancel request further down.
                    GenericClient<ContentsFinderJoinPartyRequest, ContentsFinderJoinPartyResponse>.DoRequest(
                    (request) =>
                    {
                        request.user_finder_id = finder_id;
                    },
                    (response) =>
                    {
                        int result = response.result;
                        // Result 0 and result 1708 both count as success and send END. Any other
                        // result shows the server's detail text through
                        // FailedToJoinConntentFinder.
                        if (result != 0 && result != 1708)
                        {
                            FailedToJoinConntentFinder(response.detail);
                            return;
                        }
                        Fsm.SendEvent(eStateEvent.END);
                        return;
                    },
                    true);
                    return;
                }

                Fsm.SendEvent(eStateEvent.END);
            }

            /// <summary>
            /// コンテンツファインダーからのクエスト参加失敗
            /// </summary>
            /// <param name="body">エラーメッセージ</param>
            private void FailedToJoinConntentFinder(string body)
            {
                // Hides the loading overlay first so the error popup is visible.
                fsm_.GetCommonLoading().Hide();
                //ポップアップが二つ出ている可能性を防ぐ
                if (fsm_.CommonPopS1Btn.isActiveAndEnabled)
                {
                    return;
                }
                fsm_.CommonPopS1Btn.SetUp(body, "OK");
                // The handler is subscribed here and removed again in
                // OnClickFailedToJoinConntentFinder, so each failure adds it only once.
                fsm_.CommonPopS1Btn.OnClickOkEvent += OnClickFailedToJoinConntentFinder;
                fsm_.CommonPopS1Btn.Open();
            }

            /// <summary>
            /// コンテンツファインダーからのクエスト参加失敗のOKボタンクリック時
            /// </summary>
            private void OnClickFailedToJoinConntentFinder()
            {
                // Unsubscribes first so a later use of the shared popup does not call back into
                // this state.
                fsm_.CommonPopS1Btn.OnClickOkEvent -= OnClickFailedToJoinConntentFinder;
                fsm_.CommonPopS1Btn.Close();
                fsm_.PlaySE(CpSoundEnum.kTapSoundId);

                fsm_.StopCurrentBGM();
                // Clears the battle flag and shows the loading overlay before field data and the
                // client are destroyed.
                fsm_.is_battle_ = false;
                fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
                // Data is torn down before the RETRY event, so the next state starts from a
                // cleared field.
                fsm_.DataDestroy();
                fsm_.ClientDestruct();
                Fsm.SendEvent(eStateEvent.RETRY);
            }
        }

        /// <summary>
        /// 再入 
        /// </summary>
        protected class ReconnectionState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            private CpFieldSceneFsm fsm_;

            /// <summary>
            /// Photon is disconnected unless the peer is still in PeerCreated, the state before any
            /// connection was made.
            /// </summary>
            public override void Enter()
            {
                if (PhotonNetwork.networkingPeer.State != ClientState.PeerCreated) PhotonNetwork.Disconnect();
                fsm_ = Owner as CpFieldSceneFsm;
                // In the tutorial, the field is torn down and control passes to FinishCallBack
                // instead of starting the reconnection check scene.
                if (fsm_.IsTutorial)
                {
                    PreExit();
                    fsm_.FinishCallBack?.Invoke();
                    return;
                }
                Next();
            }

            /// <summary>
            /// Disables the emotion button and re-enables chat input around the teardown, then
            /// starts the FieldCheckReconnection scene with no parameter.
            /// </summary>
            private void Next()
            {
                fsm_.GetFooter().SetEmotionButtonState(false);

                PreExit();
                fsm_.GetFooter().EnableChatInput();
                fsm_.StartScene("FieldCheckReconnection", null);
            }

            /// <summary>
            /// Restores the equipment animation controllers and detaches every player character,
            /// resets header and footer, closes the happy-power scene and finally calls
            /// DataDestroy. Both reconnection paths run it.
            /// </summary>
            private void PreExit()
            {
                // 装備のモデルに切り替える
                CpCharacterModelContainer.Instance.SwitchToEquipmentAnimationController();
                // プレイヤー関連のインスタンス
                CpCharacterModelContainer playerModelContainer = CpCharacterModelContainer.Instance;
                List<CpModelBuilder> playerList = playerModelContainer.ListContainer;
                // Each player's character object is moved to the scene root (parent null) before
                // DataDestroy runs on the field data.
                for (int i = 0; i < playerList.Count; i++)
                {
                    playerList[i].Character.transform.parent = null;
                }

                fsm_.GetHeader().SetHeaderType(CpHeader.HeaderType.Normal);
                fsm_.GetFooter().ChangeType(CpFooter.FOOTER_TYPE.MENU, 0f);
                CpHappyPowerScene.CloseScene();
                fsm_.DataDestroy();
            }
        }

        /// <summary>
        /// フィールド実行中のオート設定
        /// </summary>
        protected partial class ExecState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpTransitionEventListener, ICpChatEmotionListener, ICpAudioListener
        {
            private static readonly int BATTLE_CLEAR_WINTYPE = 4;

            private IDisposable auto_move_interval_;

            private struct CharaData
            {
                public int test_index_;
                public long id_;
                public bool enable_flg_;
            }

            /// <summary>
            /// フッターのオートボタン押下時のイベントを設定する
            /// </summary>
            private void SetFooterAutoButtonEvent()
            {
                // Handles footer auto-button presses. change_auto_mode true toggles auto on or
                // off; false opens the auto settings scene. Presses closer together than
                // auto_mode_inter_ milliseconds are delayed rather than dropped.
                fsm_.GetFooter().AutoBtnChangeEvent = (change_auto_mode) =>
                {
                    fsm_.PlaySE(CpSoundEnum.kOkSoundId);

                    // 前回押下からの経過時間
                    float elapsed = auto_mode_interval_;
                    if (!stop_watch_.IsRunning)
                    {
                        stop_watch_.Start();
                    }
                    else
                    {
                        elapsed = stop_watch_.ElapsedMilliseconds;
                        stop_watch_.Reset();
                        stop_watch_.Start();
                    }

                    // A newer press cancels the pending delayed apply and clears its button frame,
                    // so only the last press in a burst takes effect.
                    if (timer_disposable_ != null)
                    {
                        fsm_.GetFooter().ChangeAutoButtonFrame(false);
                        timer_disposable_.Dispose();
                    }

                    if (change_auto_mode)
                    {
                        // The button display is flipped immediately, even if the setting change
                        // itself is delayed. ChangeAutoMode later reads the footer's
                        // AutoBattleType to set the flag.
                        fsm_.GetFooter().ChangeAutoButton(fsm_.GetFooter().AutoBattleType != EnumDefine.QUEST_AUTO_MODE.USE_AUTO);
                    }

                    Action apply = () =>
                    {
                        if (change_auto_mode)
                        {
                            ChangeAutoMode();
                            return;
                        }
                        // The settings scene receives the current flag set. Its callback stores
                        // the new flags and re-applies USE_AUTO. It also stops the field AI and
                        // sends the current position when USE_FIELD_AUTO is cleared.
                        QuestAutoSettingSceneFsm.QuestAutoSettingSceneParam setting_param = new QuestAutoSettingSceneFsm.QuestAutoSettingSceneParam(
                            fsm_.GetGameMain().BattleSceneInfo.AutoModeFlag,
                            (val) =>
                            {
                                fsm_.GetGameMain().BattleSceneInfo.AutoModeFlag = val;
                                SetAutoMode(CheckAutoFlag(EnumDefine.QUEST_AUTO_MODE.USE_AUTO));
                                if (!CheckAutoFlag(EnumDefine.QUEST_AUTO_MODE.USE_FIELD_AUTO))
                                {
                                    fsm_.GetPhotonNetworkManager().my_chara_.AI.IsAuto = false;
                                    SendNowPosition();
                                }
                            });
                        fsm_.PushScene("QuestAutoSetting", setting_param, false);
                    };

                    // Example: with an interval of 1000 ms, a press 1200 ms after the last one
                    // applies now. A press after 300 ms is applied by a timer 700 ms later.
                    if (elapsed >= auto_mode_interval_)
                    {
                        apply();
                        return;
                    }

                    // 連打された場合は間隔が空くまで待ってから反映する
                    if (change_auto_mode)
                    {
                        fsm_.GetFooter().ChangeAutoButtonFrame(true);
                    }
                    // The delayed apply is tied to the player character with AddTo, so it is
                    // disposed if that object is destroyed before the timer fires.
                    timer_disposable_ = Observable.Timer(TimeSpan.FromMilliseconds(auto_mode_interval_ - elapsed))
                        .Subscribe(_ =>
                        {
                            fsm_.GetFooter().ChangeAutoButtonFrame(false);
                            apply();
                        })
                        .AddTo(fsm_.GetPhotonNetworkManager().my_chara_);
                };
            }

            /// <summary>
            /// フッターのオート状態を設定に反映する
            /// </summary>
            private void ChangeAutoMode()
            {
                // Sets or clears only the USE_AUTO bit and leaves the other auto-mode bits as they
                // were.
                if (fsm_.GetFooter().AutoBattleType == EnumDefine.QUEST_AUTO_MODE.USE_AUTO)
                {
                    fsm_.GetGameMain().BattleSceneInfo.AutoModeFlag |= EnumDefine.QUEST_AUTO_MODE.USE_AUTO;
                }
                else
                {
                    fsm_.GetGameMain().BattleSceneInfo.AutoModeFlag &= ~EnumDefine.QUEST_AUTO_MODE.USE_AUTO;
                }
                // Saves the whole flag set as an int in PlayerPrefs, under a key read from the
                // text table.
                PlayerPrefs.SetInt(TextTablePeer.GetText(TextTablePeer.KEY.AUTOMODE_SETTING), (int)fsm_.GetGameMain().BattleSceneInfo.AutoModeFlag);
                SetAutoMode(CheckAutoFlag(EnumDefine.QUEST_AUTO_MODE.USE_AUTO));
            }

            /// <summary>
            /// オート移動の開始・終了
            /// </summary>
            private void SetAutoMode(bool auto)
            {
                // オートを解除した場合は現在位置を送って移動を止める
                if (is_automode_ != auto && !auto && !fsm_.is_battle_)
                {
                    SendNowPosition();
                }
                // Each call resets the timeout flag and disposes the previous move interval, so at
                // most one move interval started here is live at a time.
                auto_mode_time_out_ = false;
                is_automode_ = auto;
                auto_move_interval_?.Dispose();
                auto_move_interval_ = null;
                // The character AI runs automatically only when auto is on and either TARGET_CLEAR
                // or TARGET_NEAR is set. USE_AUTO alone leaves it off.
                fsm_.GetPhotonNetworkManager().my_chara_.AI.IsAuto = auto &&
                    (CheckAutoFlag(EnumDefine.QUEST_AUTO_MODE.TARGET_CLEAR) || CheckAutoFlag(EnumDefine.QUEST_AUTO_MODE.TARGET_NEAR));

                // The overhead info is looked up once and cached. If the lookup returns null it is
                // tried again on the next call.
                if (my_chara_info_ == null)
                {
                    my_chara_info_ = fsm_.FieldManager.FindPlayerOverHeadInfo(fsm_.GetPhotonNetworkManager().my_chara_);
                }
                if (my_chara_info_ != null)
                {
                    my_chara_info_.SetAutoMode(auto);
                }

                if (auto)
                {
                    // TARGET_CLEAR is checked first, so when both target flags are set the
                    // camera's target enemy wins over the nearest enemy.
                    if (CheckAutoFlag(EnumDefine.QUEST_AUTO_MODE.TARGET_CLEAR))
                    {
                        // カメラのターゲットの敵に向かう
                        if (!fsm_.is_battle_ && fsm_.ThirdpersonCamera.TargetEnemyObject != null)
                        {
                            object[] move_param = new object[] { fsm_.ThirdpersonCamera.TargetEnemyObject.transform.position };
                            fsm_.GetPhotonNetworkManager().RequestRPC(CpPhotonNetworkManager.CommandType.CommandMove, PhotonTargets.All, move_param, fsm_.IsTutorial);
                        }
                        // Every 2 seconds the move command is re-sent toward the camera's target
                        // enemy while auto stays on. Each call to SetAutoMode disposes the
                        // previous interval, so only one is active at a time.
                        auto_move_interval_ = Observable.Interval(TimeSpan.FromSeconds(2))
                            .Where(_ => is_automode_ && CheckAutoFlag(EnumDefine.QUEST_AUTO_MODE.TARGET_CLEAR) && !fsm_.is_battle_ && fsm_.Exittype == ExitType.None)
                            .Subscribe(_ =>
                            {
                                if (fsm_.ThirdpersonCamera.TargetEnemyObject != null)
                                {
                                    object[] move_param = new object[] { fsm_.ThirdpersonCamera.TargetEnemyObject.transform.position };
                                    fsm_.GetPhotonNetworkManager().RequestRPC(CpPhotonNetworkManager.CommandType.CommandMove, PhotonTargets.All, move_param, fsm_.IsTutorial);
                                }
                            })
                            .AddTo(fsm_.GetPhotonNetworkManager().my_chara_);
                    }
                    else if (CheckAutoFlag(EnumDefine.QUEST_AUTO_MODE.TARGET_NEAR))
                    {
                        // 近くの敵に向かう
                        CheckNearEnemies();
                        if (!fsm_.is_battle_ && AutoTarget != null)
                        {
                            object[] move_param = new object[] { AutoTarget.position };
                            fsm_.GetPhotonNetworkManager().RequestRPC(CpPhotonNetworkManager.CommandType.CommandMove, PhotonTargets.All, move_param, fsm_.IsTutorial);
                        }
                        // Same 2-second loop as above, but it recomputes the nearest enemy on each
                        // tick before moving toward it.
                        auto_move_interval_ = Observable.Interval(TimeSpan.FromSeconds(2))
                            .Where(_ => is_automode_ && CheckAutoFlag(EnumDefine.QUEST_AUTO_MODE.TARGET_NEAR) && !fsm_.is_battle_ && fsm_.Exittype == ExitType.None)
                            .Subscribe(_ =>
                            {
                                CheckNearEnemies();
                                if (AutoTarget != null)
                                {
                                    object[] move_param = new object[] { AutoTarget.position };
                                    fsm_.GetPhotonNetworkManager().RequestRPC(CpPhotonNetworkManager.CommandType.CommandMove, PhotonTargets.All, move_param, fsm_.IsTutorial);
                                }
                            })
                            .AddTo(fsm_.GetPhotonNetworkManager().my_chara_);

                        // オートが続いた場合のタイムアウト
                        IObservable<long> stop_trigger = Observable.EveryUpdate()
                            .Where(_ => !is_automode_ || !CheckAutoFlag(EnumDefine.QUEST_AUTO_MODE.TARGET_NEAR));
                        // Each full period of FIELD_AUTOMODE_TIME_OUT minutes with auto still on
                        // sets auto_mode_time_out_. SetAutoMode clears that flag again on its next
                        // call.
                        Observable.Interval(TimeSpan.FromMinutes(ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.FIELD_AUTOMODE_TIME_OUT)))
                            .Where(_ => is_automode_)
                            .TakeUntil(stop_trigger)
                            .Subscribe(_ =>
                            {
                                auto_mode_time_out_ = true;
                            })
                            .AddTo(fsm_.GetPhotonNetworkManager().my_chara_);
                    }
                }
            }

            private bool CheckAutoFlag(EnumDefine.QUEST_AUTO_MODE mode)
            {
                // Tests whether mode's bit is set in BattleSceneInfo.AutoModeFlag. Every auto
                // decision in this class reads the flag through here.
                return CpUtility.CheckBitFlag((int)fsm_.GetGameMain().BattleSceneInfo.AutoModeFlag, (int)mode);
            }

            /// <summary>
            /// 自キャラの現在位置を送信する
            /// </summary>
            private void SendNowPosition()
            {
                // Without a spawned character there is no position to send, so nothing is sent.
                if (fsm_.GetPhotonNetworkManager().my_chara_ == null)
                {
                    return;
                }
                // A move command whose target is the character's own position, sent to all
                // clients, is how auto movement is stopped in place.
                object[] move_param = new object[] { fsm_.GetPhotonNetworkManager().my_chara_.transform.position };
                fsm_.GetPhotonNetworkManager().RequestRPC(CpPhotonNetworkManager.CommandType.CommandMove, PhotonTargets.All, move_param, fsm_.IsTutorial);
            }

            /// <summary>
            /// パーティ・ギルドの変更を監視して送信する
            /// </summary>
            private void MonitoringGroup()
            {
                // ObserveEveryValueChanged polls UserInfo.Party each frame and emits the current
                // value on subscription and whenever it changes. Each emission sends a
                // CommandChangeGroup RPC to all.
                fsm_.GetGameMain().UserInfo.ObserveEveryValueChanged(user_info => user_info.Party)
                    .Subscribe(party =>
                    {
                        // Payload order is user id, a bool that is true for party, then group id,
                        // name, authority level, rank and ranking. The receiver reads it by
                        // position.
                        object[] group_param = new object[] { fsm_.GetGameMain().UserInfo.UserId, true, party.user_group_id, party.name, party.authority_level, party.rank, party.ranking };
                        fsm_.GetPhotonNetworkManager().RequestRPC(CpPhotonNetworkManager.CommandType.CommandChangeGroup, PhotonTargets.All, group_param, fsm_.IsTutorial);
                    })
                    .AddTo(fsm_.GetPhotonNetworkManager().my_chara_);
                fsm_.GetGameMain().UserInfo.ObserveEveryValueChanged(user_info => user_info.Guild)
                    .Subscribe(guild =>
                    {
                        // Same payload as for the party but with false in the second slot, marking
                        // it as guild data.
                        object[] group_param = new object[] { fsm_.GetGameMain().UserInfo.UserId, false, guild.user_group_id, guild.name, guild.authority_level, guild.rank, guild.ranking };
                        fsm_.GetPhotonNetworkManager().RequestRPC(CpPhotonNetworkManager.CommandType.CommandChangeGroup, PhotonTargets.All, group_param, fsm_.IsTutorial);
                    })
                    .AddTo(fsm_.GetPhotonNetworkManager().my_chara_);
            }
        }

        /// <summary>
        /// フィールドの終了処理時のコンテンツファインダーからの抜退処理
        /// </summary>
        protected class ExitContentFinderState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            private CpFieldSceneFsm fsm_;
            private CpGameMain main_fsm_;

            public override void Enter()
            {
                fsm_ = Owner as CpFieldSceneFsm;
                main_fsm_ = fsm_.GetGameMain();

                // Header and footer are closed before any server call so they cannot be used
                // during exit.
                fsm_.GetHeader().Close();
                fsm_.GetFooter().Close();

                // A finder id above zero means the player is still recruiting through the content
                // finder, so the recruitment is cancelled before leaving.
                if (fsm_.UserFinderID > 0)
                {
                    GenericClient<ContentsFinderCancelRecruitmentPartyRequest, ContentsFinderCancelRecruitmentPartyResponse>.DoRequest(
                    (request) =>
                    {
                        request.user_finder_id = fsm_.UserFinderID;
                    },
                    (response) =>
                    {
                        //募集を抜けた状態になったので抜けた状態にしておく
                        main_fsm_.BattleSceneInfo.UserFinderID = 0;
                        Fsm.SendEvent(eStateEvent.END);
                    },
                    true);
                }
                else
                {
                    Fsm.SendEvent(eStateEvent.END);
                }
            }
        }

        /// <summary>
        /// 終了
        /// </summary>
        protected class ExitState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            /// <summary>
            /// Disconnects, resets the footer and then fades to the next scene. While the
            /// one-button popup is closed, it shows a communication error popup every 5 seconds.
            /// </summary>
            private CpFieldSceneFsm fsm_;
            private float time_count_;
            private readonly float timeout_wait_ = 5;

            public override void Enter()
            {
                fsm_ = Owner as CpFieldSceneFsm;
                // Disconnects Photon unless the peer is still only created, as ReconnectionState
                // does.
                if (PhotonNetwork.networkingPeer.State != ClientState.PeerCreated) PhotonNetwork.Disconnect();
                fsm_.ResetFooterSetting();
                // In the tutorial, FinishCallBack takes over and Update does nothing, so the
                // timeout popup never appears.
                if (fsm_.IsTutorial)
                {
                    fsm_.FinishCallBack?.Invoke();
                    return;
                }
                Next();
            }

            public override void Update()
            {
                if (fsm_.IsTutorial)
                {
                    return;
                }
                // The timer only runs while the popup is closed. After OK is pressed and the popup
                // closes, it counts from zero again.
                if (!fsm_.GetCommonPopS1Btn().IsOpened)
                {
                    // time_count_ is checked before it is increased, so the popup opens on the
                    // first frame after more than 5 seconds have built up.
                    if (timeout_wait_ < time_count_)
                    {
                        TimeOut();
                        time_count_ = 0;
                    }
                    time_count_ += Time.deltaTime;
                }
            }

            private void TimeOut()
            {
                fsm_.GetCommonLoading().Hide();
                // Hides the loading overlay and shows the fixed network-error message with an OK
                // button.
                fsm_.GetCommonPopS1Btn().SetUp("通信エラーです\n通信環境のよいところで再度お試しください", "OK");
                fsm_.GetCommonPopS1Btn().OnClickOkEvent += OnClick_TimeOutPopOkBtn;
                fsm_.GetCommonPopS1Btn().Open();
            }

            /// <summary>
            /// OKが押された場合
            /// </summary>
            void OnClick_TimeOutPopOkBtn()
            {
                // Shows the communicating overlay again and resets the count, so the next timeout
                // needs another full 5 seconds.
                fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                fsm_.GetCommonPopS1Btn().OnClickOkEvent -= OnClick_TimeOutPopOkBtn;
                fsm_.GetCommonPopS1Btn().Close();
                time_count_ = 0;
            }

            private void Next()
            {
                CpGameMain main = fsm_.GetGameMain();

                //フィルタを入れていたので外しておく
                int layer_num = LayerMask.NameToLayer("UI");
                // ORs the UI layer's bit back into the main camera's culling mask. For example, if
                // NameToLayer returns 5, bit 32 is set and UI objects render again.
                Camera.main.cullingMask |= (1 << layer_num);

                bool aa = false;
                fsm_.ClearGlowModels();
                // Glow models are cleared and then shown with aa as false for every model type.
                fsm_.ShowGlowModels(aa, PostGlow.ModelType.All);

                // Removes any timeout OK handler left from an earlier popup before the scene
                // changes.
                fsm_.GetCommonPopS1Btn().OnClickOkEvent -= OnClick_TimeOutPopOkBtn;
                // フッター閉じる
                fsm_.GetFooter().Close();

                fsm_.FadeOut(() =>
                {
                    // A raid boss condition id above not_user_raid_bosscondition_id goes to Home
                    // with the raid list forced open. Otherwise the scene returns to Quest at the
                    // current world and area.
                    if (fsm_.UserRaidBossConditionId > fsm_.not_user_raid_bosscondition_id)
                    {
                        fsm_.StartScene("Home", new CpHomeSceneFsm.SceneParameter { FoceOpenType = CpHomeSceneFsm.FOCE_OPEN_TYPE.RAID_LIST });
                        return;
                    }
                    fsm_.StartScene("Quest", new CpQuestSceneFsm.CpQuestStartParameter
                    {
                        ToWorldId = main.BattleSceneInfo.WorldData.WorldId,
                        ToWorldAreaId = main.BattleSceneInfo.WorldAreaData.WorldAreaId
                    });

                }, false);
            }

            /// <summary>
            /// Releases the glow camera with false whenever this state is left.
            /// </summary>
            public override void Exit()
            {
                //フィルタを入れていたので外しておく
                fsm_.ReleaseGlowCamera(false);
            }
        }

        /// <summary>
        /// ロード完了時にHTTPで呼び出し
        /// </summary>
        protected partial class ResultState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpTransitionEventListener
        {
            CpFieldSceneFsm fsm_;
            /// <summary>
            /// is_result_ makes Fhinish run only once. retry_ records the choice made on the result
            /// screen and is read by Next.
            /// </summary>
            bool is_result_ = false;
            bool is_animation_end_ = false;
            bool retry_ = false;
            bool next_home_ = false;

            /// <summary>
            /// Resets the flags and routes StageEffects animation-end callbacks here. It then calls
            /// OnAnimationEnd directly, so the first Update already runs Fhinish.
            /// </summary>
            public override void Enter()
            {
                fsm_ = Owner as CpFieldSceneFsm;
                fsm_.StageEffects.OnAnimationEnd = OnAnimationEnd;
                is_animation_end_ = false;
                is_result_ = false;
                retry_ = false;
                // Multi-touch stays off during the result. Exit re-enables all footer buttons but
                // does not restore multi-touch.
                Input.multiTouchEnabled = false;
                fsm_.GetFooter().SetEmotionButtonState(false);
                OnAnimationEnd();
            }

            public override void Exit()
            {
                fsm_.GetFooter().AllButtonEnable = true;
                base.Exit();
            }

            void OnAnimationEnd()
            {
                is_animation_end_ = true;
            }


            public override void Update()
            {
                // The field keeps updating behind the result screen unless a battle is running.
                if (!fsm_.is_battle_)
                {
                    fsm_.FieldManager.Exec();
                }

                if (is_animation_end_ == true && is_result_ == false)
                {
                    Fhinish();
                }
            }

            /// <summary>
            /// ブロックパネル表示終了
            /// </summary>
            public void OnTransitionEffectEnd()
            {
                // The server field is the self-hosted server address or the cloud AppID. With any
                // other hosting option it stays empty.
                string server_name = string.Empty;
                if (PhotonNetwork.PhotonServerSettings.HostType == ServerSettings.HostingOption.SelfHosted)
                {
                    server_name = PhotonNetwork.PhotonServerSettings.ServerAddress;
                }
                else if (PhotonNetwork.PhotonServerSettings.HostType == ServerSettings.HostingOption.PhotonCloud)
                {
                    server_name = PhotonNetwork.PhotonServerSettings.AppID;
                }

                // Builds a local quest-info response with zero status, progress and actor ids and
                // an empty session. It carries the current area, dungeon, server, lobby and room
                // into BattleSceneInfo without a server call.
                GetQuestInfoResponse response = new GetQuestInfoResponse();
                response.quest_status_id = 0;
                response.battle_status_id = 0;
                response.progress_id = 0;
                response.world_area_id = fsm_.GetGameMain().BattleSceneInfo.WorldAreaData.WorldAreaId;
                response.world_dungeon_id = fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.WorldDungeonId;
                response.server = server_name;
                response.lobby = fsm_.LobbyName;
                response.room = fsm_.RoomName;
                response.actor = 0;
                response.session = string.Empty;
                fsm_.GetGameMain().BattleSceneInfo.SetQuestInfoResponse(response, fsm_.GetGameMain().UserInfo);

                Next();
            }

            /// <summary>
            /// 他のステートへ移行
            /// </summary>
            void Next()
            {
                // On retry with a Clear exit, a dungeon whose stamina cost is above zero and above
                // the current stamina is refused through NgStamina. For example, cost 10 with 8
                // stamina fails, while cost 0 always passes.
                if (retry_ == true)
                {
                    //retryボタンが押されたらスタミナチェック
                    if (fsm_.exit_type_ == ExitType.Clear &&
                        fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.StaminaNumber > 0 &&
                        fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.StaminaNumber > fsm_.GetGameMain().UserInfo.StaminaInfo.Stamina.Value)
                    {
                        NgStamina();
                        return;
                    }

                    // SKIP leads on to the retry path. Without retry, NextState decides the next
                    // state.
                    Fsm.SendEvent(eStateEvent.SKIP);
                    return;
                }

                NextState();
            }

            private void ReconnectionNext(int v)
            {
				Fsm.SendEvent(eStateEvent.SKIP);
			}

            void Fhinish()
            {
                //リザルト画面
                if (fsm_.exit_type_ == ExitType.Clear)
                {
                    Dictionary<int, object> param;
                    // QuestResult reads its data by these integer keys: result response, exit
                    // type, temporary acquisitions, the end callback, the quest status id for
                    // character lines (-1 in the tutorial) and true.
                    param = new Dictionary<int, object>()
                    {
                        { 0, fsm_.ResultResponse },
                        { 1, fsm_.Exittype},
                        { 2, fsm_.TempAcquisition },
                        { 3, new Action<bool>(OnResultEnd) },
                        //キャラ台詞用
                        { 4, fsm_.is_tutorial_ ? -1 : fsm_.InitResponse.QuestStatusID },
                        { 5, true }
                    };
                    // Any chat-area drag in progress is cancelled before the result scene is
                    // pushed.
                    fsm_.GetFooter().CancelChatAreaDragging();
                    fsm_.PushScene("QuestResult", param, false);
                }
                else
                {
                    Complete();
                }
                // Set after either branch so Update does not start the result again while the
                // popup is open.
                is_result_ = true;
            }

            /// <summary>
            /// 他のステートへ移行
            /// bool retry : true  BattlePartyListへ   false クエスト画面へ
            /// </summary>
            private void OnResultEnd(bool retry)
            {
                // Stores the retry choice for Next, re-enables header buttons and pops the result
                // scene before deciding what follows.
                retry_ = retry;
                fsm_.GetHeader().SetAllBtnEnable(true);
                fsm_.PopScene();
                // A positive arrivalRaidFlg goes to RaidEmergence instead of Complete.
                if (fsm_.ResultResponse != null && fsm_.ResultResponse.arrivalRaidFlg > 0)
                {
                    RaidEmergence();
                    return;
                }
                Complete();
            }

            /// <summary>
            /// HomeSceneに移動する
            /// </summary>
            public void Complete()
            {
                // In tutorial 1, the TutorialMask scene is pushed with OnPopup as its callback,
                // and the tutorial progress request is sent. All other cases call OnPopup
                // directly.
                if (fsm_.IsTutorial && fsm_.TutorialID == 1)
                {
                    fsm_.GetCommonLoading().Hide();
                    fsm_.PushScene("TutorialMask", new CpTutorialMaskFsm.ParamData(104, true, (new System.Action(OnPopup)), true), false);
                    //進行状況を送る領域 PartSecondClearのリクエストです
                    fsm_.TutorialProgressFsm.Request(TutorialProgress.FieldPartSecondClear, null);
                }
                else
                {
                    OnPopup();
                }
            }

            private void OnPopup()
            {
                HideTutorialMask();
                OnTransitionEffectEnd();
            }

            private void HideTutorialMask()
            {
                // The mask is popped only if it is the top scene, so this does nothing when no
                // tutorial mask was pushed.
                ICpScene scene = fsm_.GetGameMain().TopScene;
                if (scene as CpTutorialMaskFsm != null)
                {
                    fsm_.PopScene();
                }
            }
        }
    }
}
