/*
 * Sends one limit-break request carrying an equipment index and passes the typed response, or null
 * on any failure, to one stored callback. When VenusClient is ready, DoRequest builds the request,
 * starts the timeout count, registers this object as resolver and sends. Otherwise it answers null
 * at once. OnResponse and OnTimeout each call the callback at most once and then clear it.
 * OnStateChanged resends the kept request when the peer reports Connected.
 */
using System;

namespace SELLEVIK.Chopin
{
	public class CpExecuteLimitbreakClient : SELLEVIK.Chopin.CpClientBase, SELLEVIK.Chopin.ICpWebApiResponseResolver
	{
		private System.Action<ExecuteLimitbreakResponse> callback_;
		private ExecuteLimitbreakRequest request_obj_;

		/// <summary>
		/// OnResponse compares incoming commands against this id and returns false for a command
		/// with any other id.
		/// </summary>
		private byte command_id_ = ExecuteLimitbreakRequest.CommandID;

		public CpExecuteLimitbreakClient()
		{
		}

		public void DoRequest(int base_equip_index, System.Action<ExecuteLimitbreakResponse> callback)
		{
			this.callback_ = callback;

			request_obj_ = new ExecuteLimitbreakRequest();
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
			request_obj_.base_equip_index = base_equip_index;

			if (this.VenusClient.IsReady)
			{
		
				BeginTimeoutCount ();

				VenusClient.AddResolver(this);
				VenusClient.Request<ExecuteLimitbreakResponse>(command_id_, request_obj_);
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
					
					VenusClient.Request<ExecuteLimitbreakResponse>(command_id_, request_obj_);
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
				// A nonzero error code reaches the caller as null, the same value a timeout or a
				// not-ready client produces.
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
					this.callback_((ExecuteLimitbreakResponse)command.Parameter);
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
