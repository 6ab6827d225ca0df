/*
 * Fetches the notice popup entry for a category and runs the action it names, then ends by popping
 * itself and reporting how it finished. Initialize validates the start parameter.
 * GetNoticePopupData requests the list and keeps its first entry. CheckActionType then pushes the
 * information detail scene, pushes the job release scene, or finishes straight away. Every route
 * ends in Exit, which reads the shared CompleteType to decide between calling the completion
 * callback directly and first waiting to pop this scene. Missing parameters, negative categories
 * and request errors all reach Exit with CompleteType at POP_SCENE, its default value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpNoticePopupScene : CpSceneBaseWithTitlePanelFsm
    {
        public class CpSceneStartParameter
        {
            /// <summary>
            /// -1 means "not set". Initialize treats any negative id as invalid and exits without a
            /// request.
            /// </summary>
            private int category_id_ = -1;
            public int CategoryId
            {
                get { return category_id_; }
                set { category_id_ = value; }
            }

            /// <summary>
            /// Receives the final CompleteType. Exit calls it once, then clears it.
            /// </summary>
            public Action<COMPLETE_TYPE> CompleteCallback { get; set; }
        }

        /// <summary>
        /// POP_SCENE: Exit pops this scene, then calls the callback. START_SCENE: Exit calls the
        /// callback and leaves popping to it.
        /// </summary>
        public enum COMPLETE_TYPE
        {
            POP_SCENE,
            START_SCENE,
        }

        /// <summary>
        /// 画面起動パラメーター.
        /// </summary>
        public CpSceneStartParameter SceneStartParameter { get; set; }
        /// <summary>
        /// 告知ポップアップデータ.
        /// </summary>
        public NoticePopupData NoticePopupData { get; set; }
        /// <summary>
        /// 終了時タイプ.
        /// </summary>
        public COMPLETE_TYPE CompleteType { get; set; }

        /// <summary>
        /// Finished advances through the normal path, and from CheckActionType onward it also leads
        /// to Exit. Exit is sent only by the two early failure states.
        /// </summary>
        enum StateEvent
        {
            Finished = 0,
            InformationDetail,
            JobQuestRelease,
            Exit,
        }

        protected override void InitStateTableImpl_()
        {
            this.AddTransition<Initialize, GetNoticePopupData>((int)StateEvent.Finished);
            this.AddTransition<Initialize, Exit>((int)StateEvent.Exit);          
            this.AddTransition<GetNoticePopupData, CheckActionType>((int)StateEvent.Finished);
            this.AddTransition<GetNoticePopupData, Exit>((int)StateEvent.Exit); 
            this.AddTransition<CheckActionType, InformationDetail>((int)StateEvent.InformationDetail);
            this.AddTransition<CheckActionType, JobQuestRelease>((int)StateEvent.JobQuestRelease);
            this.AddTransition<CheckActionType, Exit>((int)StateEvent.Finished);
            this.AddTransition<InformationDetail, Exit>((int)StateEvent.Finished);
            this.AddTransition<JobQuestRelease, Exit>((int)StateEvent.Finished);
            this.SetStartState<Initialize>();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        class Initialize : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            public override void Enter()
            {
                CpNoticePopupScene scene = (CpNoticePopupScene)Owner;
                // With no start parameter, SceneStartParameter stays null, so Exit pops the scene
                // but has no callback to run.
                if (scene.StartParameter == null)
                {
                    scene.CompleteType = COMPLETE_TYPE.POP_SCENE;
                    Fsm.SendEvent((int)StateEvent.Exit);
                    return;
                }

                // The explicit cast throws InvalidCastException if the start parameter has another
                // type.
                scene.SceneStartParameter = (CpSceneStartParameter)scene.StartParameter;
                if (scene.SceneStartParameter.CategoryId < 0)
                {
                    scene.CompleteType = COMPLETE_TYPE.POP_SCENE;
                    Fsm.SendEvent((int)StateEvent.Exit);
                    return;
                }

                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        /// <summary>
        /// 告知ポップアップデータ取得
        /// </summary>
        class GetNoticePopupData : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            public override void Enter()
            {
                CpNoticePopupScene scene = (CpNoticePopupScene)Owner;
                scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                GenericClient<GetNoticePopupDataRequest, GetNoticePopupDataResponse>.DoRequest(
                    (GetNoticePopupDataRequest request) =>
                    {
                        request.category_id = scene.SceneStartParameter.CategoryId;
                    },
                    (GetNoticePopupDataResponse response) =>
                    {
                        scene.GetCommonLoading().Hide();
                        // A null response is treated as a network failure. Either error popup's OK
                        // leads to Exit with CompleteType unchanged.
                        if (response == null)
                        {
                            scene.ShowCommonPopS1Btn(scene.GetNetworkErrMsg(), () => { Fsm.SendEvent((int)StateEvent.Exit); }, "ＯＫ");
                        }
                        else if (response.result != 0)
                        {
                            scene.ShowCommonPopS1Btn(response.detail, () => { Fsm.SendEvent((int)StateEvent.Exit); }, "ＯＫ");
                        }
                        else
                        {
                            // Only the first entry is used. An empty list yields null, which
                            // CheckActionType treats as nothing to show.
                            scene.NoticePopupData = response.list.FirstOrDefault();
                            Fsm.SendEvent((int)StateEvent.Finished);
                        }
                    },
                    true);
            }
        }

        /// <summary>
        /// アクション種別チェック
        /// </summary>
        class CheckActionType : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            public override void Enter()
            {
                CpNoticePopupScene scene = (CpNoticePopupScene)Owner;
                if (scene.NoticePopupData == null)
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                    return;
                }

                // Values outside the two handled actions take the default branch and finish
                // without showing anything.
                switch ((EnumDefine.NOTICE_POPUP_ACTION_TYPE)scene.NoticePopupData.action_type)
                {
                    case EnumDefine.NOTICE_POPUP_ACTION_TYPE.INFORMATION_DETAIL:
                        Fsm.SendEvent((int)StateEvent.InformationDetail);
                        break;
                    case EnumDefine.NOTICE_POPUP_ACTION_TYPE.NEW_JOB_QUEST:
                        Fsm.SendEvent((int)StateEvent.JobQuestRelease);
                        break;
                    default:
                        Fsm.SendEvent((int)StateEvent.Finished);
                        break;
                }
            }
        }

        /// <summary>
        /// お知らせ詳細画面表示
        /// </summary>
        class InformationDetail : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            CpNoticePopupScene fsm_;
            public override void Enter()
            {
                fsm_ = (CpNoticePopupScene)Owner;

                CpInformationDetailScene.CpSceneStartParameter param = new CpInformationDetailScene.CpSceneStartParameter();
                // action_id is read as an information id here and as a world dungeon id in
                // JobQuestRelease.
                param.SelectedInformationId = fsm_.NoticePopupData.action_id;
                param.CompleteCallback = OnComplete_InformationDetail;
                fsm_.PushScene("InformationDetail", param);
            }

            void OnComplete_InformationDetail()
            {
                fsm_.CompleteType = COMPLETE_TYPE.POP_SCENE;
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        /// <summary>
        /// ジョブクエスト解放演出画面表示
        /// </summary>
        class JobQuestRelease : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            CpNoticePopupScene fsm_;
            public override void Enter()
            {
                fsm_ = (CpNoticePopupScene)Owner;

                JobReleaseSceneFsm.JobReleaseSceneFsmSceneParam param = new JobReleaseSceneFsm.JobReleaseSceneFsmSceneParam();
                param.WorldDungeonID = fsm_.NoticePopupData.action_id;
                param.UICamera = UnityEngine.Camera.main;
                param.Callback = OnClose_JobRelease;
                fsm_.PushScene("JobRelease", param);
            }

            /// <summary>
            /// 0 selects POP_SCENE and 1 selects START_SCENE. Any other value keeps the current
            /// CompleteType. Example: close_type 1 makes Exit call the callback without popping.
            /// </summary>
            void OnClose_JobRelease(int close_type)
            {
                if (close_type == 0)
                {
                    fsm_.CompleteType = COMPLETE_TYPE.POP_SCENE;
                }
                else if (close_type == 1)
                {
                    fsm_.CompleteType = COMPLETE_TYPE.START_SCENE;
                }

                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        class Exit : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            CpNoticePopupScene fsm_;
            public override void Enter()
            {
                fsm_ = (CpNoticePopupScene)Owner;

                if (fsm_.CompleteType == COMPLETE_TYPE.START_SCENE)
                {
                    DoSceneCallback();
                }
                else if (fsm_.CompleteType == COMPLETE_TYPE.POP_SCENE)
                {
                    // The pop runs in a coroutine because it must wait until this scene is on top.
                    fsm_.StartCoroutineCall(PopSceneCoroutine());
                }
            }

            /// <summary>
            /// Yields one frame per check until the top scene is a CpNoticePopupScene. The check is
            /// by type, not by instance. Only then does it pop and report.
            /// </summary>
            IEnumerator PopSceneCoroutine()
            {
                while (!(fsm_.GetGameMain().TopScene is CpNoticePopupScene))
                {
                    yield return null;
                }

                fsm_.PopScene();
                DoSceneCallback();
            }

            /// <summary>
            /// Nulling the callback after the call means it can run at most once, even if Exit is
            /// reached again.
            /// </summary>
            void DoSceneCallback()
            {
                if ((fsm_.SceneStartParameter != null)
                    && (fsm_.SceneStartParameter.CompleteCallback != null))
                {
                    fsm_.SceneStartParameter.CompleteCallback(fsm_.CompleteType);
                    fsm_.SceneStartParameter.CompleteCallback = null;
                }
            }
        }
    }
}
