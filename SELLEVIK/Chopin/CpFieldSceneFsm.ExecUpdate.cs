/*
 * Restores the field scene after a battle and drives the field execution state each frame.
 * QuickBattleFinish undoes battle-time setup. It re-enables UI, camera, BGM, gimmicks and enemy
 * symbols, and queues per-player enable or disable entries in character_enable_list_, which Update
 * applies later outside battle. Update polls ping, runs the scene components, handles queued
 * symbol hits, re-runs Judge while do_judge_ is set, counts down after a quest clear and steers
 * the guideline arrow toward a target symbol. BackUpFaithLv must fill temp_faith_lv_ before
 * CheckFaithLvUp runs, because only faith ids present in that snapshot can report a level-up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Audio;


namespace SELLEVIK.Chopin
{
    public partial class CpFieldSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        protected partial class ExecState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpTransitionEventListener, ICpChatEmotionListener, ICpAudioListener
        {
            /// <summary>
            /// Returns the field to its normal state after a battle. battle_result of -1 or -4
            /// raises the lose count, and use_fade starts a fade-in whose end is reported to
            /// OnTransitionEffectEnd. Steps that read fsm_.is_battle_ run after it is cleared, so
            /// they see the field state.
            /// </summary>
            private void QuickBattleFinish(int battle_result, bool use_fade)
            {
                // The join response is only passed on by OnTransitionEffectEnd while is_battle_ is
                // true, and is_battle_ is cleared further down.
                join_battle_session_response_ = null;

                if (fsm_.FieldGimmickManager != null)
                {
                    fsm_.FieldGimmickManager.ShowGimmick(true);
                }

                // BOSS and ROOP dungeons both get the FIELD_EXIT button view and differ only in
                // the info panel mode. Every other dungeon type gets the plain FIELD view.
                if (main_fsm_.BattleSceneInfo.WorldDungeonData.Type == (int)EnumDefine.WORLD_DUNGEON_TYPE.BOSS)
                {
                    fsm_.QuestDetailUi.SetUpButtonView(CpQuestDetailPopup.BUTTON_VIEW_TYPE.FIELD_EXIT);
                    fsm_.FieldInfoItem.SetLoby();
                }
                else if (main_fsm_.BattleSceneInfo.WorldDungeonData.Type == (int)EnumDefine.WORLD_DUNGEON_TYPE.ROOP)
                {
                    fsm_.QuestDetailUi.SetUpButtonView(CpQuestDetailPopup.BUTTON_VIEW_TYPE.FIELD_EXIT);
                    fsm_.FieldInfoItem.SetRoop();
                }
                else
                {
                    fsm_.QuestDetailUi.SetUpButtonView(CpQuestDetailPopup.BUTTON_VIEW_TYPE.FIELD);
                    fsm_.FieldInfoItem.SetField();
                }
                // The quest-detail and option-button callbacks are registered again so the field
                // UI responds to input after the battle.
                SetupQuestDetailUiCallback(true);
                fsm_.GetHeader().SetOptionBtnCallback(fsm_.OnClickOptionButton);

                if (fsm_.GuidelineUI != null)
                {
                    fsm_.GuidelineUI.gameObject.SetActive(true);
                }

                // Judge returns true when a result response or an already set exit type ends the
                // quest. The level-up check runs only when it returns false, so a level-up effect
                // does not start on top of the clear, retire or fail flow.
                do_after_judge_ = Judge();
                if (!do_after_judge_)
                {
                    JudgeLevelUp();
                }

                fsm_.FieldManager.SetActiveOverHeadInfo(true);

                // バトルシンボルを除くキャラクターを有効
                for (int i = 0; i < fsm_.FieldManager.CharaControllerList.Count; i++)
                {
                    if (fsm_.FieldManager.CharaControllerList[i] != null)
                    {
                        fsm_.FieldManager.CharaControllerList[i].SetActiveModel(true);
                    }
                }

                // The third-person camera is switched back on so it follows the player again on
                // the field.
                if (fsm_.ThirdpersonCamera != null)
                {
                    fsm_.ThirdpersonCamera.enabled = true;
                }

                if (use_fade)
                {
                    // Passing this as the listener means OnTransitionEffectEnd is called when the
                    // fade-in finishes.
                    fsm_.GetTransitionEffect().StartEffect(SELLEVIK.Chopin.Graphic.CpTransitionType.FadeIn, this);
                }

                // Must come before the symbol loop: SetActiveSymbolUI receives !fsm_.is_battle_,
                // which is true only after this line, so symbol UI is shown for Battle and Full
                // symbols.
                fsm_.is_battle_ = false;

                // -1 marks that no enemy is engaged. Update creates queued character models only
                // while this is negative.
                fsm_.FieldManager.BattleEnemyID = -1;

                // ステータス同期ボタン表示制御
                fsm_.FieldInfoItem.ShowStatusSyncButton(fsm_.field_punEvents.IsStatusSync);

                // BGM再生
                if (fsm_.BGM != null)
                {
                    // A paused BGM is resumed only when the current BGM data has NonBattleBgm
                    // equal to 0; otherwise it stays paused. A BGM that is not paused is started
                    // with Play. With no BGM object, OnAudioStop is invoked directly as if
                    // playback had ended.
                    if (fsm_.BGM.IsPausing)
                    {
                        if (fsm_.FindUseBgmData().NonBattleBgm == 0)
                        {
                            fsm_.BGM.Resume(1.0f);
                        }
                    }
                    else
                    {
                        fsm_.BGM.Play(1.0f);
                    }
                }
                else
                {
                    OnAudioStop(null);
                }

                fsm_.SetFixedDeltaTime();

                // Each UseModelList slot is set to -1, which clears every model id recorded for
                // the battle.
                for (int i = 0; i < fsm_.UseModelList.Count(); i++)
                {
                    fsm_.UseModelList[i] = -1;
                }

                fsm_.Reset();

                // クリア
                fsm_.ClearButton.Show(true);

                // チュートリアル
                if (battle_result == -1 || battle_result == -4)
                {
                    // The incremented count is shown on the quest detail UI. For EVENT-category
                    // areas, the content-finder tutorial is shown only while its flag is unset;
                    // the flag is set and saved at once, so it appears once.
                    lose_count_++;

                    fsm_.QuestDetailUi.SetUpBattleLoseCount(lose_count_);
                    if (main_fsm_.BattleSceneInfo.WorldAreaData.CategoryType == EnumDefine.QUEST_AREA_CATEGORY_TYPE.EVENT)
                    {
                        if (!CpGameEventFlagAccessor.GetFlag("TUTORIAL_CONTENT_FINDER"))
                        {
                            fsm_.ShowTutorialPopup("TUTORIAL_CONTENT_FINDER", OnClosePopup);
                            CpGameEventFlagAccessor.SetFlag("TUTORIAL_CONTENT_FINDER", true);
                            fsm_.RequestEventFlgSave(OnCompleteSave);
                        }
                    }
                }

                // カメラ設定を戻す
                ReturnCameraParam();

                //全てのリポップシンボルを有効
                var container = fsm_.FieldManager.FieldEnemyManager.SymbolModelContainer;
                // One data variable and one CharaData cd are declared outside the loop. cd's
                // fields are overwritten before each Add.
                CpSymbolModelContainer.ModelData data = null;
                ExecState.CharaData cd = new ExecState.CharaData();
                // Each enemy symbol is looked up in the model container by its id. Symbols whose
                // model has no AI are skipped and keep whatever state they had.
                for (int i = 0; i < fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList.Count; ++i)
                {
                    data = container.GetModelData(fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList[i].id_);
                    if (data.ai_ == null)
                    {
                        continue;
                    }

                    //エフェクト表示・アタッチ
                    data.ai_.ShowEffect();
                    // Each symbol with an AI gets its effect shown and is attached before the
                    // session-state switch, including those the Reset case then hides.
                    data.ai_.Attach(true);

                    //セッション状況によって行動を変える
                    switch (data.ai_.SessionState)
                    {
                        //バトル中
                        case CpPhotonServerRequest.CpBattleSessionState.Battle:
                            // The symbol stays visible in its battle idle pose. Its players are
                            // queued as disabled, so Update hides them once the field is active.
                            data.ai_.SetBattleIdle(true);
                            data.ai_.Gobj.SetActive(true);
                            fsm_.FieldManager.SetActiveSymbolUI(i, !fsm_.is_battle_);
                            for (int j = 0; j < data.ai_.PlayerList.Length; j++)
                            {
                                cd.test_index_ = 10;
                                cd.id_ = data.ai_.PlayerList[j];
                                cd.enable_flg_ = false;
                                character_enable_list_.Add(cd);
                            }
                            break;
                        //パーティー満員
                        case CpPhotonServerRequest.CpBattleSessionState.Full:
                            // Full parties have their players disabled at once and also queued as
                            // disabled, so Update's pass disables them again together with the
                            // other queued entries.
                            EnableChangeCharacter(data.ai_.PlayerList, false);
                            data.ai_.PartyMax(true);
                            data.ai_.Gobj.SetActive(true);
                            fsm_.FieldManager.SetActiveSymbolUI(i, !fsm_.is_battle_);
                            for (int j = 0; j < data.ai_.PlayerList.Length; j++)
                            {
                                cd.test_index_ = 11;
                                cd.id_ = data.ai_.PlayerList[j];
                                cd.enable_flg_ = false;
                                character_enable_list_.Add(cd);
                            }
                            break;
                        //シンボルリポップ直後
                        case CpPhotonServerRequest.CpBattleSessionState.Reset:
                            // A symbol that has just respawned is idled and fully hidden: its
                            // effect, shadow, UI and GameObject are all turned off. States outside
                            // these three cases get no further change here.
                            data.ai_.Idle();
                            data.ai_.HideEffect();
                            data.ai_.ShadowObject.gameObject.SetActive(false);
                            fsm_.FieldManager.SetActiveSymbolUI(i, false);
                            data.ai_.Gobj.SetActive(false);
                            break;

                    }
                }

                // 自キャラクターを有効リストに追加
                if (fsm_.GetPhotonNetworkManager().my_chara_ != null)
                {
                    // The local player is queued last with enable_flg_ true. Update applies the
                    // list in order, so this entry re-enables the local character even if an
                    // earlier entry disabled the same id.
                    cd.id_ = main_fsm_.UserInfo.UserId;
                    cd.enable_flg_ = true;
                    character_enable_list_.Add(cd);
                }

                //Gimmick有効
                if (field_map_childlist_ != null)
                {
                    // Gimmick children of the field map are reactivated. Null entries are skipped,
                    // and a null list skips the step.
                    for (int i = 0; i < field_map_childlist_.Count; ++i)
                    {
                        if (field_map_childlist_[i] != null)
                        {
                            field_map_childlist_[i].gameObject.SetActive(true);
                        }
                    }
                }

                //SymbolObject round有効
                if (go_object != null)
                {
                    go_object.SetActive(true);
                }
                //平原クエの時補填
                if (go_place != null)
                {
                    go_place.SetActive(true);
                }

                // Without the start effect, the camera target is placed at once on the local
                // character, or at the spawn locator found by scene path, and attached to the main
                // camera. With the start effect, OnTransitionEffectEnd does the UI camera and
                // parenting after the fade-in.
                if (!do_start_effect_)
                {
                    // カメラ位置を主人公キャラクターの位置へ移動
                    if (fsm_.GetPhotonNetworkManager().my_chara_ != null)
                    {
                        fsm_.CameraTarget.transform.position = fsm_.GetPhotonNetworkManager().my_chara_.transform.position;
                    }
                    else
                    {
                        //カメラをスポーンポイントにする
                        fsm_.CameraTarget.transform.position = GameObject.Find("Field/Locator/pl_spawn_001").transform.position;
                    }
                    fsm_.UICamera.UICamera.enabled = true;
                    fsm_.CameraTarget.transform.rotation = Quaternion.identity;
                    // Parenting the camera target under Camera.main makes it follow that camera's
                    // transform.
                    fsm_.CameraTarget.transform.SetParent(Camera.main.transform);
                    fsm_.FieldInputLayerScript.Reset();
                }

                // The managed battle scene is ended, then the glow setup for the field is applied.
                fsm_.EndManagedScene_Battle();

                fsm_.SetupGlowScene();

                if (fsm_.FieldInputLayerScript != null)
                {
                    // Input is enabled and its state is reset, so input from before or during the
                    // battle is not carried over.
                    fsm_.FieldInputLayerScript.Enable();
                    fsm_.FieldInputLayerScript.Reset();
                }
                // 戦闘前のターゲットが残るのでここでもう一度非表示にする
                fsm_.FieldInfoItem.DisableTargetButton(true);

                // 持続時間の切れかかっているAutoModeをOFFにする
                if (auto_mode_time_out_ && is_automode_ && RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.FIELD_AUTOMODE_TIME_OUT))
                {
                    fsm_.GetFooter().ChangeAutoButton(false);
                    ChangeAutoMode();
                }


                // In auto mode, the local AI's rigidbody ignores collisions and do_battle_ stays
                // set until the timer fires after auto_mode_battle_interval seconds. This gives a
                // pause before the next encounter, because Update drops queued hits while
                // do_battle_ is true. AddTo ties the timer to the local character's GameObject, so
                // the timer is disposed if that object is destroyed.
                if(is_automode_)
                {
                    if (fsm_.GetPhotonNetworkManager().my_chara_ != null && fsm_.GetPhotonNetworkManager().my_chara_.AI != null)
                    {
                        var rigidbody = fsm_.GetPhotonNetworkManager().my_chara_.AI.GetComponent<Rigidbody>();
                        if (rigidbody != null)
                        {
                            rigidbody.detectCollisions = false;
                            UniRx.Observable.Timer(System.TimeSpan.FromSeconds(auto_mode_battle_interval))
                                .Subscribe(_ =>
                                {
                                    do_battle_ = false;
                                    rigidbody.detectCollisions = true;
                                })
                                .AddTo(fsm_.GetPhotonNetworkManager().my_chara_);
                        }
                    }
                }
                else
                {
                    // Outside auto mode, new encounters are accepted immediately.
                    do_battle_ = false;
                }

                // Compares current faith levels with the snapshot from BackUpFaithLv and plays
                // level-up effects for any that rose.
                CheckFaithLvUp();

                // Group info is refreshed for all users after the symbols and characters have been
                // reconfigured.
                fsm_.FieldManager.OnChangeGroupInfoForAllUser();

                fsm_.StartCoroutine(InitialFaithMotion());
            }

            /// <summary>
            /// Records each faith's current level keyed by FaithId. AddOrReplace overwrites an
            /// existing key, so repeated calls keep only the latest level per faith.
            /// </summary>
            private void BackUpFaithLv()
            {
                foreach (var info in fsm_.FieldManager.FaithInfoList)
                {
                    temp_faith_lv_.AddOrReplace(info.FaithData.FaithId, info.Level.Value);
                }
            }

            /// <summary>
            /// A faith counts only if its FaithId is in the snapshot and its level is now higher.
            /// For example, snapshot 3 and current 5 calls GetAbilityAvailableByFaithLevel(3, 5) to
            /// set the new-ability flag. The effect controller is found by UserFaithId, not by
            /// FaithId.
            /// </summary>
            private void CheckFaithLvUp()
            {
                bool is_new_ability = false;
                foreach(var data in fsm_.FieldManager.FaithInfoList)
                {
                    // Reset for every faith so one faith's new ability does not carry over to the
                    // next.
                    is_new_ability = false;
                    if(temp_faith_lv_.ContainsKey(data.FaithData.FaithId) && data.Level.Value > temp_faith_lv_[data.FaithData.FaithId])
                    {
                        if(data.GetAbilityAvailableByFaithLevel(temp_faith_lv_[data.FaithData.FaithId], data.Level.Value))
                        {
                            is_new_ability = true;
                        }

                        var faith_cont = fsm_.FieldManager.FaithCharaControllerList.Find(
                                                                                cont => {
                                                                                    return cont.FaithID == data.UserFaithId;
                                                                                });
                        // Faiths with no matching controller in FaithCharaControllerList get no
                        // effect.
                        if(faith_cont != null)
                        {
                            faith_cont.FieldLevelUp.StartFaithLevelUp(is_new_ability);
                        }
                    }
                }
            }

            /// <summary>
            /// Called with a delay by JudgeLevelUp. Setting TUTORIAL_FIELD_JOB_LV_UP stops
            /// JudgeLevelUp from scheduling the popup again. Input is turned off while the popup
            /// shows, and OnClosePopup resets the input layer.
            /// </summary>
            private void ShowTutorialPopup()
            {
                fsm_.ShowTutorialPopup("TUTORIAL_JOB_CHANGE_003", OnClosePopup);
                CpGameEventFlagAccessor.SetFlag("TUTORIAL_FIELD_JOB_LV_UP", true);
                fsm_.DoUseInput = false;
                fsm_.RequestEventFlgSave(OnCompleteSave);
            }

            void OnCompleteSave(bool flg, string result_message)
            {

            }

            // レベルアップ確認用
            private void JudgeLevelUp()
            {
                // Nothing happens without a local character, since the level-up effect plays on
                // it.
                if (fsm_.GetPhotonNetworkManager().my_chara_ == null)
                {
                    return;
                }

                // job_lv_ is the earlier job level. For example, job_lv_ 9 with a current MainJob
                // level of 10 triggers the jingle, the effect and the network event. This method
                // does not update job_lv_.
                if(job_lv_ < main_fsm_.UserInfo.CurrentCharacter.MainJob.JobLevel.Value)
                {
                    if(!CpGameEventFlagAccessor.GetFlag("TUTORIAL_FIELD_JOB_LV_UP"))
                    {
                        // Input is turned on before the 3.5 second delay; the popup turns it off
                        // again when it appears.
                        fsm_.DoUseInput = true;
                        fsm_.InvokeCall(ShowTutorialPopup, 3.5f);
                    }
                    
                    // There is a new ability when the main job's ability list has grown beyond the
                    // job_ability_num_ count.
                    var is_new_ability = job_ability_num_ < main_fsm_.UserInfo.CurrentCharacter.MainJob.AbilityContainer.List.Count;
                    fsm_.PlaySE(CpSoundEnum.kSeFieldRankJing);
                    fsm_.GetPhotonNetworkManager().my_chara_.FieldLevelUp.StartLevelUp(is_new_ability);
                    // The generic JobLvUp event is sent with the local owner's id. Its integer is
                    // 0 when a new ability was gained and 1 otherwise.
                    CpPhotonServerRequest.OpGenericEventRequest(fsm_.GetPhotonNetworkManager().photonview_.owner.ID, CpPhotonServerRequest.GenericEventCode.JobLvUp,
                                                                   is_new_ability ? 0 : 1, string.Empty, null);
                }
            }

            // クエストクリアとかせん滅とか
            private bool Judge()
            {
                // Returns true when the quest is ending by a result response or by a preset exit
                // type. A response with any QuestResultID other than 1, 4, 5 or 6 leaves ret false
                // unless Exittype is already set.
                bool ret = false;
                if (fsm_.ResultResponse != null)
                {
                    // Once a response exists, the per-frame judge in Update stops, so each
                    // response is handled once.
                    do_judge_ = false;

                    // クエストクリアした
                    if (fsm_.ResultResponse.QuestResultID == 1)
                    {
                        // The clear handler runs from a coroutine after FinishWaitScene completes,
                        // not in this frame.
                        fsm_.StartCoroutine(FinishWaitScene(OnQuestClear));
                        ret = true;
                    }
                    // 無理やり帰還
                    else if (fsm_.ResultResponse.QuestResultID == 4)
                    {
                        fsm_.StartCoroutine(FinishWaitScene(OnClickOptionRetireButton));
                        ret = true;
                    }
                    // 失敗、時間切れ
                    else if (fsm_.ResultResponse.QuestResultID == 5 ||
                            fsm_.ResultResponse.QuestResultID == 6)
                    {
                        // Non-BOSS dungeons play the failed stage effect. BOSS dungeons skip it
                        // and call OnAnimationEnd directly.
                        if (main_fsm_.BattleSceneInfo.WorldDungeonData.Type != (int)EnumDefine.WORLD_DUNGEON_TYPE.BOSS)
                        {
                            fsm_.StageEffects.SetAction(CpStageEffects.StageEffectsType.StageEffectsFailed);
                        }
                        else
                        {
                            this.OnAnimationEnd();
                        }

                        // Miss is set only when no exit type is set yet, so an earlier exit type
                        // is not overwritten.
                        if (fsm_.Exittype == ExitType.None)
                        {
                            fsm_.Exittype = ExitType.Miss;
                        }

                        ret = true;
                    }

                    // The quest timer display stops updating for every handled response, including
                    // unrecognised result ids.
                    fsm_.FieldInfoItem.DoUpdateQuestTime = false;
                }

                // An exit type set elsewhere also counts as an ending, even when no result
                // response has arrived.
                if (fsm_.Exittype != ExitType.None)
                {
                    ret = true;
                }

                return ret;
            }

            /// <summary>
            /// Popup close callback: resets the input layer so input held while the popup was open
            /// does not carry over.
            /// </summary>
            private void OnClosePopup()
            {
                fsm_.FieldInputLayerScript.Reset();
            }

            /// <summary>
            /// Listener callback for transition effects. The is_fadein_ branch finishes the field
            /// fade-in: the UI camera and camera parent are set up when do_start_effect_ is on, and
            /// input is re-enabled. Then, if is_battle_ is true, the stored join response starts
            /// the battle against BattleEnemyID.
            /// </summary>
            public void OnTransitionEffectEnd()
            {
                if (is_fadein_)
                {
                    if (do_start_effect_)
                    {
                        fsm_.UICamera.UICamera.enabled = true;
                        fsm_.CameraTarget.transform.SetParent(Camera.main.transform);
                    }

                    if (main_fsm_.BattleSceneInfo.WorldDungeonData.Type == (int)EnumDefine.WORLD_DUNGEON_TYPE.BOSS)
                    {
                        OnAnimationEnd();
                    }

                    fsm_.FieldInputLayerScript.Enable();
                    fsm_.FieldInputLayerScript.Reset();
                    // Cleared so later transition callbacks, such as the one before a battle, skip
                    // the fade-in setup.
                    is_fadein_ = false;
                }

                if (fsm_.is_battle_)
                {
                    BattleStart(join_battle_session_response_);
                    battle_.StartBattle(fsm_.FieldManager.BattleEnemyID, CpLuaTransitionEffect.TransitionMode.Normal);
                }

            }

            /// <summary>
            /// The ping is compared with the bad threshold first. For example, with bad at 300 and
            /// not-good at 150, ping 400 gives BAD, 200 gives NOT_GOOD and 100 gives DEFAULT. A
            /// ping equal to a threshold falls into the lower band because the checks use strict
            /// less-than.
            /// </summary>
            private void ChangeConnectionStatus()
            {
                var new_status = CpFieldInfoItem.CONNECTION_STATUS.CONNECTION_STATUS_DEFAULT;
                var ping = PhotonNetwork.GetPing();
                if (fsm_.ConnectionStatusThresholdBad < ping)
                {
                    new_status = CpFieldInfoItem.CONNECTION_STATUS.CONNECTION_STATUS_BAD;
                }
                else if (fsm_.ConnectionStatusThresholdNotGood < ping)
                {
                    new_status = CpFieldInfoItem.CONNECTION_STATUS.CONNECTION_STATUS_NOT_GOOD;
                }

                fsm_.FieldInfoItem.ChangeConnectionStatus(new_status);
            }

            /// <summary>
            /// Runs the field components' Exec methods by hand, in this fixed order, once per
            /// Update. Each component is skipped when null, and the whole step is skipped when
            /// UseExecState is false.
            /// </summary>
            private void ExecComponent()
            {
                if (!fsm_.UseExecState) { return; }

                if (fsm_.StageEffects != null) { fsm_.StageEffects.Exec(); }
                if (fsm_.ThirdpersonCamera != null) { fsm_.ThirdpersonCamera.Exec(); }
                if (fsm_.FieldManager != null) { fsm_.FieldManager.Exec(); }
                if (fsm_.FieldGimmickManager != null) { fsm_.FieldGimmickManager.Exec(); }
                if (fsm_.EmotionController != null) { fsm_.EmotionController.Exec(); }
                if (fsm_.FieldInputLayerScript != null) { fsm_.FieldInputLayerScript.Exec(); }
            }

            /// <summary>
            /// Status and ordering run every frame, even when disconnected. Everything after the
            /// disconnect check stops while the Photon peer is disconnected.
            /// </summary>
            public override void Update()
            {
                ChangeConnectionStatus();

                // キャラクタのソート処理
                ReOrder();

                // 一度でも接続していなかったら準備完了
                if (!fsm_.PhotonDisconnected && !fsm_.is_battle_)
                {
                    // The flag is set before the call, so FailedToConnectedToPhoton runs once, and
                    // only outside battle.
                    fsm_.PhotonDisconnected = true;
                    FailedToConnectedToPhoton();
                }

                // 切断中
                if (PhotonNetwork.networkingPeer.State == ClientState.Disconnected)
                {
                    return;
                }

                ExecComponent();

                // 共通ポップアップキャンセルボタンがアクティブの時はキャンセルする
                if (fsm_.CommonPopS2Btn != null && fsm_.CommonPopS2Btn.isActiveAndEnabled)
                {
                    // Escape cancels the common popup. The Escape check at the end of Update also
                    // runs in the same frame.
                    if (Input.GetKeyDown(KeyCode.Escape))
                    {
                        OnClickCancelEvent();
                    }
                }

                // Only the oldest queued hit is used, and only while do_battle_ is false. The
                // queue is cleared either way, so hits that arrive during a battle or the
                // auto-mode pause are dropped.
                if (hit_queue_.Count > 0)
                {
                    if (!do_battle_)
                    {
                        var enemy_id = hit_queue_.Peek();
                        OnHitTrigger(enemy_id, 0);
                    }
                    hit_queue_.Clear();
                }

                if (!fsm_.is_battle_)
                {
                    // Judge is retried each frame while do_judge_ is set, outside battle. Judge
                    // clears do_judge_ once a result response has arrived.
                    if (do_judge_)
                    {
                        do_after_judge_ = Judge();
                        if (!do_after_judge_)
                        {
                            JudgeLevelUp();
                        }
                    }
                }

                // キャラクター生成イベント
                if (fsm_.FieldCharaModelCreater.CreateEvent)
                {
                    // Model creation waits while a battle is running or an enemy is still engaged,
                    // that is while BattleEnemyID is 0 or more.
                    if (!fsm_.is_battle_ && fsm_.FieldManager.BattleEnemyID < 0)
                    {
                        fsm_.FieldCharaModelCreater.Create();
                    }
                }

                // キャラクターの有効無効切り替え
                if (!fsm_.is_battle_)
                {
                    // Entries apply in queue order, so a later entry for the same user id
                    // overrides an earlier one. Group info is refreshed only when at least one
                    // entry was applied, and the list is emptied afterwards.
                    for (int i = 0; i < character_enable_list_.Count; i++)
                    {
                        EnableChangeCharacter(character_enable_list_[i].id_, character_enable_list_[i].enable_flg_);
                    }

                    // ここで更新
                    if (character_enable_list_.Count > 0)
                    {
                        fsm_.FieldManager.OnChangeGroupInfoForAllUser();
                    }

                    character_enable_list_.Clear();
                }



                // After a clear there are two phases. While the clear stage effect is active, the
                // effect is skipped once LeavingLimitCount drops below zero, and the count
                // restarts at clear_wait_. After that, the countdown is shown, and once it is
                // below zero OnClickQuestClearButton is called.
                if (fsm_.Exittype == ExitType.Clear)
                {

                    if (fsm_.StageEffects.EffectType == (int)CpStageEffects.StageEffectsType.StageEffectsClear)
                    {
                        // クリア演出が終わったら60秒クリアボタン
                        if (fsm_.LeavingLimitCount < 0.0f)
                        {
                            fsm_.StageEffects.Skip();
                            // Setting StageEffectsNone moves later frames into the countdown branch, so the skip
                            // runs only once.
                            fsm_.StageEffects.EffectType = (int)CpStageEffects.StageEffectsType.StageEffectsNone;
                            OnAnimationEnd();

                            // カウントダウンをリセット
                            fsm_.LeavingLimitCount = clear_wait_;
                            fsm_.ClearButton.ShowCountDownText(true);
                            fsm_.ClearButton.SetLimitCountDown(fsm_.LeavingLimitCount);
                        }
                        else
                        {
                            fsm_.ClearButton.ShowCountDownText(false);
                        }
                    }
                    else
                    {
                        fsm_.ClearButton.SetLimitCountDown(fsm_.LeavingLimitCount);
                        if (fsm_.LeavingLimitCount < 0.0f)
                        {
                            OnClickQuestClearButton();
                        }
                    }

                    // The count is lowered by the frame time in both phases. For example, 60
                    // seconds at 0.02 seconds per frame goes below zero after about 3000 frames.
                    fsm_.LeavingLimitCount -= Time.deltaTime;
                }

                fsm_.UpdateLua();

                UpdateGuideline();

                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // The option button opens only when the top scene is a quest or battle scene.
                    // The tutorial popup is hidden on every Escape press.
                    var cScene = main_fsm_.TopScene;
                    if (cScene as CpQuestSceneFsm != null || cScene as CpBattleSceneFsm != null)
                    {
                        fsm_.OnClickOptionButton();
                    }

                    HideTutorialPopup();
                }
            }

            /// <summary>
            /// Picks one target symbol and points the guideline UI at it. When the symbol is nearer
            /// than clear_effect_wait_, an arrow is shown over its head; otherwise a screen arrow
            /// is rotated toward it. Nothing changes while disconnected or in battle.
            /// </summary>
            private void UpdateGuideline()
            {
                if (PhotonNetwork.networkingPeer.State == ClientState.Disconnected)
                {
                    return;
                }

                if (fsm_.is_battle_)
                {
                    return;
                }

                var enemy_container = fsm_.FieldManager.FieldEnemyManager;
                var container = enemy_container.SymbolModelContainer;
                // Symbols at 10000 units or more from the camera target are never chosen.
                var min_distance = 10000.0f;
                Vector3 near_position = Vector3.zero;

                var enemy_id = -1;
                GameObject active_obj = null;
                GameObject nonactive_obj = null;
                // The target enemy id is the key of the first VictoryConditionsEnemyData entry, in
                // enumeration order, whose value is above zero. If there is none it stays -1.
                for (int i = 0; i < fsm_.VictoryConditionsEnemyData.Count; i++)
                {
                    if (fsm_.VictoryConditionsEnemyData.ElementAt(i).Value > 0)
                    {
                        enemy_id = fsm_.VictoryConditionsEnemyData.ElementAt(i).Key;
                        break;
                    }
                }

                // シンボルの位置 
                for (int i = 0; i < enemy_container.EnemySymbolDataList.Count; ++i)
                {
                    bool go_flg = false;
                    var symbol_obj = container.GetModel(i);
                    if (symbol_obj == null)
                    {
                        continue;
                    }


                    CpFieldEnemyManager.EnemyPartyData party_data = null;
                    // A symbol qualifies when its spawn locator matches an enemy party whose
                    // character list contains the target enemy id.
                    for (int party_index = 0; party_index < fsm_.FieldManager.FieldEnemyManager.EnemyPartyList.Count; party_index++)
                    {
                        party_data = fsm_.FieldManager.FieldEnemyManager.EnemyPartyList[party_index];
                        if (enemy_container.EnemySymbolDataList[i].spawn_id_ == party_data.spawn_locator_id_)
                        {
                            for (int chara_index = 0; chara_index < party_data.chara_list_.Count; chara_index++)
                            {
                                if (enemy_id == party_data.chara_list_[chara_index])
                                {
                                    go_flg = true;
                                    break;
                                }
                            }
                        }

                        if (go_flg)
                        {
                            break;
                        }
                    }

                    // 救出対象のみを対象に設定する
                    if (world_dungeon_id_ == enemy_id && battle_clear_condition_list_.Contains(enemy_id))
                    {
                        // Escort and protect symbols are excluded from this second rule even when
                        // the target id is a clear condition for the current world dungeon.
                        if (enemy_container.EnemySymbolDataList[i].action_type_ != (int)CpFieldSymbolAI.SYMBOL_ACTION_TYPE.ESCORT &&
                                enemy_container.EnemySymbolDataList[i].action_type_ != (int)CpFieldSymbolAI.SYMBOL_ACTION_TYPE.PROTECT)
                        {
                            go_flg = true;
                        }
                    }

                    if (go_flg)
                    {
                        // Leaves the arrows as they are for this frame when there is no camera
                        // target.
                        if (fsm_.CameraTarget == null || symbol_obj == null)
                        {
                            return;
                        }
                        float distance = Vector3.Distance(fsm_.CameraTarget.transform.position, symbol_obj.transform.position);

                        if (min_distance > distance)
                        {
                            var ai = symbol_obj.GetComponent<CpSymbolData>().AiComponent;

                            // Only symbols that are active, have an alpha below 1 and are not in a
                            // Full session can become active_obj, and only they lower
                            // min_distance. nonactive_obj becomes the last qualifying symbol, in
                            // list order, that is closer than the current minimum.
                            if (symbol_obj.activeSelf && ai.AlphaValueSetUpper.AlphaValue < 1f && ai.SessionState != SELLEVIK.Chopin.CpPhotonServerRequest.CpBattleSessionState.Full)
                            {
                                active_obj = symbol_obj;
                                min_distance = distance;
                            }

                            nonactive_obj = symbol_obj;
                            near_position = symbol_obj.transform.position;
                        }
                    }
                }

                // With no qualifying symbol, both arrows are hidden.
                if (nonactive_obj == null && active_obj == null)
                {
                    if (fsm_.GuidelineUI != null)
                    {
                        fsm_.GuidelineUI.SetEnableArrow(false);
                        fsm_.GuidelineUI.SetEnableHeadUpArrow(false);
                    }
                    return;
                }

                CpSymbolData symbol = null;
                // A selectable symbol is preferred. The fallback's distance is measured again,
                // because min_distance may still hold the 10000 start value.
                if (active_obj != null)
                {
                    symbol = active_obj.GetComponent<CpSymbolData>();
                    near_position = active_obj.transform.position;
                    // The chosen symbol also becomes the third-person camera's enemy target.
                    fsm_.ThirdpersonCamera.TargetEnemyObject = active_obj.transform;
                }
                else
                {
                    min_distance = Vector3.Distance(fsm_.CameraTarget.transform.position, nonactive_obj.transform.position);
                    symbol = nonactive_obj.GetComponent<CpSymbolData>();
                    near_position = nonactive_obj.transform.position;
                    fsm_.ThirdpersonCamera.TargetEnemyObject = nonactive_obj.transform;
                }


                if (symbol == null)
                {
                    return;
                }

                if (min_distance < clear_effect_wait_)
                {
                    fsm_.GuidelineUI.SetEnableArrow(false);
                    fsm_.GuidelineUI.SetEnableHeadUpArrow(true);
                    fsm_.GuidelineUI.SetUp(symbol.gameObject, fsm_.UICamera);
                }
                else
                {
                    fsm_.GuidelineUI.SetEnableArrow(true);
                    fsm_.GuidelineUI.SetEnableHeadUpArrow(false);

                    // 一番近いシンボルへのベクトル
                    var ev = (near_position - fsm_.CameraTarget.transform.position).normalized;
                    var eev = Camera.main.WorldToScreenPoint(fsm_.CameraTarget.transform.position);
                    var target = Camera.main.WorldToScreenPoint(fsm_.CameraTarget.transform.position + ev * 1.2f);
                    float angle = this.GetAng(eev, target);
                    fsm_.GuidelineUI.GuidelineRectTransform.rotation = Quaternion.AngleAxis(angle, fsm_.CameraTarget.transform.forward);
                }
            }

            /// <summary>
            /// Sets AutoTarget to the nearest selectable symbol using the same rules as
            /// UpdateGuideline. All symbols count, except escort and protect symbols, which count
            /// only when IsTalkSymbolOnly is true. Without a selectable symbol, the last symbol in
            /// list order closer than the current minimum is used.
            /// </summary>
            private void CheckNearEnemies()
            {
                if (PhotonNetwork.networkingPeer.State == ClientState.Disconnected)
                {
                    return;
                }

                var enemy_container = fsm_.FieldManager.FieldEnemyManager;
                var container = enemy_container.SymbolModelContainer;
                var min_distance = 10000.0f;
                Vector3 near_position = Vector3.zero;
                GameObject near_enemy = null;
                GameObject near_enemy2 = null;
                bool isTalkOnly = enemy_container.IsTalkSymbolOnly();

                for (int i = 0; i < enemy_container.EnemySymbolDataList.Count; ++i)
                {
                    if (!isTalkOnly)
                    {
                        if (enemy_container.EnemySymbolDataList[i].action_type_ == (int)CpFieldSymbolAI.SYMBOL_ACTION_TYPE.ESCORT ||
                                enemy_container.EnemySymbolDataList[i].action_type_ == (int)CpFieldSymbolAI.SYMBOL_ACTION_TYPE.PROTECT)
                        {
                            continue;
                        }
                    }

                    var symbol_obj = container.GetModel(i);
                    if (symbol_obj == null)
                    {
                        continue;
                    }
                    float distance = Vector3.Distance(fsm_.CameraTarget.transform.position, symbol_obj.transform.position);

                    if (min_distance > distance)
                    {
                        var ai = symbol_obj.GetComponent<CpSymbolData>().AiComponent;

                        if (symbol_obj.activeSelf && ai.AlphaValueSetUpper.AlphaValue < 1f && ai.SessionState != SELLEVIK.Chopin.CpPhotonServerRequest.CpBattleSessionState.Full)
                        {
                            near_enemy = symbol_obj;
                            min_distance = distance;
                        }

                        near_enemy2 = symbol_obj;
                        near_position = symbol_obj.transform.position;
                    }
                }

                if (near_enemy != null)
                {
                    near_position = near_enemy.transform.position;
                    this.AutoTarget = near_enemy.transform;
                }
                else if (near_enemy2 != null)
                {
                    min_distance = Vector3.Distance(fsm_.CameraTarget.transform.position, near_enemy2.transform.position);
                    near_position = near_enemy2.transform.position;
                    this.AutoTarget = near_enemy2.transform;
                }
            }

            /// <summary>
            /// Returns the direction from pos1 to pos2 in degrees, counter-clockwise from the +x
            /// axis, using only x and y. For example, (0,0) to (10,10) gives 45 and (0,0) to
            /// (-10,0) gives 180.
            /// </summary>
            private float GetAng(Vector3 pos1, Vector3 pos2)
            {
                float dx = pos2.x - pos1.x;
                float dy = pos2.y - pos1.y;
                float rad = Mathf.Atan2(dy, dx);
                return rad * Mathf.Rad2Deg;
            }

            // キャラクターを有効にする
            // すでに有効の場合は座標をリセットする
            private void EnableChangeCharacter(long[] pllist, bool flg)
            {
                // Applies the single-id overload to each id in array order.
                for (int i = 0; i < pllist.Length; i++)
                {
                    EnableChangeCharacter(pllist[i], flg);
                }
            }

            // キャラクターを有効にする
            // すでに有効の場合は座標をリセットする
            private void EnableChangeCharacter(long plid, bool flg)
            {
                // Ids with no character controller are ignored. A found character has its model
                // and both colliders set to flg and its AI set to Idle, whether it is being
                // enabled or disabled.
                var cont = fsm_.FindUserCharacterControllerForUserId(plid);
                if (cont != null)
                {
                    cont.SetActiveModel(flg);
                    cont.GetComponent<CpFieldAIBase>().Idle();
                    cont.BoxCollider.enabled = flg;
                    cont.CapsuleCollider.enabled = flg;
                }
            }
        }
    }
}
