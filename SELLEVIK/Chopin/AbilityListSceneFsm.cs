/*
 * Runs the ability selection scene as three states. InitializeState loads and shows the popup,
 * sets the title and moves on once the popup has opened. ListUpState connects popup events that
 * write the chosen abilities into the current character's command or passive slots, then closes
 * the popup. ExitState releases the canvas and pops the scene. Outside AbilityList mode it first
 * calls the parameter callback; in AbilityList mode it fades out and pops without calling it.
 * SelectSlotID is zero-based with -1 meaning no slot, and every slot call adds 1 to it.
 */
using System;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin {
    public class AbilityListSceneFsm : CpSceneBaseWithTitlePanelFsm {
        /// <summary>
        /// Both transitions use the same Finished event, so each state ends by sending it. The
        /// machine always starts in InitializeState.
        /// </summary>
        protected override void InitStateTableImpl_() {
            state_machine_.AddTransition<InitializeState, ListUpState>((int)StateEvent.Finished);
            state_machine_.AddTransition<ListUpState, ExitState>((int)StateEvent.Finished);
            state_machine_.SetStartState<InitializeState>();
        }

        /// <summary>
        /// Puts back the sorting order of 0 that InitializeState raised to 1, and drops the
        /// reference.
        /// </summary>
        protected override void OnDestroy() {
            if (SceneCanvas != null) {
                SceneCanvas.sortingOrder = 0;
                SceneCanvas = null;
            }
            base.OnDestroy();
        }

        private enum StateEvent {
            Finished,
        }

        public Canvas SceneCanvas { get; set; }
        public AbilityListPopup AbilityListPopup { get; set; }

        public class AbilityListSceneParam {
            public int SelectSlotID { get; set; }
            public bool IsCommand { get; set; }
            public System.Action<int, int> Callback;
            public AbilityListPopup.AbilitySelectType AbilitySelectType { get; set; }
            public EnumDefine.ASSET_CATEGORY AssetCategory { get; set; }

            /// <summary>
            /// By default no slot is selected (-1), so InitializeState skips the current-ability
            /// lookup.
            /// </summary>
            public AbilityListSceneParam() {
                SelectSlotID = -1;
                AbilitySelectType = AbilityListPopup.AbilitySelectType.Default;
                AssetCategory = EnumDefine.ASSET_CATEGORY.INVALID;
            }
        }


        protected class InitializeState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
            private AbilityListSceneFsm fsm_;

            public override void Enter() {
                fsm_ = Owner as AbilityListSceneFsm;
                AbilityListSceneParam param = fsm_.StartParameter as AbilityListSceneParam;

                // Converts to the container's one-based slot. A SelectSlotID of -1 becomes 0,
                // which leaves an empty AbilityInfo.
                int slot_id = param.SelectSlotID + 1;
                AbilityInfo ability_info = new AbilityInfo();

                if (slot_id != 0) {
                    CpUserInfo user_info = fsm_.GetGameMain().UserInfo;
                    CharacterAbilityInfo character_ability_info = new CharacterAbilityInfo();
                    // Any category other than PASSIVE_ABILITY, including INVALID, reads the
                    // command slots.
                    if (param.AssetCategory == EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY) {
                        // キャラクター毎の保有アビリティ(パッシブ)を取得
                        character_ability_info = user_info.CurrentCharacter.AbilityContainer.GetPassiveAbility(slot_id);
                    } else {
                        // キャラクター毎の保有アビリティ(コマンド)を取得
                        character_ability_info = user_info.CurrentCharacter.AbilityContainer.GetCommandAbility(slot_id);
                    }
                    // 保有アビリティを取得
                    ability_info = user_info.AbilityContainer.GetAbility(character_ability_info.UserAbilityId);
                }

                AbilityListPopup prefab = Resources.Load<AbilityListPopup>("UI/EquipmentAbility/EquipmentAbilityList");
                fsm_.AbilityListPopup = UnityEngine.Object.Instantiate<AbilityListPopup>(prefab);

                fsm_.GetCanvas("ability_list_canvas").AddUI(fsm_.AbilityListPopup.gameObject);
                fsm_.SceneCanvas = GameObject.Find("ability_list_canvas").GetComponent<Canvas>();
                // Raised to 1 for this scene. OnDestroy restores it to 0.
                fsm_.SceneCanvas.sortingOrder = 1;

                fsm_.InstantiateTitlePanel();
                fsm_.SceneTitleBinderScript.Closed();
                // Command abilities use GAME_40033 and every other category uses GAME_40034.
                // AbilityList mode overrides both with GAME_40032.
                TextTablePeer.KEY key = (param.AssetCategory == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY)
                                        ? TextTablePeer.KEY.GAME_40033 : TextTablePeer.KEY.GAME_40034;
                if (param.AbilitySelectType == AbilityListPopup.AbilitySelectType.AbilityList) {
                    key = TextTablePeer.KEY.GAME_40032;
                }
                fsm_.ChangeTitlePanel(TextTablePeer.GetText(key));

                // Opened is passed as the callback, and the state advances only from there.
                fsm_.AbilityListPopup.Open(Opened);
                fsm_.AbilityListPopup.Setup(fsm_, ability_info, param.AssetCategory, param.AbilitySelectType);
            }

            /// <summary>
            /// Re-enables footer buttons and header input when InitializeState is left.
            /// </summary>
            public override void Exit() {
                fsm_.GetFooter().AllButtonEnable = true;
                fsm_.GetHeader().SetInputGuard(false);
            }

            private void Opened() {
                // Scrolling is enabled only after the popup has finished opening. The Finished
                // event then moves to ListUpState.
                fsm_.AbilityListPopup.UseScrollRect();
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        protected class ListUpState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
            private AbilityListSceneFsm fsm_;
            private CharacterAbilityContainer character_ability_container_;
            private CpTutorialMaskFsm tutorial_mask_fsm_;

            public int CommandLimitCount { get; set; }
            public int PassiveLimitCount { get; set; }

            public override void Enter() {
                fsm_ = Owner as AbilityListSceneFsm;

                fsm_.SceneTitleBinderScript.Open();

                fsm_.SetOnPressBackKeyCallback(Back);

                character_ability_container_ = fsm_.GetGameMain().UserInfo.CurrentCharacter.AbilityContainer;
                // Slot counts come from the constant table and set how many slots ResetAbilitySlot
                // clears.
                CommandLimitCount = Convert.ToInt32(ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.ABILITY_119));
                PassiveLimitCount = Convert.ToInt32(ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.ABILITY_120));

                // Each pair maps a user ability id (Key) to a slot (Value). In Multiple mode all
                // slots are cleared first. In Default mode every pair goes to the selected slot;
                // for example, SelectSlotID 2 writes slot 3. Other modes use each pair's Value.
                fsm_.AbilityListPopup.OnTapEvent = (slot_user_ability_id_pair) => {
                    AbilityListSceneParam param = fsm_.StartParameter as AbilityListSceneParam;

                    fsm_.PlaySE(CpSoundEnum.kTapSoundId);

                    if (param.AbilitySelectType == AbilityListPopup.AbilitySelectType.Multiple) {
                        ResetAbilitySlot(param.IsCommand);
                    }

                    foreach (var slot_user_ability_id in slot_user_ability_id_pair) {
                        int slot_id = param.SelectSlotID + 1;
                      if (param.IsCommand) {
                        // コマンドアビリティの場合
                        SetCommandAbility(fsm_.GetGameMain().UserInfo.AbilityContainer.GetAbility(slot_user_ability_id.Key),
                                              param.AbilitySelectType == AbilityListPopup.AbilitySelectType.Default ?
                                              slot_id : slot_user_ability_id.Value);
                        } else {
                            //パッシブアビリティの場合
                            SetPassiveAbility(fsm_.GetGameMain().UserInfo.AbilityContainer.GetAbility(slot_user_ability_id.Key),
                                              param.AbilitySelectType == AbilityListPopup.AbilitySelectType.Default ?
                                              slot_id : slot_user_ability_id.Value);
                        }
                    }
                    Next();
                };

                // Remove clears every slot in Multiple mode. Otherwise it clears only the selected
                // slot, setting it to 0.
                fsm_.AbilityListPopup.OnRemoveEvent = () => {
                    AbilityListSceneParam param = fsm_.StartParameter as AbilityListSceneParam;

                    fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

                    if (param.AbilitySelectType == AbilityListPopup.AbilitySelectType.Multiple) {
                        ResetAbilitySlot(param.IsCommand);
                    } else {
                        int slot_id = param.SelectSlotID + 1;
                        if (param.IsCommand) {
                            character_ability_container_.SetCommandAbility(slot_id, 0);
                        } else {
                            character_ability_container_.SetPassiveAbility(slot_id, 0);
                        }
                    }
                    Next();
                };
                // During the tutorial a cell tap advances the mask to its second step. Long-press
                // detail and help are wired only outside the tutorial.
                if (IsTutorial()) {
                    fsm_.AbilityListPopup.OnCellTapEvent = () => {
                        ShowTutorialMask(1);
                    };
                } else {
                    fsm_.AbilityListPopup.OnLongTapEvent = (ulong user_ability_id) => {
                        AbilityInfo ability_info = fsm_.GetGameMain().UserInfo.AbilityContainer.GetAbility(user_ability_id);
                        fsm_.ShowAbilityDetail(ability_info.AbilityId, ability_info.AssetCategory, null, false);
                    };
                    fsm_.AbilityListPopup.OnTapHelpEvent = () => {
                        fsm_.ShowHelpDetail(HelpTablePeer.KEY.ABOUT_ABILITY_LIST_80, () => { }, false);
                    };
                }

                // Step 0 pushes the tutorial mask scene, and only while the tutorial is
                // unfinished.
                ShowTutorialMask(0);
            }

            /// <summary>
            /// The mask pushed in Enter is popped when this state is left.
            /// </summary>
            public override void Exit() {
                DeleteTutorialMask();
            }

            /// <summary>
            /// Sets one-based slots 1 to the limit to 0. With a limit of 4, slots 1–4 are cleared.
            /// </summary>
            private void ResetAbilitySlot(bool command) {
                if (command) {
                    for (int i = 0; i < CommandLimitCount; i++) {
                        character_ability_container_.SetCommandAbility(i + 1, 0);
                    }
                } else {
                    for (int i = 0; i < PassiveLimitCount; i++) {
                        character_ability_container_.SetPassiveAbility(i + 1, 0);
                    }
                }
            }

            /// <summary>
            /// If the ability already sits in another slot, that slot is cleared first so the
            /// ability is not equipped twice. Equipped in slot 2 and picked for 4, it ends up only
            /// in slot 4. Whatever the target slot held is overwritten.
            /// </summary>
            private void SetCommandAbility(AbilityInfo info, int select_slot_id) {
                int slot_id = 0;
                // 装備中なら装備中のスロットIDを取得
                if (character_ability_container_.TryGetCommandSlotId(info.UserAbilityId, out slot_id)) {
                    if (slot_id != select_slot_id) {
                        // 装備中のアビリティを外す
                        character_ability_container_.SetCommandAbility(slot_id, 0);
                    }
                }
                character_ability_container_.SetCommandAbility(select_slot_id, info.UserAbilityId);
            }

            /// <summary>
            /// Same rule as SetCommandAbility, applied to the passive slots.
            /// </summary>
            private void SetPassiveAbility(AbilityInfo info, int select_slot_id) {
                int slot_id = 0;
                // 装備中なら装備中のスロットIDを取得
                if (character_ability_container_.TryGetPassiveSlotId(info.UserAbilityId, out slot_id)) {
                    if (slot_id != select_slot_id) {
                        // 装備中のアビリティを外す
                        character_ability_container_.SetPassiveAbility(slot_id, 0);
                    }
                }
                character_ability_container_.SetPassiveAbility(select_slot_id, info.UserAbilityId);
            }

            private void Back() {
                fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
                Next();
            }

            /// <summary>
            /// Finished is not sent here. It is sent from OnClosed once the popup has closed, which
            /// then moves to ExitState.
            /// </summary>
            private void Next() {
                fsm_.AbilityListPopup.Close(OnClosed);
                fsm_.SceneTitleBinderScript.Close();
            }

            private void OnClosed() {
                Fsm.SendEvent((int)StateEvent.Finished);
            }

            /// <summary>
            /// Step 0 pushes a new mask scene. Any other step changes the existing mask, found by
            /// type, to the second step.
            /// </summary>
            private void ShowTutorialMask(int tutorial_step) {
                if (IsTutorial()) {
                    if (tutorial_step == 0) {
                        fsm_.PushScene("TutorialMask", new CpTutorialMaskFsm.ParamData((int)CpTutorialMaskFsm.TutorialNo.V2_SELECT_ABILITY_1, false, null, true), false);
                    } else {
                        tutorial_mask_fsm_ = UnityEngine.Object.FindObjectOfType<CpTutorialMaskFsm>();
                        // チュートリアルマスク表示命令
                        tutorial_mask_fsm_.ChangeTutorialNo(new CpTutorialMaskFsm.ParamData((int)CpTutorialMaskFsm.TutorialNo.V2_SELECT_ABILITY_2, false, null, true), true);
                    }
                }
            }

            /// <summary>
            /// Pops only when the mask is the top scene, so a different top scene is not removed.
            /// </summary>
            private void DeleteTutorialMask() {
                if (IsTutorial()) {
                    if (fsm_.GetGameMain().TopScene is CpTutorialMaskFsm) {
                        fsm_.PopScene();
                    }
                }
            }

            private bool IsTutorial() {
                return !fsm_.GetGameMain().UserInfo.IsFinishedTutorial;
            }
        }

        protected class ExitState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
            private AbilityListSceneFsm fsm_;
            public override void Enter() {
                fsm_ = Owner as AbilityListSceneFsm;
                AbilityListSceneParam param = fsm_.StartParameter as AbilityListSceneParam;
                // AbilityList mode fades out and pops after the fade, without calling the
                // parameter callback.
                if (param.AbilitySelectType == AbilityListPopup.AbilitySelectType.AbilityList) {
                    fsm_.FadeOut (() => {
                        fsm_.ReleaseCanvas();
                        fsm_.PopScene();
                    });
                    return;
                }
                fsm_.ReleaseCanvas();
                // Other modes call the callback with (0, 0) before popping. A null callback is
                // skipped.
                if (param.Callback != null) {
                    param.Callback(0, 0);
                }
                fsm_.PopScene();
            }
        }
    }
}
