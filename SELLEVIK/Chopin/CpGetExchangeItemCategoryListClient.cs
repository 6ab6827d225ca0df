/*
 * Fetches the exchange item category list and broadcasts the result to all registered listeners.
 * DoRequest sets IsDetectConnectError on VenusClient, registers this object as resolver and sends,
 * with no readiness check. A matching response clears IsDetectConnectError and dispatches the cast
 * Parameter, or null for a nonzero error code. A Connected state resends the request built by the
 * last DoRequest. When a VenusClient is present, Destruct clears the flag and unregisters, leaving
 * listeners in place.
 */
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class CpGetExchangeItemCategoryListClient : SELLEVIK.Chopin.CpClientBase, SELLEVIK.Chopin.ICpWebApiResponseResolver
	{
		private GetExchangeItemCategoryListRequest request_param_;
		/// <summary>
		/// Listeners are unique: AddListener returns early for one already present, and removing
		/// one that is absent has no effect.
		/// </summary>
		private List<ICpGetExchangeItemCategoryListListener> listener_list_;

		public CpGetExchangeItemCategoryListClient()
		{
			this.listener_list_ = new List<ICpGetExchangeItemCategoryListListener>();
		}

		public void DoRequest()
		{
			this.request_param_ = new GetExchangeItemCategoryListRequest();
			this.request_param_.commandkey = CpTcpClientUtil.GetCommandKey ();

			// The flag is raised before the request is sent and lowered in OnResponse on the first
			// matching command, success or error.
			this.VenusClient.IsDetectConnectError = true;
			this.VenusClient.AddResolver(this);
			this.VenusClient.Request<GetExchangeItemCategoryListResponse>(GetExchangeItemCategoryListRequest.CommandID, this.request_param_);
		}

		public new void Destruct()
		{
			if (this.VenusClient != null)
			{
				this.VenusClient.IsDetectConnectError = false;
				this.VenusClient.RemoveResolver(this);
			}
		}

		public void AddListener(ICpGetExchangeItemCategoryListListener listener)
		{
			if (this.listener_list_.Contains(listener) == true)
			{
				return;
			}
			
			this.listener_list_.Add(listener);
		}
		
		public void RemoveListener(ICpGetExchangeItemCategoryListListener listener)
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
					
				// Resending reuses request_param_, including its command key, rather than building
				// a new request.
				case SELLEVIK.Chopin.Network.CpWebApiPeerState.Connected:
					this.VenusClient.Request<GetExchangeItemCategoryListResponse>(GetExchangeItemCategoryListRequest.CommandID, this.request_param_);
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
			
			if (GetExchangeItemCategoryListRequest.CommandID == command.Id)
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
				
				this.DispatchListenerEvent((GetExchangeItemCategoryListResponse)command.Parameter);
				
				return true;
			}
			
			return false;
		}

		private void DispatchListenerEvent(GetExchangeItemCategoryListResponse response)
		{
			// The list is copied once, so listeners added during dispatch wait until the next event.
			ICpGetExchangeItemCategoryListListener[] listeners = this.listener_list_.ToArray();
			for (int i = 0, len = listeners.Length; i < len; i ++)
			{
				listeners[i].OnGetExchangeItemCategoryListResponse(response);
			}
		}
	}
}
