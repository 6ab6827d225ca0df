/*
 * Base peer that links a socket, a protocol and two message queues, and passes results to a
 * listener. Subclasses provide the socket and protocol through CreateSocket and CreateProtocol,
 * which the constructor calls before any field of the subclass's constructor body is set. Sockets
 * report received data and state changes through OnDataReceived, which, under a lock, queues a
 * one-byte type marker followed by the payload. Update drains that queue on the caller's thread
 * with DispatchIncomingCommand, routing each pair to a Do*Buffer handler that calls the listener.
 * It then sends queued requests with SendOutgoingCommand while the socket is Connected.
 */
using UnityEngine;
using System;

namespace SELLEVIK.Chopin.Network
{
/*************************************************************************//**
*	CP Web API Peer Base Class
*
*	Info:	通信ピアの基底クラス
*		このクラスは継承先で適宜ソケットとプロトコルを差し替える
*		ことで簡単に通信プロトコルを変えられるよう設計されている。
*//**************************************************************************/
/**
 * Web通信のピアの基底クラスです
 */
public abstract class CpWebApiPeerBase
{
	/*********************************************************************//**
	*	抽象関数郡
	*
	*	Info:	NOTE: 実装上のコンストラクタに渡された値がnullでないことを
	*		ここでは確認していない。継承先のクラスで各々必要に応じて
	*		Null-Checkを行うのが望ましい。
	*/
	/*********************************************************************//**
	*	ソケットの生成関数
	*
	*	Info: プロトコルが同じでもソケットが違う場合はここをオーバーライ
	*		ドします。
	*	Return:	ネットワーク層を担当するSocketクラス
	*/
	protected abstract CpWebApiSocketBase CreateSocket();
	/*********************************************************************//**
	*	メッセージフィルタの関数郡
	*
	*	Info:	受け取った受信データや、送信したいデータを独自仕様に要求
	*		されるバイナリデータに変換するためのフィルタクラスを生成し
	*		ます。どのような処理を行うかは継承先で具象化して下さい。
	*	Return:	メッセージフィルタ層を担当するProtocolクラス
	*/
	protected abstract ICpWebApiProtocol CreateProtocol();

	/*********************************************************************//**
	*	基本的な変数群
	*/
	/**
	 * 通信状態の変化を通知させるリスナーです。受け取ったメッセージは
	 * OnWebApiResponse を通して通知されます。
	 */
	private ICpWebApiPeerListener listener_;
	/// <summary>
	/// Kept separately from any subclass field of the same name; the state checks and sending below
	/// use this reference.
	/// </summary>
	private CpWebApiSocketBase socket_;
	private ICpWebApiProtocol protocol_;
	/// <summary>
	/// Filled by socket callbacks, possibly from another thread, so every access goes through
	/// lock(in_buffer_).
	/// </summary>
	protected CpMessageQueue in_buffer_;
	protected CpMessageQueue out_buffer_;
	/// <summary>
	/// Updated only when a state-change buffer is dispatched, so it can lag behind socket_.State
	/// until Update runs.
	/// </summary>
	private CpWebApiPeerState state_;


	/*********************************************************************//**
	*	基本的なパブリック関数郡
	*/
	/**
	 * コンストラクタ
	 * @param listener 通知先のリスナ
	 * @exception ArgumentException
	 * @exception CpWebApiException
	 */
	public CpWebApiPeerBase( ICpWebApiPeerListener listener )
	{
		// The listener is checked before the factories run, so a null listener fails without
		// creating a socket.
		if( listener == null ) {
			throw new ArgumentNullException( "listener" );
		}
		listener_ = listener;
		// Virtual calls from the constructor: a subclass's overrides run before its own
		// constructor body.
		socket_ = CreateSocket();
		protocol_ = CreateProtocol();
		in_buffer_ = CreateInBuffer();
		out_buffer_ = CreateOutBuffer();

		// The results are checked after all four factories have run, so a null from any factory
		// aborts construction with an exception.
		if( socket_ == null ) {
			throw new CpWebApiException("ソケットオブジェクトが正しく生成されていません");
		}
		if( protocol_ == null ) {
			throw new CpWebApiException("プロトコルオブジェクトが正しく生成されていません");
		}
		if( in_buffer_ == null ) {
			throw new CpWebApiException("入力バッファが正しく生成されていません");
		}
		if( out_buffer_ == null ) {
			throw new CpWebApiException("出力バッファが正しく生成されていません");
		}
	}

	/**
	 * ソケットの状態が取れます。プロトコルに依存しない一般的なステートが
	 * 取得できるようにしてあります。
	 */
	public CpWebApiPeerState State {
		get {
			// Reflects the last dispatched state change; it starts at the enum's default value
			// before the first one.
			return state_;
		}
	}

	/**
	 * メッセージの入力バッファを初期化して返すファクトリ関数です。
	 * 入力バッファはOnDataReceivedから入ってきたデータを全て溜め込みます。
	 * 継承先でバッファを変更したい場合、この関数をオーバーライドして下さい。
	 * @return 入力バッファ
	 */
	protected virtual CpMessageQueue CreateInBuffer()
	{
		return new CpMessageQueue();
	}

