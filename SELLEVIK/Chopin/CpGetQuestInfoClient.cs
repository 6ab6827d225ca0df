/*
 * Fetches quest info and broadcasts the result to a list of listeners. DoRequest registers the
 * resolver before building and sending the request, then enables connect-error detection. A
 * Connected state change resends the stored request, a matching response disables detection and
 * dispatches the response or null, and Destruct reverses the registration and the flag.
 */
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpGetQuestInfoClient : CpClientBase, ICpWebApiResponseResolver
	{
		/// <summary>
		/// Reused unchanged by OnStateChanged, so a resend keeps the first command key.
		/// </summary>
		private GetQuestInfoRequest request_param_ = null;

		private System.Collections.Generic.List<ICpGetQuestInfoListener> listener_list_ = new System.Collections.Generic.List<ICpGetQuestInfoListener>();

		public CpGetQuestInfoClient() : base()
		{
		}

		public void DoRequest()
		{
			VenusClient.AddResolver(this);

			request_param_ = new GetQuestInfoRequest();

			request_param_.commandkey = CpTcpClientUtil.GetCommandKey();

			VenusClient.Request<GetQuestInfoResponse>(GetQuestInfoRequest.CommandID, request_param_);

			// The flag stays set until a matching response or Destruct clears it.
			VenusClient.IsDetectConnectError = true;
		}

		public void Destruct()
		{
			// The null check lets Destruct run even if no connection client exists.
			if (VenusClient != null) {
				VenusClient.IsDetectConnectError = false;
				VenusClient.RemoveResolver(this);
			}
		}

		public void AddListener(ICpGetQuestInfoListener listener)
		{
			// Duplicate registrations are ignored; RemoveListener on an absent listener changes
			// nothing.
			if(listener_list_.Contains(listener))
				return;

			listener_list_.Add(listener);
		}

		public void RemoveListener(ICpGetQuestInfoListener listener)
		{
			listener_list_.Remove(listener);
		}

		public bool OnStateChanged(CpWebApiPeerState state)
		{
			switch(state)
			{
				case CpWebApiPeerState.Disconnected:
				case CpWebApiPeerState.Connecting:
				{
					break;
				}
				case CpWebApiPeerState.Connected:
				{
					VenusClient.Request<GetQuestInfoResponse>(GetQuestInfoRequest.CommandID, request_param_);
					break;
				}
				case CpWebApiPeerState.Disconnecting:
				{
					break;
				}
			}
			// The return value is false in every case.
			return false;
		}

		public bool OnResponse(CpWebApiCommand command)
		{
			if(command == null)
			{
				return false;
			}

			// Only this client's command id is handled; any other id returns false untouched.
			if(GetQuestInfoRequest.CommandID == command.Id)
			{
				VenusClient.IsDetectConnectError = false;

				// エラー発生時処理
				if(command.ErrorCode != 0)
				{
					// Error responses reach listeners as null.
					DispatchListenerEvent(null);
					return true;
				}

				// 正常時処理
			DispatchListenerEvent(command.Parameter as GetQuestInfoResponse);
			return true;

			}
			return false;
		}

		private void DispatchListenerEvent(GetQuestInfoResponse response)
		{
			// The copy means listeners added or removed during dispatch take effect only from the
			// next dispatch.
			var listeners = listener_list_.ToArray();
			int size = listeners.Length;
			for(int i=0; i<size; ++i)
			{
				listeners[i].OnGetQuestInfoResponse(response);
			}
		}

	}
}
