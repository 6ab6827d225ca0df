/*
 * Builds WebAPI requests for a TCP link that carries MessagePack packets, and manages the peer
 * side of that link. Each Request overload does four things. It copies an id, a parameter, the
 * current key, a scope and an id list into a CpVrmpApiCommand. It registers the expected response
 * type with the protocol. It serializes the command into a framed byte buffer. It then queues that
 * buffer in the inherited outgoing queue. The base constructor creates the socket and protocol
 * through CreateSocket and CreateProtocol, so both exist before any method here runs. Update only
 * dispatches received data, and the queued buffers are reachable within the assembly through
 * ReadSendMessageFromQueue and DequeueSendMessageQueue.
 */
using SELLEVIK.Chopin.Core;

using System.Collections.Generic;

namespace SELLEVIK.Chopin.Network
{
    /// <summary>
    /// TCP-Messagepack-WebAPI アプリケーションプロトコルで送信するコマンドのクラス。
    /// </summary>
    public class CpVrmpApiCommand
    {
		public CpWebApiCommand	BaseCommand;
		public string			Key;
		public string			Scope;
		/// <summary>
		/// May be null; the protocol then writes an empty id array into the packet instead of null.
		/// </summary>
		public uint[]			id_list;
	}

	/// <summary>
    /// Photon Plugin を WebAPI で利用する場合の TCP-Messagepack-WebAPI アプリケーションプロトコルペアのクラス。
	/// </summary>
	public class CpVrmpTcpPeer : CpWebApiPeerBase
	{
		/// <summary>
		/// Both fields are assigned during the base constructor by CreateProtocol and CreateSocket,
		/// so they reference the same objects the base class keeps as its own protocol and socket.
		/// </summary>
		private CpVrmpTcpProtocol protocol_;	// WebAPI 用 TCP プロトコル
		private CpVrmpTcpSocket socket_;		// WebAPI 用 TCP ソケット
		/// <summary>
		/// Copied into each command when a request is built, so a later SetKey affects only
		/// requests made after it; null until SetKey is first called.
		/// </summary>
		private string key_;
        private CpWebApiErrorCode error_;

        /// <summary>
        /// One dictionary per peer; SetApiHeader overwrites an existing key and GetApiHeaders hands
        /// out this same instance, so changes made through either are shared.
        /// </summary>
        private Dictionary<string, string> apiHeader = new Dictionary<string, string>();

        /// <summary>
        /// コンストラクタ。リスナを渡してピアのインスタンスを生成する。
        /// </summary>
        /// <param name="listener"></param>
		public CpVrmpTcpPeer( ICpWebApiPeerListener listener ):base(listener)
		{
		}
        /// <summary>
        /// Plain stored value: no method in this class reads or writes it, so it holds only what
        /// callers put in.
        /// </summary>
        public CpWebApiErrorCode DisConnectErrorCode
        {
            get
            {
                return this.error_;
            }
            set
            {
                this.error_ = value;
            }
        }
        /// <summary>
        /// アプリの Update() の中で呼ぶ．バックグランドスレッドは走らせない．
        /// 受信データのディスパッチ処理を行う．データ送信処理はアプリケーションプロトコル側で行う。
        /// </summary>
        public override void Update()
        {
            // 受信データのディスパッチ．
            this.DispatchIncomingCommand();
        }
        
        /// <summary>
        /// アプリケーション中断開始要求を発行する。
        /// </summary>
        public void Suspend()
        {
            // The peer state is set to Suspend and the listener told only when the socket reports
            // that suspension took effect, and this happens at once rather than through the
            // receive queue.
            if (this.socket_ != null)
                if (this.socket_.Suspend())
                {
                    this.SuspendStateChanged();
                }
        }
        
        /// <summary>
        /// アプリケーション中断解除要求を発行する。
        /// </summary>
        public void Resume()
        {
            if (this.socket_ != null)
            {
                // Unlike Suspend, neither the peer's state nor the listener is touched here.
                this.socket_.Resume();
            }
        }