	/**
	 * メッセージの出力バッファを初期化して返すファクトリ関数です。
	 * 出力バッファはRequestで入ってきたデータを送信のタイミングまで溜め込みます。
	 * 継承先でバッファを変更したい場合、この関数をオーバーライドして下さい。
	 * @return 出力バッファ
	 */
	protected virtual CpMessageQueue CreateOutBuffer()
	{
		return new CpMessageQueue();
	}

	/**
	 * 通信ピアの定期処理を行います。
	 */
	public virtual void Update()
	{
		// Incoming data is handled before outgoing requests are sent, within one Update call.
		DispatchIncomingCommand();
		SendOutgoingCommand();
	}

	/**
	 * サーバーへの接続を開始します。
	 * @param host_url 接続先ホスト名
	 * @exception CpWebApiException
	 */
	virtual public void Connect( string host_url )
	{
		// Connecting is allowed only from the Disconnected state; any other state throws.
		CheckSocketDisconnected("Not operation Connect");
		socket_.Connect(host_url);
	}

	/*********************************************************************//**
	*	切断要求関数
	*
	*	Info:	接続済み以外の状態では切断できないためチェックする
	*	@exception CpWebApiException
	*/
	public virtual void Disconnect()
	{
		// Throws unless the socket is Connected.
		CheckSocketConnected("Not operation Disconnect");
		socket_.Disconnect();
	}

	/*********************************************************************//**
	*	要求関数
	*
	*	Info	基本的なメッセージを送る場合
	*/
	public virtual void Request( CpWebApiCommand command )
	{
		// Unlike the subclass's generic overloads, this one throws when not Connected and queues
		// nothing.
		CheckSocketConnected("Not operation Request");

		byte[] buffer = null;
		protocol_.Serialize(command, out buffer);
		out_buffer_.Enqueue(buffer);
	}


	/*********************************************************************//**
	*	状態チェック関数郡
	*/
	/**
	 * ソケットの状態が接続済みになっているかどうかチェックします。
	 * もし接続されていない場合、CpWebApiExceptionをスローします。
	 * @param error_message CpWebApiExceptionに載せるエラーメッセージです
	 * @exception CpWebApiException
	 */
	protected void CheckSocketConnected( string error_message )
	{
		if( socket_.State != CpWebApiSocketState.Connected ) {
			throw new CpWebApiException(string.Format("{0} : ソケットが接続済み以外のステートです", error_message));
		}
	}

	/**
	 * ソケットの状態が切断済みになっているかどうかチェックします。
	 * もし切断されていない場合、CpWebApiExceptionをスローします。
	 * @param error_message CpWebApiExceptionに載せるエラーメッセージです
	 * @exception CpWebApiException
	 */
	protected void CheckSocketDisconnected( string error_message )
	{
		if( socket_.State != CpWebApiSocketState.Disconnected ) {
			throw new CpWebApiException(string.Format("{0} : ソケットが切断済み以外のステートです", error_message));
		}
	}

	/*********************************************************************//**
	*	定期処理群
	*/
	/*********************************************************************//**
	*	入力コマンドディスパッチ
	*/
	/**
	 * 受信した通信データを解析し、該当の処理を実行するディスパッチ処理を行います。
	 */
	protected void DispatchIncomingCommand()
	{
		byte[] buffer = null;
		CpWebApiBufferType type = CpWebApiBufferType.Error;

		// Loops until the queue has no complete marker/payload pair, so everything received so far
		// is handled in one call.
		while( ReadInBufferData( out buffer, out type ) ) {
			switch( type )
			{
				case CpWebApiBufferType.Command:
					DoCommandBuffer(buffer);
					break;
				case CpWebApiBufferType.Message:
					DoMessageBuffer(buffer);
					break;
				case CpWebApiBufferType.StateChange:
					DoStateChangeBuffer(buffer);
					break;
				case CpWebApiBufferType.Error:
					DoErrorBuffer(buffer);
					break;
				default:
					// Reached for marker bytes outside the known buffer types.
					DoUnknownBuffer(buffer);
					break;
			}
		}
	}

	/**
	 * 受信バッファがコマンドだった時に、実際に行う処理を規定します
	 * ここでは未定義データとしてエラーを通知します。
	 * @param buffer 受信バッファ
	 */
	protected virtual void DoCommandBuffer( byte[] buffer )
	{
		CpWebApiCommand cmd = new CpWebApiCommand();
		cmd.ErrorCode = (int)CpWebApiErrorCode.Undefined;
		cmd.ErrorMessage = "WebApiError Data Undefined [DoCommandBuffer()]";
		cmd.IsSystem = true;
		listener_.OnWebApiResponse(cmd);
	}

	/**
	 * 受信バッファがメッセージだった時に、実際に行う処理を規定します
	 * @param buffer 受信バッファ
	 */
	protected virtual void DoMessageBuffer( byte[] buffer )
	{
		CpWebApiCommand cmd;
		// The protocol turns the raw bytes into a command, reporting decode failures as error
		// commands, and the result always goes to the listener.
		protocol_.Deserialize(out cmd, buffer);
		listener_.OnWebApiResponse(cmd);
	}

