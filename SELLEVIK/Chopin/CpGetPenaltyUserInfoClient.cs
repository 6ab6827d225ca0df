/*
 * Fetches penalty user info and broadcasts the result to all registered listeners. DoRequest
 * raises IsDetectConnectError on VenusClient, registers this object as resolver and sends, without
 * checking readiness. For a matching id, OnResponse lowers the flag and dispatches the cast
 * Parameter, or null when the error code is nonzero. A Connected state resends the request built
 * by the last DoRequest. If VenusClient exists, Destruct lowers the flag and unregisters, keeping
 * the listeners.
 */
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class CpGetPenaltyUserInfoClient : SELLEVIK.Chopin.CpClientBase, SELLEVIK.Chopin.ICpWebApiResponseResolver
	{
		private GetPenaltyUserInfoRequest request_param_;
		/// <summary>
		/// Each listener appears at most once, since AddListener returns early on a duplicate;
		/// RemoveListener with an absent one has no effect.
		/// </summary>
		private List<ICpGetPenaltyUserInfoListener> listener_list_;

		public CpGetPenaltyUserInfoClient()
		{
			this.listener_list_ = new List<ICpGetPenaltyUserInfoListener>();
		}

		public void DoRequest()
		{
			this.request_param_ = new GetPenaltyUserInfoRequest();
			this.request_param_.commandkey = CpTcpClientUtil.GetCommandKey ();

			// Raised before sending, and lowered again on the first matching response or in
			// Destruct.
			this.VenusClient.IsDetectConnectError = true;
			this.VenusClient.AddResolver(this);
			this.VenusClient.Request<GetPenaltyUserInfoResponse>(GetPenaltyUserInfoRequest.CommandID, this.request_param_);
		}

		public new void Destruct()
		{
			if (this.VenusClient != null)
			{
				this.VenusClient.IsDetectConnectError = false;
				this.VenusClient.RemoveResolver(this);
			}
		}

		public void AddListener(ICpGetPenaltyUserInfoListener listener)
		{
			if (this.listener_list_.Contains(listener) == true)
			{
				return;
			}
			
			this.listener_list_.Add(listener);
		}
		
		public void RemoveListener(ICpGetPenaltyUserInfoListener listener)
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
					this.VenusClient.Request<GetPenaltyUserInfoResponse>(GetPenaltyUserInfoRequest.CommandID, this.request_param_);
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
			
			// Returns false, touching nothing, for a null command or any other id.
			if (GetPenaltyUserInfoRequest.CommandID == command.Id)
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
				
				this.DispatchListenerEvent((GetPenaltyUserInfoResponse)command.Parameter);
				
				return true;
			}
			
			return false;
		}

		private void DispatchListenerEvent(GetPenaltyUserInfoResponse response)
		{
			// The list is copied at the start, so listeners added during dispatch are skipped this
			// time.
			List<ICpGetPenaltyUserInfoListener> listeners = new List<ICpGetPenaltyUserInfoListener>(this.listener_list_);
			for (int i = 0, len = listeners.Count; i < len; i ++)
			{
				listeners[i].OnGetPenaltyUserInfoResponse(response);
			}
		}
	}
}
