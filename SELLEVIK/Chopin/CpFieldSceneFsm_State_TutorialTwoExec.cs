/*
 * Runs the tutorial field each frame, points a guide arrow at an enemy symbol, and hands control
 * between field and battle. OnTransitionEffectEnd starts a battle whenever fsm_.is_battle_ is set.
 * OnBattleFinish, a handler removed from battle_.OnBattleFinish in Finish, then restores field
 * input, models, BGM and the camera pose kept by SaveCameraParam, and fades back in. Update ticks
 * the field components, re-shows characters queued in character_enable_list_ and refreshes the
 * guideline while no exit type is set. Finish grants rewards, detaches handlers and sends
 * StateEvent.Finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/*! 
    @file   CpFieldSceneFsm_State_TutorialTwoExec.cs
 */
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Audio;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    /*! 
        @brief      Field scene
     */
    public partial class CpFieldSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        /*! 
            @brief      Tutorial two exec state
         */
        protected partial class TutorialTwoExecState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpTransitionEventListener, ICpAudioListener
        {
            /// <summary>
            /// Brings the field back after a battle: the header option callback, the input layer,
            /// the guideline, BGM, the three field roots, overhead info, the player model and the
            /// third-person camera, and then a fade-in.
            /// </summary>
            private void OnBattleFinish()
            {
                fsm_.GetHeader().SetOptionBtnCallback(fsm_.OnClickOptionButton);
                fsm_.FieldInputLayer.SetActive(true);
                fsm_.FieldInputLayerScript.Reset();
                fsm_.FieldInputLayerScript.Enable();
                fsm_.GuidelineUI.gameObject.SetActive(true);

                if (fsm_.BGM != null)
                {
                    // A BGM that is still playing is stopped first, so in both branches the track
                    // starts again through Play(1f).
                    if (!fsm_.BGM.IsPlaying)
                    {
                        fsm_.BGM.Play(1f);
                    }
                    else
                    {
                        fsm_.BGM.Stop();
                        fsm_.BGM.Play(1f);
                    }
                }

                // Any of the three field roots may be null; only the ones that exist are shown
                // again.
                if (go_field != null)
                {
                    go_field.SetActive(true);
                }

                if (go_object != null)
                {
                    go_object.SetActive(true);
                }

                if (go_place != null)
                {
                    go_place.SetActive(true);
                }

                fsm_.FieldManager.SetActiveOverHeadInfo(true);

                fsm_.GetPhotonNetworkManager().my_chara_.SetActiveModel(true);

                fsm_.ThirdpersonCamera.enabled = true;

                // When this fade-in ends, OnTransitionEffectEnd is called on this state, and it
                // starts a battle while is_battle_ is true, so the flag must be false by the time
                // the fade ends.
                fsm_.GetTransitionEffect().StartEffect(CpTransitionType.FadeIn, this);
                fsm_.is_battle_ = false;

                // -1 marks that no enemy is engaged; OnTransitionEffectEnd reads BattleEnemyID
                // when it starts the next battle.
                fsm_.FieldManager.BattleEnemyID = -1;

                fsm_.SetFixedDeltaTime();

                // Every slot of UseModelList is set to -1, and the list keeps its length.
                for (int i = 0; i < fsm_.UseModelList.Count(); i++)
                {
                    fsm_.UseModelList[i] = -1;
                }
                fsm_.Reset();

                // Puts Camera.main back to the pose stored by SaveCameraParam, so that call has to
                // have run before the battle.
                ReturnCameraParam();

                fsm_.GetHeader().HeaderField.FieldInfoItem.SetActive(false);
            }

            /*! 
                @brief      Stop callback of transition effect.
             */
            public void OnTransitionEffectEnd()
            {
                // is_fadein_ is cleared here, so the camera change, the stage start effect and the
                // start sound run on only one fade end until the flag is set again.
                if (is_fadein_)
                {
                    is_fadein_ = false;
                    ChangeCameraParam();

                    fsm_.StageEffects.SetAction(CpStageEffects.StageEffectsType.StageEffectsStart);
                    start_se_.Play();
                }

                // A fade that ends while is_battle_ is set hands over to a battle with the enemy
                // id held in FieldManager.BattleEnemyID.
                if (fsm_.is_battle_)
                {
                    //バトル
                    battle_.StartBattle(fsm_.FieldManager.BattleEnemyID, CpLuaTransitionEffect.TransitionMode.Normal);
                }

                // Runs on every fade end, both the first fade-in and each one after a battle.
                fsm_.SetupGlowSceneTutorial();
            }

            /// <summary>
            /// Ticks the components in a fixed order: stage effects, camera, gimmicks, field,
            /// emotions, then input.
            /// </summary>
            private void ExecComponent()
            {
                fsm_.StageEffects.Exec();
                fsm_.ThirdpersonCamera.Exec();
                fsm_.FieldGimmickManager.Exec();
                fsm_.FieldManager.Exec();
                fsm_.EmotionController.Exec();
                fsm_.FieldInputLayerScript.Exec();
            }

            /*! 
                @brief      Update overrider.
             */
            public override void Update()
            {
                // Components are ticked before the exit check, so the field keeps running even
                // after a Clear exit.
                ExecComponent();

                // After a Clear exit the rest of the frame is skipped: model creation, re-showing
                // characters, the guideline and Lua.
                if (fsm_.Exittype == ExitType.Clear)
                {
                    return;
                }

                if (fsm_.FieldCharaModelCreater.CreateEvent && !fsm_.is_battle_)
                {
                    fsm_.FieldCharaModelCreater.Create();
                }

                // Queued characters are shown again only outside battle, and the list is cleared
                // afterwards, so each queued id is shown once.
                if (!fsm_.is_battle_)
                {
                    for (int i = 0; i < character_enable_list_.Count; i++)
                    {
                        EnableChangeCharacter(character_enable_list_[i], true);
                    }

                    character_enable_list_.Clear();
                    fsm_.GetHeader().HeaderField.FieldInfoItem.SetActive(false);
                }

                // The guide arrow is refreshed only while no exit type has been set.
                if (fsm_.Exittype == ExitType.None)
                {
                    UpdateGuideline();
                }

                fsm_.UpdateLua();
            }

            /// <summary>
            /// Picks an enemy symbol and points the guide UI at it. A head-up marker is shown when
            /// the symbol's IsDrawing is true, a rotated arrow otherwise, and both are hidden when
            /// no symbol model is found.
            /// </summary>
            private void UpdateGuideline()
            {
                CpFieldEnemyManager enemy_manager = fsm_.FieldManager.FieldEnemyManager;
                CpSymbolModelContainer container = enemy_manager.SymbolModelContainer;

                float dist = 10000f;
                Vector3 target_pos = Vector3.zero;
                GameObject target_symbol = null;
                GameObject target_symbol2 = null;

                for (int i = 0; i < fsm_.VictoryConditionsEnemyData.Count; i++)
                {
                    if (fsm_.VictoryConditionsEnemyData.ElementAt(i).Value > 0)
                    {
                        break;
                    }
                }


                //一番カメラに近いエネミーを見つける
                for (int i = 0; i < enemy_manager.EnemySymbolDataList.Count; i++)
                {
                    bool con = true;

                    // Models are looked up by the same index as EnemySymbolDataList, and a slot
                    // without a model is skipped.
                    GameObject symbol = container.GetModel(i);
                    if (symbol == null)
                    {
                        continue;
                    }

                    if (con)
                    {
                        float d = Vector3.Distance(Camera.main.transform.position, symbol.transform.position);
                        // Distances are measured from Camera.main. target_symbol and dist change
                        // only for an active symbol whose alpha is below 1, while target_symbol2
                        // takes every symbol closer than the current best. For example, with an
                        // eligible symbol at 5 and an inactive one at 3 later in the list,
                        // target_symbol is the first and target_symbol2 the second.
                        if (dist > d)
                        {
                            var script = symbol.GetComponent<CpSymbolData>().AiComponent;
                            if (symbol.activeSelf && script.AlphaValueSetUpper.AlphaValue < 1)
                            {
                                target_symbol = symbol;
                                dist = d;
                            }
                            target_symbol2 = symbol;
                            target_pos = symbol.transform.position;
                        }

                        
                    }
                }

                // If no model was found, or none was closer than 10000 units, both kinds of arrow
                // are hidden.
                if (target_symbol2 == null && target_symbol == null)
                {
                    fsm_.GuidelineUI.SetEnableArrow(false);
                    fsm_.GuidelineUI.SetEnableHeadUpArrow(false);
                    return;
                }

                if (target_symbol != null)
                {
                    // An eligible symbol wins over the fallback, and its position replaces the one
                    // stored from target_symbol2.
                    target_pos = target_symbol.transform.position;
                }

                // If the chosen object has no CpSymbolData, the guide UI is left as it was this
                // frame.
                var symbol_data = (target_symbol != null) ? target_symbol.GetComponent<CpSymbolData>() : target_symbol2.GetComponent<CpSymbolData>();
                if (symbol_data == null)
                {
                    return;
                }

                if (symbol_data.IsDrawing)
                {
                    fsm_.GuidelineUI.SetEnableArrow(false);
                    fsm_.GuidelineUI.SetEnableHeadUpArrow(true);

                    fsm_.GuidelineUI.SetUp(symbol_data.gameObject, fsm_.UICamera);
                }
                else
                {
                    fsm_.GuidelineUI.SetEnableArrow(true);
                    fsm_.GuidelineUI.SetEnableHeadUpArrow(false);

                    // Projects the camera target, and a point 1.2 units from it toward the enemy,
                    // into screen space. The angle of that screen segment, from GetAng, turns the
                    // arrow around the camera target's forward axis.
                    Vector3 v1 = target_pos - fsm_.CameraTarget.transform.position;
                    Vector3 v2 = v1.normalized;

                    Vector3 v3 = Camera.main.WorldToScreenPoint(fsm_.CameraTarget.transform.position);
                    Vector3 v4 = Camera.main.WorldToScreenPoint(fsm_.CameraTarget.transform.position + (v2 * 1.2f));

                    float ang = GetAng(v3, v4);

                    fsm_.GuidelineUI.GuidelineRectTransform.rotation = Quaternion.AngleAxis(ang, fsm_.CameraTarget.transform.forward);
                }
            }

            /// <summary>
            /// Returns the screen direction from pos1 to pos2 in degrees, counter-clockwise from
            /// +x, using only x and y. For example, (0,0) to (1,1) gives 45, and (0,0) to (0,-1)
            /// gives -90.
            /// </summary>
            private float GetAng(Vector3 pos1, Vector3 pos2)
            {
                float dx = pos2.x - pos1.x;
                float dy = pos2.y - pos1.y;
                float rad = Mathf.Atan2(dy, dx);
                return rad * Mathf.Rad2Deg;
            }

            /// <summary>
            /// Hides the models of every listed player id.
            /// </summary>
            private void EnableChangeCharacter(int[] pllist)
            {
                for (int i = 0; i < pllist.Length; i++)
                {
                    EnableChangeCharacter(pllist[i], false);
                }
            }

            /// <summary>
            /// Every PhotonView owned by actor number plid has its character model shown or hidden
            /// by flg, and its field AI is set to Idle in both cases.
            /// </summary>
            private void EnableChangeCharacter(int plid, bool flg)
            {
                foreach (var pv in PhotonNetwork.networkingPeer.photonViewList)
                {
                    if (pv.Value.OwnerActorNr == plid)
                    {
                        pv.Value.GetComponent<CpCharacterController>().SetActiveModel(flg);
                        pv.Value.GetComponent<CpFieldAIBase>().Idle();
                    }
                }
            }

            public void OnAudioPlay(CpAudioController controller)
            {
            }

            /// <summary>
            /// On an audio stop, creates the field BGM from field_bgm_name_ plus ".akb" (a name
            /// "f01" gives "f01.akb") and stores it in fsm_.BGM. It plays only if it is not already
            /// playing and no battle is running.
            /// </summary>
            public void OnAudioStop(CpAudioController controller)
            {
                string bgm_name = string.Format("{0}.akb", fsm_.field_bgm_name_);
                fsm_.BGM = fsm_.GetAudioManager().Create(bgm_name);
                if (fsm_.BGM != null && !fsm_.BGM.IsPlaying && !fsm_.is_battle_)
                {
                    fsm_.BGM.Play();
                }
            }

            /// <summary>
            /// A tap is sent as a CommandMove RPC carrying the tapped position to all clients, with
            /// fsm_.IsTutorial passed on to RequestRPC.
            /// </summary>
            private void OnTap(Vector3 target)
            {
                object[] parameters = new object[] { target };
                fsm_.GetPhotonNetworkManager().RequestRPC(CpPhotonNetworkManager.CommandType.CommandMove, PhotonTargets.All, parameters, fsm_.IsTutorial);
            }

            /// <summary>
            /// Stores the world position, local position and rotation of Camera.main for
            /// ReturnCameraParam.
            /// </summary>
            private void SaveCameraParam()
            {
                backup_cam_position = Camera.main.transform.position;
                backup_cam_lposition = Camera.main.transform.localPosition;
                backup_cam_rotation = Camera.main.transform.rotation;
            }

            private void ReturnCameraParam()
            {
                Camera.main.transform.position = backup_cam_position;
                Camera.main.transform.localPosition = backup_cam_lposition;
                Camera.main.transform.rotation = backup_cam_rotation;
            }

            /// <summary>
            /// Adds GIL and GEM rewards to the user's totals and ignores other categories. It then
            /// skips the remaining stage effects, detaches the battle-finish and hit-trigger
            /// handlers, and disables input and the camera before sending the event.
            /// </summary>
            private void Finish()
            {
                // Each entry adds its AssetNum to the matching user value; two GIL entries of 100
                // and 50 raise UserGil by 150.
                System.Collections.Generic.List<CpRewardData> reward_list = main_fsm_.BattleSceneInfo.RewardData(-1);
                for (int i = 0; i < reward_list.Count; i++)
                {
                    switch (reward_list[i].AssetCategory)
                    {

                        case EnumDefine.ASSET_CATEGORY.GIL:
                            {
                                main_fsm_.UserInfo.UserGil.Value += reward_list[i].AssetNum;
                            }
                            break;
                        case EnumDefine.ASSET_CATEGORY.GEM:
                            {
                                main_fsm_.UserInfo.UserGem.Value += reward_list[i].AssetNum;
                            }
                            break;
                        default:
                            break;
                    }
                }

                fsm_.StageEffects.Skip();

                // After this, a battle that ends no longer calls OnBattleFinish on this state.
                battle_.OnBattleFinish -= OnBattleFinish;

                fsm_.FieldInputLayer.SetActive(false);
                fsm_.ThirdpersonCamera.enabled = false;

                fsm_.GetPhotonNetworkManager().my_chara_.AI.OnHitTrigger -= OnHitTrigger;

                // StateEvent.Finished is 0, the same id as eStateEvent.END in the state table.
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }
    }
}