        public void SetKey( string key)
        {
            this.key_ = key;
        }

        /// <summary>
        /// プロトコルクラスにアプリケーションプロトコルの登録を行う。
        /// </summary>
        /// <typeparam name="Response_T"></typeparam>
        /// <param name="id"></param>
        public void RegisterResponse<Response_T>(byte id)
        {
            // Overwrites any type already registered for this id; the Request overloads register
            // their own type the same way, so the last registration for an id wins.
            this.protocol_.SetResponseType(id, typeof(Response_T));
        }

        /// <summary>
        /// WebAPIの送信要求を行う処理
        /// </summary>
        /// <typeparam name="Response_T"></typeparam>
        /// <param name="id"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public uint Request<Response_T>(byte id, object param)
        {
            // Null scope and id list: the packet carries a null scope and an empty id array, and
            // the returned value is the sequence number the protocol assigned.
            return this.Request<Response_T>(id, param, null, null);
        }




        /// <summary>
        /// WebAPIの送信要求を行う処理
        /// </summary>
        /// <typeparam name="Response_T"></typeparam>
        /// <param name="id"></param>
        /// <param name="param"></param>
        public void Request<Response_T>(byte id, object param, uint appSequenceId)
        {
            // Routes to the resend variant, which uses appSequenceId instead of taking a new
            // number from the protocol's counter.
            this.Request<Response_T>(id, param, appSequenceId, null, null);
        }


        /// <summary>
        /// WebAPIの送信要求を行う処理(scope・IDリスト指定あり)
        /// </summary>
        /// <typeparam name="Response_T"></typeparam>
        /// <param name="id"></param>
        /// <param name="param"></param>
        /// <param name="scope"></param>
        /// <param name="id_list"></param>
        public uint Request<Response_T>(byte id, object param, string scope, uint[] id_list)
        {
            // Registering before sending makes the reply carrying this id decode as Response_T.
            this.protocol_.SetResponseType(id, typeof(Response_T));
            CpVrmpApiCommand command = new CpVrmpApiCommand();
            command.BaseCommand = new CpWebApiCommand();
            command.BaseCommand.Id = id;
            command.BaseCommand.Parameter = param;
            command.Key = this.key_;
            command.Scope = scope;
            command.id_list = id_list;
            try
            {
                // If the socket is not connected, the thrown exception becomes a NoConnected error
                // passed to the listener, and the command is still serialized and queued below.
                this.CheckSocketConnected("Not operation Request");
            }
            catch
            {
                this.SetExceptionAction(CpWebApiErrorCode.NoConnected, "ソケットが接続済み以外のステートです");
            }
            byte[] buffer = null;
            // Takes the next value of the protocol's counter; the same value is written into the
            // packet after the hash.
            uint reqId =this.protocol_.Serialize( command, out buffer );
            // Only queued here; this class's Update does not drain the outgoing queue.
            this.out_buffer_.Enqueue( buffer );
            return reqId;
        }

        /// <summary>
		/// WebAPIの送信要求を行う処理(再送スキップ用途IDあり・再送時のみ使用)
        /// </summary>
        /// <typeparam name="Response_T"></typeparam>
        /// <param name="id"></param>
        /// <param name="param"></param>
        /// <param name="appSequenceId"></param>
        /// <param name="scope"></param>
        /// <param name="id_list"></param>
        public void Request<Response_T>(byte id, object param, uint appSequenceId, string scope, uint[] id_list)
        {
            this.protocol_.SetResponseType(id, typeof(Response_T));
            CpVrmpApiCommand command = new CpVrmpApiCommand();
            command.BaseCommand = new CpWebApiCommand();
            command.BaseCommand.Id = id;
            command.BaseCommand.Parameter = param;
            command.Key = this.key_;
            command.Scope = scope;
            command.id_list = id_list;
            try
            {
                this.CheckSocketConnected("Not operation Request");
            }
            catch
            {
                this.SetExceptionAction(CpWebApiErrorCode.NoConnected, "ソケットが接続済み以外のステートです");
            }
                byte[] buffer = null;
                // Passes appSequenceId unchanged and leaves the protocol's counter untouched, so a
                // resend carries the same number as its first send.
                this.protocol_.Serialize(command, appSequenceId, out buffer);
            this.out_buffer_.Enqueue(buffer);
        }

