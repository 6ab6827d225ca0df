/*
 * Runs the blacklist screen as a state machine. Initialize requests the blacklist from the server
 * behind a loading overlay and imports the reply into the user info. List creates the CpBlackList
 * UI once, fills it, and turns taps, the sort button and the back key into events. SortPopup moves
 * the sort type to the next one in a fixed cycle and returns straight to List, and UserDetail
 * shows the tapped user until it is closed. The selected user, sort type and UI instance are kept
 * on the scene between states, and Back from List fades out and changes to the Other scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    /*! @brief	ブラックリスト画面 */
    public class CpBlackListSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        /// <summary>
        /// Set by List when a cell is tapped and read by UserDetail; cleared in OnDestroy.
        /// </summary>
        private FollowerInfo selected_user_;
        /// <summary>
        /// Kept on the scene so the chosen order survives leaving and re-entering List.
        /// </summary>
        private CpFollowSortPopup.SORT_TYPE sort_type_;
        ///UIリストのベース
        [SerializeField]
        private CpBlackList follow_list_ui_base_;

        ///ブラックリストのUI本体
        private CpBlackList follow_list_ui_;

        private bool update_list_ = true;

        public FollowerInfo SelectedUser
        {
            get
            {
                return selected_user_;
            }
            set
            {
                selected_user_ = value;
            }
        }

        public bool UpdateListFlg
        {
            get
            {
                return update_list_;
            }
            set
            {
                update_list_ = value;
            }
        }

        public CpFollowSortPopup.SORT_TYPE SortType
        {
            get
            {
                return sort_type_;
            }
            set
            {
                sort_type_ = value;
            }
        }

        /// <summary>
        /// Serialized prefab that List clones; the clone is stored in BlackListUI.
        /// </summary>
        public CpBlackList BlackListUIBase
        {
            get
            {
                return follow_list_ui_base_;
            }
        }

        /// <summary>
        /// Null until List first instantiates the UI; later entries reuse the same instance.
        /// </summary>
        public CpBlackList BlackListUI
        {
            get
            {
                return follow_list_ui_;
            }
            set
            {
                follow_list_ui_ = value;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Restores the game-wide follow flag that Initialize cleared when it started loading.
            GetGameMain().FollowUpdateListFlg = true;
            selected_user_ = null;
            follow_list_ui_base_ = null;
            follow_list_ui_ = null;
        }
        
        protected override void InitStateTableImpl_()
        {
            // Events are matched by the integer value of StateEvent; the scene base's Back exits.
            state_machine_.AddTransition<Initialize, List>((int)StateEvent.GOTO_LIST);
            state_machine_.AddTransition<List, SortPopup>((int)StateEvent.GOTO_SORT);
            state_machine_.AddTransition<List, UserDetail>((int)StateEvent.USER_DEETAIL);
            state_machine_.AddTransition<SortPopup, List>((int)StateEvent.GOTO_LIST);
            state_machine_.AddTransition<UserDetail, List>((int)StateEvent.GOTO_LIST);
            state_machine_.AddTransition<List, ExitScene>((int)CpSceneBaseFsm.StateEvent.Back);
            // Back is wired only from List here, and List sets its back-key callback on Enter and
            // clears it on Exit.
            state_machine_.SetStartState<Initialize>();
            // Resume from any state restarts from Initialize, which loads the blacklist again.
            state_machine_.AddAnyTransition<Initialize>((int)CpSceneBaseFsm.StateEvent.Resume);
        }

        protected override float GetCanvasDepth()
        {
            return 5f;
        }
        
        protected class ExitScene : StateBase
        {
            private CpBlackListSceneFsm scene;

            public override void Enter()
            {
                // The cancel sound, title close and fade-out start together; the scene change
                // waits for the fade-out callback.
                scene = Owner as CpBlackListSceneFsm;

                scene.PlaySE(CpSoundEnum.kCancelSoundId);

                scene.SceneTitleBinderScript.Close();

                scene.FadeOut(() =>
                {
                    scene.ChangeScene("Other", null);
                });
            }

            public override void Exit()
            {
            }
        }
        
        protected class Initialize : StateBase
        {
            private CpBlackListSceneFsm scene_;

            private CpGetFollowerOrBlackUser blk_client_;

            /// <summary>
            /// Kept on the state object, so a later entry into the same instance skips
            /// InstantiateTitlePanel.
            /// </summary>
            private bool inited_ = false;

            public override void Enter()
            {
                scene_ = Owner as CpBlackListSceneFsm;

                if (!inited_)
                {
                    scene_.InstantiateTitlePanel();
                    inited_ = true;
                }

                // The transparent loading overlay stays up until OnCompleteGetBlkList hides it.
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                scene_.GetGameMain().FollowUpdateListFlg = false;

                if (blk_client_ == null)
                    blk_client_ = new CpGetFollowerOrBlackUser();

                // The reply callback moves the machine to List, so the list appears only after the
                // server data has been imported.
                blk_client_.DoRequest(CpGetFollowerOrBlackUser.PARAM_TYPE.BLACKLIST, OnCompleteGetBlkList);
            }

            public override void Exit()
            {
                if (blk_client_ != null)
                    blk_client_.Destruct();
            }

            private void OnCompleteGetBlkList(GetFollowerOrBlackUserResponse res)
            {
                scene_.GetCommonLoading().Hide();

                // List reads UserInfo.BlackList, so this import has to happen before GOTO_LIST is
                // sent.
                scene_.GetGameMain().UserInfo.ImportBlackList(res);

                Fsm.SendEvent((int)StateEvent.GOTO_LIST);
            }
        }
        
        protected class List : StateBase
        {
            private CpBlackListSceneFsm scene;

            private bool is_initialized = false;

            public override void Enter()
            {
                scene = Owner as CpBlackListSceneFsm;

                scene.ChangeTitlePanel("ブラックリスト");

                scene.SetOnPressBackKeyCallback(OnClickBackScene);

                //create UI
                if (scene.BlackListUI == null)
                {
                    // The clone is added to the scene canvas once, and later entries into List
                    // reuse it.
                    scene.BlackListUI = UnityEngine.Object.Instantiate(scene.BlackListUIBase.gameObject).GetComponent<CpBlackList>();
                    scene.Canvas.AddUI(scene.BlackListUI.gameObject);
                }

                // Exit removes both handlers, so each visit to List leaves one subscription of
                // each.
                scene.BlackListUI.OnTapUserCellEvent += this.OpenUserDetail;
                scene.BlackListUI.SortChangeEvent += this.OnSortPopup;
                // SetUp runs on every entry, which is how a new sort type from SortPopup takes
                // effect; the date is the server time from CpServerTimeUpdater.
                scene.BlackListUI.SetUp(scene.GetGameMain().UserInfo.BlackList, scene.GetGameMain().UserInfo, scene.SortType, scene.GetGameMain().GetComponent<CpServerTimeUpdater>().ServerTime);

                if (!scene.BlackListUI.activeSelf)
                    scene.BlackListUI.Open();

                // Opens the title panel only on the first entry of this state object; returns from
                // SortPopup or UserDetail leave it as it is.
                if (!is_initialized)
                {
                    scene.SceneTitleBinderScript.Open();
                }

                is_initialized = true;

                scene.FadeIn();

                scene.AbleDestroy();
            }

            private void OpenUserDetail(FollowerInfo target)
            {
                scene.PlaySE(CpSoundEnum.kOkSoundId);

                scene.SelectedUser = target;

                Fsm.SendEvent((int)StateEvent.USER_DEETAIL);
            }

            private void OnSearchUser(int target_user_id)
            {
            }

            private void OnSortPopup()
            {
                scene.PlaySE(CpSoundEnum.kOkSoundId);

                Fsm.SendEvent((int)StateEvent.GOTO_SORT);
            }

            private void OnClickBackScene()
            {
                Fsm.SendEvent((int)CpSceneBaseFsm.StateEvent.Back);
            }
            
            public override void Exit()
            {
                scene.SetOnPressBackKeyCallback(null);

                scene.BlackListUI.OnTapUserCellEvent -= this.OpenUserDetail;
                scene.BlackListUI.SortChangeEvent -= this.OnSortPopup;
            }
        }
        
        protected class SortPopup : StateBase
        {
            private CpBlackListSceneFsm scene;

            /// <summary>
            /// The sort cycle, in order; SortPopup moves to the entry after the current one.
            /// </summary>
            private CpFollowSortPopup.SORT_TYPE[] type_list = new CpFollowSortPopup.SORT_TYPE[]{
                CpFollowSortPopup.SORT_TYPE.LAST_LOGIN,
                CpFollowSortPopup.SORT_TYPE.TOTAL_POW,
            };

            public override void Enter()
            {
                scene = Owner as CpBlackListSceneFsm;

                //next sort mode decide
                CpFollowSortPopup.SORT_TYPE current_sort_type = CpFollowSortPopup.SORT_TYPE.LAST_LOGIN;

                for (int i = 0; i < type_list.Length; i++)
                {
                    if (type_list[i] == scene.SortType)
                    {
                        // Wraps around: from TOTAL_POW at the last index, the next type is
                        // LAST_LOGIN at index 0.
                        if (type_list.Length > (i + 1))
                        {
                            current_sort_type = type_list[(i + 1)];
                        }
                        else
                        {
                            current_sort_type = type_list[0];
                        }

                        break;
                    }
                }

                scene.SortType = current_sort_type;

                // No popup is shown; the sort changes and control returns to List at once, where
                // SetUp sorts again.
                Fsm.SendEvent((int)StateEvent.GOTO_LIST);
            }

            public override void Exit()
            {

            }
        }
        
        protected class UserDetail : StateBase
        {
            private CpBlackListSceneFsm scene;

            public override void Enter()
            {
                scene = Owner as CpBlackListSceneFsm;

                // Uses SelectedUser, which List sets before it sends USER_DEETAIL.
                scene.ShowUserDetail(
                    scene.SelectedUser.UserId,
                    null,
                    true,
                    true,
                    true,
                    OnClickClose
                );
            }

            private void OnClickClose()
            {
                // Closing the detail view returns to List, which runs Enter again and rebuilds the
                // table.
                scene.SendEvent((int)StateEvent.GOTO_LIST);
            }

            public override void Exit()
            {

            }
        }
        
        /// <summary>
        /// Members count up from 0 in order: Finished 0, Back 1, GOTO_LIST 2, GOTO_SORT 3,
        /// USER_DEETAIL 4.
        /// </summary>
        private enum StateEvent
        {
            Finished = 0,
            Back,
            GOTO_LIST,
            GOTO_SORT,
            USER_DEETAIL,
        }
    }
}
