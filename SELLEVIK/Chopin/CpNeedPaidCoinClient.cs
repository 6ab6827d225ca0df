/*
 * Sends one NeedPaidCoinRequest to VenusClient and hands the NeedPaidCoinResponse to a single
 * stored callback. The three named entry points only choose a function_type and a silent flag for
 * DoRequest. DoRequest builds the request, keeps it in request_obj_, registers this object as a
 * resolver and sends it. OnStateChanged sends request_obj_ again whenever the peer reports
 * Connected, and OnResponse delivers the reply. A successful reply clears both the callback and
 * the stored request. An error reply keeps them, so the same request can be resent and the
 * callback can fire more than once.
 */
using SELLEVIK.Chopin.Network;
using System;

namespace SELLEVIK.Chopin
{
    public class CpNeedPaidCoinClient : CpClientBase, ICpWebApiResponseResolver
    {
        protected Action<NeedPaidCoinResponse> callback_;
        protected NeedPaidCoinRequest request_obj_;

        public CpNeedPaidCoinClient()
            : base()
        {
        }

        public void DoRequestEquipmentLImitUnlock(Action<NeedPaidCoinResponse> callback)
        {
            // Only this entry point passes true as is_silent, which DoRequest copies into
            // VenusClient.IsDetectConnectError.
            this.DoRequest(1, true, callback);
        }

        public void DoRequestImageChange(Action<NeedPaidCoinResponse> callback)
        {
            this.DoRequest(2, false, callback);
        }

        public void DoRequestNickNameChange(Action<NeedPaidCoinResponse> callback)
        {
            this.DoRequest(3, false, callback);
        }

        public void DoRequest(int type, bool is_silent, Action<NeedPaidCoinResponse> callback)
        {
            // When a callback from an earlier call is still stored, the new callback is first
            // called with null; the method then carries on, replaces the stored callback and sends
            // a fresh request.
            if (this.callback_ != null)
            {
                callback(null);
            }

            this.callback_ = callback;

            this.request_obj_ = new NeedPaidCoinRequest();
            this.request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
            this.request_obj_.function_type = type;

            VenusClient.AddResolver(this);

            VenusClient.IsDetectConnectError = is_silent;

            // コマンドの送信発行
            VenusClient.Request<NeedPaidCoinResponse>(NeedPaidCoinRequest.CommandID, this.request_obj_, null);
        }

        // CpWebApiCommandResolver.OnStateChanged()の実装
        public bool OnStateChanged(CpWebApiPeerState state)
        {
            switch (state)
            {
                case CpWebApiPeerState.Disconnected:
                    break;

                case CpWebApiPeerState.Connecting:
                    break;

                case CpWebApiPeerState.Connected:
                    // 接続完了してたら発行
                    if (this.request_obj_ != null)
                    {
                        // After a success request_obj_ is null, so this check makes a later
                        // reconnect send nothing.
                        VenusClient.Request<NeedPaidCoinResponse>(NeedPaidCoinRequest.CommandID, this.request_obj_, null);
                    }
                    break;
            }

            return false;
        }

        // CpWebApiCommandResolver.OnResponse()の実装
        public bool OnResponse(CpWebApiCommand command)
        {
            if (command == null)
            {
                return false;
            }

            if (NeedPaidCoinRequest.CommandID == command.Id)
            {
                //　成功したら、通信エラー抑止を解除
                VenusClient.IsDetectConnectError = false;

                if (this.callback_ != null)
                {
                    if (command.ErrorCode != 0)
                    {
                        this.callback_(command.Parameter as NeedPaidCoinResponse);
                    }
                    else
                    {
                        // The callback is copied to a local and the fields are cleared before it
                        // runs, so a DoRequest made from inside the callback starts clean and is
                        // not wiped afterwards.
                        Action<NeedPaidCoinResponse> callback = this.callback_;
                        this.callback_ = null;
                        this.request_obj_ = null;
                        callback(command.Parameter as NeedPaidCoinResponse);
                    }
                }
                return true;
            }

            return false;
        }

        public void Destruct()
        {
            this.callback_ = null;
            this.Destruct(this);
        }
    }
}
