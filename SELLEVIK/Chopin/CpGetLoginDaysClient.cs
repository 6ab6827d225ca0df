/*
 * Fetches login-day data and hands the typed response, or null, to one stored callback. On the
 * way, it sends a Partytrack login event when the response marks a first login. When the client is
 * ready, DoRequest sends through VenusClient with a timeout count; otherwise it reports null at
 * once. For a matching id, OnResponse ends the timeout count, then reports null on an error code
 * or the cast response on success. OnTimeout reports null. Each clears callback_.
 */
using System;

namespace SELLEVIK.Chopin
{
	public class CpGetLoginDaysClient : SELLEVIK.Chopin.CpClientBase, SELLEVIK.Chopin.ICpWebApiResponseResolver
	{
		private System.Action<GetLoginDaysResponse> callback_;
		private GetLoginDaysRequest request_obj_;

		private byte command_id_ = GetLoginDaysRequest.CommandID;
		
		public CpGetLoginDaysClient()
		{}

		public void DoRequest(System.Action<GetLoginDaysResponse> callback)
		{
			
			this.callback_ = callback;
			

			request_obj_ = new GetLoginDaysRequest();
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();

			if (this.VenusClient.IsReady)
			{

				BeginTimeoutCount ();

				VenusClient.AddResolver(this);
				VenusClient.Request<GetLoginDaysResponse>(command_id_, request_obj_);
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
					
				case SELLEVIK.Chopin.Network.CpWebApiPeerState.Connected:
					
					VenusClient.Request<GetLoginDaysResponse>(command_id_, request_obj_);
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

				// Cast once so the same object feeds both the event check and the callback; a null
				// Parameter gives a null response.
				var response = (GetLoginDaysResponse)command.Parameter;

				// partytrack
				var appId = CpDefine.PartyTrackAppId;
				// The event is sent only when PartyTrackAppId is zero or more and the response is
				// non-null with first_login true, and always before the callback runs.
				if (appId >= 0)
				{
					if (response != null && response.first_login)
					{
						Partytrack.sendEvent(CpDefine.PartyTrackLoginEventId);
					}
				}

				if (this.callback_ != null)
				{
					this.callback_(response);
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
