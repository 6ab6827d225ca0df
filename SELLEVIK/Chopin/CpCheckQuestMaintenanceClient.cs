/*
 * Sends the maintenance check and reports the result to one callback, which is called at most
 * once. When VenusClient.IsReady, DoRequest starts a 5.0 timeout, registers as a resolver and
 * sends; otherwise the callback gets null at once. A timeout, an error reply and a success each
 * clear callback_ after calling it.
 */
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpCheckQuestMaintenanceClient : CpClientBase, ICpWebApiResponseResolver
	{
		private System.Action< CheckMaintenanceResponse > callback_;
		private CheckMaintenanceRequest request_obj_;
		private byte command_id_ = CheckMaintenanceRequest.CommandID;

		public CpCheckQuestMaintenanceClient() : base()
		{
		}
			
		public void DoRequest( System.Action< CheckMaintenanceResponse > callback )
		{
			callback_ = callback;
			
			//情報作成
			request_obj_ = new CheckMaintenanceRequest();	
			//リクエスト限定のパラメータを埋める
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
			
			if( this.VenusClient.IsReady)
			{
				BeginTimeoutCount(5.0f);
				this.VenusClient.AddResolver(this);	
				//リクエストで包む
				this.VenusClient.Request<CheckMaintenanceResponse>( command_id_, request_obj_ );
			}
			else
			{
				// Cleared before the call so nothing stored can call it again; no resolver is
				// registered on this path.
				callback_ = null;
				callback(null);
			}
		}
			
		protected override void OnTimeout()
		{
			if( null != callback_)
			{
				callback_( null );
				callback_ = null;
			}
		}
		
		public bool OnStateChanged(CpWebApiPeerState state)
		{
			switch( state)
			{
			case CpWebApiPeerState.Disconnected:
				break;
			case CpWebApiPeerState.Connecting:
				break;
			case CpWebApiPeerState.Connected:
				//接続が確立したらリクエスト
				this.VenusClient.Request<CheckMaintenanceResponse>( command_id_, request_obj_ );
				break;
			}
			return false;
		}
		
		public bool OnResponse( CpWebApiCommand command)
		{
			if( null == command)
			{
				return false;
			}
			if( command.Id == command_id_)
			{
				EndTimeoutCount();
				
				// callback_ may already have been cleared by a timeout or an earlier reply, so it is
				// checked before the call.
				if( 0 != command.ErrorCode)
				{
					//エラー処理
					if( null != callback_ )
					{
						callback_( null );
					}
					callback_ = null;
					return true;
				}
				if( null != callback_ )
				{
					// The direct cast throws InvalidCastException if Parameter is another type; a
					// null Parameter reaches the callback as null.
					callback_( (CheckMaintenanceResponse)command.Parameter );
				}
				callback_ = null;
				return true;
			}
			return false;
			
		}
		
		public void Destruct()
		{
			// With callback_ gone, a later timeout or reply calls nothing.
			callback_ = null;
			base.Destruct(this);
		}
	}
}
