/*
 * Shows a popup warning that the player holds too much equipment and sends the player on to the
 * blacksmith, the sell screen or the shop. Initialize reads the start parameter, builds the popup
 * from the serialized prefab, adds it to the foreground canvas and hides it, then fires Finished
 * to enter Main. Main subscribes to the popup's three button events, fills in the current
 * equipment count and the limit, and opens the popup. Each button closes the popup and fades out
 * into another scene. Exit closes the popup, pops this scene and then runs the caller's completion
 * callback.
 */
using System;
using SELLEVIK.Chopin.Graphic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 装備品所持数オーバー画面シーンFSM
    /// </summary>
    public class CpEquipmentPossessionOverScene : CpSceneBaseWithTitlePanelFsm
    {
        /// <summary>
        /// シーン開始時のパラメータ
        /// </summary>
        public class CpSceneStartParameter
        {
            /// <summary>
            /// Exit runs this after PopScene and then sets it to null, so each parameter object
            /// fires its callback at most once.
            /// </summary>
            public Action CompleteCallback { get; set; }
        }

        /// <summary>
        /// 装備品所持数オーバーポップアップ
        /// </summary>
        [Tooltip("装備品所持数オーバーポップアップ")]
        [SerializeField]
        CpOverEquipAlert equip_over_alert_ui_base_;

        /// <summary>
        /// シーン開始時のパラメータを返します。
        /// </summary>
        public CpSceneStartParameter SceneStartParameter { get; set; }

        /// <summary>
        /// 装備品所持数オーバーポップアップ
        /// </summary>
        public CpOverEquipAlert EquipmentPossessionOverUi { get; set; }

        /// <summary>
        /// 終了処理
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Only the prefab reference is cleared here; the popup instance held in
            // EquipmentPossessionOverUi is left as is.
            this.equip_over_alert_ui_base_ = null;
        }

        /// <summary>
        /// StateMachine初期化
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            // Initialize sends Finished at the end of its Enter, so Main starts right after
            // initialization.
            this.AddTransition<Initialize, Main>((int)StateEvent.Finished);

            this.AddTransition<Main, Exit>((int)StateEvent.Finished);
            // Main moves to Exit on Finished and also on event -100, so both paths close the popup
            // and run the completion callback.
            this.AddTransition<Main, Exit>(-100);

            this.SetStartState<Initialize>();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        class Initialize : StateBase
        {
            public override void Enter()
            {
                var fsm = (this.Owner as CpEquipmentPossessionOverScene);

                // If StartParameter is null, SceneStartParameter keeps its current value; if it is
                // some other type, the cast below throws.
                if (fsm.StartParameter != null)
                {
                    fsm.SceneStartParameter = (CpEquipmentPossessionOverScene.CpSceneStartParameter)fsm.StartParameter;
                }

                // The popup is built only once and reused after that. The Close call hides it so
                // that Main's Open is what shows it.
                if (fsm.EquipmentPossessionOverUi == null)
                {
                    fsm.EquipmentPossessionOverUi = Instantiate<CpOverEquipAlert>(fsm.equip_over_alert_ui_base_);
                    fsm.AddForeGroundCanvas(fsm.EquipmentPossessionOverUi);
                }
                fsm.EquipmentPossessionOverUi.Close();

                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        /// <summary>
        /// メイン処理
        /// </summary>
        class Main : StateBase
        {
            CpEquipmentPossessionOverScene fsm_;

            public override void Enter()
            {
                fsm_ = (this.Owner as CpEquipmentPossessionOverScene);

                var master = fsm_.GetGameMain();
                // Main subscribes these three handlers on every Enter and unsubscribes the same
                // three in Exit. This keeps one subscription per handler for each visit to Main.
                fsm_.EquipmentPossessionOverUi.OnClickBlackSmithEvent += this.OnClick_BlackSmithEvent;
                fsm_.EquipmentPossessionOverUi.OnClickSellItemEvent += this.OnClick_SellItemEvent;
                fsm_.EquipmentPossessionOverUi.OnClickShopEvent += this.OnClick_ShopEvent;

                // The count and the limit are read again on every Enter, so the popup shows the
                // user info as it is at that moment.
                fsm_.EquipmentPossessionOverUi.SetUp(
                       master.UserInfo.EquipmentContainer.EquipmentCount,
                       master.UserInfo.MaxEquipmentCount
                     );

                // Open is called only when the popup is not open yet, so it is never opened twice.
                if (!fsm_.EquipmentPossessionOverUi.IsOpened)
                {
                    fsm_.EquipmentPossessionOverUi.Open();
                }
            }

            public override void Exit()
            {
                if (fsm_.EquipmentPossessionOverUi != null)
                {
                    // 必ずここでリスナー登録解除して、Close処理が終わった時点に登録してると値がおかしくなります！
                    fsm_.EquipmentPossessionOverUi.OnClickBlackSmithEvent -= this.OnClick_BlackSmithEvent;
                    fsm_.EquipmentPossessionOverUi.OnClickSellItemEvent -= this.OnClick_SellItemEvent;
                    fsm_.EquipmentPossessionOverUi.OnClickShopEvent -= this.OnClick_ShopEvent;
                }
            }

            void OnClick_BlackSmithEvent()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                fsm_.EquipmentPossessionOverUi.Close();
                // The next scene starts in the fade-out callback. This handler sends no Finished
                // event, so the Exit state and its completion callback do not run.
                fsm_.FadeOut
                (
                    () => { fsm_.StartScene("BlacksmithMenu", null); },
                    false
                );
            }

            void OnClick_SellItemEvent()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                fsm_.EquipmentPossessionOverUi.Close();
                fsm_.FadeOut
                (
                    () =>
                    {
                        // The scene opened is BlacksmithMenu, with SellItem passed as its next
                        // scene, rather than the sell screen directly.
                        var param = new CpBlacksmithMenuSceneFsm.SceneParam() { next_scene_name = "SellItem" };
                        fsm_.StartScene("BlacksmithMenu", param);
                    },
                     false
                );
            }

            void OnClick_CloseEvent()
            {
                fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
                Fsm.SendEvent((int)StateEvent.Finished);
            }

            /// <summary>
            /// ショップ画面へ遷移
            /// </summary>
            void OnClick_ShopEvent()
            {
                fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
                fsm_.EquipmentPossessionOverUi.Close();

                fsm_.FadeOut
                (
                    () => { fsm_.StartScene("Shop", null); },
                    false
                );
            }
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        class Exit : StateBase
        {
            public override void Enter()
            {
                var fsm = (this.Owner as CpEquipmentPossessionOverScene);
                // PopScene and the callback run only after the popup has finished closing.
                fsm.EquipmentPossessionOverUi.Close(() =>
                {
                    fsm.PopScene();

                    if (fsm.SceneStartParameter != null && fsm.SceneStartParameter.CompleteCallback != null)
                    {
                        fsm.SceneStartParameter.CompleteCallback();
                        fsm.SceneStartParameter.CompleteCallback = null;
                    }


                });
            }
        }

        /// <summary>
        /// The values are cast to int for AddTransition and SendEvent. Finished is 0.
        /// </summary>
        enum StateEvent : int
        {
            Finished = 0,
            ApiError,
        };

    }
}//name space SELLEVIK.Chopin
