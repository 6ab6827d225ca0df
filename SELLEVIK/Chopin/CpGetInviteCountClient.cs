/*
 * Fetches an invite count for a date string and returns the typed response, or null, through one
 * stored callback. When the client is ready, DoRequest sends it through VenusClient with a running
 * timeout count. Otherwise it calls back null at once. For a matching id, OnResponse ends the
 * timeout count, then reports null on a nonzero error code or the cast Parameter on success.
 * OnTimeout reports null. Each clears callback_ after the call.
 */
using System;

namespace SELLEVIK.Chopin
{
	public class CpGetInviteCountClient : SELLEVIK.Chopin.CpClientBase, SELLEVIK.Chopin.ICpWebApiResponseResolver
	{
		private System.Action<GetInviteCountResponse> callback_;
		private GetInviteCountRequest request_obj_;

		private byte command_id_ = GetInviteCountRequest.CommandID;
		
		public CpGetInviteCountClient()
		{}

		public void DoRequest(string date, System.Action<GetInviteCountResponse> callback)
		{
			
			this.callback_ = callback;
			
			
			request_obj_ = new GetInviteCountRequest();
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
			// The date string is passed through as given; no parsing or check happens here.
			request_obj_.date = date;

			if (this.VenusClient.IsReady)
			{

				BeginTimeoutCount ();

				VenusClient.AddResolver(this);
				VenusClient.Request<GetInviteCountResponse>(command_id_, request_obj_);
			}
			else
			{
				this.callback_ = null;
				callback(null);
			}
		}

		protected override void OnTimeout()
		{
			if (this.callback_ != null)
			{
				this.callback_(null);
				this.callback_ = null;
			}
		}

		public bool OnStateChanged(SELLEVIK.Chopin.Network.CpWebApiPeerState state)
		{
			switch (state)
			{
				case SELLEVIK.Chopin.Network.CpWebApiPeerState.Disconnected:
					break;
					
				case SELLEVIK.Chopin.Network.CpWebApiPeerState.Connecting:
					break;
					
				// On Connected, the last built request, with the same date and command key, is
				// sent again.
				case SELLEVIK.Chopin.Network.CpWebApiPeerState.Connected:
					
					VenusClient.Request<GetInviteCountResponse>(command_id_, request_obj_);
					break;
			}

			return false;
		}

		public bool OnResponse(SELLEVIK.Chopin.Network.CpWebApiCommand command)
		{
			if (command == null)
			{
				return false;
			}

			if (command.Id == command_id_)
			{
				EndTimeoutCount();

				if (command.ErrorCode != 0)
				{
					if (this.callback_ != null)
					{
						this.callback_(null);
					}
					this.callback_ = null;

					return true;
				}

				if (command.Parameter == null)
				{

				}

				if (this.callback_ != null)
				{
					this.callback_((GetInviteCountResponse)command.Parameter);
				}

				this.callback_ = null;
				
				return true;
			}

			return false;
		}

		public new void Destruct()
		{
			this.callback_ = null;
			base.Destruct(this);
		}
	}
}