	/**
	 * 受信バッファがステートだった時に、実際に行う処理を規定します
	 * @param buffer 受信バッファ
	 */
	protected virtual void DoStateChangeBuffer( byte[] buffer )
	{
		// The first payload byte holds the socket state, as written by DispatchStateChanged;
		// values that match no case are ignored.
		CpWebApiSocketState socket_state = (CpWebApiSocketState) buffer[0];
		switch( socket_state )
		{
			case CpWebApiSocketState.Disconnected:
				state_ = CpWebApiPeerState.Disconnected;
				listener_.OnStateChanged(CpWebApiPeerState.Disconnected);
				break;
			case CpWebApiSocketState.Connecting:
				state_ = CpWebApiPeerState.Connecting;
				listener_.OnStateChanged(CpWebApiPeerState.Connecting);
				break;
			case CpWebApiSocketState.Connected:
				state_ = CpWebApiPeerState.Connected;
				listener_.OnStateChanged(CpWebApiPeerState.Connected);
				break;
			case CpWebApiSocketState.Disconnecting:
				state_ = CpWebApiPeerState.Disconnecting;
				listener_.OnStateChanged(CpWebApiPeerState.Disconnecting);
				break;
		}
	}

	/**
	 * 受信バッファがエラーだった時に、実際に行う処理を規定します
	 * @param buffer 受信バッファ
	 */
	protected virtual void DoErrorBuffer( byte[] buffer )
	{
		CpWebApiCommand cmd = new CpWebApiCommand();
		cmd.IsSystem = true;
		cmd.ErrorCode = -1;
		// The payload is read as UTF-8 text and sent with error code -1.
		cmd.ErrorMessage = System.Text.Encoding.UTF8.GetString(buffer);
		listener_.OnWebApiResponse(cmd);
	}

	/**
	 * 受信バッファが予期せぬ種類だった時に、実際に行う処理を規定します
	 * @param buffer 受信バッファ
	 */
	protected virtual void DoUnknownBuffer( byte[] buffer )
	{
		CpWebApiCommand cmd = new CpWebApiCommand();
		cmd.ErrorCode = (int)CpWebApiErrorCode.Undefined;
		cmd.ErrorMessage = "WebApiError Data Undefined [DoUnknownBuffer()]";
		cmd.IsSystem = true;
		listener_.OnWebApiResponse(cmd);
	}

	/*********************************************************************//**
	*	出力コマンド管理
	*/
	/**
	 *	出力メッセージの送信を行います
	 */
	protected void SendOutgoingCommand()
	{
		// Requests stay queued while not Connected and are sent on a later Update.
		if( socket_.State != CpWebApiSocketState.Connected ) { return; }

		byte[] buffer;
		// Sends every queued buffer in order until the queue is empty.
		while( out_buffer_.Dequeue(out buffer) ) {
			socket_.Send(buffer);
		}
	}


	/*********************************************************************//**
	*	Socket側から呼ばれる関数郡
	*/
	/**
	*	入力コマンドをバッファに積む
	*/
	public void OnDataReceived( byte[] buffer, CpWebApiBufferType type )
	{
		lock( in_buffer_ )
		{
			// The marker and payload are queued under one lock so the reader always sees them as
			// an adjacent pair.
			in_buffer_.Enqueue(new byte[]{ (byte)type });
			in_buffer_.Enqueue(buffer);
		}
	}

	//受信コマンドキューをクリアする
	public void ClearMessageQueue()
	{
		lock( in_buffer_ )
		{
			// Both queues are cleared, but only in_buffer_ is locked.
			in_buffer_.Clear();
			out_buffer_.Clear();
		}
	}

	/**
	 * 入力コマンドをバッファから読む
	 * @return 読み込みに成功しているかどうか
	 */
	private bool ReadInBufferData( out byte[] buffer, out CpWebApiBufferType type )
	{
		lock(in_buffer_)
		{
			// An empty queue returns false and ends the dispatch loop.
			if( !in_buffer_.Dequeue(out buffer) ) {
				buffer = null;
				type = CpWebApiBufferType.Error;
				return false;
			}
			if( buffer.Length > 1 ) {
				// The first entry of each pair must be a one-byte type marker; anything longer
				// throws out of the dispatch loop.
				throw new CpWebApiException("コマンドバッファサイズが不正です");
			}
			type = (CpWebApiBufferType)buffer[0];
			if( !in_buffer_.Dequeue(out buffer) ) {
				Debug.LogError("実データがin_buffer_から取得できませんでした。ご確認お願いいたします。");

				// The marker has already been consumed, so this retries with the next entry; on an
				// empty queue the retry returns false. The lock is re-entered, which Monitor
				// allows on the same thread.
				return ReadInBufferData( out buffer, out type );
			}
			if( buffer == null ) {
				Debug.LogError("実データがin_buffer_から取得できたのにデータがからだったよ。");

				// A null payload is skipped, and the next pair is read instead.
				return ReadInBufferData( out buffer, out type );
			}
		}

		return true;
	}
}

}
