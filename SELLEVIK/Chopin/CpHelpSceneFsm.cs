/*
 * Help scene that browses a tree of help entries. Initialize creates the title panel and moves to
 * Main, which instantiates the help list once and shows the entries whose parent is
 * CurrentParentHelpId. Clicking an entry with detail text opens its detail view, and clicking one
 * without detail text descends into its children. Back, from the key or the title button, climbs
 * one level, or at the top level fades out and changes to the "Other" scene. The click handler is
 * detached while a detail view is open or the list is reloading and attached again afterwards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ヘルプシーン
    /// </summary>
    public class CpHelpSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        #region prefab

        /// <summary>
        /// ヘルプUI参照
        /// </summary>
        [SerializeField]
        private CpHelpList help_list_ui_base_;

        #endregion

        /// <summary>
        /// インスタンス化したヘルプUI
        /// </summary>
        public CpHelpList HelpListUI { get; set; }

        /// <summary>
        /// 現在の親ヘルプID
        /// </summary>
        public int CurrentParentHelpId { get; set; }

        /// <summary>
        /// 表示しているヘルプの情報
        /// </summary>
        public List<HelpTable.HelpData> HelpDatas { get; set; }

        /// <summary>
        /// The table defines only Initialize to Main; leaving Main is done by ChangeScene, not by
        /// an event.
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            state_machine_.AddTransition<Initialize, Main>((int)StateEvent.Finished);

            state_machine_.SetStartState<Initialize>();
        }

        /// <summary>
        /// キャンバスに登録する深度を取得
        /// </summary>
        protected override float GetCanvasDepth()
        {
            return 5f;
        }

        // ↓ここから下にステート実装 ↓

        /// <summary>
        /// 状態
        /// </summary>
        enum StateEvent
        {
            /// <summary>
            /// Sent by Initialize when it finishes to move to Main.
            /// </summary>
            Finished,
            Back,
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected class Initialize : CpSceneBaseFsm.StateBase
        {
            /// <summary>
            /// 状態開始
            /// </summary>
            public override void Enter()
            {
                var scene = Owner as CpHelpSceneFsm;
                // The title panel must exist before Main calls ChangeTitlePanel and opens
                // SceneTitleBinderScript.
                scene.InstantiateTitlePanel();

                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        /// <summary>
        /// メイン
        /// </summary>
        protected class Main : CpSceneBaseFsm.StateBase
        {
            /// <summary>
            /// 自分のシーン
            /// </summary>
            CpHelpSceneFsm scene_;

            /// <summary>
            /// ヘルプ画面終了フラグ
            /// </summary>
            bool finish_help_;

            /// <summary>
            /// 状態開始
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpHelpSceneFsm;

                scene_.ChangeTitlePanel("ヘルプ");

                // The hardware back key is routed to the same handler as the title back button.
                scene_.SetOnPressBackKeyCallback(OnBackEvent);

                // The help list is instantiated once per scene and reused whenever Main is entered
                // again.
                if (scene_.HelpListUI == null)
                {
                    scene_.HelpListUI = GameObject.Instantiate(scene_.help_list_ui_base_.gameObject).GetComponent<CpHelpList>();
                    scene_.Canvas.AddUI(scene_.HelpListUI.gameObject);
                }
                // Removing before adding keeps exactly one subscription, however many times this
                // runs.
                scene_.HelpListUI.OnClickHelpEvent -= OnClickHelp;
                scene_.HelpListUI.OnClickHelpEvent += OnClickHelp;
                scene_.SceneTitleBinderScript.Open();
                // The list is filled only after the fade-in completes, and not at all if back was
                // pressed during the fade.
                scene_.FadeIn(() =>
                {
                    if (!finish_help_)
                    {
                        Setup();
                    }
                }, false);
            }

            /// <summary>
            /// 状態終了
            /// </summary>
            public override void Exit()
            {
                scene_.SetOnPressBackKeyCallback(null);
                scene_.ButtonEventBinderTitle.onclick_delegater_ -= OnClickBack;
                scene_.HelpListUI.OnClickHelpEvent -= OnClickHelp;
            }

            /// <summary>
            /// ヘルプのセットアップを行う
            /// </summary>
            void Setup()
            {
                // Reloads the entries for the current level and reopens the list; the click
                // handler is attached again because OnClickHelp removed it.
                scene_.HelpDatas = HelpTablePeer.GetByParrentId(scene_.CurrentParentHelpId);
                scene_.HelpListUI.SetUp(scene_.HelpDatas);
                scene_.HelpListUI.Open();
                scene_.HelpListUI.OnClickHelpEvent -= OnClickHelp;
                scene_.HelpListUI.OnClickHelpEvent += OnClickHelp;
            }

            /// <summary>
            /// ヘルプをクリックした時の処理
            /// </summary>
            /// <param name="clicked_help"></param>
            void OnClickHelp(HelpTable.HelpData clicked_help)
            {
                // Detached first so no further click is handled while a detail view is open or the
                // list is being rebuilt; Setup or OnClickCloseDetail attaches it again.
                scene_.HelpListUI.OnClickHelpEvent -= OnClickHelp;
                // An entry with detail text is a leaf and opens its detail through the help key
                // cast from HelpId; otherwise the entry becomes the new parent level.
                if (!string.IsNullOrEmpty(clicked_help.HelpDetail))
                {
                    scene_.ShowHelpDetail((HelpTablePeer.KEY)clicked_help.HelpId, OnClickCloseDetail, false);
                }
                else
                {
                    scene_.PlaySE(CpSoundEnum.kOkSoundId);
                    scene_.CurrentParentHelpId = clicked_help.HelpId;
                    scene_.HelpListUI.Close();
                    Setup();
                }
            }

            /// <summary>
            /// ヘルプ詳細を閉じた時の処理
            /// </summary>
            void OnClickCloseDetail()
            {
                // Attached again once the detail view closes, so clicks on the list work again.
                scene_.HelpListUI.OnClickHelpEvent -= OnClickHelp;
                scene_.HelpListUI.OnClickHelpEvent += OnClickHelp;
            }

            /// <summary>
            /// バックキー押下時に呼び出されるイベント
            /// </summary>
            void OnBackEvent()
            {
                OnClickBack(null);
            }

            /// <summary>
            /// ボタンイベント戻る
            /// </summary>
            /// <param name="target"></param>
            void OnClickBack(GameObject target)
            {
                // The level counts as top when it is empty or its first entry has ParentHelpId
                // below 1; for example a first entry with ParentHelpId 12 instead looks up entry
                // 12 and moves to that entry's parent.
                if (scene_.HelpDatas.Count <= 0 || scene_.HelpDatas[0].ParentHelpId < 1)
                {
                    scene_.SetOnPressBackKeyCallback(null);
                    scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                    // Set so a fade-in callback still pending does not rebuild the list after
                    // leaving has started.
                    finish_help_ = true;

                    scene_.SceneTitleBinderScript.Close();
                    scene_.FadeOut(() =>
                    {
                        scene_.ChangeScene("Other");
                    }, false);
                }
                else
                {
                    scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                    // Only the first entry's parent is used, which relies on every entry at this
                    // level sharing the same parent.
                    var table_data = HelpTablePeer.GetData(scene_.HelpDatas[0].ParentHelpId);
                    scene_.CurrentParentHelpId = table_data.ParentHelpId;
                    scene_.HelpListUI.Close();
                    Setup();
                }
            }
        }

    }
}