        /// <summary>
        /// ping の送信を行う間隔を ms 単位で設定する。<br/>
        /// インターバルの制御を行いたい場合はこちらのメソッドで設定してください。<br/>
        /// 値が 0 未満である場合には設定される値は変更されません。
        /// </summary>
        /// <param name="interval"></param>
        public void SetPingInterval(int interval)
        {
            // Zero is accepted and stored; only negative values keep the current interval.
            if (interval < 0)
            {
                return;
            }
            this.socket_.SendPingInterval = interval;
        }

        /// <summary>
        /// パケット受信監視の閾値を設定する。値が 0 未満である場合には変更されません。
        /// </summary>
        /// <param name="count">閾値</param>
        public void SetWaitCountThreshold(int count)
        {
            // Zero passes this check and is stored.
            if (count < 0)
            {
                return;
            }

            this.socket_.WaitCountThreshold = count;
        }

        /// <summary>
        /// ピアの通信レスポンス(Ping)時間 [msec] を取得する。
        /// </summary>
        /// <returns></returns>
        public long GetResponseTime()
        {
            // Read straight from the socket, which is always set by the time the constructor
            // returns.
            return this.socket_.ResponseTime;
        }

        /// <summary>
        /// HTTPヘッダにこのメソッドで指定したヘッダが追加されます。Content-Type2回の指定は現状対応していません。
        /// </summary>
        /// <param name="key">ヘッダのKey</param>
        /// <param name="value">ヘッダのValue</param>
        public void SetApiHeader(string key, string value)
        {
            this.apiHeader[key] = value;
        }
        public Dictionary<string, string> GetApiHeaders()
        {
            return this.apiHeader;
        }

        /// <summary>
        /// 送信キューの先頭を取り出さずに参照する
        /// </summary>
        /// <returns></returns>
        internal byte[] ReadSendMessageFromQueue()
        {
            byte[] buffer = null;
            // Peek leaves the head in the queue, so a following DequeueSendMessageQueue removes
            // that same buffer unless something else dequeues in between; null means the queue was
            // empty.
            if (this.out_buffer_.Peek(out buffer))
            {
                return buffer;
            }
            return null;
        }
        internal byte[] DequeueSendMessageQueue()
        {
            byte[] buffer = null;
            if (this.out_buffer_.Dequeue(out buffer))
            {
                return buffer;
            }
            return null;
        }
        /// <summary>
        /// エラーをリスナーに通知するメソッド
        /// </summary>
        internal void SetExceptionAction(CpWebApiErrorCode errorCode, string message)
        {
            // Non-system error: the listener receives an error command and the connection is kept.
            this.ExceptionAction(errorCode, message);
        }


        internal void SetSystemExceptionAction(CpWebApiErrorCode errorCode, string message)
        {
            // System error: after the listener is told, the base class disconnects the socket.
            this.SystemExceptionAction(errorCode, message);
        }

		// プロトコルとソケットを生成するメソッド．
		protected override CpWebApiSocketBase CreateSocket()
		{
			// Runs from the base constructor, before this class's constructor body; the typed
			// reference lets Suspend, Resume and the ping settings reach members the base socket
			// type lacks.
			this.socket_ = new CpVrmpTcpSocket(this);
			return this.socket_;
		}

		protected override ICpWebApiProtocol CreateProtocol()
		{
			// Also runs from the base constructor; the typed reference gives access to
			// SetResponseType and the Serialize overloads that take or return a sequence number.
			this.protocol_ = new CpVrmpTcpProtocol();
			return this.protocol_;
		}
	}
}
