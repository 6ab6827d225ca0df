/*
 * Requests the present box list from VenusClient and passes the PresentBoxListResponse to one
 * callback, or null on any failure. DoRequest sends only while VenusClient.IsReady, and it starts
 * a timeout count of 5 first. OnResponse ends that count, and OnTimeout reports null if no reply
 * came. Each path clears callback_ after calling it, so a later reply or timeout finds nothing to
 * call.
 */
using System;

using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpPresentBoxListClient : CpClientBase, ICpWebApiResponseResolver
	{
		private Action<PresentBoxListResponse> callback_;
		private PresentBoxListRequest          request_obj_;
		
		private byte command_id_ = PresentBoxListRequest.CommandID;
		
		
		public CpPresentBoxListClient()
			: base()
		{
			
		}
		
		public void DoRequest(Action<PresentBoxListResponse> callback)
		{
			callback_ = callback;
			
			request_obj_ = new PresentBoxListRequest();
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();

			if(VenusClient.IsReady){
				BeginTimeoutCount(5);
				
				VenusClient.AddResolver(this);
				VenusClient.Request<PresentBoxListResponse>(command_id_, request_obj_, null);
			}else{
				// callback_ is cleared before the direct null call, so a stray reply or timeout
				// cannot call it a second time.
				callback_ = null;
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
					VenusClient.Request<PresentBoxListResponse>(command_id_, request_obj_, null);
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
					callback_((PresentBoxListResponse)command.Parameter);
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
