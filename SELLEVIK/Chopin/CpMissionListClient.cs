/*
 * Fetches the mission list for one mission kind and returns the MissionListResponse, or null,
 * through one stored callback. DoRequest sends only when VenusClient is ready, registering the
 * resolver first; otherwise it calls back with null immediately. No timeout count is started here,
 * and every reporting path clears callback_ so later responses reach no one.
 */
using System;
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpMissionListClient : CpClientBase, ICpWebApiResponseResolver
	{
		private Action<MissionListResponse> callback_;

		private MissionListRequest request_obj_ = null;

		private byte command_id_ = MissionListRequest.CommandID;

		public CpMissionListClient() : base()
		{
		}

		public void DoRequest(Action<MissionListResponse> callback, int mission_kind)
		{
			callback_ = callback;

			request_obj_ = new MissionListRequest();

			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();

			// mission_kind is passed to the server unchanged.
			request_obj_.mission_kind = mission_kind;

			if (VenusClient.IsReady)
			{
				VenusClient.AddResolver(this);

				VenusClient.Request<MissionListResponse>(command_id_, request_obj_);


			}
			else
			{
				callback_ = null;
				// Synchronous null; nothing is registered or sent.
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
				// A reconnect resends the stored request, mission kind included.
				case CpWebApiPeerState.Connected:
				{					VenusClient.Request<MissionListResponse>(command_id_, request_obj_);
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
				// Server errors reach the caller as null and are still reported as handled.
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
					// A wrongly typed parameter becomes null.
					callback_(command.Parameter as MissionListResponse);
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
