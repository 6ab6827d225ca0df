/*
 * Fetches the line-up for one gacha id and delivers the typed response, or null, to a single
 * callback. When the client is ready, DoRequest sends through VenusClient with a timeout count
 * running. Otherwise it calls back null at once. OnResponse or OnTimeout then reports and clears
 * the callback, so whichever of them comes later finds it null and calls nothing.
 */
using System;

namespace SELLEVIK.Chopin
{
	public class CpGachaLineUpClient : SELLEVIK.Chopin.CpClientBase, SELLEVIK.Chopin.ICpWebApiResponseResolver
	{
		private System.Action<GachaLineUpResponse> callback_;
		private GachaLineUpRequest request_obj_;

		private byte command_id_ = GachaLineUpRequest.CommandID;
		
		public CpGachaLineUpClient()
		{}

	public void DoRequest(int gacha_id,System.Action<GachaLineUpResponse> callback)
		{

			this.callback_ = callback;


			request_obj_ = new GachaLineUpRequest();
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
			request_obj_.gachaId = gacha_id;

			if (this.VenusClient.IsReady)
			{
	
				BeginTimeoutCount ();

				VenusClient.AddResolver(this);
				VenusClient.Request<GachaLineUpResponse>(command_id_, request_obj_);
			}
			else
			{
				// callback_ is cleared before the call so that OnTimeout or OnResponse cannot
				// invoke it a second time.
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

		/// <summary>
		/// Ignores Disconnected and Connecting and returns false in every case; only Connected
		/// causes the stored request to be sent again.
		/// </summary>
		public bool OnStateChanged(SELLEVIK.Chopin.Network.CpWebApiPeerState state)
		{
			switch (state)
			{
				case SELLEVIK.Chopin.Network.CpWebApiPeerState.Disconnected:
					break;
					
				case SELLEVIK.Chopin.Network.CpWebApiPeerState.Connecting:
					break;
					
				case SELLEVIK.Chopin.Network.CpWebApiPeerState.Connected:
					
					VenusClient.Request<GachaLineUpResponse>(command_id_, request_obj_);
					break;
			}

			return false;
		}

		/// <summary>
		/// Returns true for any command whose id matches, even after the callback was cleared, and
		/// false for null or another id.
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
					this.callback_((GachaLineUpResponse)command.Parameter);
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
