using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.IO;
using System.Diagnostics;

using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin.Network
{
	/// <summary>
	/// VRMPのTCPソケット通信の実装
	/// </summary>
	public class CpVrmpTcpSocket : CpWebApiSocketBase
	{
		/// <summary>通信ソケット</summary>
		private Socket socket_ = null;

		/// <summary>クライアント設定</summary>
		private CpVrmpTcpClientSetting setting_ = new CpVrmpTcpClientSetting();

		/// <summary>ソケットインスタンスを保持するPeerクラス、ソケットで内部ハンドリングに使用するため</summary>
		private CpVrmpTcpPeer peer_ = null;

		/// <summary>ping-pong 用 pong 送信メッセージキー</summary>
		private byte[] pongMessage = null;

		/// <summary>ping-pong 用 ping 送信メッセージキー</summary>
		private byte[] pingMessage = null;

		/// <summary>ping応答時間</summary>
		private long responseTime = 0;

		/// <summary>pong応答時間計測タイマー</summary>
		private Stopwatch pingPongTimer = new Stopwatch();

		/// <summary>pingの送信時間間隔(ミリ秒)</summary>
		private int sendPingInterval = 1000;

		/// <summary>pong待機回数</summary>
		private int pongWaitCount = 0;

		/// <summary>切断をするまでのpong待機回数の閾値</summary>
		private int waitCountThreshold = 10;

		/// <summary>pongが返ってきていたらtrue</summary>
		private bool isReceivePong = true;

		/// <summary>受信スレッド</summary>
		private Thread receiveThread = null;

		/// <summary>接続スレッド</summary>
		private Thread connectThread = null;

		/// <summary>受信スレッドを停止するフラグ</summary>
		private bool isReceiveThreadSleep = false;

		/// <summary>受信バッファーデフォルトサイズ</summary>
		private static readonly int kBufferSize = 1024;

		/// <summary>接続コマンド変数</summary>
		private static readonly string kCommandConnect = "login";

		/// <summary>切断コマンド</summary>
		private static readonly string kCommandDisconnect = "quit";

		/// <summary>ログイン失敗するまでの時間</summary>
		private static readonly int kLoginTimeOutThreshold = 5000;

		/// <summary>メモリストリームの定数</summary>
		private static readonly int kMemoryStreamSize = 8192;

		//データ形式..........ヘッダー（4キー + 1データ形式 + 5予約用 ）+　データクラスのバイト数
		/// <summary>ヘッダーデータのサイズ（4byte）</summary>
		private static readonly ushort kHeaderSizeBuffer = 4;

		/// <summary>データタイプを送るサイズ（1byte）</summary>
		private static readonly ushort kDataTypeLength = 1;

		/// <summary>ヘッダーデータのサイズ（5byte）</summary>
		private static readonly ushort kHeaderOtherLength = 5;

		/// <summary>データタイプMSGPACK（１byte）</summary>
		private static readonly byte kDataTypeMsgPack = 0x01;

		/// <summary>データタイプPING（１byte）</summary>
		private static readonly byte kDataTypePing = 0xFF;

		/// <summary>データタイプPONG（１byte）</summary>
		private static readonly byte kDataTypePong = 0xFE;

		/// <summary>ヘッダー配列のデータタイプの位置</summary>
		private static readonly ushort kDataTypeIndex = kHeaderSizeBuffer;

		/// <summary>ヘッダーのバッファ長4byte、dataタイプ1byte、予備5byte</summary>
		private static readonly ushort kHeaderBuffer = (ushort)(kHeaderSizeBuffer+ kDataTypeLength + kHeaderOtherLength);

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="peer">CpVrmpTcpPeer</param>
		public CpVrmpTcpSocket(CpVrmpTcpPeer peer): base(peer)
		{
			// The peer is kept alongside the base class so this class can use its send queue and
			// API headers and set error codes and messages on it.
			peer_ = peer;
		}

		/// <summary>
		/// ソケットが生きているかを判定するプロパティ
		/// </summary>
		public bool IsAlive {
			get {
				// Always reports true; the socket's actual connection state is not consulted.
				return true;
			}
		}

		/************************************************コネクト処理*************************************/
		#region ConnectMemberFunction

		/// <summary>
		/// 引数で受け取ったURLへ接続を行います
		/// </summary>
		/// <param name="url">接続先URL</param>
		/// <returns>内部処理が完了したらTrue</returns>
		public override bool Connect(string url)
		{
			// A null or empty URL is rejected before any state check, and the error message is
			// recorded on the peer.
			if (url == null || url.Length == 0) {
				peer_.SetSocketErrorMessage("接続先urlが不正です");

				 return false;
			}

			//未接続状態じゃない場合は処理を行わない
			if (this.State != CpWebApiSocketState.Disconnected &&
				this.State != CpWebApiSocketState.Disconnecting) {

				// Only a Disconnected or Disconnecting state may start a connection, so a second
				// Connect while connecting or connected returns false with no side effect.
				return false;
			}

			// Parsing fills setting_, which the connect thread reads, so it must succeed before
			// the thread starts.
			if (!SetClientSettingData(url)) {
				return false;
			}

			CpWebApiNetDebug.PrintText(this, String.Format("Connect {0}", url), CpWebApiDebugLevel.Info);

			//接続スレッドを生成
			if (connectThread != null) {
				// Dropping the reference does not stop an earlier connect thread; it only lets a
				// new one be created.
				connectThread = null;
			}

			connectThread = new Thread(DnsResolveAndConnect);
			connectThread.Name = "Vrmp Tcp ConnectThread";
			connectThread.IsBackground = true;
			// Returns as soon as the thread starts; the outcome arrives later through state-change
			// dispatches and DisConnectErrorCode.
			connectThread.Start();

			return true;
		}

		/// <summary>
		/// クライアントの設定情報を設定する
		/// </summary>
		/// <remarks>
		/// tcp://{ホスト}:{ポート}/?projectid={プロジェクトID}&me={ユーザーID}
		/// </remarks>
		/// <returns>読み込みに成功したらTrue, 失敗したらFalse</returns>
		private bool SetClientSettingData(string url)
		{
			Regex regex = new Regex(@"tcp://(?<host>.+):(?<port>[0-9]+)/\?projectid=(?<projectId>.+)&me=(?<userId>.+)$");
			Match match = regex.Match(url);
			if (match.Success) {
				setting_.host = match.Groups["host"].Value;
				setting_.port = int.Parse(match.Groups["port"].Value);
				setting_.projectId = match.Groups["projectId"].Value;
				setting_.userId = match.Groups["userId"].Value;

				return true;
			}
			else {
				peer_.SetSocketErrorMessage("接続先urlが不正です");

				return false;
			}
		}

		/// <summary>
		/// ドメイン名からIPへ変換後、IPｖ４形式のIPアドレスへ接続を行います
		/// </summary>
		private void DnsResolveAndConnect(object arg)
		{
			try {
				// Leftover queued messages from an earlier session are dropped before the state
				// turns Connecting.
				peer_.ClearMessageQueue();
				DispatchStateChanged(CpWebApiSocketState.Connecting);

				IPHostEntry ipEntry = Dns.GetHostEntry(setting_.host);
				IPAddress[] addr = ipEntry.AddressList;
				IPAddress address = null;
				//IPv4出力
				for (int idx = 0; idx < addr.Length; idx++) {
					// Only the first IPv4 entry is used, so a host that resolves only to IPv6
					// addresses ends with HostAddressException.
					if (addr[idx].AddressFamily == AddressFamily.InterNetwork) {
						address = addr[idx];
						break;
					}
				}
				if (address == null) {
					//接続失敗の場合
					peer_.DisConnectErrorCode = CpWebApiErrorCode.HostAddressException;
					DispatchStateChanged(CpWebApiSocketState.Disconnected);
					return;
				}

				socket_ = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

				// This is the same lock object that NetworkLoop and Disconnect take. NoDelay turns
				// off Nagle batching, so small frames such as pings are sent at once.
				lock (socket_) {
					socket_.NoDelay = true;
					socket_.Connect(address, setting_.port);
				}

				// CloseSocket keeps LoginFaild because the code is no longer None, and it
				// dispatches Disconnected itself.
				if (!Login()) {
					peer_.DisConnectErrorCode = CpWebApiErrorCode.LoginFaild;
					CloseSocket();
					return;
				}

				// The code is reset to None so that a later close with no recorded failure is
				// reported as Application by CloseSocket.
				peer_.DisConnectErrorCode = CpWebApiErrorCode.None;
				DispatchStateChanged(CpWebApiSocketState.Connected);

				//受信スレッドを動作
				if (receiveThread != null) {
					receiveThread = null;
				}
				receiveThread = new Thread(NetworkLoop);
				receiveThread.Name = "Vrmp TCP ReceiveThread";
				receiveThread.IsBackground = true;
				// The pause flag is cleared before the start, so a thread reopened after
				// ThreadPause does not exit at once.
				isReceiveThreadSleep = false;
				receiveThread.Start();
			}
			catch (ThreadAbortException) {
				socket_ = null;

				// An aborted connect thread reports ConnectAbort and Disconnected.
				peer_.DisConnectErrorCode = CpWebApiErrorCode.ConnectAbort;
				DispatchStateChanged(CpWebApiSocketState.Disconnected);
			}
			catch (SocketException e) {
				string errorMsg = string.Empty;
				errorMsg += "Connect SocketException message : " + e.Message;
				errorMsg += "\n";
				errorMsg += "Connect SocketException StackTrace : " + e.StackTrace;
				errorMsg += "\n";
				errorMsg += "Connect SocketException TargetSite : " + e.TargetSite.Name;

				// The generic code is refined by matching the exception text; if both texts
				// appear, the later check wins.
				peer_.DisConnectErrorCode = CpWebApiErrorCode.ConnectSocketException;
				if(e.Message.Contains("Network is unreachable"))
				{
					peer_.DisConnectErrorCode = CpWebApiErrorCode.NetworkIsUnreachable;
				}
				if(e.Message.Contains("Connection timed out"))
				{
					peer_.DisConnectErrorCode = CpWebApiErrorCode.ConnectionTimeOut;
				}
				socket_ = null;
				DispatchStateChanged(CpWebApiSocketState.Disconnected);
			}
			catch (OutOfMemoryException e) {
				string errorMsg = string.Empty;
				errorMsg += "Connect OutOfMemoryException message : " + e.Message;
				errorMsg += "\n";
				errorMsg += "Connect OutOfMemoryException StackTrace : " + e.StackTrace;
				errorMsg += "\n";
				errorMsg += "Connect OutOfMemoryException TargetSite : " + e.TargetSite.Name;

				peer_.DisConnectErrorCode = CpWebApiErrorCode.ConnectOutOfMemoryException;
				// The out-of-memory case is recorded and rethrown, so no Disconnected state is
				// dispatched on this path.
				throw e;
			}
			catch (Exception e) {
				string errorMsg = string.Empty;
				errorMsg += "Connect UnexpectedException message : " + e.Message;
				errorMsg += "\n";
				errorMsg += "Connect UnexpectedException StackTrace : " + e.StackTrace;
				errorMsg += "\n";
				errorMsg += "Connect UnexpectedException TargetSite : " + e.TargetSite.Name;

				socket_ = null;
				peer_.DisConnectErrorCode = CpWebApiErrorCode.ConnectUnexpectedException;
				DispatchStateChanged(CpWebApiSocketState.Disconnected);
			}
		}
		#endregion

		/************************************************ログイン処理**************************************/
		#region LoginMemberFunction
		/// <summary>
		/// ログインを行います
		/// </summary>
		/// <returns>ログインが完了したら<c>true</c>, それ以外@false</returns>
		private bool Login()
		{
			// A null message means packing failed, which the caller reports as LoginFaild.
			byte[] loginMessage = CreateLoginMessage();
			if (loginMessage == null) {
				return false;
			}

			try {
				socket_.Send(loginMessage);

				//ログインの待機
				if (!socket_.Poll(kLoginTimeOutThreshold * 1000, SelectMode.SelectRead)) {
					return false;
				}

				byte[] receiveByte = new byte[kBufferSize];
				// The reply content is not examined: any non-empty read counts as a successful
				// login, and a zero-byte read means the server closed the connection.
				int receiveSize = socket_.Receive(receiveByte);

				if (receiveSize == 0) {
					return false;
				}

				return true;
			}
			catch {
				// Any send, poll or receive error is reported as a failed login instead of
				// escaping to DnsResolveAndConnect.
				return false;
			}
		}

		/// <summary>
		/// ログイン用messageを作成
		/// </summary>
		/// <returns>ログイン用message</returns>
		private byte[] CreateLoginMessage()
		{
			try {
				// For projectId "ab.cd.ef" the second segment "cd" is used, and without a dot the
				// whole projectId is used. The content array is projectId, userId, and that value
				// with "pass" appended.
				string[] vrmRepSplit = setting_.projectId.Split('.');
				string vim = setting_.projectId;
				if (vrmRepSplit.Length > 1) {
					vim = vrmRepSplit[1];
				}
				Dictionary<string, object> inner = new Dictionary<string, object>();
				string[] content = new string[] { setting_.projectId, setting_.userId, vim + "pass" };
				inner.Add("command", kCommandConnect);
				inner.Add("content", content);

				//追加したリクエストヘッダーにStreamIDを入れて返却できるように Header を付与
				Dictionary<string, string> apiHeaders = peer_.GetApiHeaders();

				// When the peer has no API headers, the option map is left out of the message
				// entirely.
				if (apiHeaders.Count > 0) {
					//optionの中に、headerを格納する
					Dictionary<string, object> innerOption = new Dictionary<string, object>();
					innerOption.Add("header", apiHeaders);
					inner.Add("option", innerOption);
				}

				MemoryStream processedStream = new MemoryStream();
				CpInazumaMsgPack.Pack(inner, processedStream);
				// AddHeaderBuffer frames the packed body with a header of type 0x01.
				return AddHeaderBuffer(processedStream.ToArray());
			}
			catch (Exception) {
				return null;
			}
		}
		#endregion

		/************************************************ディスコネクト処理********************************/
		#region DisconnectMemberFunction
		/// <summary>
		/// 稼働しているタスクを切断を行います
		/// </summary>
		public override void Disconnect()
		{
			// Checked before the lock because locking on a null reference throws
			// ArgumentNullException.
			if (socket_ == null) {
				return;
			}

			lock (socket_) {
				// Checked again inside the lock, since another thread may have closed the socket
				// and cleared the field while this one waited.
				if (socket_ == null || this.State == CpWebApiSocketState.Disconnected) {
					return;
				}

				// States other than Connected, such as Connecting, leave the socket untouched.
				if (State != CpWebApiSocketState.Connected) {
					return;
				}

				// A socket that has already lost its connection is closed without first
				// dispatching Disconnecting.
				if (!socket_.Connected) {
					CloseSocket();
					return;
				}

				try {
					// Disconnecting is dispatched first; DoDisconnect ends in CloseSocket, which
					// dispatches Disconnected.
					DispatchStateChanged(CpWebApiSocketState.Disconnecting);
					DoDisconnect();
				}
				catch (Exception e) {
					peer_.SetSocketErrorMessage("disconnect error：" + e.Message);
					CloseSocket();
				}
			}
		}

		/// <summary>
		/// 切断を行います
		/// </summary>
		private void DoDisconnect()
		{
			try {
				// Every path through this method ends in CloseSocket, and the error code set just
				// before it decides how the close is reported.
				if (!socket_.Connected) {
					peer_.DisConnectErrorCode = CpWebApiErrorCode.AlreadyDisConnect;
					CloseSocket();
					return;
				}

				byte[] logoutMessage = CreateLogoutMessage();
				if (logoutMessage == null) {
					CloseSocket();
					return;
				}

				CloseSocket();
			}
			catch (SocketException e) {
				string errorMsg = string.Empty;
				errorMsg += "DisConnect SocketException message : " + e.Message;
				errorMsg += "\n";
				errorMsg += "DisConnect SocketException StackTrace : " + e.StackTrace;
				errorMsg += "\n";
				errorMsg += "DisConnect SocketException TargetSite : " + e.TargetSite.Name;

				peer_.DisConnectErrorCode = CpWebApiErrorCode.DisConnectSocketException;
				CloseSocket();
			}
			catch (OutOfMemoryException e) {
				string errorMsg = string.Empty;
				errorMsg += "DisConnect OutOfMemoryException message : " + e.Message;
				errorMsg += "\n";
				errorMsg += "DisConnect OutOfMemoryException StackTrace : " + e.StackTrace;
				errorMsg += "\n";
				errorMsg += "DisConnect OutOfMemoryException TargetSite : " + e.TargetSite.Name;

				peer_.DisConnectErrorCode = CpWebApiErrorCode.DisConnectOutOfMemoryException;
				CloseSocket();

				throw e;
			}
			catch (Exception e) {
				string errorMsg = string.Empty;
				errorMsg += "DisConnect Exception message : " + e.Message;
				errorMsg += "\n";
				errorMsg += "DisConnect Exception StackTrace : " + e.StackTrace;
				errorMsg += "\n";
				errorMsg += "DisConnect Exception TargetSite : " + e.TargetSite.Name;

				peer_.DisConnectErrorCode = CpWebApiErrorCode.DisConnectUnexpectedException;
				CloseSocket();
			}
		}

		/// <summary>
		/// ソケットを閉じます
		/// </summary>
		private void CloseSocket()
		{
			//キューに入っているメッセージを削除
			peer_.ClearMessageQueue();

			//切断要求を発行した場合は、アプリケーションからの切断要求にする
			if (peer_.DisConnectErrorCode == CpWebApiErrorCode.None) {
				// For example, after a successful login the code is None, so a plain Disconnect
				// ends as Application, while a ping timeout keeps PingPong.
				peer_.DisConnectErrorCode = CpWebApiErrorCode.Application;
			}

			if (socket_ == null) {
				// Without a socket, any earlier code is replaced by AlreadyDisConnect, and
				// Disconnected is still dispatched.
				peer_.DisConnectErrorCode = CpWebApiErrorCode.AlreadyDisConnect;
				DispatchStateChanged(CpWebApiSocketState.Disconnected);
				return;
			}

			if (socket_.Connected) {
				try {
					// Shutdown is attempted only on a connected socket. If it throws, the field is
					// cleared without Close, and ShutdownFaild replaces any earlier code.
					socket_.Shutdown(SocketShutdown.Both);
				}
				catch {
					socket_ = null;
					peer_.DisConnectErrorCode = CpWebApiErrorCode.ShutdownFaild;
					DispatchStateChanged(CpWebApiSocketState.Disconnected);
					return;
				}
			}

			socket_.Close();
			socket_ = null;
			// Every path through CloseSocket dispatches Disconnected, so its callers do not
			// dispatch that state themselves.
			DispatchStateChanged(CpWebApiSocketState.Disconnected);
		}

		/// <summary>
		/// 切断用messageを作成
		/// </summary>
		/// <returns>切断用message</returns>
		private byte[] CreateLogoutMessage()
		{
			try {
				Dictionary<string, object> inner = new Dictionary<string, object>();
				inner.Add("command", kCommandDisconnect);
				MemoryStream processedStream = new MemoryStream();
				CpInazumaMsgPack.Pack(inner, processedStream);
				// The logout body holds only the command and gets the same header as any
				// MessagePack frame.
				return AddHeaderBuffer(processedStream.ToArray());
			}
			catch (Exception) {
				return null;
			}
		}
		#endregion

		/************************************************メッセージ送受信処理******************************/
		#region sendRecieveFunction
		/// <summary>
		/// 指定データ送信を行います
		/// </summary>
		/// <param name="buffer">送りたいデータ</param>
		public override void Send(byte[] buffer)
		{
			// Sending on a missing or disconnected socket records ExitRequest and runs
			// CloseSocket, which dispatches Disconnected.
			if (socket_ == null || !socket_.Connected) {
				peer_.SetSocketErrorMessage("message send error");
				peer_.DisConnectErrorCode = CpWebApiErrorCode.ExitRequest;
				CloseSocket();
				return;
			}

			try {
				CpWebApiNetDebug.HookSend(this, buffer);
				// This runs on the caller's thread without taking the socket lock, unlike queued
				// frames drained in NetworkLoop. A send error is only recorded as a message, and
				// the connection stays open.
				socket_.Send(buffer);
			}
			catch {
				peer_.SetSocketErrorMessage("message send error");
			}
		}

		/// <summary>
		/// ネットワーク通信を行うスレッドを開始
		/// </summary>
		private void NetworkLoop()
		{
			try {
				// memStream collects each round's bytes and is emptied before and after parsing,
				// so incomplete data survives between rounds only through stockBuffer.
				MemoryStream memStream = new MemoryStream(kMemoryStreamSize);

				byte[] receiveBuffer = new Byte[kBufferSize];
				byte[] stockBuffer = null;
				byte[] sendMessageBuffer = null;

				bool canReceive;
				byte dataType;
				// This local stopwatch times the ping interval. The field of the same name, used
				// by SendPingTask and SetPongTime, times the round trip.
				Stopwatch pingPongTimer = new Stopwatch();

				pingPongTimer.Start();
				pongWaitCount = 0;
				// Starting with isReceivePong true makes the first check send a ping rather than
				// count a miss.
				isReceivePong = true;

				while (socket_ != null) {
					// ThreadPause sets this flag; the loop then returns without closing the socket
					// or dispatching a state.
					if (isReceiveThreadSleep) {
						return;
					}

					// Every socket operation in one round happens under this lock.
					lock (socket_) {
						//接続されていなかったらループを抜けて接続エラー処理をする
						if (socket_ == null || !socket_.Connected) {
							peer_.DisConnectErrorCode = CpWebApiErrorCode.SocketDisConnected;
							break;
						}

						//PingPongの処理
						try {
							// With the default 1000 ms interval, SendPingTask runs about once a
							// second. It returns false only after it has already called
							// Disconnect.
							if (pingPongTimer.ElapsedMilliseconds > sendPingInterval) {
								if (!SendPingTask()) {
									break;
								}

								pingPongTimer.Reset();
								pingPongTimer.Start();
							}
						}
						catch (Exception e) {
							string errorMsg = string.Empty;
							errorMsg += "PingPongException Exception message : " + e.Message;
							errorMsg += "\n";
							errorMsg += "PingPongException Exception StackTrace : " + e.StackTrace;
							errorMsg += "\n";
							errorMsg += "PingPongException Exception TargetSite : " + e.TargetSite.Name;

							peer_.SetSocketErrorMessage("healthchetkエラー");
							peer_.DisConnectErrorCode = CpWebApiErrorCode.PingPongException;
							break;
						}

						//送信処理
						try {
							// Poll(0) does not wait. Queued messages are sent only when the socket
							// is writable, and the queue is drained completely in one round.
							if (socket_.Poll(0, SelectMode.SelectWrite)) {
								//バッファからメッセージを取得
								sendMessageBuffer = peer_.DequeueSendMessageQueue();
								while (sendMessageBuffer != null) {
									socket_.Send(sendMessageBuffer);
									sendMessageBuffer = peer_.DequeueSendMessageQueue();
								}
							}
						}
						catch {
							// A send failure is recorded but does not end the loop.
							peer_.SetSocketErrorMessage("ソケットサーバへのデータ送信エラー");
						}

						// A zero timeout means nothing is read unless the socket is already
						// readable.
						canReceive = socket_.Poll(0, SelectMode.SelectRead);
						if (canReceive) {
							memStream.Seek(0L, SeekOrigin.Begin);
							memStream.SetLength(0L);

							// Leftover bytes from the previous round are written first, so the
							// stream starts at a frame boundary.
							int receiveSize = socket_.Receive(receiveBuffer);
							if (stockBuffer != null) {
								memStream.Write(stockBuffer, 0, stockBuffer.Length);
								stockBuffer = null;
							}

							memStream.Write(receiveBuffer, 0, receiveSize);
							// Available lets this round read everything the OS has already
							// buffered without blocking.
							while (socket_.Available > 0) {
								receiveSize = socket_.Receive(receiveBuffer);
								memStream.Write(receiveBuffer, 0, receiveSize);
							}

							if (memStream.Length == 0) {
								continue;
							}

							//ヘッダを取得
							int readSize = 0;
							memStream.Seek(0L, SeekOrigin.Begin);
							byte[] headerBuffer = new byte[kHeaderBuffer];
							int headerRead = memStream.Read(headerBuffer, 0, (int)kHeaderBuffer);
							// Example: if only 6 bytes are present, those 6 are stocked and
							// prepended in later rounds until a full 10-byte header exists.
							if (headerRead < kHeaderBuffer) {
								//ヘッダーが途中までの場合はバッファに溜めて次回送る
								stockBuffer = CopyHeaderBytes(headerBuffer, headerRead);
								continue;
							}

							// HandleDataType acts as soon as the header is read, so a ping is
							// answered and a pong is timed before the body is looked at.
							uint dataSize = GetDataSize(headerBuffer);
							dataType = HandleDataType(headerBuffer);

							// Example: for a total size of 30 the body is 20 bytes; if only 12
							// bytes remain in the stream, 12 are returned with readSize 12.
							byte[] recvBuffer = GetDataBuffer(memStream, dataSize, out readSize);
							if (recvBuffer == null && dataSize > kHeaderBuffer) {
								//本体がまだ届いていない場合はヘッダーをバッファに溜めて次回送る
								stockBuffer = CopyHeaderBytes(headerBuffer, kHeaderBuffer);
							}

							//ping/pongの場合はヘッダーをデータとして扱う
							if (dataType == kDataTypePing || dataType == kDataTypePong) {
								// Ping and pong frames are header-only (size 10), so GetDataBuffer
								// returns null and the header stands in for the data, which lets
								// the loop below go on to the next frame.
								if (recvBuffer == null) {
									recvBuffer = headerBuffer;
								}
							}

							//取得したデータサイズが Datasize よりも小さかった場合は次のデータを待つようにする
							while (recvBuffer != null && recvBuffer.Length > 0) {

								// Continuing the size-30 example: readSize 12 is below 20, so
								// stockBuffer becomes the 10 header bytes plus 12 body bytes (22
								// bytes), and the next round parses the whole frame again. For
								// ping and pong, readSize and the difference are both 0, so this
								// branch is skipped.
								if (readSize < (dataSize-kHeaderBuffer))
								{
									//サイズが足りない場合はバッファに溜めて次回送る
									stockBuffer = new byte[readSize + kHeaderBuffer];
									Array.Copy(headerBuffer, stockBuffer, kHeaderBuffer);
									Array.Copy(recvBuffer, 0, stockBuffer, kHeaderBuffer, readSize);
									break;
								}

								if (dataType == kDataTypeMsgPack) {
									// Only type 0x01 reaches the dispatcher; ping, pong and
									// unknown types are dropped after the clear below.
									CpWebApiNetDebug.HookRecv(this, recvBuffer);
									// The peer queues what it is handed and reads it later on
									// its own thread, so it gets a copy of the buffer zeroed below.
									DispatchDataReceivedEvent((byte[])recvBuffer.Clone());
								}

								// When recvBuffer is headerBuffer, this also clears the header
								// before the next read.
								Array.Clear(recvBuffer, 0, recvBuffer.Length);
								// A complete frame has been consumed, so any earlier stock is
								// obsolete.
								stockBuffer = null;

								//追加で情報が残っていないか取得する
								headerRead = memStream.Read(headerBuffer, 0, (int)kHeaderBuffer);
								// 1 to 9 bytes of a following header are stocked for the next
								// round. 0 bytes falls through and ends the loop, because no body
								// can be read.
								if (headerRead > 0 && headerRead < kHeaderBuffer) {
									stockBuffer = CopyHeaderBytes(headerBuffer, headerRead);
									break;
								}
								dataType = HandleDataType(headerBuffer);

								dataSize = GetDataSize(headerBuffer);
								recvBuffer = GetDataBuffer(memStream, dataSize, out readSize);
								// Requiring a full header here keeps a stale header at the end of
								// the stream from being stocked.
								if (headerRead == kHeaderBuffer && recvBuffer == null && dataSize > kHeaderBuffer) {
									stockBuffer = CopyHeaderBytes(headerBuffer, kHeaderBuffer);
								}

								if (dataType == kDataTypePing || dataType == kDataTypePong) {
									if (recvBuffer == null) {
										recvBuffer = headerBuffer;
									}
								}
							}

							//reset
							memStream.Seek(0L, SeekOrigin.Begin);
							memStream.SetLength(0L);
						}
					}

					// The 1 ms sleep outside the lock gives Disconnect and other lock holders a
					// chance to run and keeps the loop from spinning.
					Thread.Sleep(1);
				}

				if (socket_ != null) {
					if (peer_.DisConnectErrorCode == CpWebApiErrorCode.None)
					{
						// A loop that ended without a specific code is reported as OtherException.
						peer_.DisConnectErrorCode = CpWebApiErrorCode.OtherException;
					}
					// After a ping timeout, socket_ is already null because SendPingTask's
					// Disconnect closed it, so this call is skipped.
					Disconnect();
				}
			}
			catch (ThreadAbortException) {
				//スルーして大丈夫!
			}
			catch (OutOfMemoryException e) {
				string errorMsg = string.Empty;
				errorMsg += "NetworkLoop OutOfMemoryException message : " + e.Message;
				errorMsg += "\n";
				errorMsg += "NetworkLoop OutOfMemoryException StackTrace : " + e.StackTrace;
				errorMsg += "\n";
				errorMsg += "NetworkLoop OutOfMemoryException TargetSite : " + e.TargetSite.Name;

				peer_.DisConnectErrorCode = CpWebApiErrorCode.OutOfMemoryException;
				Disconnect();
			}
			catch (SocketException e) {
				string errorMsg = string.Empty;
				errorMsg += "NetworkLoop SocketException message : " + e.Message;
				errorMsg += "\n";
				errorMsg += "NetworkLoop SocketException StackTrace : " + e.StackTrace;
				errorMsg += "\n";
				errorMsg += "NetworkLoop SocketException TargetSite : " + e.TargetSite.Name;

				peer_.DisConnectErrorCode = CpWebApiErrorCode.SocketException;
				if (e.Message.Contains("Connection reset by peer")) {
					// Codes are refined by matching the message text, and the last matching check
					// wins.
					peer_.DisConnectErrorCode = CpWebApiErrorCode.SSHExit;
				}
				if(e.Message.Contains("Network is unreachable"))
				{
					peer_.DisConnectErrorCode = CpWebApiErrorCode.NetworkIsUnreachable;
				}
				if(e.Message.Contains("Connection timed out"))
				{
					peer_.DisConnectErrorCode = CpWebApiErrorCode.ConnectionTimeOut;
				}
				peer_.SetSocketErrorMessage("Socket通信エラー :" + e.Message);
				Disconnect();
			}
			catch (Exception e) {
				string errorMsg = string.Empty;
				errorMsg += "NetworkLoop UnexpectedException message : " + e.Message;
				errorMsg += "\n";
				errorMsg += "NetworkLoop UnexpectedException StackTrace : " + e.StackTrace;
				errorMsg += "\n";
				errorMsg += "NetworkLoop UnexpectedException TargetSite : " + e.TargetSite.Name;

				peer_.DisConnectErrorCode = CpWebApiErrorCode.UnexpectedException;
				peer_.SetSocketErrorMessage("予期せぬエラーが起こりました :" + e.Message);
				Disconnect();
			}
		}

		/// <summary>
		/// ストリームからデータを取得する
		/// </summary>
		/// <returns>取得したデータ</returns>
		/// <param name="memStream">分割データを含むストリーム.</param>
		/// <param name="dataSize">受信データサイズ.</param>
		/// <param name="readSize">読み込みサイズ（out関数のため、戻り値としても変数が存在する）.</param>
		private byte[] GetDataBuffer(MemoryStream memStream, uint dataSize, out int readSize)
		{
			try {
				readSize = 0;

				// dataSize is unsigned, so only values below 10 (including 0) are rejected. A
				// header-only size of 10 passes and leads to an empty read.
				if (dataSize <= 0 || dataSize < kHeaderBuffer) {
					return null;
				}

				//データサイズからヘッダー分を引く（ストリームに残っている分までを読み込む）
				long bodySize = (long)dataSize - kHeaderBuffer;
				// Reading is capped at what the stream holds, so a partial body comes back shorter
				// than bodySize.
				long remaining = Math.Max(memStream.Length - memStream.Position, 0L);
				byte[] dataBuffer = new byte[(int)Math.Min(bodySize, remaining)];
				readSize = memStream.Read(dataBuffer, 0, dataBuffer.Length);
				// A zero-length body, as with ping and pong, also returns null here.
				if (readSize <= 0) {
					//It's not buffered
					return null;
				}

				return dataBuffer;
			}
			catch (OutOfMemoryException e) {
				readSize = 0;
				throw e;
			}
		}

		/// <summary>
		/// ヘッダーの先頭から指定バイト数を複製する
		/// </summary>
		private static byte[] CopyHeaderBytes(byte[] headerBuffer, int length)
		{
			// A separate copy keeps the stocked bytes intact when headerBuffer is reused or
			// cleared later.
			byte[] copied = new byte[length];
			Array.Copy(headerBuffer, copied, length);
			return copied;
		}

		/// <summary>
		/// ヘッダーのデータサイズ部分を取得する
		/// </summary>
		/// <returns>The data size.</returns>
		/// <param name="headerBuffer">ヘッダー部分（ネットワークオーダで来る）</param>
		private uint GetDataSize(byte[] headerBuffer)
		{
			// A short buffer yields 0, which GetDataBuffer then rejects.
			if (headerBuffer.Length < kHeaderBuffer) {
				return 0;
			}

			byte[] tmpbuffer = new byte[kHeaderSizeBuffer];
			Array.Copy(headerBuffer, tmpbuffer, kHeaderSizeBuffer);

			// Example: the bytes 00 00 00 1E give 30.
			return (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(tmpbuffer, 0));
		}

		/// <summary>
		/// pingの送信間隔先に送る時間を設定/取得する
		/// </summary>
		/// <value>The send ping interval.</value>
		public int SendPingInterval
		{
			get {
				return sendPingInterval;
			}
			set {
				// No range check is made; each loop round compares the elapsed milliseconds with
				// this value.
				sendPingInterval = value;
			}
		}

		/// <summary>
		/// 前回のPINGが返却されているかをチェックし、Pongの返却がなければ再度通知行い、待機回数という値をインクリメントを行う
		/// 回数が指定以上の値になっていたら、切断を行う
		/// </summary>
		/// <returns><c>true</c>, if ping task was sent, <c>false</c> otherwise.</returns>
		private bool SendPingTask()
		{
			// When the socket is not writable, the round counts neither as a ping nor as a miss.
			if (!socket_.Connected || !socket_.Poll(0, SelectMode.SelectWrite)) {
				return true;
			}

			//Pongが返ってきていたら、pingを送信する
			if (isReceivePong) {
				// The field stopwatch starts here and is read by SetPongTime when a pong header
				// arrives.
				pingPongTimer.Start();
				SendPing();
				isReceivePong = false;

				//Pingが送信で次のため待機回数を0に初期化
				pongWaitCount = 0;
			} else {
				//Pongが返ってきていない場合は待機回数を+する
				++pongWaitCount;
			}

			//ポン待機回数がthresholdの値を超えていたら、切断処理を行う
			if (pongWaitCount >= waitCountThreshold) {
				pongWaitCount = 0; //切断のときに必要なくなるので一応
				// With a threshold of 10, a ping left unanswered is followed by counts 1 to 10 at
				// the next ten checks; at the default interval, the disconnect with PingPong comes
				// about 10 seconds after the ping.
				peer_.DisConnectErrorCode = CpWebApiErrorCode.PingPong;

				//PingPongできなかった場合は回線がわるいというよりも、ユーザの環境が悪い
				Disconnect();
				// False makes NetworkLoop break. Disconnect has already run under the loop's lock,
				// which this thread may take again because the lock is reentrant.
				return false;
			}

			return true;
		}

		/// <summary>
		/// 返ってきた時間を設定する
		/// </summary>
		private void SetPongTime()
		{
			isReceivePong = true;
			pingPongTimer.Stop();
			// The time since the ping's Start becomes ResponseTime, and Reset leaves the stopwatch
			// at zero for the next ping.
			responseTime = pingPongTimer.ElapsedMilliseconds;
			pingPongTimer.Reset();
		}

		/// <summary>
		/// Ping ヘルスチェック送信処理
		/// </summary>
		private void SendPing()
		{
			if (!socket_.Connected || !socket_.Poll(0, SelectMode.SelectWrite)) {
				return;
			}

			byte[] pingMes = null;

			if (pingMessage != null) {
				//すでに作っていたPingAckメッセージは使いまわす
				pingMes = pingMessage;
			} else {
				//PingAckメッセージの作成
				pingMes = GetPingMessage();
				// The ping frame is built once and cached, since its bytes never change.
				pingMessage = pingMes;
			}

			socket_.Send(pingMes);
		}

		/// <summary>
		/// Pong ヘルスチェック返却処理
		/// </summary>
		private void SendPong()
		{
			if (!socket_.Connected || !socket_.Poll(0, SelectMode.SelectWrite)) {
				return;
			}

			byte[] pongMes = null;

			if (pongMessage != null) {
				//すでに作っていたPongAckメッセージは使いまわす
				pongMes = pongMessage;
			} else {
				//PongAckメッセージの作成
				pongMes = GetPongMessage();
				// The pong frame is cached the same way as the ping frame.
				pongMessage = pongMes;
			}

			socket_.Send(pongMes);
		}

		/// <summary>
		/// pingメッセージを作成
		/// </summary>
		private byte[] GetPingMessage()
		{
			//Pingメッセージの作成
			uint dummyBufferSize = (uint)IPAddress.HostToNetworkOrder(kHeaderBuffer);
			byte[] sizeBuffer = new byte[kHeaderSizeBuffer];
			sizeBuffer = BitConverter.GetBytes(dummyBufferSize);

			// The frame is only the 10-byte header: the length 10 in network order (00 00 00 0A),
			// type 0xFF, and zero reserved bytes.
			byte[] pingBuffer = new byte[kHeaderBuffer];
			Array.Copy(sizeBuffer, pingBuffer, kHeaderSizeBuffer);
			pingBuffer[kDataTypeIndex] = kDataTypePing;

			return pingBuffer;
		}

		/// <summary>
		/// PongAckメッセージを作成
		/// </summary>
		private byte[] GetPongMessage()
		{
			//Pongメッセージの作成
			uint dummyBufferSize = (uint)IPAddress.HostToNetworkOrder(kHeaderBuffer);
			byte[] sizeBuffer = new byte[kHeaderSizeBuffer];
			sizeBuffer = BitConverter.GetBytes(dummyBufferSize);

			// The same 10-byte layout as the ping frame, with type 0xFE.
			byte[] pongBuffer = new byte[kHeaderBuffer];
			Array.Copy(sizeBuffer, pongBuffer, kHeaderSizeBuffer);
			pongBuffer[kDataTypeIndex] = kDataTypePong;

			return pongBuffer;
		}

		/// <summary>
		/// ping応答時間
		/// </summary>
		public long ResponseTime {
			get {
				return responseTime;
			}
		}

		/// <summary>
		/// pongが返却されなかった場合に切断をするまでの回数を設定する
		/// </summary>
		/// <value>The wait count threshold.</value>
		public int WaitCountThreshold
		{
			get {
				return waitCountThreshold;
			}
			set {
				// No range check is made. At 0 or below, the first check disconnects, because
				// pongWaitCount is 0 right after a ping is sent.
				waitCountThreshold = value;
			}
		}

		/// <summary>
		/// 受信スレッドを停止する
		/// </summary>
		public void ThreadPause()
		{
			// The receive loop sees this flag at its next iteration and returns, leaving the
			// socket open and the state unchanged.
			this.isReceiveThreadSleep = true;
		}

		/// <summary>
		/// スレッドを開始する
		/// </summary>
		/// <remarks>
		/// 受信スレッドが存在しても、中の処理がフラグでとめられているだけなので、スレッドが生きているかも判定する
		/// </remarks>
		public void ThreadOpen()
		{
			if (receiveThread != null && receiveThread.IsAlive) {
				// Join blocks until the receive loop returns. After ThreadPause that happens
				// within one iteration; without a pause, it waits for the loop to end.
				receiveThread.Join();
				receiveThread = null;
			}

			// Unlike Connect, no state check is made here, so a new DNS lookup, socket and login
			// start from the settings parsed by an earlier Connect.
			connectThread = new Thread(DnsResolveAndConnect);
			connectThread.IsBackground = true;
			connectThread.Name = "Vrmp TCP ConnectThread";
			connectThread.Start();
		}

		/// <summary>
		/// ヘッダデータをappendする
		/// </summary>
		/// <returns>ヘッダーを付与したmessage.</returns>
		/// <param name="tmpBuffer">ヘッダーデータを付与したいデータ.</param>
		private byte[] AddHeaderBuffer(byte[] tmpBuffer)
		{
			MemoryStream memWriter = new MemoryStream(tmpBuffer.Length + kHeaderBuffer);

			// Example: a 20-byte payload gives dataSize 30, so the header starts 00 00 00 1E and
			// has type byte 0x01.
			int dataSize = tmpBuffer.Length + kHeaderBuffer;
			//追加する、ヘッダーを生成し組み合わせた送信するデータと結合したものを返却
			//バッファサイズをホストバイトオーダからネットワークバイトオーダへ変換
			uint addValue = (uint)IPAddress.HostToNetworkOrder(dataSize);

			// dataSize is negative only if tmpBuffer.Length + 10 wraps past int.MaxValue. The null
			// returned then is treated as a build failure by both message builders.
			if (dataSize < 0) {
				peer_.SetSocketErrorMessage("送信するデータのサイズが不正です");
				return null;
			}

			//データを4byteに変換後、送信用のバッファに入れる
			byte[] sizeBuffer = new byte[kHeaderSizeBuffer];
			// BitConverter writes in host order, so together with the swap above the four bytes
			// are big-endian on any host.
			sizeBuffer = BitConverter.GetBytes(addValue);
			byte[] header = new byte[kHeaderBuffer];
			Array.Copy(sizeBuffer, header, kHeaderSizeBuffer);

			//ヘルスチェック用のデータなのかを送る(前のデータとindexがずれないようにここ）
			header[kDataTypeIndex] = kDataTypeMsgPack;

			//送信する、ヘッダー+データでへデータを作る
			memWriter.Write(header, 0, (int)kHeaderBuffer); //ヘッダ
			memWriter.Write(tmpBuffer, 0, tmpBuffer.Length); //データ
			return memWriter.ToArray();
		}

		/// <summary>
		/// データタイプを判別し、処理を分岐させる（TCPヘルスチェック用に実装）
		/// </summary>
		/// <returns>The data type.</returns>
		/// <param name="header">分岐させたいヘッダー情報（このときにはデータの長さも見る）.</param>
		private byte HandleDataType(byte[] header)
		{
			if (header.Length < kHeaderBuffer) {
				// A short header reports type 0, which matches no known type, so nothing is sent
				// or timed.
				return 0x00;
			}

			byte value = header[kDataTypeIndex];

			//データタイプがPingだったときは送信
			if (value == kDataTypePing) {
				// The pong is sent at once from the receive thread while that thread holds the
				// socket lock.
				SendPong();
			}

			//データタイプがPongだったときはレスポンスを計算
			if (value == kDataTypePong) {
				SetPongTime();
			}

			return value;
		}
		#endregion
	}
}
