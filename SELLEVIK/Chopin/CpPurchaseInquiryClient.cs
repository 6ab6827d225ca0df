/*
 * Asks the server about one product id with a PurchaseInquiryRequest and hands the
 * PurchaseInquiryResponse to one stored callback. The request is kept in request_obj_ so that
 * OnStateChanged can send it again on every Connected state. DoRequest turns IsDetectConnectError
 * on, and only Destruct turns it off again, so the flag stays on after the reply until Destruct
 * runs. Destruct also removes this resolver.
 */
using System;

using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpPurchaseInquiryClient : CpClientBase, ICpWebApiResponseResolver
	{
		private Action<PurchaseInquiryResponse> callback_;
		private PurchaseInquiryRequest          request_obj_;
		
		private byte command_id_ = PurchaseInquiryRequest.CommandID;

		public CpPurchaseInquiryClient()
			: base()
		{

		}

		public void DoRequest(string product_id, Action<PurchaseInquiryResponse> callback)
		{
			callback_ = callback;
			
			request_obj_ = new PurchaseInquiryRequest();
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
			request_obj_.productId = product_id;
			
			VenusClient.IsDetectConnectError = true;
			VenusClient.AddResolver(this);
			VenusClient.Request<PurchaseInquiryResponse>(command_id_, request_obj_, null);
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
					VenusClient.Request<PurchaseInquiryResponse>(command_id_, request_obj_, null);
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
					// An error reply reaches the caller as null rather than as the response
					// object.
					callback_(null);
					callback_ = null;
					return true;
				}
				
				if(command.Parameter == null) {
				}
					
				if(callback_ != null) {
					// A null Parameter arrives as null through the explicit cast.
					callback_((PurchaseInquiryResponse)command.Parameter);
				}
					
				callback_ = null;
				
				return true;
			}
			
			return false;
		}
	}
}
