/*
 * Controls the ability-equip scene through a state machine. Initialize builds the UI and moves to
 * Change; from Change, tapping a slot goes to Select, which pushes the AbilityList scene, and a
 * long tap goes to Detail. Both Select and Detail return to Change with event -100. A
 * CpCharacterStatusView passed as the start parameter is borrowed and given back to its original
 * parent on destroy; otherwise one is instantiated from the prefab. On destroy, once the tutorial
 * is finished, the character's command (slot below 100) and passive equipment are sent to the
 * server. ChangeState also runs the tutorial masks for first-time and existing users.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static SELLEVIK.Chopin.EnumDefine;
using System.Linq;
using SELLEVIK.Chopin.Core;
using Debug = SELLEVIK.Chopin.Core.CpDebug;

namespace SELLEVIK.Chopin
{
    public class EquipmentAbilitySceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        /// <summary>
        /// Instantiated only when the start parameter is not a CpCharacterStatusView.
        /// </summary>
        [SerializeField]
        private CpCharacterStatusView character_status_view_prefab_script_;
        public CpCharacterStatusView CharacterStatusViewPrefabScript
        {
            get { return character_status_view_prefab_script_; }
        }

        [SerializeField]
        private GameObject equipment_bg_prefab_;
        public GameObject EquipmentBgPrefab { get { return equipment_bg_prefab_; } }

        /// <summary>
        /// Set only when the status view was borrowed. OnDestroy uses it to hand the view back.
        /// </summary>
        private Transform chara_status_view_parent_backup_;

        private EquipmentAbilityPopup EquipmentAbilityPopup { get; set; }
        private GameObject EquipmentBg { get; set; }
       
        private CpCharacterStatusView CharacterStatusView { get; set; }
       
        /// <summary>
        /// -100 is the shared "go back to Change" event. It is kept outside the StateEvent values 0
        /// to 2 so it cannot collide with them.
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            state_machine_.AddTransition<InitializeState, ChangeState>((int)StateEvent.Finished);
            state_machine_.AddTransition<ChangeState, SelectState>((int)StateEvent.Select);
            state_machine_.AddTransition<ChangeState, DetailState>((int)StateEvent.Detail);
            state_machine_.AddTransition<SelectState, ChangeState>(-100);
            state_machine_.AddTransition<DetailState, ChangeState>(-100);
            state_machine_.SetStartState<InitializeState>();
        }
        
        protected override void OnDestroy()
        {
            // Moves a borrowed view back under its original parent before base teardown. An
            // instantiated view has no backup and is not moved.
            if(chara_status_view_parent_backup_ != null && CharacterStatusView != null)
            {
                this.CharacterStatusView.transform.SetParent(chara_status_view_parent_backup_);
            }
            ApiRequest();

            base.OnDestroy();
        }

        private void ApiRequest()
        {
            // During the tutorial no equipment request is sent.
            if( !GetGameMain().UserInfo.IsFinishedTutorial )
            {
                return;
            }

            // Command slots of 100 or more are filtered out. Passive slots are all sent.
            List<CharacterAbilityInfo> command_list = GetGameMain().UserInfo.CurrentCharacter.AbilityContainer.CommandList.FindAll( e => e.SlotId < 100 );
            List<CharacterAbilityInfo> passive_list = GetGameMain().UserInfo.CurrentCharacter.AbilityContainer.PassiveList;
            
            // The first lambda fills the request from the two lists captured above. The response
            // handler does nothing.
            GenericClient<SetEquipmentAbilityRequest, SetEquipmentAbilityResponse>.DoRequest(request =>
            {
                command_list.ForEach( e => {
                    var data = new CommandListData();
                    data.slot = e.SlotId;
                    data.uaid = e.UserAbilityId;
                    request.commandList.Add( data );
                });

                passive_list.ForEach( e => {
                    var data = new PassiveListData();
                    data.slot = e.SlotId;
                    data.uaid = e.UserAbilityId;
                    request.passiveList.Add( data );
                });

            }, response =>
            {
            }, true );
        }

        /// <summary>
        /// Opens CharacterSetMenu so that it goes straight to its equip menu.
        /// </summary>
        void OnClickChangeEquip()
        {
            PlaySE(Chopin.CpSoundEnum.kOkSoundId);

            var param = new CharacterSetMenuSceneFsm.CharacterSetMenuSceneParam();
            param.NextState = CharacterSetMenuSceneFsm.NEXT_STATE.EquipMenu;
            PushScene("CharacterSetMenu", param);
        }

        /// <summary>
        /// The main waiting state, entered after Initialize and again after each Select or Detail.
        /// Each entry re-runs the status view Setup, the fade-in and the tutorial check.
        /// tutorial_step_count_ lives on this state object: during the tutorial, the first
        /// TutorialPopup call on it takes the mask branch and any later call takes the closing
        /// branch.
        /// </summary>
        protected class ChangeState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            EquipmentAbilitySceneFsm fsm_;

            int tutorial_step_count_ = 0;


            public override void Enter()
            {
                fsm_ = Owner as EquipmentAbilitySceneFsm;
                fsm_.CharacterStatusView.Setup(fsm_.GetGameMain().UserInfo);

                // The title panel opens and the tutorial check runs only after the fade-in
                // finishes.
                fsm_.FadeIn( () => {
                    Opened();
                });

                // The loading indicator is hidden at once, without waiting for the fade.
                fsm_.GetCommonLoading().Hide();
            }

            void Opened()
            {
                fsm_.SceneTitleBinderScript.Open();
                TutorialPopup();
            }

            /// <summary>
            /// The back-key handler: plays the cancel sound, closes the title, fades out, then pops
            /// this scene.
            /// </summary>
            void Next()
            {
                fsm_.PlaySE(Chopin.CpSoundEnum.kCancelSoundId);
                fsm_.SceneTitleBinderScript.Close();
                fsm_.FadeOut( () => {
                    fsm_.PopScene();
                }, false);
            }

            void OnClickEvent(int slot_index,bool is_command)
            {
                // Clears the back key before leaving, and pops any tutorial mask still on top so
                // it does not cover AbilityList.
                fsm_.SetOnPressBackKeyCallback(null);
                DeleteTutorialPopup();
                fsm_.PlaySE(Chopin.CpSoundEnum.kTapSoundId);

                // The payload {slot index, is_command} is read from TransitionParameter by
                // SelectState, or by DetailState for a long tap.
                Fsm.SendEvent((int)StateEvent.Select, new object[] { slot_index, is_command });
            }

            /// <summary>
            /// Unlike a tap, a long tap plays no sound and leaves the back key and any mask as they
            /// are.
            /// </summary>
            void OnLongTapEvent(int slot_index ,bool is_command)
            {
                Fsm.SendEvent((int)StateEvent.Detail, new object[] { slot_index, is_command });
            }
            
            void SetButtonEvents()
            {
                fsm_.SetOnPressBackKeyCallback(Next);
                fsm_.EquipmentAbilityPopup.OnClickEvent = OnClickEvent;
                fsm_.EquipmentAbilityPopup.OnLongTapEvent = OnLongTapEvent;
            }

            /// <summary>
            /// Keeps back-key handling but unhooks slot taps, so no slot can be opened while the
            /// closing tutorial dialogs run.
            /// </summary>
            void ResetButtonEvents()
            {
                fsm_.SetOnPressBackKeyCallback(Next);
                fsm_.EquipmentAbilityPopup.OnClickEvent = null;
                fsm_.EquipmentAbilityPopup.OnLongTapEvent = null;
            }

            /// <summary>
            /// Takes one of three paths. An unfinished tutorial runs the mask steps. An existing
            /// user who lacks the EXISTING_USER_CHANGE_ABILITY flag sees a one-time popup. Everyone
            /// else gets the slot events hooked up immediately.
            /// </summary>
            void TutorialPopup()
            {
                if (!fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
                {
                    if (tutorial_step_count_ == 0)
                    {
                        SetButtonEvents();
                        // The button callback reports progress and then swaps the open mask to the
                        // next step rather than pushing a second mask scene.
                        fsm_.PushScene( "TutorialMask", new CpTutorialMaskFsm.ParamData( (int)CpTutorialMaskFsm.TutorialNo.V2_CANGE_ABILITY_1,
                                        button_callback: () =>
                                        {
                                            fsm_.TutorialProgressFsm.Request( TutorialProgress.EquipmentAbility, callback: null );

                                            CpTutorialMaskFsm mask_fsm = MonoBehaviour.FindObjectOfType<CpTutorialMaskFsm>();
                                            mask_fsm.ChangeTutorialNo( new CpTutorialMaskFsm.ParamData( (int)CpTutorialMaskFsm.TutorialNo.V2_CANGE_ABILITY_2,
                                                    button_callback: () =>
                                                    {
                                                        // This closes the mask only if it is still on top.
                                                        DeleteTutorialPopup();
                                                    } ) );
                                        } ) );
                    }
                    else
                    {
                        // On the second pass (after returning from Select), the flag is saved
                        // first. The game-cycle dialogs start from the save callback, which
                        // ignores the result it is given.
                        ResetButtonEvents();
                        CpGameEventFlagAccessor.SetFlag( "BEGINNER_UNION_JOIN", true );
                        fsm_.RequestEventFlgSave( callback: (flg, msg) =>
                            {
                                GameCycleTutorialPopUp();
                            } );
                    }

                    ++tutorial_step_count_;
                }
                else if (fsm_.GetGameMain().UserInfo.IsExistingUsers &&
                    !CpGameEventFlagAccessor.GetFlag( "EXISTING_USER_CHANGE_ABILITY" ) )
                {
                    // The flag is set locally and then saved. Slot taps are hooked up only when
                    // the save callback runs, so they stay inactive until it returns.
                    fsm_.ShowTutorialPopup( "EXISTING_USER_CHANGE_ABILITY" );
                    CpGameEventFlagAccessor.SetFlag( "EXISTING_USER_CHANGE_ABILITY", true );
                    fsm_.RequestEventFlgSave( callback: (flg, msg) =>
                        {
                            SetButtonEvents();
                        } );
                }
                else
                {
                    SetButtonEvents();
                }
            }

            private void DeleteTutorialPopup()
            {
                // Checks the top scene's type, so calling this with no mask open pops nothing.
                ICpScene scene = fsm_.GetGameMain().TopScene;
                if( scene as CpTutorialMaskFsm != null )
                {
                    fsm_.PopScene();
                }
            }

            /// <summary>
            /// Chains the final tutorial steps. Mask step 3 reports EquipmentAbilityEnd and
            /// switches the same mask to PAGE_21_1. Its button pops the mask and shows
            /// TUTORIAL_GAME_CYCLE, whose close starts ShowSecondDialog.
            /// </summary>
            private void GameCycleTutorialPopUp()
            {

                fsm_.PushScene("TutorialMask", new CpTutorialMaskFsm.ParamData( (int)CpTutorialMaskFsm.TutorialNo.V2_CANGE_ABILITY_3,
                    button_callback: () => {
                        fsm_.TutorialProgressFsm.Request( TutorialProgress.EquipmentAbilityEnd , callback: null );

                        CpTutorialMaskFsm mask_fsm = MonoBehaviour.FindObjectOfType<CpTutorialMaskFsm>();
                        mask_fsm.ChangeTutorialNo( new CpTutorialMaskFsm.ParamData( (int)CpTutorialMaskFsm.TutorialNo.PAGE_21_1,
                            button_callback: () =>
                            {
                                if( fsm_.GetGameMain().TopScene is CpTutorialMaskFsm )
                                {
                                    fsm_.PopScene();
                                }
                                fsm_.ShowTutorialPopup( "TUTORIAL_GAME_CYCLE", ()=>{
                                    fsm_.StartCoroutine( ShowSecondDialog() );
                                } );
                            } ) );
                    } ) );
            }


            private IEnumerator ShowSecondDialog()
            {
                // Waits until the end of the frame, so the second dialog opens after the first
                // dialog's close callback has returned.
                yield return new WaitForEndOfFrame();
                fsm_.ShowTutorialPopup( "TUTORIAL_RABBIT", () => {    
                    fsm_.FadeOut( () => {
                        fsm_.PopScene();
                        // Two pops remove this scene and the scene beneath it, after the "ホームへ"
                        // button and the fade-out.
                        fsm_.PopScene();
                    }, false);
                }, btn_label: "ホームへ" );
            }
        }

        /// <summary>
        /// Looks up the character's slot, then the user's owned ability for it, and shows its
        /// detail. It returns to Change when the detail closes, or at once when there is nothing to
        /// show.
        /// </summary>
        protected class DetailState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            EquipmentAbilitySceneFsm fsm_;

            public override void Enter()
            {
                fsm_ = Owner as EquipmentAbilitySceneFsm;

                object[] obs = fsm_.state_machine_.TransitionParameter as object[];
                int slot_id = (int)obs[0];
                bool is_command = (bool)obs[1];

                int ability_id = 0;

                ASSET_CATEGORY category = ASSET_CATEGORY.INVALID;
                
                CharacterAbilityInfo chara_ability = null;
                AbilityInfo user_ability = null;

                if( is_command )
                {
                    chara_ability = fsm_.GetGameMain().UserInfo.CurrentCharacter.AbilityContainer.GetCommandAbility( slot_id );
                    user_ability = fsm_.GetGameMain().UserInfo.AbilityContainer.GetAbility( chara_ability.UserAbilityId ); 
                    ability_id = user_ability.AbilityId;
                    category = ASSET_CATEGORY.COMMAND_ABILITY;
                }
                else
                {
                    chara_ability = fsm_.GetGameMain().UserInfo.CurrentCharacter.AbilityContainer.GetPassiveAbility( slot_id );
                    user_ability = fsm_.GetGameMain().UserInfo.AbilityContainer.GetAbility( chara_ability.UserAbilityId );
                    ability_id = user_ability.AbilityId;
                    category = ASSET_CATEGORY.PASSIVE_ABILITY;
                }

                // A non-positive id skips the detail view and returns to Change straight away.
                if( ability_id > 0 )
                {
                    fsm_.ShowAbilityDetail( ability_id, category, OnEndEvent );         
                }
                else
                {
                    OnEndEvent();
                }
            }

            void OnEndEvent()
            {
                Fsm.SendEvent(-100);
            }
        }
        
        protected class InitializeState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            EquipmentAbilitySceneFsm fsm_;

            /// <summary>
            /// Builds the UI in a fixed order: optional background, popup instance, status view,
            /// title panel, then popup Setup. It then fires Finished to move into ChangeState.
            /// </summary>
            public override void Enter()
            {
                fsm_ = Owner as EquipmentAbilitySceneFsm;

                // The background is optional; no prefab means no background.
                if ( null != fsm_.EquipmentBgPrefab )
                {
                    fsm_.EquipmentBg = MonoBehaviour.Instantiate( fsm_.EquipmentBgPrefab );
                    fsm_.GetCanvas( "Canvas" ).AddUI( fsm_.EquipmentBg );
                }

                EquipmentAbilityPopup prefab = Resources.Load<EquipmentAbilityPopup>("UI/EquipmentAbility/EquipmentAbility");
                fsm_.EquipmentAbilityPopup = MonoBehaviour.Instantiate( prefab ); 

                // A status view passed in is borrowed rather than created, and its parent is
                // remembered for OnDestroy.
                CpCharacterStatusView view = fsm_.StartParameter as CpCharacterStatusView;
                if ( view != null )
                {
                    fsm_.CharacterStatusView = view;
                    fsm_.chara_status_view_parent_backup_ = view.transform.parent;
                }
                else
                {
                    fsm_.CharacterStatusView = MonoBehaviour.Instantiate( fsm_.CharacterStatusViewPrefabScript ); 
                }
                // Either kind of view is moved onto this scene's canvas, which is why OnDestroy
                // must restore a borrowed view's parent.
                fsm_.GetCanvas( "Canvas" ).AddUI( fsm_.CharacterStatusView.gameObject );

                fsm_.CharacterStatusView.OnSelectedMeripoHelp = () => {
                    fsm_.ShowHelpDetail( HelpTablePeer.KEY.WHIAT_IS_MERIPO_74, () => { } );
                };
                fsm_.CharacterStatusView.Open();

                // The title panel is created closed. ChangeState opens it after the fade-in.
                InitializeTitlePanel();
                fsm_.EquipmentAbilityPopup.Setup( fsm_ );
                fsm_.EquipmentAbilityPopup.SetMenuButtonEvent( fsm_.OnClickChangeEquip );
                fsm_.GetCanvas( "Canvas" ).AddUI( fsm_.EquipmentAbilityPopup.gameObject );

                Fsm.SendEvent((int)StateEvent.Finished);
            }

            void InitializeTitlePanel()
            {
                fsm_.InstantiateTitlePanel();
                fsm_.ChangeTitlePanel("アビリティ装備");
                fsm_.SceneTitleBinderScript.Close();
            }

            void OnClickEvent(int id)
            {
                Fsm.SendEvent((int)StateEvent.Select,id);
            }

            List<int> ListupAbility()
            {
                CpCharaSaveFormat chara_info = fsm_.GetGameMain().UserInfo.CurrentCharacter; 
                return ListupAbilityStatus( chara_info );
            }

            /// <summary>
            /// Collects ability status ids from every valid main-job entry, plus valid sub-job
            /// entries that are not command abilities. Duplicates are kept, and 64 is only the
            /// starting capacity.
            /// </summary>
            public List<int> ListupAbilityStatus( CpCharaSaveFormat chara_info )
            {
                // 装備中一覧
                List<int> equipment_list = new List<int>( 64 );
                foreach( JobAbilityInfo status_data in chara_info.MainJob.AbilityContainer.List )
                {
                    if( status_data.IsValid() )
                    {
                        equipment_list.Add( status_data.AbilityStatusData.AbilityStatusId );
                    }
                }

                if( chara_info.SubJob != null )
                {
                    foreach( JobAbilityInfo status_data in chara_info.SubJob.AbilityContainer.List )
                    {
                        if( status_data.IsValid() && status_data.AbilityData.AssetCategory != ASSET_CATEGORY.COMMAND_ABILITY )
                        { 
                            equipment_list.Add( status_data.AbilityStatusData.AbilityStatusId );
                        }
                    }
                }

                return equipment_list;
            }
        }
       
        protected class SelectState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            EquipmentAbilitySceneFsm fsm_;

            /// <summary>
            /// Hides the equipment popup and status view, then pushes AbilityList for the chosen
            /// slot. Its callback rebuilds the popup and returns to Change.
            /// </summary>
            public override void Enter()
            {
                fsm_ = Owner as EquipmentAbilitySceneFsm;
                
                fsm_.EquipmentAbilityPopup.SetActive(false);
                fsm_.CharacterStatusView.gameObject.SetActive(false);
                
                object[] obs = fsm_.state_machine_.TransitionParameter as object[];

                AbilityListSceneFsm.AbilityListSceneParam param = new AbilityListSceneFsm.AbilityListSceneParam();
                // The category follows is_command: true lists command abilities, false lists
                // passive ones.
                param.AssetCategory = ((bool)obs[ 1 ]) ? ASSET_CATEGORY.COMMAND_ABILITY : ASSET_CATEGORY.PASSIVE_ABILITY;
                param.SelectSlotID = (int)obs[ 0 ];
                param.IsCommand = (bool)obs[ 1 ];
                // A slot index picks for that slot; a negative one picks the whole set.
                param.AbilitySelectType = (param.SelectSlotID >= 0 ) ? AbilityListPopup.AbilitySelectType.Default : AbilityListPopup.AbilitySelectType.Multiple;
                param.Callback = OnSelectEndEvent;

                fsm_.PushScene("AbilityList", param );
            }

            /// <summary>
            /// Both arguments are ignored. The popup is rebuilt from current user data by Setup.
            /// </summary>
            void OnSelectEndEvent(int a , int b)
            {
                fsm_.EquipmentAbilityPopup.Setup( fsm_ );
                fsm_.EquipmentAbilityPopup.SetActive(true);
                fsm_.CharacterStatusView.gameObject.SetActive(true);

                Fsm.SendEvent(-100);
            }
        }

        /// <summary>
        /// Values 0 to 2 are cast to int for SendEvent.
        /// </summary>
        enum StateEvent
        {
            Finished,
            Select, 
            Detail,
        }
    }
}
