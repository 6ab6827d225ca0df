/*
 * Sends a new forum password and reports the reply to one callback. DoRequest sends only when
 * VenusClient.IsReady, after starting a 5.0 timeout and registering as a resolver; otherwise the
 * callback gets null at once. Timeout and error replies also give null, and callback_ is cleared
 * after each call.
 */
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpEditForumPassClient : CpClientBase, ICpWebApiResponseResolver
	{
		private System.Action< EditForumPassResponse > callback_;
		private EditForumPassRequest request_obj_;
		private byte command_id_ = EditForumPassRequest.CommandID;

		public CpEditForumPassClient() : base()
		{
		}
			
		public void DoRequest( string password , System.Action< EditForumPassResponse > callback )
		{
			callback_ = callback;
			
			//情報作成
			request_obj_ = new EditForumPassRequest();	
			//リクエスト限定のパラメータを埋める
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
			// The password is copied into the request exactly as given.
			request_obj_.password = password;
			
			if( this.VenusClient.IsReady)
			{
				BeginTimeoutCount(5.0f);
				this.VenusClient.AddResolver(this);	
				//リクエストで包む
				this.VenusClient.Request<EditForumPassResponse>( command_id_, request_obj_ );
			}
			else
			{
				callback_ = null;
				// The caller learns of the failure synchronously, inside DoRequest.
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
				this.VenusClient.Request<EditForumPassResponse>( command_id_, request_obj_ );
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
					// A Parameter of another type makes this cast throw.
					callback_( (EditForumPassResponse)command.Parameter );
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
