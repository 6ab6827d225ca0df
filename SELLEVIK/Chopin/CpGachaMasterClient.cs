/*
 * Fetches gacha master data and passes the typed response, or null, to one stored callback; the
 * request carries no parameters beyond a command key. When the client is ready, DoRequest
 * registers this object with VenusClient and sends. Otherwise it calls back null synchronously.
 * OnResponse reports an error code as null and a success as the cast Parameter, clearing the
 * callback after either. OnStateChanged resends the kept request on Connected.
 */
using System;

namespace SELLEVIK.Chopin
{
	public class CpGachaMasterClient : SELLEVIK.Chopin.CpClientBase, SELLEVIK.Chopin.ICpWebApiResponseResolver
	{
		private System.Action<GachaMasterResponse> callback_;
		private GachaMasterRequest request_obj_;

		private byte command_id_ = GachaMasterRequest.CommandID;
		
		public CpGachaMasterClient()
		{}

		public void DoRequest(System.Action<GachaMasterResponse> callback)
		{
			
			this.callback_ = callback;
			

			request_obj_ = new GachaMasterRequest();
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();

			if (this.VenusClient.IsReady)
			{

				VenusClient.AddResolver(this);
				VenusClient.Request<GachaMasterResponse>(command_id_, request_obj_);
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
					
					VenusClient.Request<GachaMasterResponse>(command_id_, request_obj_);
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
					// Parameter is cast directly, so a value of another type throws
					// InvalidCastException here, while a null Parameter reaches the callback as
					// null.
					this.callback_((GachaMasterResponse)command.Parameter);
				}

				this.callback_ = null;
				
				return true;
			}
			return false;
		}
		/// <summary>
		/// Clears the callback before base.Destruct, so any later OnResponse or OnTimeout finds
		/// callback_ null and calls nothing.
		/// </summary>
		public new void Destruct()
		{
			this.callback_ = null;
			base.Destruct(this);
		}
	}
}
