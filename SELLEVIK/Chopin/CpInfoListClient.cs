/*
 * Requests the information list and returns the InfoListResponse, or null, through one stored
 * callback. The request carries only a fresh command key. When the connection is ready the
 * resolver is registered and the request sent; otherwise the callback is answered with null
 * straight away. Every path that calls back also clears callback_, so a resend after reconnect
 * cannot produce a second report.
 */
using System;
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpInfoListClient : CpClientBase, ICpWebApiResponseResolver
	{
		private Action<InfoListResponse> callback_;

		private InfoListRequest request_obj_ = null;

		private byte command_id_ = InfoListRequest.CommandID;

		public CpInfoListClient() : base()
		{
		}

		public void DoRequest(Action<InfoListResponse> callback)
		{
			callback_ = callback;

			request_obj_ = new InfoListRequest();

			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();

			if (VenusClient.IsReady)
			{
				VenusClient.AddResolver(this);

				VenusClient.Request<InfoListResponse>(command_id_, request_obj_);


			}
			else
			{
				callback_ = null;
				// Answered synchronously with null and without registering the resolver.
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
				// After Connected the same request object is sent again.
				case CpWebApiPeerState.Connected:
				{					VenusClient.Request<InfoListResponse>(command_id_, request_obj_);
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

			// Only this client's command id is handled; other commands return false.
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
					callback_(command.Parameter as InfoListResponse);
				}

				callback_ = null;
				return true;
			}

			return false;
		}

		public void Destruct()
		{
			callback_ = null;
			// callback_ is cleared before the base Destruct call.
			Destruct(this);
		}
	}
}
