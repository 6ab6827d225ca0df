/*
 * Runs the happy power flow as a state machine. Initialize reads the start parameter and server
 * time, GetHappyPowerData fetches the current status and computes the gem cost, and DetailPopup
 * shows the popup and routes its buttons. ConfirmUseGem asks before spending gems,
 * ExecuteHappyPower sends the invoke request and updates gems, the header and a local push, and
 * CloseDetailPopup closes the popup and pops the scene. The states share data only through the
 * scene's properties: HappyPowerData, ServerTime, UseGemNumber and the HappyPowerDetailPopup
 * instance. CloseScene lets other code tear the scene down directly without going through the
 * state table.
 */
using UnityEngine;
using System;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Core;
using Valvador.Push;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ハッピーパワーシーン
    /// </summary>
    public class CpHappyPowerScene : CpSceneBaseWithTitlePanelFsm
    {
        /// <summary>
        /// 用途
        /// </summary>
        public CpSceneStartParameter SceneParam { get; set; }
        /// <summary>
        /// データ
        /// </summary>
        public GetHappyPowerDataResponse HappyPowerData { get; set; }

        /// <summary>
        /// Assigned once in Initialize from CpServerTimeUpdater and then used for both the popup
        /// state and the gem cost.
        /// </summary>
        public long ServerTime { get; set; }
        /// <summary>
        /// 発動確認時の対象ジェム量
        /// </summary>
        public int UseGemNumber { get; set; }
        /// <summary>
        /// ステートイベント
        /// </summary>
        enum StateEvent
        {
            Finished,   //詳細ポップアップを閉じる
            Confirm,    //ジェム消費確認が必要（足りている）
            Execute,    //ジェム効果を発動する
            /// <summary>
            /// Sent by ExecuteHappyPower after a failed request to return to DetailPopup.
            /// </summary>
            Error
        }

        /// <summary>
        /// ハッピーパワー詳細ポップアップ
        /// </summary>
        public CpHappyPowerDetailPopup HappyPowerDetailPopup { get; set; }

        /// <summary>
        /// Template instantiated by DetailPopup the first time it is entered.
        /// </summary>
        [Tooltip("ハッピーボーナス詳細ポップアップ"), SerializeField]
        private CpHappyPowerDetailPopup happy_power_detail_popup_ui_base_;
        /// <summary>
        /// 状態遷移定義
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            // Initialize
            AddTransition<Initialize, GetHappyPowerData>((int)StateEvent.Finished);

            // GetHappyPowerData
            AddTransition<GetHappyPowerData, DetailPopup>((int)StateEvent.Finished);

            // DetailPopup
            // 発動
            AddTransition<DetailPopup, ExecuteHappyPower>((int)StateEvent.Execute);
            // ジェム確認
            AddTransition<DetailPopup, ConfirmUseGem>((int)StateEvent.Confirm);
            // ポップアップを閉じる
            AddTransition<DetailPopup, CloseDetailPopup>((int)StateEvent.Finished);

            // ConfirmUseGem
            // 発動
            AddTransition<ConfirmUseGem, ExecuteHappyPower>((int)StateEvent.Execute);
            // キャンセル
            AddTransition<ConfirmUseGem, DetailPopup>((int)StateEvent.Finished);

            // ExecuteHappyPower
            // ポップアップを閉じる
            AddTransition<ExecuteHappyPower, CloseDetailPopup>((int)StateEvent.Finished);
            // エラー
            AddTransition<ExecuteHappyPower, DetailPopup>((int)StateEvent.Error);

            // Back also closes the popup from DetailPopup; it is not one of this scene's StateEvent
            // values, so it can only be sent from outside this table.
            AddTransition<DetailPopup, CloseDetailPopup>((int)CpSceneBaseFsm.StateEvent.Back);

            // Destroy moves any state to SceneDestroy, which does nothing on Enter.
            AddAnyTransition<SceneDestroy>((int)CpSceneBaseFsm.StateEvent.Destroy);

            SetStartState<Initialize>();
        }

        /// <summary>
        /// キャンバスに登録する深度を取得
        /// </summary>
        protected override float GetCanvasDepth()
        {
            return 5f;
        }

        /// <summary>
        /// Finds the first active CpHappyPowerScene, hides loading, destroys any popup and pops the
        /// scene, bypassing the state table, so CancelCallback is not run on this path.
        /// </summary>
        static public void CloseScene()
        {
            CpHappyPowerScene hp_scene = FindObjectOfType(typeof(CpHappyPowerScene)) as CpHappyPowerScene;
            if (hp_scene != null)
            {
                hp_scene.GetCommonLoading().Hide();
                if (hp_scene.HappyPowerDetailPopup != null)
                {
                    DestroyObject(hp_scene.HappyPowerDetailPopup.gameObject);
                    // Clearing the property stops CloseDetailPopup.Exit and DetailPopup.Exit from
                    // touching the destroyed popup.
                    hp_scene.HappyPowerDetailPopup = null;
                }

                hp_scene.PopScene();
            }
        }

        /// <summary>
        /// シーン開始パラメータ
        /// </summary>
        public class CpSceneStartParameter
        {
            /// <summary>
            /// シーン生成直後に呼び出すコールバック
            /// </summary>
            public Action InitializedCallback { get; set; }
            /// <summary>
            /// 実行なしで終了したときに実行するコールバック
            /// </summary>
            public Action CancelCallback { get; set; }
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
                var scene = Owner as CpHappyPowerScene;

                // The cast yields null when the start parameter is missing or of another type;
                // every later use of SceneParam checks for null.
                scene.SceneParam = scene.StartParameter as CpSceneStartParameter;
                // Cleared after being read so the same parameter is not picked up again.
                scene.StartParameter = null;

                scene.ServerTime = scene.GetGameMain().GetComponent<CpServerTimeUpdater>().ServerTime;

                if (scene.SceneParam != null && scene.SceneParam.InitializedCallback != null)
                {
                    scene.SceneParam.InitializedCallback();
                }

                // Initialization has no waiting step, so it moves on to GetHappyPowerData
                // immediately.
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }
        /// <summary>
        /// ハッピーパワー現在情報取得
        /// </summary>
        protected class GetHappyPowerData : CpSceneBaseFsm.StateBase
        {
            CpHappyPowerScene scene_;
            /// <summary>
            /// 状態開始
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpHappyPowerScene;
                RequestHappyPowerData();
            }
            /// <summary>
            /// ハッピーパワー詳細情報
            /// </summary>
            void RequestHappyPowerData()
            {
                // Loading is shown before the request and hidden first thing in
                // OnResponse_HappyPowerData.
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                // The request lambda sets no fields, so the request carries only its defaults.
                GenericClient<GetHappyPowerDataRequest, GetHappyPowerDataResponse>.DoRequest(
                    (request) =>
                    {
                    },
                    OnResponse_HappyPowerData, true);
            }
            /// <summary>
            /// ハッピーパワー詳細情報
            /// </summary>
            void OnResponse_HappyPowerData(GetHappyPowerDataResponse response)
            {
                scene_.GetCommonLoading().Hide();
                // A null response or a nonzero result keeps the state and lets OK retry the same
                // request, as many times as it fails.
                if (response == null || response.result != 0)
                {
                    scene_.ShowCommonPopS1Btn(scene_.GetNetworkErrMsg(), () =>
                        {
                            RequestHappyPowerData();
                        }, "ＯＫ");
                }
                else
                {
                    scene_.HappyPowerData = response;
                    // The cost must be computed before Finished so DetailPopup's SetUp receives
                    // it.
                    scene_.UseGemNumber = GetUseGemNumber();
                    Fsm.SendEvent((int)StateEvent.Finished);
                }
            }
            int GetUseGemNumber()
            {
                // A power that has never run costs nothing.
                if (scene_.HappyPowerData.startDateTime <= 0
                    && scene_.HappyPowerData.endDateTime <= 0)
                {
                    // 発動前
                    return 0;
                }
                else
                {
                    //発動中
                    long second = scene_.HappyPowerData.canInvocationDateTime > scene_.ServerTime
                        ? scene_.HappyPowerData.canInvocationDateTime - scene_.ServerTime
                        : 0;
                    double minute = TimeSpan.FromSeconds(second).TotalMinutes;
                    return scene_.HappyPowerData.gemNumberPerMinute * (int)Math.Ceiling(minute);
                }
            }
        }

        /// <summary>
        /// 詳細ポップアップ表示
        /// </summary>
        protected class DetailPopup : CpSceneBaseFsm.StateBase
        {
            CpHappyPowerScene scene_;
            CpUserInfo user_info_;

            /// <summary>
            /// 状態開始
            /// </summary>
            public override void Enter()
            {
                // Entered from GetHappyPowerData, from ConfirmUseGem on cancel and from
                // ExecuteHappyPower on error, so each step below must handle re-entry.
                scene_ = Owner as CpHappyPowerScene;
                user_info_ = scene_.GetGameMain().UserInfo;

                // The popup is instantiated once and reused on re-entry; it starts inactive and is
                // added to the foreground canvas before being opened.
                if (scene_.HappyPowerDetailPopup == null)
                {
                    scene_.HappyPowerDetailPopup = GameObject.Instantiate(scene_.happy_power_detail_popup_ui_base_);
                    scene_.HappyPowerDetailPopup.gameObject.SetActive(false);
                    scene_.AddForeGroundCanvas(scene_.HappyPowerDetailPopup);
                }
                // SetUp runs on every entry and refreshes the state display with the scene's
                // stored data and cost.
                scene_.HappyPowerDetailPopup.SetUp(user_info_, scene_.HappyPowerData, scene_.ServerTime, scene_.UseGemNumber);

                // Handlers are added on each Enter and removed in Exit, so re-entering never
                // stacks duplicate handlers.
                scene_.HappyPowerDetailPopup.OnClickCloseButton += OnClick_Close;
                scene_.HappyPowerDetailPopup.OnClickExecuteButton += OnClick_ExecuteButton;

                // On re-entry the popup is usually still open, so Open is called only when it is
                // not.
                if (!scene_.HappyPowerDetailPopup.IsOpened)
                {
                    scene_.HappyPowerDetailPopup.Open();
                }
            }
            /// <summary>
            /// 状態終了
            /// </summary>
            public override void Exit()
            {
                if (scene_.HappyPowerDetailPopup != null)
                {
                    scene_.HappyPowerDetailPopup.OnClickCloseButton -= OnClick_Close;
                    scene_.HappyPowerDetailPopup.OnClickExecuteButton -= OnClick_ExecuteButton;
                }
            }

            /// <summary>
            /// クリック
            /// </summary>
            void OnClick_Close()
            {
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                Fsm.SendEvent((int)StateEvent.Finished);
            }
            /// <summary>
            /// クリック
            /// </summary>
            void OnClick_ExecuteButton()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                // A positive cost goes through the confirmation popup, while a zero cost invokes
                // directly.
                if (scene_.UseGemNumber > 0)
                {
                    Fsm.SendEvent((int)StateEvent.Confirm);
                }
                else
                {
                    Fsm.SendEvent((int)StateEvent.Execute);
                }
            }
        }
        /// <summary>
        /// ジェム消費確認
        /// </summary>
        protected class ConfirmUseGem : CpSceneBaseFsm.StateBase
        {
            /// <summary>
            /// 状態開始
            /// </summary>
            public override void Enter()
            {
                CpHappyPowerScene scene = Owner as CpHappyPowerScene;
                // The cost is inserted into the text table's format string; OK sends Execute and
                // cancel sends Finished, which the table maps back to DetailPopup.
                scene.ShowCommonPopS2Btn("ジェムの使用確認", string.Format(TextTablePeer.GetText(TextTablePeer.KEY.HAPPY_POWER_60005), scene.UseGemNumber),
                    () =>
                    {
                        Fsm.SendEvent((int)StateEvent.Execute);
                    },
                    () =>
                    {
                        Fsm.SendEvent((int)StateEvent.Finished);
                    }, "ＯＫ", "キャンセル", false, false);
            }
        }
        /// <summary>
        /// ハッピーパワーを発動する
        /// </summary>
        protected class ExecuteHappyPower : CpSceneBaseFsm.StateBase
        {
            CpHappyPowerScene scene_;
            /// <summary>
            /// 状態開始
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpHappyPowerScene;
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                GenericClient<ExecuteHappyPowerRequest, ExecuteHappyPowerResponse>.DoRequest(
                    (request) =>
                    {
                        // Only a flag is sent: 1 when a gem cost was computed, otherwise 0, with
                        // no gem amount.
                        request.useGem = scene_.UseGemNumber > 0 ? 1 : 0;
                    },
                    OnResponse_ExecuteHappyPower, true);
            }
            void OnResponse_ExecuteHappyPower(ExecuteHappyPowerResponse response)
            {
                scene_.GetCommonLoading().Hide();
                // Both failure branches send Error after OK, which reopens DetailPopup with the
                // data and cost it already had.
                if (response == null)
                {
                    scene_.ShowCommonPopS1Btn(scene_.GetNetworkErrMsg(), () =>
                    {
                        Fsm.SendEvent((int)StateEvent.Error);
                    }, "ＯＫ");
                }
                else if (response.result != 0)
                {
                    scene_.ShowCommonPopS1Btn(response.detail, () =>
                    {
                        Fsm.SendEvent((int)StateEvent.Error);
                    }, "ＯＫ");
                }
                else
                {
                    var user_info = scene_.GetGameMain().UserInfo;
                    // The user's gem count is replaced with the value the server returns.
                    user_info.UserGem.Value = response.gemNumber;
                    // The header receives the new start, end and invocation times.
                    scene_.GetHeader().UpdateHappyPower(new HappyPowerInfo(response.startDateTime, response.endDateTime, response.canInvocationDateTime));

                    // ローカルプッシュ送信
                    NpPush.LocalPushSendRequestCode(
                        TextTablePeer.GetText(TextTablePeer.KEY.HAPPY_POWER_60004),
                        0,
                        (int)(response.canInvocationDateTime - response.startDateTime),
                        1);

                    // Success moves to CloseDetailPopup, which closes the popup and leaves the
                    // scene.
                    Fsm.SendEvent((int)StateEvent.Finished);
                }
            }
        }
        /// <summary>
        /// 詳細ポップアップを閉じる
        /// </summary>
        protected class CloseDetailPopup : CpSceneBaseFsm.StateBase
        {
            CpHappyPowerScene scene_;
            /// <summary>
            /// 状態開始
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpHappyPowerScene;
                // PopScene and CancelCallback run only after the popup's close completes, inside
                // the Close callback.
                scene_.HappyPowerDetailPopup.Close(() =>
                {
                    scene_.PopScene();
                    if (scene_.SceneParam != null && scene_.SceneParam.CancelCallback != null)
                    {
                        scene_.SceneParam.CancelCallback();
                    }
                });
            }
            /// <summary>
            /// 状態終了
            /// </summary>
            public override void Exit()
            {
                // Exit destroys the popup when this state is left, for example by the Destroy
                // event moving to SceneDestroy.
                if (scene_.HappyPowerDetailPopup != null)
                {
                    DestroyObject(scene_.HappyPowerDetailPopup.gameObject);
                    scene_.HappyPowerDetailPopup = null;
                }
            }
        }
        /// <summary>
        /// シーン破棄中
        /// </summary>
        protected class SceneDestroy : CpSceneBaseFsm.StateBase
        {
            /// <summary>
            /// 状態開始
            /// </summary>
            public override void Enter()
            {

            }
        }
    }
}
