/*
 * Fetches the purchase list for a given displayType and passes the PurchaseListResponse to one
 * callback. The callback gets null instead on an error reply, on a timeout, or when the client is
 * not ready. DoRequest sends only while VenusClient.IsReady, and it starts a timeout count of 5
 * before it registers and sends. OnResponse ends the count when a reply with this command id
 * arrives, and OnTimeout delivers null if the reply came too late. Both clear callback_ after the
 * call.
 */
using System;

using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpPurchaseListClient : CpClientBase, ICpWebApiResponseResolver
	{
		private Action<PurchaseListResponse> callback_;
		private PurchaseListRequest          request_obj_;
		
		private byte command_id_ = PurchaseListRequest.CommandID;
		
		
		public CpPurchaseListClient()
			: base()
		{
			
		}
		
		public void DoRequest(int displayType, Action<PurchaseListResponse> callback)
		{
			callback_ = callback;
			
			request_obj_ = new PurchaseListRequest();
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
			request_obj_.displayType = displayType;

			if(VenusClient.IsReady){
				BeginTimeoutCount(5);
				
				VenusClient.AddResolver(this);
				VenusClient.Request<PurchaseListResponse>(command_id_, request_obj_, null);
			}else{
				// When the client is not ready, the caller gets null at once and no request is
				// sent.
				callback(null);
				return;
			}
		}

		protected override void OnTimeout()
		{
			if(callback_ != null) {
				callback_(null);
				callback_ = null;
			}
		}

		// CpWebApiCommandResolver.OnStateChanged()の実装
		public bool OnStateChanged(CpWebApiPeerState state)
		{
			switch(state) {
				case CpWebApiPeerState.Disconnected:
                    break;
					
				case CpWebApiPeerState.Connecting:
					break;
				
				case CpWebApiPeerState.Connected:
					VenusClient.Request<PurchaseListResponse>(command_id_, request_obj_, null);
					break;
			}
			
			return false;
		}

		// CpWebApiCommandResolver.OnResponse()の実装
		public bool OnResponse(CpWebApiCommand command)
		{
			if(command == null){
				return false;
			}
			
			if(command.Id == command_id_)
			{
				// Ends the timeout count that DoRequest started, before the callback runs.
				EndTimeoutCount();
				
				if(command.ErrorCode != 0) {
					if(callback_ != null) {
						callback_(null);
					}
					callback_ = null;
					return true;
				}
				
				if(command.Parameter == null) {
				}
					
				if(callback_ != null) {
					// Explicit cast: a null Parameter reaches the callback as null.
					callback_((PurchaseListResponse)command.Parameter);
				}
					
				callback_ = null;
				
				return true;
			}
			
			return false;
		}
		
		public void Destruct()
		{
			callback_ = null;
			this.Destruct(this);
		}
	}
}
