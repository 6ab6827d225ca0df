/*
 * Requests Photon server data over the VenusClient connection and hands the result to every
 * registered listener rather than to one callback. DoRequest registers this object as a response
 * resolver, builds the request with a fresh command key, sends it and then turns on connect-error
 * detection. OnStateChanged resends the same stored request when the peer reports Connected, and
 * OnResponse turns detection off before notifying listeners. Destruct removes the registration and
 * clears the detection flag.
 */
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpGetPhotonServerDataClient : CpClientBase, ICpWebApiResponseResolver
	{
		/// <summary>
		/// Kept so a reconnect can resend the identical request, original command key included;
		/// null until DoRequest runs.
		/// </summary>
		private GetPhotonServerDataRequest request_param_ = null;

		private System.Collections.Generic.List<ICpGetPhotonServerDataClientListener> listener_list_ = new System.Collections.Generic.List<ICpGetPhotonServerDataClientListener>();

		public CpGetPhotonServerDataClient() : base()
		{
		}

		public void DoRequest()
		{
			VenusClient.AddResolver(this);

			request_param_ = new GetPhotonServerDataRequest();

			request_param_.commandkey = CpTcpClientUtil.GetCommandKey();

			VenusClient.Request<GetPhotonServerDataResponse>(GetPhotonServerDataRequest.CommandID, request_param_);

			// Detection is switched on only after the send, and the code here turns it off again
			// only on a matching response or in Destruct.
			VenusClient.IsDetectConnectError = true;
		}

		public void Destruct()
		{
			if (VenusClient != null) {
				VenusClient.IsDetectConnectError = false;
				VenusClient.RemoveResolver(this);
			}
		}

		public void AddListener(ICpGetPhotonServerDataClientListener listener)
		{
			// A listener that is already registered is skipped, so each one is notified once per
			// dispatch.
			if(listener_list_.Contains(listener))
				return;

			listener_list_.Add(listener);
		}

		public void RemoveListener(ICpGetPhotonServerDataClientListener listener)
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
					VenusClient.Request<GetPhotonServerDataResponse>(GetPhotonServerDataRequest.CommandID, request_param_);
					break;
				}
				case CpWebApiPeerState.Disconnecting:
				{
					break;
				}
			}
			// Always false, whatever the state.
			return false;
		}

		public bool OnResponse(CpWebApiCommand command)
		{
			if(command == null)
			{
				return false;
			}

			if(GetPhotonServerDataRequest.CommandID == command.Id)
			{
				VenusClient.IsDetectConnectError = false;

				// エラー発生時処理
				if(command.ErrorCode != 0)
				{
					// On a nonzero error code listeners get null instead of a response object.
					DispatchListenerEvent(null);
					return true;
				}

				// 正常時処理
			DispatchListenerEvent(command.Parameter as GetPhotonServerDataResponse);
			return true;

			}
			return false;
		}

		private void DispatchListenerEvent(GetPhotonServerDataResponse response)
		{
			// Iterating a snapshot lets a listener add or remove listeners during its callback
			// without disturbing the current pass.
			var listeners = listener_list_.ToArray();
			int size = listeners.Length;
			for(int i=0; i<size; ++i)
			{
				listeners[i].OnGetPhotonServerDataResponse(response);
			}
		}

	}
}
