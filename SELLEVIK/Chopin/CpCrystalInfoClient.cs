/*
 * Fetches crystal information and hands the result to a single callback. DoRequest sends only when
 * VenusClient.IsReady, after starting a 5.0 timeout and registering as a resolver. When the client
 * is not ready, the callback gets null immediately. A timeout or an error reply also yields null,
 * and callback_ is cleared after each call so it runs once.
 */
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpCrystalInfoClient : CpClientBase, ICpWebApiResponseResolver
	{
		private System.Action< CrystalInfoResponse > callback_;
		private CrystalInfoRequest request_obj_;
		private byte command_id_ = CrystalInfoRequest.CommandID;

		public CpCrystalInfoClient() : base()
		{
		}
			
		public void DoRequest( System.Action< CrystalInfoResponse > callback )
		{
			callback_ = callback;
			
			//情報作成
			request_obj_ = new CrystalInfoRequest();	
			//リクエスト限定のパラメータを埋める
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
			
			if( this.VenusClient.IsReady)
			{
				BeginTimeoutCount(5.0f);
				this.VenusClient.AddResolver(this);	
				//リクエストで包む
				this.VenusClient.Request<CrystalInfoResponse>( command_id_, request_obj_ );
			}
			else
			{
				// callback_ is cleared first, so a later OnTimeout finds nothing to call.
				callback_ = null;
				callback( null );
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
				this.VenusClient.Request<CrystalInfoResponse>( command_id_, request_obj_ );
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
					// The direct cast throws if Parameter has another type.
					callback_( (CrystalInfoResponse)command.Parameter );
				}
				callback_ = null;
				return true;
			}
			return false;
			
		}
		
		public void Destruct()
		{
			callback_ = null;
			base.Destruct(this);
		}
	}
}
