/*
 * Registers the device for push notifications as a small state machine. DoRegister moves from
 * Initialize to GetDeviceToken, which adds a token client component to the same object and waits
 * for its listener callback. A non-empty token is stored in the user info and leads to
 * PushNotificationSetting, which sends the token and the notification preferences to the server.
 * An empty token or an error goes straight to Complete. Complete raises OnComplete, moves back to
 * Initialize, and this component is destroyed when that transition leaves Complete.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpPushNotificationRegisterFsm : CpStateMachineBehaviourBase
    {
        //--------------------------------------------------
        // クラス定義
        //--------------------------------------------------

        public delegate void CompleteEventHandler(object sender);

        /// <summary>
        /// Event numbers passed to SendEvent; InitStateTable maps each one to its transitions.
        /// </summary>
        public enum StateEvent
        {
            Complete = 0,
            Initialize = 1,
            GetDeviceToken = 2,
            PushNotificationSetting = 3,
        }

        //--------------------------------------------------
        // イベント
        //--------------------------------------------------

        public event CompleteEventHandler OnComplete;

        //------------------------------------------------------------
        // ステート
        //------------------------------------------------------------

        /// <summary>
        /// 初期化ステート
        /// </summary>
        class Initialize : StateBase
        {
            /// <summary>
            /// Idle start state; nothing happens until DoRegister sends GetDeviceToken.
            /// </summary>
            public override void Enter()
            {
            }
        }
        /// <summary>
        /// デバイストークン取得します
        /// </summary>
        class GetDeviceToken : StateBase, ICpGetDeviceTokenClientListener
        {
            CpPushNotificationRegisterFsm fsm_;
            CpGameMain game_main_;
            CpGetDeviceTokenClient get_device_token_client_;

            public override void Enter()
            {
                fsm_ = Owner as CpPushNotificationRegisterFsm;
                game_main_ = fsm_.GetGameMain();
                // The client component is created on entry and removed in Exit, whichever event
                // leaves this state.
                get_device_token_client_ = fsm_.gameObject.AddComponent<CpGetDeviceTokenClient>();
                get_device_token_client_.AddListener(this);
                get_device_token_client_.GetDeviceToken(CpDefine.GCMSenderID);
            }
            public override void Exit()
            {
                if(get_device_token_client_ != null) {
                    get_device_token_client_.RemoveListener(this);
                    GameObject.Destroy(get_device_token_client_);
                }
            }
            public void OnGetDeviceToken(string device_token)
            {
                // A null or empty token counts as no token, and the run ends without contacting
                // the server.
                if(!string.IsNullOrEmpty(device_token)) {
                    game_main_.UserInfo.DeviceToken = device_token;
                    Fsm.SendEvent((int)StateEvent.PushNotificationSetting);
                } else {
                    Fsm.SendEvent((int)StateEvent.Complete);
                }
            }
            /// <summary>
            /// A token error ends the run the same way as an empty token.
            /// </summary>
            public void OnPushError(string error_message)
            {
                Fsm.SendEvent((int)StateEvent.Complete);
            }
        }
        /// <summary>
        /// プッシュ通知登録情報をサーバに送信します
        /// </summary>
        class PushNotificationSetting : StateBase
        {
            CpWebApiErrorHandler web_api_error_handler_;

            public override void Enter()
            {
                CpPushNotificationRegisterFsm fsm = Owner as CpPushNotificationRegisterFsm;
                CpGameMain game_main = fsm.GetGameMain();
                CpUserInfo user_info = game_main.UserInfo; 
                // The command is registered on the error handler's ignore list for the duration of
                // this request. It is removed only in the response callback.
                web_api_error_handler_ = game_main.gameObject.GetComponent<CpWebApiErrorHandler>();
                web_api_error_handler_.AddIgnoreErrorCommand(PushNotificationSettingRequest.CommandID, null);

                // The request is filled from the user info captured on entry, including the token
                // stored by GetDeviceToken.
                GenericClient<PushNotificationSettingRequest, PushNotificationSettingResponse>.DoRequest((request) => {
                    request.deviceToken = user_info.DeviceToken;
                    request.pushNotice = user_info.IsPermitPushNotification;
                    request.friendOnlyDirectChat = user_info.FriendOnlyChat.Value;
                    request.friendOnlyInviteGuild = user_info.FriendOnlyInviteGuild.Value;
                    request.friendOnlyInviteParty = user_info.FriendOnlyInviteParty.Value;
                    request.friendOnlyTerepo = user_info.FriendOnlyTerepo.Value;
                }, OnPushNotificationSettingResponse, true);

            }
            public override void Exit()
            {
            }
            /// <summary>
            /// The response content is not inspected; any response removes the ignore entry and
            /// completes the run.
            /// </summary>
            private void OnPushNotificationSettingResponse(PushNotificationSettingResponse response)
            {
                web_api_error_handler_.RemoveIgnoreErrorCommand(PushNotificationSettingRequest.CommandID);
                Fsm.SendEvent((int)StateEvent.Complete);
            }
        }
        /// <summary>
        /// 完了
        /// </summary>
        class Complete : StateBase
        {
            CpPushNotificationRegisterFsm fsm_;
            public override void Enter()
            {
                // Listeners are notified before the machine moves on. Sending Initialize then runs
                // Exit below, which destroys this component.
                fsm_ = Owner as CpPushNotificationRegisterFsm;
                fsm_.DispatchCompleteEvent();
                Fsm.SendEvent((int)StateEvent.Initialize);
            }
            public override void Exit()
            {
                GameObject.Destroy(fsm_);
            }
        }

        //------------------------------------------------------------
        // パブリック
        //------------------------------------------------------------

        /// <summary>
        /// 初期化を行います
        /// </summary>
        protected override void InitStateTable()
        {
            // The only way out of Initialize is the GetDeviceToken event, which DoRegister sends.
            // PushNotificationSetting is reached only through a token, and both later states lead
            // to Complete.
            AddTransition<Initialize, GetDeviceToken>((int)StateEvent.GetDeviceToken);
            AddTransition<GetDeviceToken, PushNotificationSetting>((int)StateEvent.PushNotificationSetting);
            AddTransition<GetDeviceToken, Complete>((int)StateEvent.Complete);
            AddTransition<PushNotificationSetting, Complete>((int)StateEvent.Complete);
            AddTransition<Complete, Initialize>((int)StateEvent.Initialize);

            SetStartState<Initialize>();
        }

        /// <summary>
        /// プッシュ通知登録を開始します
        /// </summary>
        public void DoRegister()
        {
            state_machine_.SendEvent((int)StateEvent.GetDeviceToken);
        }

        /// <summary>
        /// 完了イベントを通知します
        /// </summary>
        public void DispatchCompleteEvent()
        {
            // With no subscribers the event is skipped.
            if(OnComplete != null) {
                OnComplete(this);
            }
        }
    }
}
