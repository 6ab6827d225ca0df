/*
 * Checks on entry whether the server reports an unfinished quest, then offers to resume it,
 * retires it or leaves. A state machine registered in InitStateTableImpl_ drives the flow.
 * Initialize shows loading, GetQuestInfo routes by result code, SelectQuestResume asks the user,
 * QuestRetire and LoadUserData call the server, and NextScene either pushes the reconnection scene
 * or pops this one. The states share data only through the owner's properties QuestInfoResponse,
 * PhotonServerData, NextSceneName and SceneParameter. ApiError shows a message and restarts at
 * GetQuestInfo.
 */
using System;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpQuestBreakCheckScene : CpSceneBaseWithTitlePanelFsm
    {
        /// <summary>
        /// Options read from StartParameter. The constructor defaults make an absent parameter
        /// behave as BackToHomeScene true with a callback that does nothing.
        /// </summary>
        public class CpSceneParameter
        {
            public CpSceneParameter()
            {
                this.CompleteCallback = (bool _) => { };
                this.BackToHomeScene = true;
            }

            public bool BackToHomeScene { get; set; }
            /// <summary>
            /// NextScene invokes this with true only when the next scene is Home, then replaces it
            /// with a no-op so a second NextScene entry cannot report twice.
            /// </summary>
            public System.Action<bool> CompleteCallback { get; set; }
        }

        /// <summary>
        /// The state an event leads to depends on the current state's registered pairs. For
        /// example, NextScene sent from GetQuestInfo goes straight to the NextScene state, but sent
        /// from QuestRetire it goes to LoadUserData first.
        /// </summary>
        private enum StateEvent : int
        {
            Finished = 0,
            GetQuestInfo = 1,
            SelectQuestResume = 2,
            QuestRetire = 3,
            ApiError = 4,
            LoadUserData = 5,
            NextScene = 6,
        }

        public CpSceneParameter SceneParameter { get; set; }

        public GetQuestInfoResponse QuestInfoResponse { get; set; }
        public PhotonServerData PhotonServerData { get; set; }

        protected override void InitStateTableImpl_()
        {
            // Initialize sends Finished at once, so the quest info request starts right after the
            // loading screen appears.
            AddTransition<Initialize, GetQuestInfo>((int)StateEvent.Finished);

            AddTransition<GetQuestInfo, SelectQuestResume>((int)CpQuestBreakCheckScene.StateEvent.SelectQuestResume);
            AddTransition<GetQuestInfo, QuestRetire>((int)CpQuestBreakCheckScene.StateEvent.QuestRetire);
            // Used for the result codes that return home, skipping the user data reload.
            AddTransition<GetQuestInfo, NextScene>((int)CpQuestBreakCheckScene.StateEvent.NextScene);
            AddTransition<GetQuestInfo, ApiError>((int)CpQuestBreakCheckScene.StateEvent.ApiError);

            AddTransition<SelectQuestResume, QuestRetire>((int)CpQuestBreakCheckScene.StateEvent.QuestRetire);
            // Resume goes through LoadUserData, so user data is reloaded before the reconnection
            // scene is pushed.
            AddTransition<SelectQuestResume, LoadUserData>((int)CpQuestBreakCheckScene.StateEvent.NextScene);

            AddTransition<QuestRetire, LoadUserData>((int)CpQuestBreakCheckScene.StateEvent.NextScene);
            AddTransition<QuestRetire, ApiError>((int)CpQuestBreakCheckScene.StateEvent.ApiError);

            AddTransition<LoadUserData, NextScene>((int)CpQuestBreakCheckScene.StateEvent.NextScene);
            AddTransition<LoadUserData, ApiError>((int)CpQuestBreakCheckScene.StateEvent.ApiError);

            AddTransition<NextScene, QuestRetire>((int)CpQuestBreakCheckScene.StateEvent.QuestRetire);

            // Finished from ApiError re-enters GetQuestInfo, so each error dismissal retries the
            // whole check.
            AddTransition<ApiError, GetQuestInfo>((int)StateEvent.Finished);

            this.SetStartState<Initialize>();
        }

        private static readonly string kSceneNameHome = "Home";
        /// <summary>
        /// NextScene compares NextSceneName with this value to choose between pushing a scene and
        /// popping this one.
        /// </summary>
        private static readonly string kSceneNameFieldReconnection = "ConnectPhoton";

        public string NextSceneName { get; set; }

        private class Initialize : StateBase
        {
            public override void Enter()
            {
                CpQuestBreakCheckScene sceneFsm = this.Owner as CpQuestBreakCheckScene;
                // Falls back to defaults when the start parameter is null or of another type.
                sceneFsm.SceneParameter = (sceneFsm.StartParameter as CpQuestBreakCheckScene.CpSceneParameter) ?? new CpSceneParameter();

                sceneFsm.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Opaque, CpCommonLoading.CpStateTextType.Loading);
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        private class GetQuestInfo : StateBase
        {
            public override void Enter()
            {
                // Kept in fields because OnGetQuestInfoResponse runs later as a callback and needs
                // both.
                fsm_ = this.Owner as CpQuestBreakCheckScene;
                game_main_ = fsm_.GetGameMain();

                fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Opaque, CpCommonLoading.CpStateTextType.Loading);
     
                GenericClient<GetQuestInfoRequest, GetQuestInfoResponse>.DoRequest(
                    (request) => { },
                    this.OnGetQuestInfoResponse, true);
            }
        
            public void OnGetQuestInfoResponse(GetQuestInfoResponse response)
            {
                fsm_.GetCommonLoading().Hide();
                // Stored before branching, because QuestRetire reads quest_status_id and NextScene
                // reads faith_flg from it.
                fsm_.QuestInfoResponse = response; 

                if (response.result == (int)CpStandardDef.APIResult.RES_ALLRIGHT)
                {
                    WorldDungeonTable.WorldDungeonData data = game_main_.MasterData.GetWorldDungeonData(response.world_dungeon_id);
                    // Event-category quests are retired without offering to resume.
                    if (data.CategoryType == (int)EnumDefine.QUEST_AREA_CATEGORY_TYPE.EVENT)
                    {
                        Fsm.SendEvent((int)CpQuestBreakCheckScene.StateEvent.QuestRetire);
                    }
                    else
                    {
                        // Resuming needs the server the quest ran on. If its id is not in the
                        // login server list, the quest is retired instead.
                        fsm_.PhotonServerData = this.GetPhotonServerData(response.server);
                        if (fsm_.PhotonServerData == null)
                        {
                            Fsm.SendEvent((int)CpQuestBreakCheckScene.StateEvent.QuestRetire);
                        }
                        else
                        {
                            Fsm.SendEvent((int)CpQuestBreakCheckScene.StateEvent.SelectQuestResume);
                        }
                    }
                }
                else if (response.result == (int)CpStandardDef.APIResult.RES_NOTQUIZ_OR_STAMINA)
                {
                    // The NextScene state pops this scene, since the name is Home.
                    fsm_.NextSceneName = kSceneNameHome;
                    Fsm.SendEvent((int)CpQuestBreakCheckScene.StateEvent.NextScene);
                }
                else if (response.result == (int)CpStandardDef.APIResult.RES_INITIATIVE_TIMEUP)
                {
                    // The popup waits for OK before leaving for Home.
                    fsm_.ShowCommonPopS1Btn(response.detail, () =>
                    {
                        fsm_.NextSceneName = kSceneNameHome;
                        Fsm.SendEvent((int)CpQuestBreakCheckScene.StateEvent.NextScene);
                    }, "ＯＫ");
                }
                else if ((response.result == (int)CpStandardDef.APIResult.RES_CHECK_FAITH) ||
                         (response.result == (int)CpStandardDef.APIResult.RES_QUEST_INVALID_USER) ||
                         (response.result == (int)CpStandardDef.APIResult.RES_QUEST_INVALID_OTHER))
                {
                    // These codes show the server's message, then retire the quest once it is
                    // dismissed.
                    fsm_.ShowCommonPopS1Btn(response.detail, () =>
                    {
                        Fsm.SendEvent((int)CpQuestBreakCheckScene.StateEvent.QuestRetire);
                    }, "ＯＫ");
                }
                else
                {
                    // The detail text travels as the transition parameter, and ApiError displays
                    // it.
                    Fsm.SendEvent((int)CpQuestBreakCheckScene.StateEvent.ApiError, response.detail);
                }
            }

            private PhotonServerData GetPhotonServerData(string server_id)
            {
                // List.Find returns null when no entry matches, which the caller treats as a
                // reason to retire.
                return game_main_.GameLoginInfo.PhotonServerList.Find(data => data.server_id == server_id);
            }

            private CpQuestBreakCheckScene fsm_;
            private CpGameMain game_main_;
        }

        private class QuestRetire : StateBase
        {
            public override void Enter()
            {           
                CpQuestBreakCheckScene sceneFsm = this.Owner as CpQuestBreakCheckScene;

                sceneFsm.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Opaque, CpCommonLoading.CpStateTextType.Loading);
                GenericClient<QuestRetireRequest, QuestRetireResponse>.DoRequest(
                    (request) =>
                    {
                        // QuestInfoResponse is set by GetQuestInfo's response handler before any
                        // event that can lead here.
                        request.quest_status_id = sceneFsm.QuestInfoResponse.quest_status_id;
                    },
                    (response) =>
                    {
                        sceneFsm.GetCommonLoading().Hide();

                        if ((CpStandardDef.APIResult)response.result != CpStandardDef.APIResult.RES_ALLRIGHT)
                        {
                            Fsm.SendEvent((int)CpQuestBreakCheckScene.StateEvent.ApiError, response.detail);
                        }
                        else
                        {
                            // The NextScene event goes to LoadUserData, then to the NextScene
                            // state, which pops because the name is Home.
                            sceneFsm.NextSceneName = kSceneNameHome;
                            Fsm.SendEvent((int)CpQuestBreakCheckScene.StateEvent.NextScene);
                        }
                    }, true);
            }
        }

        private class SelectQuestResume : StateBase
        {
            private string next_scene_name_ = string.Empty;

            public override void Enter()
            {
                CpQuestBreakCheckScene sceneFsm = this.Owner as CpQuestBreakCheckScene;
                CpGameMain gameMain = sceneFsm.GetGameMain();

                if(string.IsNullOrEmpty(next_scene_name_) == true)
                {
                    next_scene_name_ = string.Empty;
                }

                // Two-button prompt. The first callback resumes the quest and the second retires
                // it, and each sets BattleSceneInfo.IsResume to match.
                sceneFsm.ShowCommonPopS2Btn(
                    TextTablePeer.GetText(TextTablePeer.KEY.QUEST_BREAK_CHECK_TITLE),
                    TextTablePeer.GetText(TextTablePeer.KEY.QUEST_BREAK_CHECK_BODY),
                    () =>
                    {
                        gameMain.BattleSceneInfo.IsResume = true;
                        // Hands the quest info to the battle side before reconnecting.
                        gameMain.BattleSceneInfo.SetQuestInfoResponse(sceneFsm.QuestInfoResponse, gameMain.UserInfo);

                        // The resume path is the only place that sets the reconnection name, so it
                        // alone leads to the push in NextScene.
                        sceneFsm.NextSceneName = kSceneNameFieldReconnection;
                        Fsm.SendEvent((int)CpQuestBreakCheckScene.StateEvent.NextScene);
                    },
                    () =>
                    {
                        gameMain.BattleSceneInfo.IsResume = false;
                        Fsm.SendEvent((int)CpQuestBreakCheckScene.StateEvent.QuestRetire);
                    },
                    TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10002),
                    TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10003), false, false);
            }
        }

        private class LoadUserData : StateBase
        {
            public override void Enter()
            {
                CpQuestBreakCheckScene sceneFsm = this.Owner as CpQuestBreakCheckScene;

                sceneFsm.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Opaque, CpCommonLoading.CpStateTextType.Loading);
                // The callback reports success and a message. On failure the message becomes
                // ApiError's popup text.
                sceneFsm.RequestForceLoad((is_success, message) =>
                {
                    sceneFsm.GetCommonLoading().Hide();
                    if (!is_success)
                    {
                        Fsm.SendEvent((int)StateEvent.ApiError, message);
                    }
                    else
                    {
                        Fsm.SendEvent((int)StateEvent.NextScene);
                    }
                });
            }
        }

        private class NextScene : StateBase
        {
            public override void Enter()
            {
                CpQuestBreakCheckScene sceneFsm = this.Owner as CpQuestBreakCheckScene;
                CpGameMain gameMain = sceneFsm.GetGameMain();

                // Every path that does not choose resume sets Home, which falls through to the pop
                // branch.
                if (sceneFsm.NextSceneName == kSceneNameFieldReconnection)
                {
                    // Copies the server found in GetQuestInfo into UserInfo so the reconnection
                    // scene uses it.
                    if(sceneFsm.PhotonServerData != null)
                    {
                        gameMain.UserInfo.PhotonServerNo = sceneFsm.PhotonServerData.no;
                        gameMain.UserInfo.PhotonServerId = sceneFsm.PhotonServerData.server_id;
                        gameMain.UserInfo.PhotonServerName = sceneFsm.PhotonServerData.name;
                    }

                    sceneFsm.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Opaque, CpCommonLoading.CpStateTextType.Loading);

                    CpConnectPhotonSceneFsm.CpConnectPhotonParamater param = new CpConnectPhotonSceneFsm.CpConnectPhotonParamater();

                    // A faith_flg equal to TRUE selects SoloReconnect. Any other value selects
                    // Reconnect.
                    param.NextState = (sceneFsm.QuestInfoResponse.faith_flg == (int)CpStandardDef.FAITH_FLAG.TRUE)
                        ? CpConnectPhotonSceneFsm.NEXT_STATE.SoloReconnect : CpConnectPhotonSceneFsm.NEXT_STATE.Reconnect;

                    // Passes the caller's choice on to the reconnection scene.
                    param.BackToHomeScene = sceneFsm.SceneParameter.BackToHomeScene;
                    // When the pushed reconnection scene ends, the quest is retired from here.
                    // That needs a NextScene to QuestRetire transition, which InitStateTableImpl_
                    // registers.
                    param.EndCallback = (v) => Fsm.SendEvent((int)(CpQuestBreakCheckScene.StateEvent.QuestRetire));

                    // Unlike the else branch, this scene does not pop itself here, so its state
                    // machine can still receive QuestRetire through EndCallback.
                    sceneFsm.PushScene(kSceneNameFieldReconnection, param, false);

                }else{
                    // For Home, this scene removes itself.
                    sceneFsm.PopScene();
                }

                // Reports false for reconnection and true for Home. Trace: resume sends false,
                // EndCallback leads to QuestRetire, then LoadUserData, then NextScene with Home.
                // That second entry calls the no-op set below, so the caller hears only once.
                sceneFsm.SceneParameter.CompleteCallback(sceneFsm.NextSceneName == kSceneNameHome);
                sceneFsm.SceneParameter.CompleteCallback = (bool _) => { };
            }
        }

        private class ApiError : StateBase
        {
            public override void Enter()
            {
                CpQuestBreakCheckScene sceneFsm = this.Owner as CpQuestBreakCheckScene;

                sceneFsm.ShowCommonPopS1Btn(
                    (Fsm.TransitionParameter as string) ?? sceneFsm.GetNetworkErrMsg(), () =>
                    {
                        // Finished is routed back to GetQuestInfo, which retries the check.
                        Fsm.SendEvent((int)StateEvent.Finished);
                    }, "ＯＫ");
            }
        }
    }
}
