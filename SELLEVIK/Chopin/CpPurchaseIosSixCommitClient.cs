/*
 * Commits an iOS purchase through a PurchaseCommitIosSixRequest that holds the bridge transaction
 * id and the receipt data but no transaction id, and passes the PurchaseCommitResponse to one
 * stored callback. DoRequest stores the request and the callback, turns IsDetectConnectError on
 * and sends. OnStateChanged resends the request on every Connected state. Destruct turns the flag
 * off, removes this resolver and drops the callback.
 */
using System;

using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpPurchaseIosSixCommitClient : CpClientBase, ICpWebApiResponseResolver
	{
		private Action<PurchaseCommitResponse>   callback_;
		private PurchaseCommitIosSixRequest      request_obj_;
		
		private byte command_id_ = PurchaseCommitIosSixRequest.CommandID;

		public CpPurchaseIosSixCommitClient()
			: base()
		{
	
		}

		public void DoRequest(string bridgeTransId, string receiptData, Action<PurchaseCommitResponse> callback)
		{
			callback_ = callback;
			
			request_obj_ = new PurchaseCommitIosSixRequest();
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
			request_obj_.bridgeTransId = bridgeTransId;
			request_obj_.receiptData = receiptData;
			
			// The flag stays on after a reply arrives, because OnResponse in this class does not
			// reset it.
			VenusClient.IsDetectConnectError = true;
			VenusClient.AddResolver(this);
			VenusClient.Request<PurchaseCommitResponse>(command_id_, request_obj_, null);
		}

		public void Destruct()
		{
			if(VenusClient != null) {
				callback_ = null;
				VenusClient.IsDetectConnectError = false;
				VenusClient.RemoveResolver(this);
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
					VenusClient.Request<PurchaseCommitResponse>(command_id_, request_obj_, null);
					break;
			}

			return false;
		}

		// CpWebApiCommandResolver.OnResponse()の実装
		public bool OnResponse(CpWebApiCommand command)
		{
			if(command == null) {
				return false;
			}

			if(command.Id == command_id_)
			{
				if(command.ErrorCode != 0) {
					// An error reply is reported to the caller as null.
					callback_(null);
					callback_ = null;
					return true;
				}
				
				if(command.Parameter == null) {
				}
					
				if(callback_ != null) {
					callback_((PurchaseCommitResponse)command.Parameter);
				}
					
				// With callback_ cleared, a reply to a resent request that passes the error check
				// calls nothing.
				callback_ = null;
				
				return true;
			}
			
			return false;
		}
	}
}
