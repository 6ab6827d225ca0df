/*
 * Sends a PurchaseCommitAndroidRequest carrying the bridge transaction id, the purchase data and
 * the signature, and passes the PurchaseCommitResponse to one stored callback. DoRequest sets
 * IsDetectConnectError to true before sending. In this class only Destruct sets the flag back to
 * false, and it also removes this resolver and drops the callback. Whenever the peer reports
 * Connected, the stored request is sent again.
 */
using System;

using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpPurchaseAndroidCommitClient : CpClientBase, ICpWebApiResponseResolver
	{
		private Action<PurchaseCommitResponse> callback_;
		private PurchaseCommitAndroidRequest   request_obj_;
		
		private byte command_id_ = PurchaseCommitAndroidRequest.CommandID;

		public CpPurchaseAndroidCommitClient()
			: base()
		{
	
		}

		public void DoRequest(string bridgeTransId, string purchaseData, string dataSignature, Action<PurchaseCommitResponse> callback)
		{
			callback_ = callback;
			
			request_obj_ = new PurchaseCommitAndroidRequest();
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
			request_obj_.bridgeTransId = bridgeTransId;
			request_obj_.purchaseData = purchaseData;
			request_obj_.dataSignature = dataSignature;

			VenusClient.IsDetectConnectError = true;
			VenusClient.AddResolver(this);
			VenusClient.Request<PurchaseCommitResponse>(command_id_, request_obj_, null);
		}

		public void Destruct()
		{
			// All cleanup depends on VenusClient being non-null; otherwise callback_ stays set.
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
					// An error reply reaches the caller as null, and then callback_ is cleared.
					callback_(null);
					callback_ = null;
					return true;
				}
				
				if(command.Parameter == null) {
				}
					
				if(callback_ != null) {
					// Explicit cast: a null Parameter reaches the callback as null, while a
					// Parameter of another type would throw.
					callback_((PurchaseCommitResponse)command.Parameter);
				}
					
				callback_ = null;
				
				return true;
			}
			
			return false;
		}
	}
}
