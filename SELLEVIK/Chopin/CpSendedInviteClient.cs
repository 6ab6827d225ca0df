/*
 * Requests the invites already sent for one SNS type and passes the SendedInviteResponse to one
 * callback, or null on an error reply, a timeout or an unready client. The SnsType enum is sent as
 * its int value. DoRequest sends only when VenusClient.IsReady, after it starts a timeout count of
 * 5. OnResponse ends that count, and OnTimeout reports null if the count ran out first. Both clear
 * callback_ after use.
 */
using System;

using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpSendedInviteClient : CpClientBase, ICpWebApiResponseResolver
	{
		private Action<SendedInviteResponse> callback_;
		private SendedInviteRequest          request_obj_;
		
		private byte command_id_ = SendedInviteRequest.CommandID;
		
		
		public CpSendedInviteClient()
			: base()
		{
			
		}
		
		public void DoRequest(EnumDefine.SnsType sys_type, Action<SendedInviteResponse> callback)
		{
			callback_ = callback;
			
			request_obj_ = new SendedInviteRequest();
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
			request_obj_.snsType = (int)sys_type;

			if(VenusClient.IsReady){
				BeginTimeoutCount(5);
				
				VenusClient.AddResolver(this);
				VenusClient.Request<SendedInviteResponse>(command_id_, request_obj_, null);
			}else{
				// The field is cleared before the direct call, so a stray reply or timeout cannot
				// call the callback again.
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
					VenusClient.Request<SendedInviteResponse>(command_id_, request_obj_, null);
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
					// A null Parameter arrives as null through the explicit cast.
					callback_((SendedInviteResponse)command.Parameter);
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
