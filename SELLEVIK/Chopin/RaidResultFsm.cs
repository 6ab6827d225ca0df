/*
 * Scene state machine that shows a raid result popup. Initialize reads StartParameter as a
 * RaidResultParam. For ShowType Other it requests the detail from the server behind a loading
 * overlay; for QuestResult it uses the Response the caller supplied. Either way it sends Finished,
 * the only transition, which leads to Idle. Idle instantiates, sets up and opens the popup.
 * Closing through the popup or the back key plays the cancel sound, closes the popup, pops the
 * scene and then calls end_callback with true.
 */
using System;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using UniRx;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// レイドリザルトFSM
    /// </summary>
    public class RaidResultFsm : CpSceneBaseWithTitlePanelFsm
    {

        /// <summary>
        /// 表示タイプ
        /// </summary>
        public enum ShowType
        {
            QuestResult,
            Other
        }

        /// <summary>
        /// レイドリザルトパラメータ
        /// </summary>
        public class RaidResultParam
        {
            public int userRaidBossConditionId { get; set; }

            public ShowType ShowType { get; set; }

            public GetRaidSubjugateDetailResponse Response { get; set; }

            public System.Action<bool> end_callback;

            public RaidResultParam()
            {
                // Defaults to Other, so the result is fetched from the server unless the caller
                // picks QuestResult and supplies Response.
                ShowType = RaidResultFsm.ShowType.Other;
            }
        }

        /// <summary>
        /// ステートイベント
        /// </summary>
        private enum StateEvent
        {
            Finished = 0,
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected class Initialize : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            public override void Enter()
            {
                var fsm = Owner as RaidResultFsm;

                // StartParameter must be a RaidResultParam; anything else becomes null, and the
                // next line throws.
                fsm.Param = fsm.StartParameter as RaidResultParam;

                if (fsm.Param.ShowType == RaidResultFsm.ShowType.Other)
                {
                    // The transparent loading overlay stays up until the response arrives.
                    fsm.GetCommonLoading().Show( CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                    GenericClient<GetRaidSubjugateDetailRequest, GetRaidSubjugateDetailResponse>.DoRequest((request) =>
                    {
                        request.userRaidBossConditionId = fsm.Param.userRaidBossConditionId;
                    }, (response) =>
                    {
                        fsm.GetCommonLoading().Hide();

                        fsm.Response = response;
                        
                        // Idle is entered only after the response is stored, so its Setup always
                        // receives it.
                        Fsm.SendEvent((int)RaidResultFsm.StateEvent.Finished);
                    });
                }
                else
                {
                    fsm.Response = fsm.Param.Response;

                    // No request is made; the supplied Response moves straight on to Idle.
                    Fsm.SendEvent((int)RaidResultFsm.StateEvent.Finished);
                }
            }

        }

        /// <summary>
        /// 待機
        /// </summary>
        protected class Idle : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            public override void Enter()
            {
                var fsm = Owner as RaidResultFsm;

                fsm.RaidResultPopup = GameObject.Instantiate(Resources.Load<RaidResultPopup>("UI/Raid/RaidQuestResult"));
                fsm.RaidResultPopup.Setup(OnClose, fsm.GetGameMain().UserInfo, fsm.Response);
                fsm.AddForeGroundCanvas(fsm.RaidResultPopup);
                // The scroll view is enabled only after the open animation completes.
                fsm.RaidResultPopup.Open(() => { fsm.RaidResultPopup.SetScrollViewEnable(true); });

                // The back key runs the same close path as the popup.
                fsm.SetOnPressBackKeyCallback(OnClose, false);
            }

            private void OnClose()
            {
                var fsm = Owner as RaidResultFsm;

                fsm.PlaySE(CpSoundEnum.kCancelSoundId);
                // The scene is popped before end_callback runs.
                fsm.RaidResultPopup.Close(() => {
                    fsm.PopScene();
                    if (fsm.Param.end_callback != null)
                    {
                        fsm.Param.end_callback(true);
                    }
                });
            }
        }

        /// <summary>
        /// パラメータ取得
        /// </summary>
        private RaidResultParam Param { get; set; }

        /// <summary>
        /// レイドのリザルト取得レスポンス
        /// </summary>
        private GetRaidSubjugateDetailResponse Response { get; set; }

        /// <summary>
        /// レイドリザルトポップアップ
        /// </summary>
        private RaidResultPopup RaidResultPopup { get; set; }

        /// <summary>
        /// ステートテーブルを作成
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            // Finished is the only event, and it moves Initialize to Idle.
            AddTransition<Initialize, Idle>((int)StateEvent.Finished);

            SetStartState<Initialize>();
        }

        /// <summary>
        /// 破棄
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The popup is added to the foreground canvas, not created as a child of this object,
            // so it is destroyed here explicitly.
            if (this.RaidResultPopup != null)
            {
                GameObject.Destroy(this.RaidResultPopup.gameObject);
            }
        }
    }
}
