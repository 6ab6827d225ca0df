/*
 * Asks the server to release an equipment container and passes the
 * ReleaseEquipmentContainerResponse to one stored callback, or null when the timeout count runs
 * out first. DoRequest registers this resolver and sends the request before it starts a timeout
 * count of 5. OnResponse ends the count, and OnTimeout reports null. OnResponse does not look at
 * ErrorCode: it hands over the Parameter for any reply with this command id, so the caller reads
 * the outcome from the response itself.
 */
using System;

using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
    public class CpReleaseEquipmentContainerClient : CpClientBase, ICpWebApiResponseResolver
    {
        private Action<ReleaseEquipmentContainerResponse> callback_;
        private ReleaseEquipmentContainerRequest request_obj_;

        private byte command_id_ = ReleaseEquipmentContainerRequest.CommandID;

        public enum RESULT_TYPE
        {
            SUCCESS = 0,
            FAILED = 1,
            NOT_ENOUGH_MONEY = 500
        };

        public CpReleaseEquipmentContainerClient()
            : base()
        {
        }

        public void DoRequest(Action<ReleaseEquipmentContainerResponse> callback)
        {
            callback_ = callback;

            request_obj_ = new ReleaseEquipmentContainerRequest();
            request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();

            VenusClient.AddResolver(this);
            VenusClient.Request<ReleaseEquipmentContainerResponse>(command_id_, request_obj_, null);

            // The timeout count starts only after the request has been sent.
            this.BeginTimeoutCount(5);
        }

        public void Destruct()
        {
            // Because callback_ is cleared first, a late reply or timeout finds no callback to
            // call.
            callback_ = null;
            this.Destruct(this);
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
                    VenusClient.Request<ReleaseEquipmentContainerResponse>(command_id_, request_obj_, null);
                    break;
            }

            return false;
        }

        protected override void OnTimeout()
        {
            if (callback_ != null)
            {
                callback_(null);
                callback_ = null;
            }
        }

        // CpWebApiCommandResolver.OnResponse()の実装
        public bool OnResponse(CpWebApiCommand command)
        {
            if (command == null)
            {
                return false;
            }

            if (command.Id == command_id_)
            {
                EndTimeoutCount();

                if (command.Parameter == null)
                {
                }

                if (callback_ != null)
                {
                    // Explicit cast: a null Parameter reaches the callback as null, while a
                    // Parameter of another type would throw.
                    callback_((ReleaseEquipmentContainerResponse)command.Parameter);
                }

                callback_ = null;
                return true;
            }

            return false;
        }
    }
}
