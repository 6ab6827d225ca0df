/*
 * Turns a failed web API call into an error-handling flow: SendErrorEvent sorts the error code
 * into a state of a small state machine and returns the kind of recovery the caller should expect.
 * Each error state reads the code, message and command id from the dictionary passed as the
 * transition parameter and opens a popup through OpenErrorPopup. The OK handlers then close it
 * with CloseErrorPopup and either send Finished to return to Idle or call DoGameReboot.
 * DoGameReboot fades out, restarts the Boot scene and then sends Finished. A single shared popup
 * instance and a per-frame coroutine keep that popup drawn on top of the foreground canvas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin {
    public class CpWebApiErrorFsm : CpStateMachineBehaviourBase, Graphic.ICpTransitionEventListener, Audio.ICpAudioListener {
        /// <summary>
        /// Events sent to the state machine; every value but Finished is sent only by
        /// SendErrorEvent and leads from Idle to the state of the same name, while Finished leads
        /// back to Idle.
        /// </summary>
        public enum ErrorStateEvent {
            Finished,
            InternalError,
            TimeOutError,
            AutoReconnectVenusError,
            RebootError,
            MaintenanceError,
            PenaltyUserError,
        }

        /// <summary>
        /// Returned by SendErrorEvent and kept in ErrorType so the caller knows whether the game
        /// will reboot, will reconnect, or whether the error was dropped without any popup.
        /// </summary>
        public enum ERROR_TYPE {
            REBOOT,
            TCP_RECONNECT,
            IGNORE
        }

        class Idle : StateBase {
            /// <summary>
            /// The error states read UICommonManager for popup prefabs and the loading overlay, so
            /// this lookup fills it in when no caller has set the property.
            /// </summary>
            public override void Enter() {
                var fsm = Owner as CpWebApiErrorFsm;

                if (null == fsm.UICommonManager) {
                    fsm.UICommonManager = GameObject.FindObjectOfType<CpUICommonManager>();
                }
            }
        }

#region APIエラー
        /// <summary>
        /// Handles negative error codes; the server message in the dictionary is not used here,
        /// only the shared connection-failure text formatted with the code.
        /// </summary>
        class InternalError : StateBase {
            CpWebApiErrorFsm fsm_;
            CpCommonPopS1Btn error_popup_;

            public override void Enter() {
                fsm_ = Owner as CpWebApiErrorFsm;

                // The dictionary is built by SendErrorEvent, so its three keys are present with
                // boxed int codes and the unboxing casts succeed.
                var dict = fsm_.state_machine_.TransitionParameter as Dictionary<string, object>;
                int error_code = (int)dict[CpWebApiErrorFsm.kErrorCodeKey];
                int command_id = (int)dict[CpWebApiErrorFsm.kCommandIdKey];
                string error_message = string.Format(kConnectionErrorMsg, error_code);

                error_popup_ = fsm_.OpenErrorPopup(error_message, error_code, command_id);
                error_popup_.OnClickOkEvent += OnClick_OkEvent;
            }

            /// <summary>
            /// Detaches the OK handler so a reused popup instance does not call back into this
            /// state after it has been left.
            /// </summary>
            public override void Exit() {
                if (null != error_popup_) {
                    error_popup_.OnClickOkEvent -= OnClick_OkEvent;
                    error_popup_ = null;
                }
            }

            void OnClick_OkEvent() {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                // CloseErrorPopup destroys the shared popup only after its close animation, while
                // Finished is sent at once, so Idle is entered before the popup is gone.
                fsm_.CloseErrorPopup(null);
                fsm_.state_machine_.SendEvent((int)ErrorStateEvent.Finished);
            }
        }

        /// <summary>
        /// Entering this state opens the popup through OnDisconnected, and its OK button returns
        /// the FSM to Idle.
        /// </summary>
        class TimeOutError : StateBase {
            /// <summary>
            /// The {0} placeholder receives the numeric error code from the transition dictionary.
            /// </summary>
            readonly string kErrorMsg = "サーバーからの応答が得られませんでした\n「OK」を押すと再度通信いたします\n[ Error : {0} ]";

            CpWebApiErrorFsm fsm_;
            CpCommonPopS1Btn error_popup_;

            public override void Enter() {
                fsm_ = Owner as CpWebApiErrorFsm;
                OnDisconnected();
            }

            public override void Exit() {
                if (null != error_popup_) {
                    error_popup_.OnClickOkEvent -= OnClick_OkEvent;
                    error_popup_ = null;
                }
            }

            /// <summary>
            /// Same popup path as InternalError, only with this state's own message text.
            /// </summary>
            void OnDisconnected() {
                var dict = fsm_.state_machine_.TransitionParameter as Dictionary<string, object>;
                int error_code = (int)dict[CpWebApiErrorFsm.kErrorCodeKey];
                int command_id = (int)dict[CpWebApiErrorFsm.kCommandIdKey];
                string error_message = string.Format(kErrorMsg, error_code);

                error_popup_ = fsm_.OpenErrorPopup(error_message, error_code, command_id);
                error_popup_.OnClickOkEvent += OnClick_OkEvent;
            }

            void OnClick_OkEvent() {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                fsm_.CloseErrorPopup(null);
                fsm_.state_machine_.SendEvent((int)ErrorStateEvent.Finished);
            }
        }

        /// <summary>
        /// Opens no popup: it moves straight back to Idle, and the caller is told TCP_RECONNECT
        /// through the return value of SendErrorEvent.
        /// </summary>
        class AutoReconnectVenusError : StateBase {
            public override void Enter() {
                var fsm = Owner as CpWebApiErrorFsm;

                fsm.state_machine_.SendEvent((int)ErrorStateEvent.Finished);
            }
        }

        /// <summary>
        /// Used both for the reboot code and for every non-negative code with no case of its own;
        /// its OK button always leads to DoGameReboot.
        /// </summary>
        class RebootError : StateBase {
            CpWebApiErrorFsm fsm_;
            CpCommonPopS1Btn error_popup_;

            /// <summary>
            /// Codes at or above this value get the fixed system-error text; for example 201 is
            /// formatted into it, while 59 uses the server message.
            /// </summary>
            readonly int kVenusTcpErrorCodeBaseline = 200;
            readonly string kVenusTcpErrorMessage = "システムエラーが発生しました\nタイトルに戻ります\n\n[ エラー：{0} ]";

            public override void Enter() {
                fsm_ = Owner as CpWebApiErrorFsm;

                var dict = fsm_.state_machine_.TransitionParameter as Dictionary<string, object>;
                int error_code = (int)dict[CpWebApiErrorFsm.kErrorCodeKey];
                int command_id = (int)dict[CpWebApiErrorFsm.kCommandIdKey];
                string error_message;

                if (error_code >= kVenusTcpErrorCodeBaseline) {
                    error_message = string.Format(kVenusTcpErrorMessage, error_code);
                } else {
                    // Below the baseline the server message is preferred; a null or empty message
                    // falls back to the connection-failure text, e.g. code 7 with an empty message
                    // shows that text with 7 in it.
                    error_message = (string)dict[CpWebApiErrorFsm.kErrorMsgKey];

                    if (string.IsNullOrEmpty(error_message)) {
                        error_message = string.Format(kConnectionErrorMsg, error_code);
                    }
                }

                error_popup_ = fsm_.OpenErrorPopup(error_message, error_code, command_id);
                // Removing before adding keeps the handler from being attached twice to the same
                // popup delegate.
                error_popup_.OnClickOkEvent -= OnClick_OkEvent;
                error_popup_.OnClickOkEvent += OnClick_OkEvent;
            }

            public override void Exit() {
                if (null != error_popup_) {
                    error_popup_.OnClickOkEvent -= OnClick_OkEvent;
                    error_popup_ = null;
                }
            }

            void OnClick_OkEvent() {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                fsm_.CloseErrorPopup(null);
                fsm_.DoGameReboot();
            }
        }

        /// <summary>
        /// Stops chat, fetches maintenance info, and shows a two-button popup: OK reboots, the
        /// second button shows the forum page in a web view and reopens the popup when that view
        /// closes. A failed request shows a retry popup.
        /// </summary>
        class MaintenanceError : StateBase {
            readonly string kMaintenanceTitle = "メンテナンス中";
            readonly string kCancelBtnLabel = "詳細へ";

            CpWebApiErrorFsm fsm_;
            CpWebViewController webview_controller_;
            CpCommonPopS1Btn error_popup_;
            CpCommonPopS2Btn maintenance_error_popup_;
            int error_code_;
            int command_id_;
            GetMaintenanceInfoResponse maintenance_info_;

            /// <summary>
            /// The web view controller is found once here and is needed later by the detail button
            /// and released in Exit.
            /// </summary>
            public override void Enter() {
                fsm_ = Owner as CpWebApiErrorFsm;
                webview_controller_ = GameObject.FindObjectOfType<CpWebViewController>();

                // Chat is stopped before the maintenance flow so it does not keep running while
                // the game waits to reboot.
                var chat_client = fsm_.GetGameMain().ChatClient;
                if (null != chat_client && !chat_client.IsStoped()) {
                    chat_client.Stop();
                }

                // The loading overlay stays up until OnGetMaintenanceInfoResponse hides it.
                fsm_.UICommonManager.CommonLoading.Show(Chopin.CpCommonLoading.CpBaseType.Transparent, Chopin.CpCommonLoading.CpStateTextType.Communicating);
                RequestMaintenanceInfo();

                var dict = fsm_.state_machine_.TransitionParameter as Dictionary<string, object>;
                error_code_ = (int)dict[CpWebApiErrorFsm.kErrorCodeKey];
                command_id_ = (int)dict[CpWebApiErrorFsm.kCommandIdKey];
            }

            /// <summary>
            /// Detaches every handler this state may have attached, since the state can be left
            /// while any of the web view, maintenance popup or retry popup is active.
            /// </summary>
            public override void Exit() {
                if (null != webview_controller_) {
                    webview_controller_.OnBackPage -= OnBackPage_WebView;
                    webview_controller_.OnClose -= OnClose_WebView;
                    webview_controller_ = null;
                }

                if (null != maintenance_error_popup_) {
                    maintenance_error_popup_.OnClickOkEvent -= OnClick_MaintenanceOkEvent;
                    maintenance_error_popup_.OnClickCancelEvent -= OnClick_MaintenanceDetailEvent;
                    maintenance_error_popup_ = null;
                }

                if (null != error_popup_) {
                    error_popup_.OnClickOkEvent -= OnClick_ApiFailedOkEvent;
                    error_popup_ = null;
                }
            }

            /// <summary>
            /// The empty lambda leaves the request body unchanged; the final true argument is
            /// passed through to GenericClient.
            /// </summary>
            void RequestMaintenanceInfo() {
                GenericClient<GetMaintenanceInfoRequest, GetMaintenanceInfoResponse>.DoRequest(request => {
                }, OnGetMaintenanceInfoResponse, true);
            }

            /// <summary>
            /// A null response or a nonzero result both lead to the retry popup; only result 0
            /// stores the info and shows the maintenance popup.
            /// </summary>
            void OnGetMaintenanceInfoResponse(GetMaintenanceInfoResponse response) {
                fsm_.UICommonManager.CommonLoading.Hide();

                if (null == response) {
                    OpenApiFailedPopup();
                    return;
                }

                if (0 == response.result) {
                    maintenance_info_ = response;
                    OpenMaintenancePopup(maintenance_info_);
                } else {
                    OpenApiFailedPopup();
                }
            }

            /// <summary>
            /// The S2Btn overload reuses the shared popup when one already exists, so reopening
            /// after the web view closes reuses the instance left behind by CloseMaintenancePopup.
            /// </summary>
            void OpenMaintenancePopup(GetMaintenanceInfoResponse maintenance_info) {
                maintenance_error_popup_ = fsm_.OpenErrorPopup(kMaintenanceTitle, maintenance_info.description, error_code_, command_id_, cancel_btn_label: kCancelBtnLabel);

                maintenance_error_popup_.OnClickOkEvent -= OnClick_MaintenanceOkEvent;
                maintenance_error_popup_.OnClickOkEvent += OnClick_MaintenanceOkEvent;

                maintenance_error_popup_.OnClickCancelEvent -= OnClick_MaintenanceDetailEvent;
                maintenance_error_popup_.OnClickCancelEvent += OnClick_MaintenanceDetailEvent;
            }

            /// <summary>
            /// Closes the popup without CloseErrorPopup, so the shared popup is neither destroyed
            /// nor cleared and the foreground coroutine keeps running.
            /// </summary>
            void CloseMaintenancePopup() {
                maintenance_error_popup_.OnClickOkEvent -= OnClick_MaintenanceOkEvent;
                maintenance_error_popup_.OnClickCancelEvent -= OnClick_MaintenanceDetailEvent;
                maintenance_error_popup_.Close();
            }

            /// <summary>
            /// The failure text comes from GetNetworkErrMsg and ignores the error code; the code
            /// and command id only name the popup object.
            /// </summary>
            void OpenApiFailedPopup() {
                error_popup_ = fsm_.OpenErrorPopup(fsm_.GetNetworkErrMsg(command_id_), error_code_, command_id_);
                error_popup_.OnClickOkEvent -= OnClick_ApiFailedOkEvent;
                error_popup_.OnClickOkEvent += OnClick_ApiFailedOkEvent;
            }

            /// <summary>
            /// Handlers are detached before closing because CloseErrorPopup destroys the popup
            /// object in its close callback.
            /// </summary>
            void OnClick_MaintenanceOkEvent() {
                maintenance_error_popup_.OnClickCancelEvent -= OnClick_MaintenanceDetailEvent;
                maintenance_error_popup_.OnClickOkEvent -= OnClick_MaintenanceOkEvent;
                fsm_.CloseErrorPopup(null);
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                fsm_.DoGameReboot();
            }

            /// <summary>
            /// Needs maintenance_info_, which is set only for a successful response, so this button
            /// exists only on the popup opened from that response.
            /// </summary>
            void OnClick_MaintenanceDetailEvent() {
                fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
                CloseMaintenancePopup();

                webview_controller_.OnBackPage += OnBackPage_WebView;
                webview_controller_.OnClose += OnClose_WebView;
                webview_controller_.Open(maintenance_info_.forum_url);
            }

            /// <summary>
            /// Retries the request with no limit on attempts; each retry goes through the response
            /// handler again.
            /// </summary>
            void OnClick_ApiFailedOkEvent() {
                error_popup_.OnClickOkEvent -= OnClick_ApiFailedOkEvent;
                fsm_.CloseErrorPopup(null);
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                RequestMaintenanceInfo();
            }

            void OnBackPage_WebView() {
                fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
            }

            /// <summary>
            /// Handlers are removed first so a later open of the web view does not stack them, then
            /// the maintenance popup is shown again with the stored info.
            /// </summary>
            void OnClose_WebView() {
                webview_controller_.OnBackPage -= OnBackPage_WebView;
                webview_controller_.OnClose -= OnClose_WebView;
                fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
                OpenMaintenancePopup(maintenance_info_);
            }
        }

        /// <summary>
        /// Fetches the penalty info and shows its description with a contact-labelled button; OK
        /// opens the returned URL and reboots, and a failed request shows a retry popup.
        /// </summary>
        class PenaltyUserError : StateBase {
            CpWebApiErrorFsm fsm_;
            GetPenaltyUserInfoResponse penalty_user_info_response_;
            CpCommonPopS1Btn error_popup_;
            int error_code_;
            int command_id_;

            /// <summary>
            /// The loading overlay shown here is hidden in OnGetPenaltyUserInfoResponse.
            /// </summary>
            public override void Enter() {
                fsm_ = Owner as CpWebApiErrorFsm;

                fsm_.UICommonManager.CommonLoading.Show(Chopin.CpCommonLoading.CpBaseType.Transparent, Chopin.CpCommonLoading.CpStateTextType.Communicating);
                RequestPenaltyUserInfo();

                var dict = fsm_.state_machine_.TransitionParameter as Dictionary<string, object>;
                error_code_ = (int)dict[CpWebApiErrorFsm.kErrorCodeKey];
                command_id_ = (int)dict[CpWebApiErrorFsm.kCommandIdKey];
            }

            public override void Exit() {
                if (null != error_popup_) {
                    error_popup_.OnClickOkEvent -= OnClick_PenaltyUserOkEvent;
                    error_popup_ = null;
                }
            }

            void RequestPenaltyUserInfo() {
                GenericClient<GetPenaltyUserInfoRequest, GetPenaltyUserInfoResponse>.DoRequest(request => {
                }, OnGetPenaltyUserInfoResponse, true);
            }

            /// <summary>
            /// Same result rule as maintenance: only a non-null response with result 0 is kept and
            /// shown.
            /// </summary>
            public void OnGetPenaltyUserInfoResponse(GetPenaltyUserInfoResponse response) {
                fsm_.UICommonManager.CommonLoading.Hide();

                if (null == response) {
                    OpenApiFailedPopup();
                    return;
                }

                if (0 == response.result) {
                    penalty_user_info_response_ = response;
                    OpenPenaltyUserPopup(response);
                } else {
                    OpenApiFailedPopup();
                }
            }

            /// <summary>
            /// btn_label replaces the default OK label on the single-button popup.
            /// </summary>
            void OpenPenaltyUserPopup(GetPenaltyUserInfoResponse response) {
                error_popup_ = fsm_.OpenErrorPopup(response.description, error_code_, command_id_, btn_label: "お問い合わせ");
                error_popup_.OnClickOkEvent -= OnClick_PenaltyUserOkEvent;
                error_popup_.OnClickOkEvent += OnClick_PenaltyUserOkEvent;
            }

            void OpenApiFailedPopup() {
                error_popup_ = fsm_.OpenErrorPopup(fsm_.GetNetworkErrMsg(command_id_), error_code_, command_id_);
                error_popup_.OnClickOkEvent -= OnClick_ApiFailedOkEvent;
                error_popup_.OnClickOkEvent += OnClick_ApiFailedOkEvent;
            }

            /// <summary>
            /// The stored response is only set on success, so the URL opened here is the one from
            /// the last successful request.
            /// </summary>
            void OnClick_PenaltyUserOkEvent() {
                error_popup_.OnClickOkEvent -= OnClick_PenaltyUserOkEvent;
                fsm_.CloseErrorPopup(null);
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                // The URL is opened before the reboot fade starts.
                UnityEngine.Application.OpenURL(penalty_user_info_response_.url);
                fsm_.DoGameReboot();
            }

            /// <summary>
            /// Retries without limit; the loading overlay is not shown again for the retry.
            /// </summary>
            void OnClick_ApiFailedOkEvent() {
                error_popup_.OnClickOkEvent -= OnClick_ApiFailedOkEvent;
                fsm_.CloseErrorPopup(null);
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                RequestPenaltyUserInfo();
            }
        }

#endregion APIエラー

        /// <summary>
        /// Keys of the transition dictionary built in SendErrorEvent and read by each error state.
        /// </summary>
        public const string kErrorCodeKey = "error_code";
        public const string kErrorMsgKey = "error_msg";
        public const string kCommandIdKey = "command_id";

        /// <summary>
        /// Written to the popup's CpUIRenderOrder before ForegroundCanvas.ReorderUI is called.
        /// </summary>
        private readonly int kRenderOrderNumber = 2000;
        /// <summary>
        /// Filled with error code then command id, e.g. code 59 and command 12 give
        /// ErrorPopup_59_12.
        /// </summary>
        private readonly string kErrorPopupNameFormat = "ErrorPopup_{0}_{1}";

        private Graphic.CpSceneRenderer scene_renderer_;
        private Graphic.CpCanvas foreground_canvas_;
        /// <summary>
        /// One popup instance shared by all states and both OpenErrorPopup overloads; created only
        /// while null, and cleared after the close animation in CloseErrorPopup.
        /// </summary>
        private CpApplicationPopupUIBase error_popup_;
        /// <summary>
        /// Handle of the SetupForeground coroutine; kept so CloseErrorPopup and OnDestroy can stop
        /// it.
        /// </summary>
        private IEnumerator setup_error_popup_foreground_;
        /// <summary>
        /// Set by FadeOut and run once by OnTransitionEffectEnd.
        /// </summary>
        private Action transition_callback_;
        public const string kConnectionErrorMsg = "ネットワークに接続失敗しました\n通信環境の良いところで再接続してください\n[ Error : {0} ]";
        /// <summary>
        /// Codes in this list make SendErrorEvent return IGNORE before any web view is closed or
        /// state changed.
        /// </summary>
        private readonly List<int> ignore_error_code_list_ = new List<int>() {
            (int)Network.CpWebApiErrorCode.NoConnected
        };
        /// <summary>
        /// Caller's callback from SendErrorEvent; the single-button popup calls it with the error
        /// code when OK is clicked.
        /// </summary>
        private Action<int> error_popup_close_;

        public ERROR_TYPE ErrorType { get; set; }

        /// <summary>
        /// When the field is null the scene is searched on every access, since the result is not
        /// stored.
        /// </summary>
        public Graphic.CpSceneRenderer SceneRenderer {
            get {
                return scene_renderer_ ?? GameObject.FindObjectOfType<Graphic.CpSceneRenderer>();
            }
        }

        public Graphic.CpCanvas ForegroundCanvas {
            get {
                return foreground_canvas_ ?? SceneRenderer.ForegroundCanvas;
            }
        }

        public CpUICommonManager UICommonManager {
            get; set;
        }

        /// <summary>
        /// Finished leads to Idle from any state, and each error state is reachable only from Idle
        /// according to this table.
        /// </summary>
        protected override void InitStateTable() {
            AddAnyTransition<Idle>((int)ErrorStateEvent.Finished);
            AddTransition<Idle, InternalError>((int)ErrorStateEvent.InternalError);
            AddTransition<Idle, RebootError>((int)ErrorStateEvent.RebootError);
            AddTransition<Idle, TimeOutError>((int)ErrorStateEvent.TimeOutError);
            AddTransition<Idle, AutoReconnectVenusError>((int)ErrorStateEvent.AutoReconnectVenusError);
            AddTransition<Idle, MaintenanceError>((int)ErrorStateEvent.MaintenanceError);
            AddTransition<Idle, PenaltyUserError>((int)ErrorStateEvent.PenaltyUserError);
            state_machine_.SetStartState<Idle>();
        }

        /// <summary>
        /// Stops the foreground coroutine so it does not outlive this component.
        /// </summary>
        protected override void OnDestroy() {
            base.OnDestroy();

            if (null != setup_error_popup_foreground_) {
                StopCoroutine(setup_error_popup_foreground_);
            }
        }

        /// <summary>
        /// エラーイベントの送信
        /// </summary>
        public CpWebApiErrorFsm.ERROR_TYPE SendErrorEvent(int error_code, string error_msg, int command_id, Action<int> on_clone = null) {
            // Stored before the ignore check, so even an ignored error replaces the previous
            // callback.
            error_popup_close_ = on_clone;

            if (CheckIgnoreErrorCode(error_code)) {
                ErrorType = ERROR_TYPE.IGNORE;
                return ErrorType;
            }

            // Any open web view is closed before the new error state takes over the screen.
            GameObject.FindObjectOfType<CpWebViewController>().Close();

            var dict = new Dictionary<string, object>() {
                { kErrorCodeKey, error_code },
                { kErrorMsgKey, error_msg },
                { kCommandIdKey, command_id }
            };

            switch(error_code) {
                // Venus TCPのコネクションエラー
                // ※非同期処理で扱うため、エラー検出からTCP接続までタイムラグあり
                case 200:
                    ErrorType = ERROR_TYPE.TCP_RECONNECT;
                    state_machine_.SendEvent((int)ErrorStateEvent.TimeOutError, dict);
                    break;
                // 自動での再接続
                case (int)Network.CpWebApiErrorCode.PingPong:
                    ErrorType = ERROR_TYPE.TCP_RECONNECT;
                    state_machine_.SendEvent((int)ErrorStateEvent.AutoReconnectVenusError, dict);
                    break;
                // リブート
                case 59:
                    ErrorType = ERROR_TYPE.REBOOT;
                    state_machine_.SendEvent((int)ErrorStateEvent.RebootError, dict);
                    break;
                // メンテナンス
                case 39:
                    ErrorType = ERROR_TYPE.REBOOT;
                    state_machine_.SendEvent((int)ErrorStateEvent.MaintenanceError, dict);
                    break;
                // ペナルティユーザー
                case 53:
                    ErrorType = ERROR_TYPE.REBOOT;
                    state_machine_.SendEvent((int)ErrorStateEvent.PenaltyUserError, dict);
                    break;
                default:
                    // Example: -3 goes to InternalError with TCP_RECONNECT, while 0 or 100 go to
                    // RebootError with REBOOT.
                    if(error_code <= -1) {
                        ErrorType = ERROR_TYPE.TCP_RECONNECT;
                        state_machine_.SendEvent((int)ErrorStateEvent.InternalError, dict);
                    }
                    else {
                        ErrorType = ERROR_TYPE.REBOOT;
                        state_machine_.SendEvent((int)ErrorStateEvent.RebootError, dict);
                    }
                    break;
            }

            return ErrorType;
        }

        /// <summary>
        /// ポップアップ表示
        /// </summary>
        public CpCommonPopS1Btn OpenErrorPopup(string body_text, int error_code, int command_id, Action callback = null, string btn_label = null) {
            // Creates the popup only once; a later call while it is open only changes its text and
            // handlers.
            if (null == error_popup_) {
                error_popup_ = Instantiate(UICommonManager.CommonPopS1Btn);
                error_popup_.gameObject.name = string.Format(kErrorPopupNameFormat, error_code, command_id);
                ForegroundCanvas.AddUI(error_popup_.gameObject);
            }

            var popup = (CpCommonPopS1Btn)error_popup_;
            popup.SetUp(body_text, btn_label ?? "ＯＫ");
            // Each call adds a handler that reports the error code to the callback stored by
            // SendErrorEvent.
            popup.OnClickOkEvent += () => {
                if (null != error_popup_close_) {
                    error_popup_close_(error_code);
                }
            };

            // The render-order component is added only when the prefab lacks it, then set to the
            // fixed order and applied with ReorderUI.
            var popup_render_order = popup.gameObject.GetComponent<Graphic.CpUIRenderOrder>();

            if (null == popup_render_order) {
                popup_render_order = popup.gameObject.AddComponent<Graphic.CpUIRenderOrder>();
            }

            popup_render_order.Order = kRenderOrderNumber;
            ForegroundCanvas.ReorderUI();

            // The optional callback runs when the popup's open finishes.
            error_popup_.Open(() => {
                if (null != callback) {
                    callback();
                }
            });

            // Uses the popup's parent at this moment, the foreground canvas it was added to, to
            // keep the popup last among its siblings.
            setup_error_popup_foreground_ = SetupForeground(error_popup_.GetComponent<RectTransform>().parent);
            StartCoroutine(setup_error_popup_foreground_);

            return popup;
        }

        /// <summary>
        /// ポップアップ表示(2Btn)
        /// </summary>
        public CpCommonPopS2Btn OpenErrorPopup(string title, string body_text, int error_code, int command_id, Action callback = null, string ok_btn_label = null, string cancel_btn_label = null) {
            // Same steps as the one-button overload, except it does not hook the SendErrorEvent
            // callback to any button.
            if (null == error_popup_) {
                error_popup_ = Instantiate(UICommonManager.CommonPopS2Btn);
                error_popup_.gameObject.name = string.Format(kErrorPopupNameFormat, error_code, command_id);
                ForegroundCanvas.AddUI(error_popup_.gameObject);
            }

            var popup = (CpCommonPopS2Btn)error_popup_;
            // The final false is passed to SetUp along with the defaulted button labels.
            popup.SetUp(title, body_text, ok_btn_label ?? "ＯＫ", cancel_btn_label ?? "キャンセル", false);

            var popup_render_order = popup.gameObject.GetComponent<Graphic.CpUIRenderOrder>();

            if (null == popup_render_order) {
                popup_render_order = popup.gameObject.AddComponent<Graphic.CpUIRenderOrder>();
            }

            popup_render_order.Order = kRenderOrderNumber;
            ForegroundCanvas.ReorderUI();

            error_popup_.Open(() => {
                if (null != callback) {
                    callback();
                }
            });

            setup_error_popup_foreground_ = SetupForeground(error_popup_.GetComponent<RectTransform>().parent);
            StartCoroutine(setup_error_popup_foreground_);

            return popup;
        }

        /// <summary>
        /// ポップアップを閉じる
        /// </summary>
        public void CloseErrorPopup(Action callback = null) {
            // The coroutine is stopped first so it does not keep reordering a popup that is being
            // destroyed.
            StopCoroutine(setup_error_popup_foreground_);
            setup_error_popup_foreground_ = null;

            // error_popup_ is cleared only in the close callback, so it stays set until the close
            // finishes.
            error_popup_.Close(() => {
                GameObject.Destroy(error_popup_.gameObject);
                error_popup_ = null;

                if (null != callback) {
                    callback();
                }
            });
        }

        /// <summary>
        /// The scene switch runs only after the fade ends; Finished then returns this state machine
        /// to Idle.
        /// </summary>
        public void DoGameReboot() {
            FadeOut(() => {
                GetGameMain().TopScene.SendEvent((int)CpSceneBaseFsm.StateEvent.Destroy, null);
                GetGameMain().StartScene("Boot", null);
                state_machine_.SendEvent((int)ErrorStateEvent.Finished);
            });
        }

        public void PlaySE(string sound_id) {
            var audio_manager = GameObject.FindObjectOfType<Audio.CpAudioManager>();
            // The clip name is the sound id with .akb appended, loaded in the SE category.
            var controller = audio_manager.Create(string.Format("{0}.akb", sound_id), Audio.CpAudioCategory.CpSe);

            if (null != controller) {
                // Registering this object as listener lets OnAudioStop release the controller when
                // playback ends.
                controller.SetListener(this);
                controller.Play();
            }
        }

        public void OnAudioPlay(Audio.CpAudioController controller) {

        }

        /// <summary>
        /// Destroys each sound controller once it stops, so clips started by PlaySE are not kept.
        /// </summary>
        public void OnAudioStop(Audio.CpAudioController controller) {
            GameObject.FindObjectOfType<Audio.CpAudioManager>().Destroy(controller);
        }

        /// <summary>
        /// The command id is ignored; every call returns CpDefine.NetworkErrMsg.
        /// </summary>
        public string GetNetworkErrMsg(int? command_id = null) {
            return CpDefine.NetworkErrMsg;
        }

        /// <summary>
        /// 画面をフェードアウト
        /// </summary>
        public void FadeOut(Action callback, bool touch_enable = false) {
            // Disabling the EventSystem blocks all input during the fade unless touch_enable is
            // true.
            GameObject.FindObjectOfType<EventSystem>().enabled = touch_enable;
            transition_callback_ = callback;
            GameObject.FindObjectOfType<Graphic.CpTransitionEffect>().StartEffect(Graphic.CpTransitionType.FadeOut, this);
        }

        /// <summary>
        /// Input is turned back on regardless of touch_enable; the callback is cleared after it
        /// runs so it fires once per fade.
        /// </summary>
        public void OnTransitionEffectEnd() {
            GameObject.FindObjectOfType<EventSystem>().enabled = true;

            if (null != transition_callback_) {
                transition_callback_();
                transition_callback_ = null;
            }
        }

        /// <summary>
        /// Checks once per frame and stops when error_popup_ becomes null; other UI added later to
        /// the same parent would otherwise be drawn above the popup.
        /// </summary>
        private IEnumerator SetupForeground(Transform parent_transform) {
            while(true) {
                // 毎フレーム確認
                yield return null;

                if (null == error_popup_) {
                    yield break;
                }

                var error_transform = error_popup_.GetComponent<RectTransform>();

                // ForegroundCanvas上に設置されているため、Childの数でカウントする
                int foreground_depth = parent_transform.childCount - 1;

                // Example: with 5 children the last index is 4, so a popup at index 2 is moved to
                // the end.
                if (error_transform.GetSiblingIndex() < foreground_depth) {
                    error_transform.SetAsLastSibling();
                }
            }
        }

        /// <summary>
        /// A code is ignored only if it is in ignore_error_code_list_.
        /// </summary>
        private bool CheckIgnoreErrorCode(int error_code) {
            return ignore_error_code_list_.Contains(error_code);
        }
    }
}
