/*
 * Submits an entered invite code and reports the PostInviteCodeResponse, or null, through one
 * stored callback. When VenusClient is ready it starts a timeout count, registers as resolver and
 * sends; otherwise it answers null at once. The response, an error code or the timeout each call
 * back at most once, because every one of these paths clears callback_ after calling.
 */
using System;
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpInviteCodeClient : CpClientBase, ICpWebApiResponseResolver
	{
		private Action<PostInviteCodeResponse> callback_;

		private PostInviteCodeRequest request_obj_ = null;

		private byte command_id_ = PostInviteCodeRequest.CommandID;

		public CpInviteCodeClient() : base()
		{
		}

		public void DoRequest(string inputed_code, Action<PostInviteCodeResponse> callback)
		{
			callback_ = callback;

			request_obj_ = new PostInviteCodeRequest();

			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();

			// The code string is placed into the request unchanged.
			request_obj_.inviteCode = inputed_code;

			if (VenusClient.IsReady)
			{
				// The timeout is started before the send so it covers the full wait.
				BeginTimeoutCount(5f);
				VenusClient.AddResolver(this);

				VenusClient.Request<PostInviteCodeResponse>(command_id_, request_obj_);


			}
			else
			{
				callback_ = null;
				// Synchronous null answer; no timeout starts and no resolver is registered.
				callback(null);
				return;
			}
		}

		protected override void OnTimeout()
		{
			if (callback_ != null)
			{
				// After a timeout callback_ is null, so a late response finds nothing to call.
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
				case CpWebApiPeerState.Connected:
				{					VenusClient.Request<PostInviteCodeResponse>(command_id_, request_obj_);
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
				// Ending the timeout first stops it from firing after the response.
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
					callback_(command.Parameter as PostInviteCodeResponse);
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
