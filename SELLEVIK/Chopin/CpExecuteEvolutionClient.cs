/*
 * Runs or previews an evolution of the equipment at base_equip_index and reports the reply to one
 * callback. The execute flag is sent as 1 or 0. When VenusClient.IsReady, DoRequest starts a 5.0
 * timeout, registers as a resolver and sends; otherwise the callback gets null at once. Timeout
 * and error replies also give null.
 */
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpExecuteEvolutionClient : CpClientBase, ICpWebApiResponseResolver
	{
		private System.Action< ExecuteEvolutionResponse > callback_;
		private ExecuteEvolutionRequest request_obj_;
		private byte command_id_ = ExecuteEvolutionRequest.CommandID;

		public CpExecuteEvolutionClient() : base()
		{
		}
			
		public void DoRequest( int base_equip_index , bool execute , System.Action< ExecuteEvolutionResponse > callback )
		{
			callback_ = callback;
			
			//情報作成
			request_obj_ = new ExecuteEvolutionRequest();	
			//リクエスト限定のパラメータを埋める
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
			request_obj_.base_equip_index = base_equip_index;
			// Example: execute = false sends 0, true sends 1.
			if( true == execute)
			{
				request_obj_.execute = 1;
			}
			else
			{
				request_obj_.execute = 0;
			}
			
			if( this.VenusClient.IsReady)
			{
				BeginTimeoutCount(5.0f);
				this.VenusClient.AddResolver(this);	
				//リクエストで包む
				this.VenusClient.Request<ExecuteEvolutionResponse>( command_id_, request_obj_ );
			}
			else
			{
				callback_ = null;
				callback( null );
			}
		}
			
		/// <summary>
		/// callback_ is checked first, so a timeout after a reply has cleared it calls nothing.
		/// </summary>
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
				this.VenusClient.Request<ExecuteEvolutionResponse>( command_id_, request_obj_ );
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
					callback_( (ExecuteEvolutionResponse)command.Parameter );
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
