/*
 * Holds the connection state shared by WebAPI peers and moves data between a socket, a protocol
 * and a listener. The constructor asks the subclass for a socket and a protocol and builds two
 * message queues. Sockets push received data and state changes into the incoming queue from their
 * callbacks. Update, called from the application loop, drains that queue on the caller's thread:
 * it deserializes messages, reports results and state changes to the listener, and then sends
 * queued outgoing buffers. Each incoming entry is stored as a pair, a one-byte type marker
 * followed by its payload, and writes and reads lock the incoming queue so marker and payload stay
 * together.
 */
using System;

using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin.Network
{
    /// <summary>
    /// WebAPiのピアベースクラス．状態管理を行う．
    /// このクラスを継承，送受信するメッセージ形式とその実装はそれぞれ独立に実装する．
    /// 拡張内容に合わせて Venus3 WebApi Plugin から継承するクラスを書く必要がある．
    /// </summary>
    public abstract class CpWebApiPeerBase
    {
        // 送信，受信用の通信ソケットと通信プロトコル．
        private ICpWebApiPeerListener listener_;
        /// <summary>
        /// Base-type references to the objects the subclass factories return; a subclass may keep
        /// typed references to the same objects.
        /// </summary>
        private CpWebApiSocketBase socket_;
        private ICpWebApiProtocol protocol_;

        // 受信メッセージキュー．非同期通信の用の受信キュー．
        protected CpMessageQueue in_buffer_;

        // 送信メッセージキュー．非同期通信の用の送信キュー．
        protected CpMessageQueue out_buffer_;

        /// <summary>
        /// Changed only while dispatching queued state changes or in SuspendStateChanged, so it
        /// lags the socket's own state until Update runs.
        /// </summary>
        private CpWebApiPeerState state_;

        protected abstract CpWebApiSocketBase CreateSocket();
        protected abstract ICpWebApiProtocol CreateProtocol();

        /// <summary>
        /// WebApiのインスタンスを生成．
        /// </summary>
        /// <param name="listener"></param>
        public CpWebApiPeerBase(ICpWebApiPeerListener listener)
        {
            // リスナーの登録．
            if (listener == null) {
                throw new System.ArgumentNullException("listener");
            }
            this.listener_ = listener;
            
            // ソケットの生成．
            this.socket_ = this.CreateSocket();
            // The factories are virtual calls made during construction, so a subclass override
            // runs before the subclass constructor body and cannot rely on state that body sets.
            this.protocol_ = this.CreateProtocol();
            
            // 送受信バッファの生成．
            this.in_buffer_ = this.CreateInBuffer();
            this.out_buffer_ = this.CreateOutBuffer();
            
            // Null results are checked only after all four objects are created, so every factory
            // runs even if an earlier one returned null.
            if (this.socket_ == null) {
                throw new CpWebApiException("ソケットオブジェクトが正しく生成されていません");
            }
            
            if (this.protocol_ == null) {
                throw new CpWebApiException("プロトコルオブジェクトが正しく生成されていません");
            }
            
            if (this.in_buffer_ == null) {
                throw new CpWebApiException("入力バッファが正しく生成されていません");
            }
            
            if (this.out_buffer_ == null) {
                throw new CpWebApiException("出力バッファが正しく生成されていません");
            }
        }

        // ステート
        public CpWebApiPeerState State {
            get { return this.state_; }
        }

        /// <summary>
        /// 入力バッファ生成をオーバーライドする場合に使用．
        /// </summary>
        /// <returns></returns>
        protected virtual CpMessageQueue CreateInBuffer()
        {
            return new CpMessageQueue();
        }

        /// <summary>
        /// 出力バッファ生成をオーバーライドする場合に使用．
        /// </summary>
        /// <returns></returns>
        protected virtual CpMessageQueue CreateOutBuffer()
        {
            return new CpMessageQueue();
        }

        /// <summary>
        /// アプリの Update() の中で呼ぶ．バックグランドスレッドは走らせない．
        /// 受信データのディスパッチ処理，送信バッファによる送信処理を行う．
        /// </summary>
        public virtual void Update()
        {
            // 受信データのディスパッチ．
            this.DispatchIncomingCommand();
            
            // 送信バッファにコマンドが存在すれば送信処理を行う．
            this.SendOutgoingCommand();
        }

        /// <summary>
        /// サーバに接続する．
        /// </summary>
        /// <param name="host_url"></param>
        public virtual void Connect(string host_url)
        {
            // Connecting is allowed only from Disconnected; otherwise a CpWebApiException reaches
            // the caller.
            this.CheckSocketDisconnected("Not operation Connect");
            this.socket_.Connect(host_url);
        }

        /// <summary>
        /// サーバから切断する．
        /// </summary>
        public virtual void Disconnect()
        {
            this.CheckSocketConnected("Not operation Disconnect");
            // The peer's own state is not changed here.
            this.socket_.Disconnect();
        }

        /// <summary>
        /// WebAPIにコマンド要求を出すメソッドです．
        /// </summary>
        /// <param name="command"></param>
        public virtual void Request(CpWebApiCommand command)
        {
            // A disconnected socket makes this throw, and nothing is queued.
            this.CheckSocketConnected("Not operation Request");
            byte[] buffer = null;
            this.protocol_.Serialize( command, out buffer );
            this.out_buffer_.Enqueue( buffer );
        }

        // 通信ステートが接続中か調べる．
        protected void CheckSocketConnected(string error_message)
        {
            if (this.socket_.State != CpWebApiSocketState.Connected) {
                throw new CpWebApiException(string.Format("{0} : ソケットが接続済み以外のステートです", error_message));
            }
        }

        // 通信ステートが切断中か調べる．
        protected void CheckSocketDisconnected(string error_message)
        {
            if (this.socket_.State != CpWebApiSocketState.Disconnected) {
                throw new CpWebApiException(string.Format("{0} : ソケットが切断済み以外のステートです", error_message));
            }
        }

        // 入力バッファにあるコマンドを取り出してディスパッチ．
        protected void DispatchIncomingCommand()
        {
            byte[] buffer = null;
            CpWebApiBufferType type = CpWebApiBufferType.Error;
            // 読み込めるバッファが存在する間ループ．
            while (this.ReadInBufferData(out buffer, out type)) {
                switch (type) {
                case CpWebApiBufferType.Command:
                    // コマンド受信
                    this.DoCommandBuffer(buffer);
                    break;
                case CpWebApiBufferType.Message:
                    // メッセージ受信
                    this.DoMessageBuffer(buffer);
                    break;
                case CpWebApiBufferType.StateChange:
                    // ステート変更．
                    this.DoStateChangeBuffer(buffer);
                    break;
                case CpWebApiBufferType.Error:
                    // エラー通知受信．
                    this.DoErrorBuffer(buffer);
                    break;
                default:
                    this.DoUnknownBuffer(buffer);
                    break;
                }
            }
        }

        /// <summary>
        /// コマンドを受け取ったときに呼ばれるメソッド．
        /// 使用先プログラムで使用する場合はオーバーライドして使用する．
        /// </summary>
        /// <param name="buffer"></param>
        protected virtual void DoCommandBuffer( byte[] buffer )
        {
            // By default any Command entry counts as undefined: a system error goes to the
            // listener and the socket is disconnected.
            this.SystemExceptionAction(CpWebApiErrorCode.NonCommand, "WebApiError Data Undefined [DoCommandBuffer()]");
        }

        /// <summary>
        /// メッセージを受け取ったときに呼ばれるメソッド．
        /// </summary>
        /// <param name="buffer"></param>
        protected virtual void DoMessageBuffer( byte[] buffer )
        {
            // プロトコルで受信したメッセージをデシリアライズ．
            CpWebApiCommand command = null;
            // This protocol reports its failures as error commands, so null arises only from a
            // protocol that leaves the command unset.
            this.protocol_.Deserialize( out command, buffer );

            // デシリアライズできなければ null が返る．
            if (command == null) {
                command = new CpWebApiCommand();
                command.ErrorCode = -1;
                command.ErrorMessage = "Deserialize Command Null";
                command.IsSystem = false;
            }

            // リスナーにメッセージを渡す．
            this.listener_.OnWebApiResponse(command);
        }

        /// <summary>
        /// ステート変更を受け取ったときに呼ばれるメソッド．
        /// </summary>
        /// <param name="buffer"></param>
        protected virtual void DoStateChangeBuffer( byte[] buffer )
        {
            // ソケットのステートを変更．
            CpWebApiSocketState state = (CpWebApiSocketState)buffer[0];
            // The first payload byte is the socket state written by DispatchStateChanged; a value
            // matching no case leaves the peer state unchanged and the listener is not called.
            switch (state) {
            case CpWebApiSocketState.Disconnected:
                this.state_ = CpWebApiPeerState.Disconnected;
                this.listener_.OnStateChanged(CpWebApiPeerState.Disconnected);
                break;
            case CpWebApiSocketState.Connecting:
                this.state_ = CpWebApiPeerState.Connecting;
                this.listener_.OnStateChanged(CpWebApiPeerState.Connecting);
                break;
            case CpWebApiSocketState.Connected:
                this.state_ = CpWebApiPeerState.Connected;
                this.listener_.OnStateChanged(CpWebApiPeerState.Connected);
                break;
            case CpWebApiSocketState.Disconnecting:
                this.state_ = CpWebApiPeerState.Disconnecting;
                this.listener_.OnStateChanged(CpWebApiPeerState.Disconnecting);
                break;
            case CpWebApiSocketState.Suspend:
                this.state_ = CpWebApiPeerState.Suspend;
                this.listener_.OnStateChanged(CpWebApiPeerState.Suspend);
                break;
            }

        }

        /// <summary>
        /// Reports an error to the listener as a non-system command and keeps the connection.
        /// </summary>
        protected void ExceptionAction(CpWebApiErrorCode errorCode, string message)
        {
            CpWebApiCommand command = new CpWebApiCommand();
            command.IsSystem = false;
            command.ErrorCode = (int)errorCode;
            command.ErrorMessage = message;

            // リスナーにメッセージを渡す．
            listener_.OnWebApiResponse(command);
        }
        /// <summary>
        /// Reports a system error to the listener and then disconnects the socket.
        /// </summary>
        protected void SystemExceptionAction(CpWebApiErrorCode errorCode, string message)
        {
            CpWebApiCommand command = new CpWebApiCommand();
            command.IsSystem = true;
            command.ErrorCode = (int)errorCode;
            command.ErrorMessage = message;

            // リスナーにメッセージを渡す．
            listener_.OnWebApiResponse(command);

            // サーバから強制切断
            this.socket_.Disconnect();
        }
        /// <summary>
        /// エラー通知を受け取ったときに呼ばれるメソッド．
        /// 使用先プログラムで使用する場合はオーバーライドして使用する．
        /// </summary>
        /// <param name="buffer"></param>
        protected virtual void DoErrorBuffer(byte[] buffer)
        {
            // Same handling and message text as an undefined Command entry.
            this.SystemExceptionAction(CpWebApiErrorCode.NonCommand, "WebApiError Data Undefined [DoCommandBuffer()]");
        }

        /// <summary>
        /// 未定義のステート変更やバッファを受け取ったときに呼ばれるメソッド．
        /// 使用先プログラムで使用する場合はオーバーライドして使用する．
        /// </summary>
        /// <param name="buffer"></param>
        protected virtual void DoUnknownBuffer(byte[] buffer)
        {
            this.SystemExceptionAction(CpWebApiErrorCode.NonCommand, "WebApiError Data Undefined [DoCommandBuffer()]");
        }

        // 送信キューの中のメッセージを送る．
        protected void SendOutgoingCommand() {
            // 中途で接続が切れるケースを考える．
            if (this.socket_.State != CpWebApiSocketState.Connected) {
                // Not connected: the outgoing queue is left as is for a later Update.
                return;
            }

            byte[] buffer = null;
            // Sends every queued buffer in queue order within one call.
            while (this.out_buffer_.Dequeue(out buffer)) {
                this.socket_.Send(buffer);
            }
        }

        protected void SuspendStateChanged()
        {
            // サスペンドを受け取ったことを示す[イベント]
            this.state_ = CpWebApiPeerState.Suspend;
            // Notifies directly, without going through the incoming queue.
            this.listener_.OnStateChanged(CpWebApiPeerState.Suspend);
        }

        /// <summary>
        /// 何らかメッセージを受信したときに呼ぶ．
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="type"></param>
        public void OnDataReceived(byte[] buffer, CpWebApiBufferType type)
        {
            // 受信キューにこのピアのプロトコルによる受信データを書く．
            lock (this.in_buffer_) {
                // バッファのタイプを区別するためにヘッダを付ける．
                this.in_buffer_.Enqueue(new byte[] { (byte)type });
                // Both enqueues happen under one lock, so a reader taking the same lock always
                // sees a marker together with its payload.
                this.in_buffer_.Enqueue(buffer);
            }
        }

        public void ClearMessageQueue()
        {
            // 送受信キューをクリアする．
            lock (this.in_buffer_)
            {
                // Both queues are cleared under the incoming queue's lock only; the outgoing queue
                // is not locked anywhere else in this class.
                this.in_buffer_.Clear();
                this.out_buffer_.Clear();
            }
        }

        // 受信キューからメッセージを読み込む．
        private bool ReadInBufferData(out byte[] buffer, out CpWebApiBufferType type)
        {
            lock (this.in_buffer_) {
                // 受信キューから値を読めなければ false を返す．
                if (!this.in_buffer_.Dequeue(out buffer)) {
                    // An empty queue ends the dispatch loop.
                    buffer = null;
                    type = CpWebApiBufferType.Error;
                    return false;
                }

                // 先頭バイトはタイプ識別子なので，サイズは必ず 1．サイズが 1 でなければ異常．
                if (buffer.Length > 1) {
                    // A marker longer than one byte means the pairs are out of step, and the
                    // exception stops dispatching.
                    throw new CpWebApiException("コマンドバッファサイズが不正です");
                }

                // 受信したバッファのタイプを切り出す．
                type = (CpWebApiBufferType)buffer[0];
                if (!this.in_buffer_.Dequeue(out buffer)) {
     				UnityEngine.Debug.LogError("実データがin_buffer_から取得できませんでした。ご確認お願いいたします。");			
                    // A missing payload is logged and the next entry is read instead; the lock is
                    // reentrant, so the recursive call under it does not block.
                    return this.ReadInBufferData(out buffer, out type);
                }

                // type取得後のbufferがnullだと、この後で例外発生。
                if (buffer == null) {
     				UnityEngine.Debug.LogError("実データがin_buffer_から取得できたのにデータがからだったよ。");			
                    // A null payload is skipped the same way, because the handlers index into it.
                    return this.ReadInBufferData(out buffer, out type);
                }

                return true;
            }
        }
    }
}
