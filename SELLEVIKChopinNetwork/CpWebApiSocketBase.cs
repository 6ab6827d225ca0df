/*
 * Base for WebAPI sockets. Subclasses implement connecting, disconnecting and sending, and report
 * events through two helpers that forward them to the owning peer's incoming queue. State changes
 * become one-byte StateChange entries and received data becomes Message entries, which the peer
 * handles later in its Update.
 */
using System;

namespace SELLEVIK.Chopin.Network
{
	/// <summary>
    /// WebAPIのソケットインタフェース。
	/// アプリケーションプロトコル，実装ソケットごとに継承する必要がある．
    /// それぞれの protected メソッドの説明は実装部分を参照．
	/// </summary>
	public abstract class CpWebApiSocketBase
	{
        private CpWebApiPeerBase peer_;                 // 紐づいているPeer
        private CpWebApiSocketState state_;             // ソケットのステート
        /// <summary>
        /// Guards state_ together with the state-change enqueue, so the stored state and its queued
        /// notice are updated in one step.
        /// </summary>
        private readonly object lock_object_ = new object();   // ロック用オブジェクト．
		
        /// <summary>
        /// ソケットはインスタンス化時にピアのリファレンスが必要．
        /// </summary>
        /// <param name="peer"></param>
		public CpWebApiSocketBase(CpWebApiPeerBase peer)
		{
			if ( peer == null ) {
				throw new System.ArgumentNullException( "peer" );
			}
			this.peer_ = peer;
		}

        public CpWebApiSocketState State {
            // Read without the lock; it reflects the latest DispatchStateChanged at once, while
            // the peer's State changes only when the queue is dispatched.
            get { return this.state_; }
        }

        /// <summary>
        /// WebAPIサーバのポートに接続
        /// </summary>
        /// <param name="host_url"></param>
        /// <returns></returns>
        public abstract bool Connect( string host_url );


        /// <summary>
        /// WebAPIサーバのポートから切断
        /// </summary>
        public abstract void Disconnect();


        /// <summary>
        /// WebAPIサーバにメッセージを送る
        /// </summary>
        public abstract void Send( byte[] buffer );

        // ソケットのステートが変更されたときにコールバックとして呼ばれるメソッド．ピアにメッセージを渡す．
        protected void DispatchStateChanged(CpWebApiSocketState state)
        {
            // .NET 側の非同期受信コールバック．
            lock (this.lock_object_) {
                this.state_ = state;
                // The state goes out as a single byte, which DoStateChangeBuffer reads back as the
                // first byte of the payload.
                this.peer_.OnDataReceived( new byte[] { (byte)state }, CpWebApiBufferType.StateChange );
            }
        }

        // ソケットがデータを受信したときにコールバックとして呼ばれるメソッド．ピアにメッセージを渡す．
        protected void DispatchDataReceivedEvent( byte[] buffer )
        {
            // .NET 側の非同期受信コールバック．
            this.peer_.OnDataReceived( buffer, CpWebApiBufferType.Message );
        }
	}
}
