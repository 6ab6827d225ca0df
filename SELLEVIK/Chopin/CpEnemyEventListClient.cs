/*
 * Requests the enemy event list and hands the result to one callback. When VenusClient.IsReady,
 * DoRequest starts a 5.0 timeout, registers as a resolver and sends; otherwise the callback is
 * called with null at once. Timeout and error replies also give null. Clearing callback_ after
 * each call keeps it to a single run.
 */
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpEnemyEventListClient : CpClientBase, ICpWebApiResponseResolver
	{
		private System.Action< GetEnemyEventListResponse > callback_;
		private GetEnemyEventListRequest request_obj_;
		private byte command_id_ = GetEnemyEventListRequest.CommandID;

		public CpEnemyEventListClient() : base()
		{
		}
			
		public void DoRequest( System.Action< GetEnemyEventListResponse > callback )
		{
			callback_ = callback;
			
			//情報作成
			request_obj_ = new GetEnemyEventListRequest();	
			//リクエスト限定のパラメータを埋める
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
			
			if( this.VenusClient.IsReady)
			{
				BeginTimeoutCount(5.0f);
				this.VenusClient.AddResolver(this);	
				//リクエストで包む
				this.VenusClient.Request<GetEnemyEventListResponse>( command_id_, request_obj_ );
			}
			else
			{
				callback_ = null;
				// The resolver is not registered on this path, so no reply is handled for this
				// call.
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
				this.VenusClient.Request<GetEnemyEventListResponse>( command_id_, request_obj_ );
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
					// The direct cast throws if Parameter is of another type.
					callback_( (GetEnemyEventListResponse)command.Parameter );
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
