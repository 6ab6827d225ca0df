/*
 * Looks up pickup master data for the given argType and targetId and passes the result to one
 * callback. When VenusClient.IsReady, DoRequest starts a 5.0 timeout, registers as a resolver and
 * sends; otherwise the callback gets null immediately. Timeout and error replies also give null,
 * and callback_ is cleared after each call.
 */
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpEnemyPickupMasterClient : CpClientBase, ICpWebApiResponseResolver
	{
		private System.Action< EnemyPickupMasterResponse > callback_;
		private EnemyPickupMasterRequest request_obj_;
		private byte command_id_ = EnemyPickupMasterRequest.CommandID;

		public CpEnemyPickupMasterClient() : base()
		{
		}
			
		public void DoRequest( int argType , int targetId , System.Action< EnemyPickupMasterResponse > callback )
		{
			callback_ = callback;
			
			//情報作成
			request_obj_ = new EnemyPickupMasterRequest();	
			//リクエスト限定のパラメータを埋める
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
			// argType and targetId go into the request unchanged.
			request_obj_.argType = argType;
			request_obj_.targetId = targetId;
			
			if( this.VenusClient.IsReady)
			{
				BeginTimeoutCount(5.0f);
				this.VenusClient.AddResolver(this);	
				//リクエストで包む
				this.VenusClient.Request<EnemyPickupMasterResponse>( command_id_, request_obj_ );
			}
			else
			{
				callback_ = null;
				// Immediate null result; no timeout is started on this path.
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
				this.VenusClient.Request<EnemyPickupMasterResponse>( command_id_, request_obj_ );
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
					callback_( (EnemyPickupMasterResponse)command.Parameter );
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
