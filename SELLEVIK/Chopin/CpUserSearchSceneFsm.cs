/*
 * Runs the user-search scene as a state machine. Initialize builds the popup and search UI when
 * they are missing and then hands off to Main. Main wires the view's events to its handlers and
 * requests list data from the server for each tab. From Main the scene can go to the user-detail,
 * sort and ID-copy states, each of which returns to Main, or to ExitScene. Main's Exit unbinds its
 * handlers so that re-entering does not double them. The game-wide FollowUpdateListFlg decides
 * whether Main re-runs the view's SetUp on entry; the sort state and scene destruction set it, and
 * Main clears it.
 */
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpUserSearchSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        protected class Initialize : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            public override void Enter()
            {
                CpUserSearchSceneFsm owner = Owner as CpUserSearchSceneFsm;

                // The popup and the search UI are created only when missing, so entering
                // Initialize again reuses existing instances.
                if (owner.CommonPopupS1UI == null)
                {
                    owner.CommonPopupS1UI = Object.Instantiate<CpCommonPopS1Btn>(owner.GetCommonPopS1Btn());
                    owner.AddForeGroundCanvas(owner.CommonPopupS1UI);
                    owner.CommonPopupS1UI.Closed();
                }

                if (owner.FollowListUi == null)
                {
                    owner.FollowListUi = Object.Instantiate<CpUserSearch>(owner.FollowListUIBase);
                    owner.Canvas.AddUI(owner.FollowListUi.gameObject);
                }

                owner.InstantiateTitlePanel();
                owner.ChangeTitlePanel(TextTablePeer.GetText(TextTablePeer.KEY.USER_SEARCH_70100));
                owner.SceneTitleBinderScript.Closed();
                // Tab 0 is the recommended tab, and Main passes this value as the default tab when
                // it re-runs SetUp.
                owner.CurrentFeatureTabIndex = 0;

                // Initialize does no further work, so the scene moves straight on to Main.
                Fsm.SendEvent((int)StateEvent.Main);
            }

            public override void Exit()
            {
            }

        }

        protected class Main : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            private CpUserSearchSceneFsm fsm_;
            private CpGameMain game_main_;
            private CpUserInfo user_info_;
            private CpServerTimeUpdater server_time_updater_;
            private CpReccomendedUserListClient reccomended_client_ = null;
            private CpJoinedUserListClient joined_client_ = null;

            public override void Enter()
            {
                fsm_ = Owner as CpUserSearchSceneFsm;
                game_main_ = fsm_.GetGameMain();
                user_info_ = game_main_.UserInfo;
                server_time_updater_ = game_main_.GetComponent<CpServerTimeUpdater>();

                if (fsm_.SceneTitleBinderScript.IsOpened == false) fsm_.SceneTitleBinderScript.Open();
                // Handlers added here are removed in Exit; every visit to Main adds them again.
                fsm_.ButtonEventBinderTitle.onclick_delegater_ += OnClick_BackButton;

                fsm_.FollowListUi.OnSelectedUserCellEvent += OnTap_UserCell;
                fsm_.FollowListUi.OnSearchUserEvent += OnSearchUser;
                fsm_.FollowListUi.OnSortChangeEvent += OnSortPopup;
                fsm_.FollowListUi.OnClickCopyEvent += OnCopyMyId;
                fsm_.FollowListUi.OnSelectedFeatureTabEvent += OnSelected_FeatureTab;
                //前画面よりフォローリストに変動が有ったかを取得し表示の実行を制御する.
                if (game_main_.FollowUpdateListFlg)
                {
                    // The flag is consumed here. Clearing the cached lists and calling SetUp
                    // rebuilds the table and tab bar from the stored tab. When the flag is false,
                    // for example on returning from the detail or copy state, the table is kept as
                    // it was.
                    game_main_.FollowUpdateListFlg = false;
                    fsm_.ReccomendedList = null;
                    fsm_.JoinedList = null;
                    fsm_.FollowListUi.SetUp(user_info_.UserId, (CpUserSearch.FOLLOW_TAB_INDEX)fsm_.CurrentFeatureTabIndex);
                }

                if (fsm_.FollowListUi.activeSelf == false) fsm_.FollowListUi.Open();

                fsm_.FadeIn(null);

            }

            public override void Exit()
            {
                fsm_.ButtonEventBinderTitle.onclick_delegater_ -= OnClick_BackButton;
                // A recommended-list client that has not completed is destructed on exit.
                if (reccomended_client_ != null) { reccomended_client_.Destruct(); reccomended_client_ = null; }

                fsm_.FollowListUi.OnSelectedUserCellEvent -= OnTap_UserCell;
                fsm_.FollowListUi.OnSearchUserEvent -= OnSearchUser;
                fsm_.FollowListUi.OnSortChangeEvent -= OnSortPopup;
                fsm_.FollowListUi.OnClickCopyEvent -= OnCopyMyId;
                fsm_.FollowListUi.OnSelectedFeatureTabEvent -= OnSelected_FeatureTab;
            }

            #region http
            private void DoRequestFeatureInfo(CpUserSearch.FOLLOW_TAB_INDEX tab_index)
            {
                // The search tab loads nothing up front; its data arrives through OnSearchUser.
                if (tab_index == CpUserSearch.FOLLOW_TAB_INDEX.SEARCH)
                {
                    return;
                }

                // The overlay is hidden again in the matching completion handler.
                fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                if (tab_index == CpUserSearch.FOLLOW_TAB_INDEX.RECOMMEND)
                {
                    // A client is created only when none exists, and the completion handler
                    // destructs it, so there is one client per request in flight.
                    if (reccomended_client_ == null) reccomended_client_ = new CpReccomendedUserListClient();
                    reccomended_client_.DoRequest(OnComplete_GetReccomendedUserList);
                }
                else if (tab_index == CpUserSearch.FOLLOW_TAB_INDEX.JOINED)
                {
                    if (joined_client_ == null) joined_client_ = new CpJoinedUserListClient();
                    joined_client_.DoRequest(OnComplete_GetJoinedUserList);
                }
            }
            #endregion
            private void OnSelected_FeatureTab(CpUserSearch.FOLLOW_TAB_INDEX tab_index)
            {
                // The confirm sound plays only on an actual tab change, but the request is sent
                // even when the same tab is chosen again.
                if (fsm_.CurrentFeatureTabIndex != (int)tab_index) fsm_.PlaySE(CpSoundEnum.kOkSoundId);

                fsm_.CurrentFeatureTabIndex = (int)tab_index;
                DoRequestFeatureInfo(tab_index);
            }

            private void OnComplete_GetReccomendedUserList(ReccomendedUserListResponse response_data)
            {
                fsm_.GetCommonLoading().Hide();

                if (reccomended_client_ != null)
                {
                    reccomended_client_.Destruct();
                    reccomended_client_ = null;
                }
                // A fresh list is built on each response; on a null response it stays empty, so
                // the table is cleared while the error popup is shown.
                fsm_.ReccomendedList = new List<FollowerInfo>();

                if (response_data != null)
                {
                    FollowerInfo follower_info = null;
                    for (int i = 0, cnt = response_data.userList.Count; i < cnt; i++)
                    {
                        follower_info = new FollowerInfo();
                        follower_info.Import(response_data.userList[i]);
                        fsm_.ReccomendedList.Add(follower_info);
                    }
                }
                else
                {
                    ShowNetworkErrPopup();
                }

                // Server time is the reference date the view hands to every cell.
                fsm_.FollowListUi.SetRecord((CpUserSearch.FOLLOW_TAB_INDEX)fsm_.CurrentFeatureTabIndex, fsm_.ReccomendedList, server_time_updater_.ServerTime);
            }

            private void OnComplete_GetJoinedUserList(JoinedUserListResponse response_data)
            {
                fsm_.GetCommonLoading().Hide();

                if (joined_client_ != null)
                {
                    joined_client_.Destruct();
                    joined_client_ = null;
                }
                // Same flow as the recommended handler, for the joined list.
                fsm_.JoinedList = new List<FollowerInfo>();

                if (response_data != null)
                {
                    FollowerInfo follower_info = null;
                    for (int i = 0, cnt = response_data.userList.Count; i < cnt; i++)
                    {
                        follower_info = new FollowerInfo();
                        follower_info.Import(response_data.userList[i]);
                        fsm_.JoinedList.Add(follower_info);
                    }
                }
                else
                {
                    ShowNetworkErrPopup();
                }

                fsm_.FollowListUi.SetRecord((CpUserSearch.FOLLOW_TAB_INDEX)fsm_.CurrentFeatureTabIndex, fsm_.JoinedList, server_time_updater_.ServerTime);
            }

            private void ShowNetworkErrPopup()
            {
                fsm_.ShowCommonPopS1Btn(fsm_.GetNetworkErrMsg(), null, "ＯＫ");
            }

            private void OnCopyMyId()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                Fsm.SendEvent((int)StateEvent.UserIdCopy);
            }

            private void OnTap_UserCell(FollowerInfo target)
            {
                fsm_.SelectedUser = target;
                Fsm.SendEvent((int)StateEvent.UserDetail);
            }

            private void OnSortPopup()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                Fsm.SendEvent((int)StateEvent.ListSort);
            }

            private void OnClick_BackButton(GameObject item)
            {
                Fsm.SendEvent((int)StateEvent.Finished);
            }

            private void OnSearchUser(uint target_user_id)
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                // Searching for one's own ID skips the request and shows the not-found popup, the
                // same popup a failed lookup shows.
                if (user_info_.UserId != target_user_id)
                {
                    fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
                    // A 0 produced by unparsable input is sent like any other ID, unless the
                    // player's own ID is 0.
                    CpUserDetailClient.DoRequest(target_user_id, delegate (bool result, string message, FollowerInfo info)
                    {
                        fsm_.GetCommonLoading().Hide();
                        if (result == false)
                        {
                            this.OnFailedReceiveSimpleUserInfo();
                        }
                        else
                        {
                            this.OnSuccessedReceiveSimpleUserInfo(info);
                        }
                    });
                }
                else
                {
                    OpenNotFoundUserPopup();
                }
            }

            public void OnSuccessedReceiveSimpleUserInfo(FollowerInfo info)
            {
                // The single result is wrapped in a one-item list so the view shows it through its
                // normal cell path.
                List<FollowerInfo> searched_info_list = new List<FollowerInfo>();
                searched_info_list.Add(info);
                fsm_.FollowListUi.SetSearchedFollower(searched_info_list);
            }

            public void OnFailedReceiveSimpleUserInfo()
            {
                OpenNotFoundUserPopup();
            }

            private void OpenNotFoundUserPopup()
            {
                fsm_.ShowCommonPopS1Btn(TextTablePeer.GetText(TextTablePeer.KEY.USER_SEARCH_70101), null, "ＯＫ");
            }
        }

        protected class SortPopup : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            public override void Enter()
            {
                // This state does no sorting itself; it sets the flag so Main re-runs SetUp on
                // re-entry, then returns at once.
                Owner.GetGameMain().FollowUpdateListFlg = true;
                Fsm.SendEvent((int)StateEvent.Main);
            }
        }

        protected class UserDetail : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            private CpUserSearchSceneFsm fsm_;

            public override void Enter()
            {
                fsm_ = Owner as CpUserSearchSceneFsm;

                // Closing the detail view leads back to Main through OnClickClose.
                fsm_.ShowUserDetail(fsm_.SelectedUser.UserId, null, false, true, true, OnClickClose);
            }

            public override void Exit()
            {
            }

            private void OnClickClose()
            {
                fsm_.SendEvent((int)StateEvent.Main);
            }

        }

        protected class Copy : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            private CpUserSearchSceneFsm fsm_;
            private CpCommonPopS1Btn alert_pop_;

            public override void Enter()
            {
                fsm_ = Owner as CpUserSearchSceneFsm;
                // The player's own ID is saved to the clipboard as decimal text before the
                // confirmation popup appears.
                Valvador.NpClipBoard.Save(fsm_.GetGameMain().UserInfo.UserId.ToString());

                //ポップアップ生成
                if (alert_pop_ == null)
                {
                    // The popup is built once per state object and reused on later visits, while
                    // the OK handler is added on each Enter and removed on Exit.
                    alert_pop_ = fsm_.GetNewCommonPopS1Btn(TextTablePeer.GetText(TextTablePeer.KEY.USER_SEARCH_70102), "ＯＫ");
                }
                alert_pop_.OnClickOkEvent += OnClickOk;
                alert_pop_.Open();
                // The back key behaves like the OK button until Exit clears the callback.
                fsm_.SetOnPressBackKeyCallback(OnClickOk);
            }

            public override void Exit()
            {
                fsm_.SetOnPressBackKeyCallback(null);
                alert_pop_.OnClickOkEvent -= OnClickOk;
            }

            private void OnClickOk()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                alert_pop_.Close();
                Fsm.SendEvent((int)StateEvent.Main);
            }
        }

        protected class ExitScene : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            public override void Enter()
            {
                CpUserSearchSceneFsm fsm = Owner as CpUserSearchSceneFsm;
                fsm.PlaySE(CpSoundEnum.kCancelSoundId);
                fsm.SceneTitleBinderScript.Close();
                // The scene change to "Other" waits until the fade-out finishes.
                fsm.FadeOut(() => { fsm.ChangeScene("Other"); });
            }

            public override void Exit()
            {
            }
        }
        #region parameter静的変数
        /// <summary>
        /// サーチユーザー画面の状態を表すEventEnum
        /// </summary>
        private enum StateEvent
        {
            Finished = -100,
            /// <summary>
            /// Values are cast to int for SendEvent and AddTransition; ListSort, UserDetail and
            /// UserIdCopy follow Main as 2, 3 and 4.
            /// </summary>
            Main = 1,
            ListSort,
            UserDetail,
            UserIdCopy,
        }
        #endregion
        /// <summary>
        /// フォローユーザー一覧画面.
        /// リストビュー表示.
        /// フィルター並び替え可能.
        /// </summary>
        [Tooltip("ユーザーサーチUI")]
        [SerializeField]
        private CpUserSearch user_search_ui_base_ = null;

        /// <summary>
        /// タブの表示状態保持用.
        /// </summary>
        public int CurrentFeatureTabIndex
        {
            // Holds a FOLLOW_TAB_INDEX as an int; Initialize sets it to 0, and Main updates it on
            // each tab selection.
            get;
            set;
        }

        /// <summary>
        /// 選択中フォロー
        /// </summary>
        public FollowerInfo SelectedUser
        {
            get;
            set;
        }

        /// <summary>
        /// おすすめユーザーリスト
        /// </summary>
        public List<FollowerInfo> ReccomendedList
        {
            get;
            set;
        }

        /// <summary>
        /// 共闘ユーザーリスト
        /// </summary>
        public List<FollowerInfo> JoinedList
        {
            get;
            set;
        }

        /// <summary>
        /// ユーザーサーチUIリソース
        /// </summary>
        public CpUserSearch FollowListUIBase
        {
            // Prefab that Initialize clones into FollowListUi.
            get { return user_search_ui_base_; }
        }

        /// <summary>
        /// ユーザーサーチUIインスタンス
        /// </summary>
        public CpUserSearch FollowListUi
        {
            get;
            set;
        }

        /// <summary>
        /// ポップアップS1
        /// </summary>
        public CpCommonPopS1Btn CommonPopupS1UI
        {
            get;
            set;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            CpGameMain game_main = GetGameMain();
            // Setting the flag on destroy makes Main rebuild the list view the next time this
            // scene is entered.
            game_main.FollowUpdateListFlg = true;
            user_search_ui_base_ = null;
        }
        /// <summary>
        /// ステートテーブルを作成
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            // Each side state leads back only to Main, and only Main can reach ExitScene, through
            // Finished.
            state_machine_.AddTransition<Initialize, Main>((int)StateEvent.Main);
            state_machine_.AddTransition<Main, UserDetail>((int)StateEvent.UserDetail);
            state_machine_.AddTransition<Main, SortPopup>((int)StateEvent.ListSort);
            state_machine_.AddTransition<Main, Copy>((int)StateEvent.UserIdCopy);

            state_machine_.AddTransition<UserDetail, Main>((int)StateEvent.Main);
            state_machine_.AddTransition<SortPopup, Main>((int)StateEvent.Main);
            state_machine_.AddTransition<Copy, Main>((int)StateEvent.Main);

            state_machine_.AddTransition<Main, ExitScene>((int)StateEvent.Finished);
            state_machine_.SetStartState<Initialize>();
        }

        protected override float GetCanvasDepth()
        {
            return 5f;
        }
    }
}
