/*
 * Fetches event information and hands the typed response, or null, to one stored callback. When
 * the client is ready, DoRequest starts the timeout count, registers this object with VenusClient
 * and sends; otherwise it reports null at once. A matching response ends the timeout count, then
 * reports null for a nonzero error code or the cast Parameter otherwise. OnTimeout reports null.
 * Both clear the callback after calling it.
 */
using System;

namespace SELLEVIK.Chopin
{
	public class CpGetEventInfoClient : SELLEVIK.Chopin.CpClientBase, SELLEVIK.Chopin.ICpWebApiResponseResolver
	{
		private System.Action<GetEventInfoResponse> callback_;
		private GetEventInfoRequest request_obj_;

		private byte command_id_ = GetEventInfoRequest.CommandID;
		
		public CpGetEventInfoClient()
		{}

		public void DoRequest(System.Action<GetEventInfoResponse> callback)
		{
			
			this.callback_ = callback;
			
			
			request_obj_ = new GetEventInfoRequest();
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();

			if (this.VenusClient.IsReady)
			{
	
				BeginTimeoutCount ();


				VenusClient.AddResolver(this);
				VenusClient.Request<GetEventInfoResponse>(command_id_, request_obj_);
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
					
				// A Connected state resends the request built by the last DoRequest, reusing its
				// command key.
				case SELLEVIK.Chopin.Network.CpWebApiPeerState.Connected:
					
					VenusClient.Request<GetEventInfoResponse>(command_id_, request_obj_);
					break;
			}

			return false;
		}

		/// <summary>
		/// Returns false for a null command or another id, and true for this client's id whether or
		/// not a callback remained.
		/// </summary>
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
					this.callback_((GetEventInfoResponse)command.Parameter);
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
