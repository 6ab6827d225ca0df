/*
 * Requests a gacha draw for a theme id and a list of container ids, and returns the typed
 * response, or null on failure, through one stored callback. DoRequest stores the callback and
 * builds the request. It then either starts the timeout count, registers as resolver and sends
 * through VenusClient, or calls back null when the client is not ready. For a matching command id,
 * OnResponse calls EndTimeoutCount before reporting. Each reporting path clears the callback after
 * calling it.
 */
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class CpGachaClient : SELLEVIK.Chopin.CpClientBase, SELLEVIK.Chopin.ICpWebApiResponseResolver
	{
		/// <summary>
		/// Named server error codes, for example OVER_COST is 300 and ITEM_FULLY is 103; NON is 0,
		/// the one ErrorCode value that OnResponse does not treat as a failure.
		/// </summary>
		public enum ErrorCode
		{
			NON = 0,
			OVER_COST = 300,
			OVER_TIME = 307,
			OVER_DATE = 308,
			OVER_EXEC = 309,
			INVALID_EXEC = 310,
			ITEM_FULLY = 103,
		}
	
		private System.Action<GachaResponse> callback_;
		private GachaRequest request_obj_;

		private byte command_id_ = GachaRequest.CommandID;
		
		public CpGachaClient()
		{}

		public void DoRequest(int gacha_theme_id, List<int> slot_index, System.Action<GachaResponse> callback)
		{

			this.callback_ = callback;


			request_obj_ = new GachaRequest();
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
			request_obj_.gachaThemeId = gacha_theme_id;

			// The caller's list object itself is placed in the request; no copy is made here.
			request_obj_.clientContainerIdList = slot_index;

		if (this.VenusClient.IsReady)
		{
			BeginTimeoutCount ();

			VenusClient.AddResolver(this);
			VenusClient.Request<GachaResponse>(command_id_, request_obj_);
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
					
				// On reconnect, the request built by the last DoRequest is sent again unchanged,
				// including its command key.
				case SELLEVIK.Chopin.Network.CpWebApiPeerState.Connected:
					
					VenusClient.Request<GachaResponse>(command_id_, request_obj_);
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
					// This runs for every matching response, success or error, before the callback
					// is invoked.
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
					this.callback_((GachaResponse)command.Parameter);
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
