/*
 * Requests one page of ranking data from six integer parameters and returns the
 * GetRankingResponse, or null, through a stored callback. Unlike the timed clients, DoRequest
 * starts no timeout count; it registers as resolver and sends only when the connection is ready.
 * OnResponse matches on command_id_, answers null on a nonzero error code, and clears callback_
 * after every report.
 */
using SELLEVIK.Chopin.Network;

using System;

namespace SELLEVIK.Chopin
{
	public class CpGetRankingClient : CpClientBase, ICpWebApiResponseResolver
	{
		private Action<GetRankingResponse> callback_;

		private GetRankingRequest request_obj_ = null;

		private byte command_id_ = GetRankingRequest.CommandID;

		public CpGetRankingClient() : base()
		{
		}

		/// <summary>
		/// All six ints are copied unchanged into the request together with a fresh command key;
		/// nothing here checks their ranges.
		/// </summary>
		public void DoRequest(Action<GetRankingResponse> callback, int ranking_kind, int ranking_segment_id, int is_job, int myself_flg, int start_ranking, int job_id)
		{
			callback_ = callback;

			request_obj_ = new GetRankingRequest();

			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();

			request_obj_.ranking_kind = ranking_kind;

			request_obj_.ranking_segment_id = ranking_segment_id;

			request_obj_.is_job = is_job;

			request_obj_.myself_flg = myself_flg;

			request_obj_.start_ranking = start_ranking;

			request_obj_.job_id = job_id;

			if (VenusClient.IsReady)
			{
				VenusClient.AddResolver(this);

				VenusClient.Request<GetRankingResponse>(command_id_, request_obj_);


			}
			else
			{
				callback_ = null;
				// The caller's callback gets null synchronously when the connection is not ready.
				callback(null);
				return;
			}
		}

		/// <summary>
		/// Reports null only while a callback is still pending, then clears it so it cannot fire
		/// again.
		/// </summary>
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
				// Reconnecting resends the same request, the same ranking parameters included.
				case CpWebApiPeerState.Connected:
				{					VenusClient.Request<GetRankingResponse>(command_id_, request_obj_);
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
					// Also null when the parameter is not a GetRankingResponse.
					callback_(command.Parameter as GetRankingResponse);
				}

				callback_ = null;
				return true;
			}

			return false;
		}

		public void Destruct()
		{
			callback_ = null;
			Destruct(this);
		}
	}
}
