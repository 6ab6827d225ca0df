/*
 * Scene that shows a single help entry through a two-state machine. Initialize checks the start
 * parameter, and Main looks up the help data for its key, creates or reuses the CpHelpDetail
 * popup, then sets it up and opens it. Closing through either close button or the back key plays a
 * cancel sound and closes the popup. After the close finishes, it runs the caller's
 * CompleteCallback, clears the static NowOpened flag and pops the scene. NowOpened is shared by
 * all instances, and this class only ever sets it to false.
 */
using System;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ヘルプ詳細シーンクラス
    /// </summary>
    public class CpHelpDetailSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        /// <summary>
        /// シーンが表示されているかフラグ
        /// </summary>
        public static bool NowOpened = false;

        /// <summary>
        /// 通常ヘルプ
        /// </summary>
		[SerializeField]
		private CpHelpDetail help_detail_ui_base_;

        public CpHelpDetailSceneFsm()
            : base()
        {
        }

        /// <summary>
        /// スタートパラメーター
        /// </summary>
        public CpHelpDetailParam Parameter { get; set; }

        /// <summary>
        /// ヘルプ詳細UI
        /// </summary>
        public CpHelpDetail HelpDetailUI { get; set; }
        /// <summary>
        /// CompleteCallback defaults to an empty action, so Main can invoke it on close without a
        /// null check unless a caller assigns null.
        /// </summary>
        public class CpHelpDetailParam
        {
            public CpHelpDetailParam()
            {
                CompleteCallback = () => { };
            }

            /// <summary>
            /// ヘルプID
            /// </summary>
            public HelpTablePeer.KEY HelpKey { get; set; }

            /// <summary>
            /// 完了コールバック
            /// </summary>
            public Action CompleteCallback { get; set; }
        }


        /// <summary>
        /// ステートテーブル初期化
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            // 初期化
            // Initialize
            state_machine_.AddTransition<Initialize, Main>((int)StateEvent.Finished);

            // The only registered path is Initialize to Main, taken when Initialize sends
            // Finished.
            state_machine_.SetStartState<Initialize>();
        }

        /// <summary>
        /// ステート終了時次を指定
        /// </summary>
        enum StateEvent
        {
            Finished,
            Back,
        }
        /// <summary>
        /// UI描画深度の指定
        /// </summary>
        /// <returns></returns>
        protected override float GetCanvasDepth()
        {
            return 5f;
        }

        protected class Initialize : CpSceneBaseWithTitlePanelFsm.StateBase
        {
            /// <summary>
            /// Initialize initializer
            /// </summary>
            public Initialize() : base() { }

            /// <summary>
            /// Fsm enter event.
            /// </summary>
            public override void Enter()
            {
                var owner = (Owner as CpHelpDetailSceneFsm);
                // With no start parameter there is nothing to show, so the scene pops at once
                // instead of entering Main.
                if (Owner.StartParameter == null)
                {
                    NowOpened = false;
                    owner.PopScene();
                }
                else
                {
                    // A StartParameter of another type falls back to a default parameter, whose
                    // HelpKey is the default value of HelpTablePeer.KEY.
                    owner.Parameter = Owner.StartParameter as CpHelpDetailParam ?? new CpHelpDetailParam() ;
                    Fsm.SendEvent((int)StateEvent.Finished);
                }
            }
        }


		protected class Main : CpSceneBaseWithTitlePanelFsm.StateBase
		{
            /// <summary>
            /// Main initializer
            /// </summary>
            public Main() : base() { }

			private CpHelpDetailSceneFsm scene_;
            /// <summary>
            /// Fsm enter event.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpHelpDetailSceneFsm;
				var data = SELLEVIK.Chopin.HelpTablePeer.GetData(scene_.Parameter.HelpKey);

                // The popup is instantiated only once per scene and reused on later entries into
                // Main.
                if (scene_.HelpDetailUI == null)
                {
                    scene_.HelpDetailUI = Instantiate<CpHelpDetail>(scene_.help_detail_ui_base_);
                    scene_.AddForeGroundCanvas(scene_.HelpDetailUI);
                }
                // Removing the handler before adding it keeps it subscribed exactly once when Main
                // is entered again.
                scene_.HelpDetailUI.OnClickCloseEvent -= OnClickHelpDetail;
                scene_.HelpDetailUI.OnClickCloseEvent += OnClickHelpDetail;
                // The back key goes through the same close path as the buttons.
                scene_.SetOnPressBackKeyCallback(OnClickHelpDetail, false);
                // The calls run in this order on every entry, so a reused popup is filled with the
                // new entry before Open.
                scene_.HelpDetailUI.Closed();
                scene_.HelpDetailUI.SetUp(data);
                scene_.HelpDetailUI.Open();



            }

            /// <summary>
            /// Fsm exit event.
            /// </summary>
            public override void Exit()
            {
                // Exit detaches the back-key callback and the close handler so neither fires after
                // the state is left.
                scene_.SetOnPressBackKeyCallback(null, false);
                scene_.HelpDetailUI.OnClickCloseEvent -= OnClickHelpDetail;
            }

            private void OnClickHelpDetail()
            {
                // Presses while the popup's IsOpened is false are ignored.
                if (scene_.HelpDetailUI.IsOpened == false)
                {
                    return;
                }
                // The back-key callback is cleared before closing starts, so it cannot start a
                // second close.
                scene_.SetOnPressBackKeyCallback(null, false);
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);

                // The caller's callback runs after the close finishes and before the scene is
                // popped.
                scene_.HelpDetailUI.Close(() =>
                {
                    scene_.Parameter.CompleteCallback();
                    NowOpened = false;
                    scene_.PopScene();
                });
            }
        }

    }
}
