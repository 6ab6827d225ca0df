/*
 * Fetches one page of an event ranking, selected by ranking kind, world area, dungeon and starting
 * rank, and passes the typed response, or null, to a stored callback. When the client is ready,
 * DoRequest registers as resolver and sends through VenusClient. Otherwise it calls the passed
 * callback with null at once. OnResponse turns a nonzero error code into null and a success into
 * the cast Parameter, clearing callback_ after either. OnStateChanged resends the kept request on
 * Connected.
 */
using System;

namespace SELLEVIK.Chopin
{
	public class CpGetEventRankingClient : SELLEVIK.Chopin.CpClientBase, SELLEVIK.Chopin.ICpWebApiResponseResolver
	{
		private System.Action<GetEventRankingResponse> callback_;
		private GetEventRankingRequest request_obj_;

		private byte command_id_ = GetEventRankingRequest.CommandID;
		
		public CpGetEventRankingClient()
		{}

		public void DoRequest(
			System.Action<GetEventRankingResponse> _callback,
			int _ranking_kind,
			int _world_id,
			int _dungeon_id,
			int _start_ranking)
		{
		
			this.callback_ = _callback;
			

			request_obj_ = new GetEventRankingRequest();
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();

			// All four selectors are copied into the request unchanged, and the same request
			// object is resent on reconnect.
			request_obj_.ranking_kind    = _ranking_kind;
			request_obj_.world_area_id   = _world_id;
			request_obj_.dungeon_id      = _dungeon_id;
			request_obj_.start_ranking   = _start_ranking;
		
			if (this.VenusClient.IsReady)
			{

				VenusClient.AddResolver(this);
				VenusClient.Request<GetEventRankingResponse>(command_id_, request_obj_);
			}
			else
			{
				_callback(null);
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
					
					VenusClient.Request<GetEventRankingResponse>(command_id_, request_obj_);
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

				// Any nonzero error code reaches the caller as null, which it cannot tell apart
				// from a timeout.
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
				
					GetEventRankingResponse response = (GetEventRankingResponse)command.Parameter;
					this.callback_((GetEventRankingResponse)command.Parameter);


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
