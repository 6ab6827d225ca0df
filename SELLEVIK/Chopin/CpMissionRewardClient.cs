/*
 * Claims mission rewards for a list of user mission ids and returns the MissionRewardResponse, or
 * null, through one stored callback. When the connection is ready the resolver is registered and
 * the request sent; otherwise the callback gets null at once. No timeout count is started here.
 * Each report clears callback_, so the caller hears back at most once, even if the request is
 * resent after reconnecting.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpMissionRewardClient : CpClientBase, ICpWebApiResponseResolver
	{
		private Action<MissionRewardResponse> callback_;

		private MissionRewardRequest request_obj_ = null;

		private byte command_id_ = MissionRewardRequest.CommandID;

		public CpMissionRewardClient() : base()
		{
		}

		public void DoRequest(Action<MissionRewardResponse> callback, List<int> user_mission_di_list)
		{
			callback_ = callback;

			request_obj_ = new MissionRewardRequest();

			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();

			// The given list is assigned as the request's UserMissionIdList.
			request_obj_.UserMissionIdList = user_mission_di_list;

			if (VenusClient.IsReady)
			{
				VenusClient.AddResolver(this);

				VenusClient.Request<MissionRewardResponse>(command_id_, request_obj_);


			}
			else
			{
				callback_ = null;
				// Answered synchronously with null and without registering.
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
				// After Connected the same stored request is sent again.
				case CpWebApiPeerState.Connected:
				{					VenusClient.Request<MissionRewardResponse>(command_id_, request_obj_);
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
					callback_(command.Parameter as MissionRewardResponse);
				}

				callback_ = null;
				return true;
			}

			return false;
		}

		public void Destruct()
		{
			callback_ = null;
			// callback_ is cleared before base teardown so no later response reaches the caller.
			Destruct(this);
		}
	}
}
