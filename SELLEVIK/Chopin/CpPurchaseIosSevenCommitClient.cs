/*
 * Commits an iOS purchase by sending a PurchaseCommitIosSevenRequest with the bridge transaction
 * id, the receipt data and the transaction id, then passes the PurchaseCommitResponse to one
 * stored callback. Besides sending, DoRequest turns IsDetectConnectError on and registers this
 * resolver; Destruct reverses both and drops the callback. OnStateChanged resends the kept request
 * each time the peer reports Connected. OnResponse reacts only to this request's command id.
 */
using System;

using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpPurchaseIosSevenCommitClient : CpClientBase, ICpWebApiResponseResolver
	{
		private Action<PurchaseCommitResponse>   callback_;
		private PurchaseCommitIosSevenRequest    request_obj_;
		
		private byte command_id_ = PurchaseCommitIosSevenRequest.CommandID;

		public CpPurchaseIosSevenCommitClient()
			: base()
		{
	
		}

		public void DoRequest(string bridgeTransId, string receiptData, string transactionId, Action<PurchaseCommitResponse> callback)
		{
			callback_ = callback;
			
			request_obj_ = new PurchaseCommitIosSevenRequest();
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
			request_obj_.bridgeTransId = bridgeTransId;
			request_obj_.receiptData = receiptData;
			request_obj_.transactionId = transactionId;
			
			VenusClient.IsDetectConnectError = true;
			VenusClient.AddResolver(this);
			VenusClient.Request<PurchaseCommitResponse>(command_id_, request_obj_, null);
		}

		public void Destruct()
		{
			// When VenusClient is null nothing is reset, not even callback_.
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
					// An error reply reaches the caller as null, and callback_ is cleared
					// afterwards.
					callback_(null);
					callback_ = null;
					return true;
				}
				
				if(command.Parameter == null) {
				}
					
				if(callback_ != null) {
					// A null Parameter reaches the callback as null through the explicit cast.
					callback_((PurchaseCommitResponse)command.Parameter);
				}
					
				callback_ = null;
				
				return true;
			}
			
			return false;
		}
	}
}
