/*
 * Requests the detail of one information entry by id and gm flag and returns the
 * InfoDetailResponse, or null, through one stored callback. If VenusClient is not ready the
 * callback gets null immediately; otherwise the resolver is registered and the request sent. No
 * timeout count is started here, and callback_ is cleared after every report so the caller hears
 * back at most once.
 */
using System;
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpInfoDetailClient : CpClientBase, ICpWebApiResponseResolver
	{
		private Action<InfoDetailResponse> callback_;

		private InfoDetailRequest request_obj_ = null;

		private byte command_id_ = InfoDetailRequest.CommandID;

		public CpInfoDetailClient() : base()
		{
		}

		public void DoRequest(int informationId,int gm_flg, Action<InfoDetailResponse> callback)
		{
			callback_ = callback;

			request_obj_ = new InfoDetailRequest();

			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();

			// Both ints go into the request unchanged; gm_flg becomes gmFlag.
			request_obj_.informationId = informationId;
			request_obj_.gmFlag = gm_flg;


			if (VenusClient.IsReady)
			{
				VenusClient.AddResolver(this);

				VenusClient.Request<InfoDetailResponse>(command_id_, request_obj_);


			}
			else
			{
				callback_ = null;
				// Synchronous null answer; nothing is registered or sent.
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
				// A reconnect resends the stored request with the same id, flag and command key.
				case CpWebApiPeerState.Connected:
				{					VenusClient.Request<InfoDetailResponse>(command_id_, request_obj_);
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
				// A nonzero error code reports null and returns true.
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
					// The as cast turns a parameter of another type into null.
					callback_(command.Parameter as InfoDetailResponse);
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
