/*
 * Marks or unmarks one equipment entry as favourite and reports the reply to one callback. The
 * bool is sent as 1 for true and 0 for false. When VenusClient.IsReady, DoRequest starts a 5.0
 * timeout, registers as a resolver and sends; otherwise the callback gets null at once. Timeout
 * and error replies also give null.
 */
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpEquipmentFaveriteClient : CpClientBase, ICpWebApiResponseResolver
	{
		private System.Action< EquipmentFaveriteResponse > callback_;
		private EquipmentFaveriteRequest request_obj_;
		private byte command_id_ = EquipmentFaveriteRequest.CommandID;

		public CpEquipmentFaveriteClient() : base()
		{
		}
			
		public void DoRequest( int target_equip_index , bool faverite , System.Action< EquipmentFaveriteResponse > callback )
		{
			callback_ = callback;
			
			//情報作成
			request_obj_ = new EquipmentFaveriteRequest();	
			//リクエスト限定のパラメータを埋める
			request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
			request_obj_.target_equip_index = target_equip_index;
			// Example: faverite = true sends value 1, false sends 0.
			if( true == faverite )
			{
				request_obj_.value = 1;
			}
			else
			{
				request_obj_.value = 0;
			}
			
			if( this.VenusClient.IsReady)
			{
				BeginTimeoutCount(5.0f);
				this.VenusClient.AddResolver(this);	
				//リクエストで包む
				this.VenusClient.Request<EquipmentFaveriteResponse>( command_id_, request_obj_ );
			}
			else
			{
				callback_ = null;
				callback( null );
			}
		}
			
		/// <summary>
		/// callback_ is checked first, so once a reply has cleared it, a later timeout calls
		/// nothing.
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
				this.VenusClient.Request<EquipmentFaveriteResponse>( command_id_, request_obj_ );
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
					callback_( (EquipmentFaveriteResponse)command.Parameter );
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
