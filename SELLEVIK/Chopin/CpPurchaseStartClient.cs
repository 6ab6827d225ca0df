/*
 * Starts a purchase on the server by sending the price and the product id in a
 * PurchaseStartRequest, then passes the PurchaseStartResponse to one stored callback. DoRequest
 * turns IsDetectConnectError on, registers this resolver and sends the request. The request stays
 * in request_obj_, so OnStateChanged can send it again on each Connected state. Destruct, when
 * VenusClient exists, drops the callback, turns the flag off and removes this resolver.
 */
using System;

using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpPurchaseStartClient : CpClientBase, ICpWebApiResponseResolver
	{
		private Action<PurchaseStartResponse> callback_;
		private PurchaseStartRequest          request_obj_;
		
		private byte command_id_ = PurchaseStartRequest.CommandID;

		public CpPurchaseStartClient()
			: base()
		{

		}
		public void DoRequest(int price, string product_id, Action<PurchaseStartResponse> callback)
		{
			callback_ = callback;
			
			request_obj_ = new PurchaseStartRequest();
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
			request_obj_.price = price;
			request_obj_.productId = product_id;
			
			VenusClient.IsDetectConnectError = true;
			VenusClient.AddResolver(this);
			VenusClient.Request<PurchaseStartResponse>(command_id_, request_obj_, null);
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
					VenusClient.Request<PurchaseStartResponse>(command_id_, request_obj_, null);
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
					// An error reply is passed on as null, and then callback_ is cleared.
					callback_(null);
					callback_ = null;
					return true;
				}
				
				if(command.Parameter == null) {
				}
					
				if(callback_ != null) {
					// The explicit cast lets a null Parameter through as null; a Parameter of any
					// other type would throw.
					callback_((PurchaseStartResponse)command.Parameter);
				}
					
				callback_ = null;
				
				return true;
			}
			
			return false;
		}
	}
}
