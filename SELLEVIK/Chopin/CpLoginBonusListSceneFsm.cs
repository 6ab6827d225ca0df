/*
 * Scene state machine for the login bonus list. Initialize creates the list UI once and a closed
 * title panel. GetLoginBonusInfo requests bonus data and keeps the total login days and the entry
 * whose lid is 2. List fills and opens the UI. A null or failed response goes to ApiError, which
 * shows a one-button popup. Its OK, like leaving the list, leads to EndScene, which fades out and
 * starts the "Other" scene. States move on only by sending Finished or Error, so the transition
 * table alone fixes the order.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpLoginBonusListSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        [Tooltip("ログインボーナスリストUI")]
        [SerializeField]
        private CpLoginBonusList logbo_list_ui_base_;

        /// <summary>
        /// Text put into the title panel when List is entered.
        /// </summary>
        public readonly string kSceneTitle = "ログインボーナス一覧";

        /// <summary>
        /// Runtime clone of logbo_list_ui_base_. It stays null until Initialize first runs, which
        /// lets a later entry into Initialize reuse it.
        /// </summary>
        public CpLoginBonusList LoginBonusListUi { get; set; }

        /// <summary>
        /// Written by GetLoginBonusInfo and read by List, so List relies on a successful response
        /// having been handled first.
        /// </summary>
        public LoginBonusInfo NormalLoginBonusInfo { get; set; }

        /// <summary>
        /// ApiError leaves only on Finished, which it sends after its popup's OK; an event a state
        /// has no entry for is not handled here.
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            AddTransition<Initialize, GetLoginBonusInfo>((int)StateEvent.Finished);
            AddTransition<GetLoginBonusInfo, List>((int)StateEvent.Finished);
            AddTransition<GetLoginBonusInfo, ApiError>((int)StateEvent.Error);
            AddTransition<ApiError, EndScene>((int)StateEvent.Finished);
            AddTransition<List, EndScene>((int)StateEvent.Finished);
            // Back is an outside event that also leaves the list; the code here never sends it.
            AddTransition<List, EndScene>((int)CpSceneBaseFsm.StateEvent.Back);

            SetStartState<Initialize>();
        }

        protected override float GetCanvasDepth()
        {
            return 5f;
        }

        /// <summary>
        /// These local events shadow the base enum names, so Back has to be taken from
        /// CpSceneBaseFsm.StateEvent explicitly.
        /// </summary>
        private enum StateEvent
        {
            Finished,
            Error,
        }

        protected class Initialize : StateBase
        {
            public override void Enter()
            {
                var self = Owner as CpLoginBonusListSceneFsm;

                if (self.LoginBonusListUi == null)
                {
                    // The clone goes onto the scene canvas straight away, and the null check keeps
                    // a second entry from making another copy.
                    self.LoginBonusListUi = Instantiate(self.logbo_list_ui_base_);
                    self.Canvas.AddUI(self.LoginBonusListUi.gameObject);
                }


                self.InstantiateTitlePanel();
                // The title panel starts closed; List opens it once the data is ready.
                self.SceneTitleBinderScript.Closed();
                Fsm.SendEvent((int)StateEvent.Finished);
            }

            public override void Exit()
            {
            }
        }

        protected class GetLoginBonusInfo : StateBase
        {
            private CpLoginBonusListSceneFsm fsm_;
            /// <summary>
            /// Bonus list entries are matched on lid, and only the entry with this id is shown.
            /// </summary>
            private readonly int kNormalLoginBonusId = 2;

            public override void Enter()
            {
                fsm_ = Owner as CpLoginBonusListSceneFsm;

                GenericClient<GetLoginBonusInfoRequest, GetLoginBonusInfoResponse>.DoRequest((request) =>
                { },
                                (response) =>
                                {
                                    OnResponse_GetLoginBonusInfo(response);
                                });
            }

            public override void Exit()
            {
            }

            private void OnResponse_GetLoginBonusInfo(GetLoginBonusInfoResponse response)
            {

                // A null response is handled the same way as a nonzero result code and leads to
                // ApiError.
                if (response == null || response.result != 0)
                {
                    Fsm.SendEvent((int)StateEvent.Error);
                }
                else
                {
                    // The total is kept on the shared user info, where List reads it back for the
                    // day label.
                    fsm_.GetGameMain().UserInfo.LoginDays = response.totalLoginDays;
                    // List.Find returns the first entry whose lid equals 2, or null when none
                    // matches.
                    fsm_.NormalLoginBonusInfo = response.loginBonusList.Find(delegate (LoginBonusInfo info)
                    {
                        return info.lid == kNormalLoginBonusId;
                    });
                    Fsm.SendEvent((int)StateEvent.Finished);
                }
            }
        }

        protected class ApiError : StateBase
        {
            private CpLoginBonusListSceneFsm fsm_;
            private CpCommonPopS1Btn popup_;

            public override void Enter()
            {
                fsm_ = Owner as CpLoginBonusListSceneFsm;

                // The popup is built only when none is cached; Exit destroys it and resets the
                // field, so each entry builds a fresh one.
                if (popup_ == null)
                {
                    popup_ = CpCommonPopS1Btn.Instantiate(fsm_.GetCommonPopS1Btn());
                    popup_.gameObject.name = "LoginBonusInfoError";
                    fsm_.AddForeGroundCanvas(popup_);
                }

                popup_.SetUp(fsm_.GetNetworkErrMsg(), "ＯＫ");
                // The handler added here is removed again in Exit.
                popup_.OnClickOkEvent += new Action(OnClick_PopupOkBtn);
                popup_.Open();
            }

            public override void Exit()
            {
                if (popup_ != null)
                {
                    popup_.OnClickOkEvent -= new Action(OnClick_PopupOkBtn);
                    Destroy(popup_.gameObject);
                    popup_ = null;
                }
            }

            private void OnClick_PopupOkBtn()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                // Finished is sent only from the close callback, so EndScene begins after the
                // popup has closed.
                popup_.Close(() =>
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                });
            }
        }

        protected class List : StateBase
        {
            private CpLoginBonusListSceneFsm fsm_;

            public override void Enter()
            {
                fsm_ = Owner as CpLoginBonusListSceneFsm;
                fsm_.ChangeTitlePanel(fsm_.kSceneTitle);
                // Skips Open when the title panel is already open.
                if (!fsm_.SceneTitleBinderScript.IsOpened)
                {
                    fsm_.SceneTitleBinderScript.Open();
                }
                fsm_.FadeIn();

                // Fills the list with the detail rows of the kept bonus entry and the login day
                // count stored by GetLoginBonusInfo.
                fsm_.LoginBonusListUi.SetUp(fsm_.NormalLoginBonusInfo.detailList, fsm_.GetGameMain().UserInfo.LoginDays);
                fsm_.LoginBonusListUi.Open();

                // The back handler is attached on Enter and detached on Exit, so it fires only
                // while the list state is active.
                fsm_.ButtonEventBinderTitle.onclick_delegater_ += new Action<GameObject>(OnClick_BackScene);
            }

            public override void Exit()
            {
                fsm_.ButtonEventBinderTitle.onclick_delegater_ -= OnClick_BackScene;
            }

            private void OnClick_BackScene(GameObject item)
            {
                fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
                // Finished here leads to EndScene, the same target as the outside Back event.
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        protected class EndScene : StateBase
        {
            public override void Enter()
            {
                var self = Owner as CpLoginBonusListSceneFsm;
                // The next scene starts only inside the fade-out completion callback.
                self.FadeOut(() =>
                {
                    self.StartScene("Other");
                });
            }
        }
    }
}
