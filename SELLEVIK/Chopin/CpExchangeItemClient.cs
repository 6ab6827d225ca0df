/*
 * Sends an item-exchange request and reports the reply to all registered listeners rather than to
 * a callback. DoRequest turns on IsDetectConnectError, registers as a resolver and sends without
 * checking IsReady; a Connected state sends the stored request again. A reply turns the flag off
 * and reaches listeners as null on a nonzero ErrorCode. Destruct turns the flag off and removes
 * the resolver.
 */
using SELLEVIK.Chopin.Network;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    ///<summary>
	/// 通信層があるので毎回生成して利用してください。
    ///</summary>
    public class CpExchangeItemClient : CpClientBase , ICpWebApiResponseResolver
    {
        /// <summary>
        /// Kept so OnStateChanged can resend it; it is replaced on each DoRequest.
        /// </summary>
        ExchangeItemRequest request_param_;

		List<ICpExchangeItemListener> listener_list_ = new List<ICpExchangeItemListener>();

        public CpExchangeItemClient() : base()
        {}

        public void DoRequest( int item_exchange_id  )
        {
            request_param_ = new ExchangeItemRequest();
            request_param_.exchange_prize_id = item_exchange_id;
		    request_param_.commandkey= CpTcpClientUtil.GetCommandKey();

			// Stays on until a matching reply arrives or Destruct runs.
			this.VenusClient.IsDetectConnectError = true;
			this.VenusClient.AddResolver(this);		

			this.VenusClient.Request<ExchangeItemResponse>( ExchangeItemRequest.CommandID , request_param_ );
        }

		public void Destruct()
		{
			// The null check lets Destruct run when no VenusClient is available.
			if( this.VenusClient != null)
			{
				this.VenusClient.IsDetectConnectError = false;
				this.VenusClient.RemoveResolver(this);		
			}
		}

        public void AddListener( ICpExchangeItemListener listener )
        {
            if( listener_list_.Contains( listener ) )
            {
                return;
            }
            listener_list_.Add(listener);
        }

        public void RemoveListener( ICpExchangeItemListener listener )
        {
            // List.Remove returns false for an absent listener, so removing an unknown listener
            // does nothing.
            listener_list_.Remove(listener);
        }

		public bool OnStateChanged( CpWebApiPeerState state )
		{
			switch(state)
			{
			case CpWebApiPeerState.Disconnected:
				break;
			case CpWebApiPeerState.Connecting:
				break;
			case CpWebApiPeerState.Connected:
	            // Resends request_param_ with its original command key.
	            this.VenusClient.Request<ExchangeItemResponse>( ExchangeItemRequest.CommandID , request_param_ );
				break;
			case CpWebApiPeerState.Disconnecting:
				break;
			}
			return false;
		}

		public bool OnResponse( CpWebApiCommand command )
		{
			if( null == command )
			{ 
				return false;
			}

			if( ExchangeItemRequest.CommandID == command.Id )
			{
				this.VenusClient.IsDetectConnectError = false;

				// An error reply still notifies listeners, with null, and returns true.
				if( 0 != command.ErrorCode)
				{
	                DispatchListenerEvent( null );
					return true;
				}

                // The direct cast throws InvalidCastException if Parameter is another type.
                DispatchListenerEvent( (ExchangeItemResponse)command.Parameter );
				return true;
			}
			
			return false;
		}

        private void DispatchListenerEvent( ExchangeItemResponse response)
        {
            // The list is copied once, so listeners added during dispatch do not get this event.
            ICpExchangeItemListener[] listeners = listener_list_.ToArray();
            for( int i = 0 , size = listeners.Length ; i < size ; i++ )
			{
                listeners[i].OnExchangeItemResponse( response );
			}
        }
    }
}
