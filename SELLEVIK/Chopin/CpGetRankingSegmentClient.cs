/*
 * Requests the ranking segments for one ranking kind and returns the GetRankingSegmentResponse, or
 * null, through a stored callback. When VenusClient is ready the resolver is registered and the
 * request sent; otherwise the callback gets null immediately. No timeout count is started here,
 * and callback_ is cleared after each report so a later matching response cannot call it again.
 */
using SELLEVIK.Chopin.Network;

using System;

namespace SELLEVIK.Chopin
{
	public class CpGetRankingSegmentClient : CpClientBase, ICpWebApiResponseResolver
	{
		private Action<GetRankingSegmentResponse> callback_;

		private GetRankingSegmentRequest request_obj_ = null;

		private byte command_id_ = GetRankingSegmentRequest.CommandID;

		public CpGetRankingSegmentClient() : base()
		{
		}

		public void DoRequest(Action<GetRankingSegmentResponse> callback, int ranking_kind)
		{
			callback_ = callback;

			request_obj_ = new GetRankingSegmentRequest();

			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();

			// ranking_kind is passed through unchanged.
			request_obj_.ranking_kind = ranking_kind;

			if (VenusClient.IsReady)
			{
				VenusClient.AddResolver(this);

				VenusClient.Request<GetRankingSegmentResponse>(command_id_, request_obj_);


			}
			else
			{
				callback_ = null;
				// Synchronous null answer; no resolver is registered and nothing is sent.
				callback(null);
				return;
			}
		}

		protected override void OnTimeout()
		{
			if (callback_ != null)
			{
				callback_(null);
				callback_ = null;
			}
		}

		public bool OnStateChanged(CpWebApiPeerState state)
		{

			switch (state)
			{
				case CpWebApiPeerState.Disconnected:
				case CpWebApiPeerState.Connecting:
				{					break;
				}
				// The stored request is sent again after a reconnect.
				case CpWebApiPeerState.Connected:
				{					VenusClient.Request<GetRankingSegmentResponse>(command_id_, request_obj_);
					break;
				}
				case CpWebApiPeerState.Disconnecting:
				{					break;
				}
			}
			return false;
		}

		public bool OnResponse(CpWebApiCommand command)
		{
			if (command == null)
			{
				return false;
			}

			if (command.Id == command_id_)
			{
				// A nonzero error code reports null and still counts as handled, returning true.
				if (command.ErrorCode != 0)
				{
					if (callback_ != null)
					{
						callback_(null);
					}
					callback_ = null;
					return true;
				}

				if (callback_ != null)
				{
					callback_(command.Parameter as GetRankingSegmentResponse);
				}

				callback_ = null;
				return true;
			}

			return false;
		}

		public void Destruct()
		{
			callback_ = null;
			// Clearing callback_ first means no later response reaches the caller.
			Destruct(this);
		}
	}
}
