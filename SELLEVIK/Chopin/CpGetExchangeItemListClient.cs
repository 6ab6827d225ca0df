/*
 * Fetches the exchange items of one category and broadcasts the result to all registered
 * listeners. DoRequest copies the menu id into the request's category_id, sets
 * IsDetectConnectError, registers with VenusClient and sends. For a matching id, OnResponse clears
 * the flag and passes listeners either the cast Parameter or null for a nonzero error code. A
 * Connected state resends the stored request. When VenusClient is present, Destruct clears the
 * flag and unregisters but keeps the listener list.
 */
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class CpGetExchangeItemListClient : SELLEVIK.Chopin.CpClientBase, SELLEVIK.Chopin.ICpWebApiResponseResolver
	{
		private GetExchangeItemListRequest request_param_;
		private List<ICpGetExchangeItemListListener> listener_list_;

		public CpGetExchangeItemListClient()
		{
			this.listener_list_ = new List<ICpGetExchangeItemListListener>();
		}

		public void DoRequest(int item_exchange_menu_id)
		{
			this.request_param_ = new GetExchangeItemListRequest();
			// A second DoRequest replaces request_param_, so a later reconnect resends only the
			// most recent category.
			this.request_param_.category_id = item_exchange_menu_id;
			this.request_param_.commandkey = CpTcpClientUtil.GetCommandKey();

			this.VenusClient.IsDetectConnectError = true;
			this.VenusClient.AddResolver(this);
			this.VenusClient.Request<GetExchangeItemListResponse>(GetExchangeItemListRequest.CommandID, this.request_param_);
		}

		public new void Destruct()
		{
			if (this.VenusClient != null)
			{
				this.VenusClient.IsDetectConnectError = false;
				this.VenusClient.RemoveResolver(this);
			}
		}

		public void AddListener(ICpGetExchangeItemListListener listener)
		{
			if (this.listener_list_.Contains(listener) == true)
			{
				return;
			}
			
			this.listener_list_.Add(listener);
		}
		
		public void RemoveListener(ICpGetExchangeItemListListener listener)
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
					this.VenusClient.Request<GetExchangeItemListResponse>(GetExchangeItemListRequest.CommandID, this.request_param_);
					break;

				case SELLEVIK.Chopin.Network.CpWebApiPeerState.Disconnecting:
					break;
			}
			
			return false;
		}
		
		/// <summary>
		/// Returns true only for GetExchangeItemListRequest.CommandID; a null command or any other
		/// id returns false before the flag is touched.
		/// </summary>
		public bool OnResponse(SELLEVIK.Chopin.Network.CpWebApiCommand command)
		{
			if (command == null)
			{
				return false;
			}
			
			if (GetExchangeItemListRequest.CommandID == command.Id)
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
				
				this.DispatchListenerEvent((GetExchangeItemListResponse)command.Parameter);
				
				return true;
			}
			
			return false;
		}

		private void DispatchListenerEvent(GetExchangeItemListResponse response)
		{
			// The listeners are copied first, so one may remove itself during the loop.
			ICpGetExchangeItemListListener[] listeners = this.listener_list_.ToArray();
			for (int i = 0, len = listeners.Length; i < len; i ++)
			{
				listeners[i].OnGetExchangeItemListResponse(response);
			}
		}
	}
}
