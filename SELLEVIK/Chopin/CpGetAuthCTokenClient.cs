/*
 * Requests an authentication token and broadcasts the result to every registered listener instead
 * of a single callback. DoRequest registers as resolver, sends the request and then sets
 * IsDetectConnectError on VenusClient. A matching response clears that flag again and dispatches
 * either the cast Parameter or, on a nonzero error code, null. When the peer reports Connected,
 * listeners receive null rather than a resent request. Destruct clears the flag and unregisters
 * the resolver but leaves the listener list intact.
 */
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class CpGetAuthCTokenClient : SELLEVIK.Chopin.CpClientBase, SELLEVIK.Chopin.ICpWebApiResponseResolver
	{
		private GetAuthenticationTokenRequest request_param_;
		/// <summary>
		/// Holds each listener at most once: AddListener ignores a duplicate, and RemoveListener
		/// with an absent one does nothing.
		/// </summary>
		private List<ICpGetAuthCTokenListener> listener_list_;

		public CpGetAuthCTokenClient()
		{
			this.listener_list_ = new List<ICpGetAuthCTokenListener>();
		}

		/// <summary>
		/// Sends without checking IsReady, and sets IsDetectConnectError only after the request
		/// call.
		/// </summary>
		public void DoRequest()
		{
			this.VenusClient.AddResolver(this);
			this.request_param_ = new GetAuthenticationTokenRequest();
			this.request_param_.commandkey = CpTcpClientUtil.GetCommandKey();
			
			this.VenusClient.Request<GetAuthenticationTokenResponse>(GetAuthenticationTokenRequest.CommandID, this.request_param_);
			this.VenusClient.IsDetectConnectError = true;
		}

		public new void Destruct()
		{
			if (this.VenusClient != null)
			{
				this.VenusClient.IsDetectConnectError = false;
				this.VenusClient.RemoveResolver(this);
			}
		}

		public void AddListener(ICpGetAuthCTokenListener listener)
		{
			if (this.listener_list_.Contains(listener) == true)
			{
				return;
			}
			
			this.listener_list_.Add(listener);
		}
		
		public void RemoveListener(ICpGetAuthCTokenListener listener)
		{
			this.listener_list_.Remove(listener);
		}
		
		public bool OnStateChanged(SELLEVIK.Chopin.Network.CpWebApiPeerState state)
		{
			switch (state)
			{	
				case SELLEVIK.Chopin.Network.CpWebApiPeerState.Disconnected:
					break;
					
				case SELLEVIK.Chopin.Network.CpWebApiPeerState.Connecting:
					break;
					
				case SELLEVIK.Chopin.Network.CpWebApiPeerState.Connected:
					// A Connected state is reported to listeners as a null response, the same
					// value an error response produces.
					this.DispatchListenerEvent(null);
					break;

				case SELLEVIK.Chopin.Network.CpWebApiPeerState.Disconnecting:
					break;
			}
			
			return false;
		}
		
		public bool OnResponse(SELLEVIK.Chopin.Network.CpWebApiCommand command)
		{
			if (command == null)
			{
				return false;
			}
			
			if (GetAuthenticationTokenRequest.CommandID == command.Id)
			{
				this.VenusClient.IsDetectConnectError = false;
				if (command.ErrorCode != 0)
				{
					this.DispatchListenerEvent(null);
					return true;
				}
			
				if (command.Parameter == null)
				{
			
				}
			
				this.DispatchListenerEvent((GetAuthenticationTokenResponse)command.Parameter);
				
				return true;
			}
			
			return false;
		}

		private void DispatchListenerEvent(GetAuthenticationTokenResponse response)
		{
			// A copy of the list is read once, so listeners added during dispatch are not called in this
			// pass.
			ICpGetAuthCTokenListener[] listeners = this.listener_list_.ToArray();
			for (int i = 0, len = listeners.Length; i < len; i ++)
			{
				listeners[i].OnGetAuthCResponse(response);
			}
		}
	}
}
