/*
 * Claims presents by sending a list of present box ids and a list of container ids, then reports
 * the outcome through a single stored callback. When the connection is ready it starts a timeout
 * count, registers the resolver and sends. The callback fires at most once: with the response, or
 * with null on a server error, on timeout or when the connection is not ready. Clearing callback_
 * after every call stops a late response and a timeout from both reaching the caller.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpGetPresentsClient : CpClientBase, ICpWebApiResponseResolver
	{
		private Action<GetPresentsResponse> callback_;

		private GetPresentsRequest request_obj_ = null;

		private byte command_id_ = GetPresentsRequest.CommandID;

		public CpGetPresentsClient() : base()
		{
		}

		public void DoRequest(List<int> present_ids, List<int> equipment_slots, Action<GetPresentsResponse> callback)
		{
			callback_ = callback;

			request_obj_ = new GetPresentsRequest();

			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();

			request_obj_.UserPresentBoxIdList = present_ids;

			request_obj_.clientContainerIdList = equipment_slots;

			if (VenusClient.IsReady)
			{
				// The count starts before the resolver is registered, so the wait covers the whole
				// round trip.
				BeginTimeoutCount(5f);
				VenusClient.AddResolver(this);

				VenusClient.Request<GetPresentsResponse>(command_id_, request_obj_);


			}
			else
			{
				// Not ready: the field is cleared and the passed callback is called with null
				// synchronously, and no resolver is registered.
				callback_ = null;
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
				// After a reconnect the stored request object is sent again, still carrying its
				// original command key.
				case CpWebApiPeerState.Connected:
				{					VenusClient.Request<GetPresentsResponse>(command_id_, request_obj_);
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
				// The timeout is ended before any callback runs, on success and on error alike.
				EndTimeoutCount();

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
					callback_(command.Parameter as GetPresentsResponse);
				}

				callback_ = null;
				return true;
			}

			return false;
		}

		public void Destruct()
		{
			callback_ = null;
			// callback_ is cleared before base teardown so nothing handled afterwards reaches the
			// caller.
			Destruct(this);
		}
	}
}
