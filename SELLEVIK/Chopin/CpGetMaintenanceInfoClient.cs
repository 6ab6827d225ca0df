/*
 * Fetches maintenance information and broadcasts the result to all registered listeners. DoRequest
 * raises IsDetectConnectError on VenusClient, registers this object as resolver and sends without
 * a readiness check. A matching response lowers the flag and dispatches the cast Parameter, or
 * null for a nonzero error code. A Connected state resends the stored request. If VenusClient
 * exists, Destruct lowers the flag and unregisters while keeping the listener list.
 */
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class CpGetMaintenanceInfoClient : SELLEVIK.Chopin.CpClientBase, SELLEVIK.Chopin.ICpWebApiResponseResolver
	{
		private GetMaintenanceInfoRequest request_param_;
		/// <summary>
		/// AddListener skips a listener already present, so each is called at most once per
		/// dispatch; removing an absent listener does nothing.
		/// </summary>
		private List<ICpGetMaintenanceInfoListener> listener_list_;

		public CpGetMaintenanceInfoClient()
		{
			this.listener_list_ = new List<ICpGetMaintenanceInfoListener>();
		}

		public void DoRequest()
		{
			this.request_param_ = new GetMaintenanceInfoRequest();
			this.request_param_.commandkey = CpTcpClientUtil.GetCommandKey ();

			this.VenusClient.IsDetectConnectError = true;
			this.VenusClient.AddResolver(this);
			this.VenusClient.Request<GetMaintenanceInfoResponse>(GetMaintenanceInfoRequest.CommandID, this.request_param_);
		}

		/// <summary>
		/// Checks VenusClient for null first, so it can be called even when no client is attached.
		/// </summary>
		public new void Destruct()
		{
			if (this.VenusClient != null)
			{
				this.VenusClient.IsDetectConnectError = false;
				this.VenusClient.RemoveResolver(this);
			}
		}

		public void AddListener(ICpGetMaintenanceInfoListener listener)
		{
			if (this.listener_list_.Contains(listener) == true)
			{
				return;
			}
			
			this.listener_list_.Add(listener);
		}
		
		public void RemoveListener(ICpGetMaintenanceInfoListener listener)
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
					this.VenusClient.Request<GetMaintenanceInfoResponse>(GetMaintenanceInfoRequest.CommandID, this.request_param_);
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
			
			if (GetMaintenanceInfoRequest.CommandID == command.Id)
			{
				// Cleared before the error check, so both error and success responses leave
				// IsDetectConnectError false.
				this.VenusClient.IsDetectConnectError = false;
				if (command.ErrorCode != 0)
				{
					this.DispatchListenerEvent(null);

					return true;
				}
				
				if (command.Parameter == null)
				{
					
				}
				
				this.DispatchListenerEvent((GetMaintenanceInfoResponse)command.Parameter);
				
				return true;
			}
			
			return false;
		}

		private void DispatchListenerEvent(GetMaintenanceInfoResponse response)
		{
			// Uses a copy of the list taken at the start of dispatch, so a listener may remove
			// itself inside a callback.
			List<ICpGetMaintenanceInfoListener> listeners = new List<ICpGetMaintenanceInfoListener>(this.listener_list_);
			for (int i = 0, len = listeners.Count; i < len; i ++)
			{
				listeners[i].OnGetMaintenanceInfoResponse(response);
			}
		}
	}
}
