/*
 * Turns CpVrmpApiCommand objects into framed MessagePack packets and turns received MessagePack
 * replies back into CpWebApiCommand objects. To send, it first packs the request content. It
 * appends an HMAC-SHA512 of that content plus a big-endian sequence number. It Base64-encodes the
 * result into the content's param and packs the whole packet again. Finally it puts a 10-byte
 * header holding the total length and a data-type byte in front. To receive, it checks the reply
 * for a system marker or a body error code, then unpacks it as a TcpResponse whose Base64 data
 * holds a message followed by a 64-byte hash. It recomputes and compares that hash before
 * unpacking the message into the type registered for the reply's command byte. The response-type
 * table and the sequence counter are instance state shared across calls. Failures inside
 * Deserialize come back as error commands, except out-of-memory, which is rethrown.
 */
using Valvador.MessagePack;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

using System.IO;
using SELLEVIK.Chopin.Core;
using Debug = UnityEngine.Debug;

namespace SELLEVIK.Chopin.Network
{
	/// <summary>
	/// WebAPIの通信用プロトコルを実装するクラス。
    /// WebApi Msgpackプロトコルに従い，iPad-PhotonPluginのWebAPIインタフェースにcommandとMessagePack形式のデータを送信する。
	/// </summary>
    public class CpVrmpTcpProtocol : ICpWebApiProtocol
    {
		/// <summary>
		/// Key of the one-entry command dictionary that carries the command id in each outgoing
		/// packet.
		/// </summary>
		private static readonly string kCommandKeyName = "ctrl";
		/// <summary>
		/// Initial capacity only; the stream grows when a packet is larger.
		/// </summary>
		private static readonly int kCacheBufferSize = 1024;
		private static readonly int kResponseTypeTableSize = 32;

		private static readonly ushort kHeaderSizeBuffer = 4; // サイズ格納
		private static readonly ushort kDataTypeLength = 1;
		private static readonly ushort kHeaderOtherLength = 5;
		/// <summary>
		/// The header is 4 length bytes, 1 data-type byte and 5 more bytes left zero, 10 bytes in
		/// all.
		/// </summary>
		private static readonly ushort kHeaderBuffer = (ushort)(kHeaderSizeBuffer + kDataTypeLength + kHeaderOtherLength);
		private static readonly byte kDataTypeMsgPack = 1;
        /// <summary>
        /// Offset of the data-type byte, directly after the 4 length bytes.
        /// </summary>
        private static readonly ushort kDataTypeIndex = 4;
        /// <summary>
        /// The same key bytes are used for the HMAC-SHA512 when sending and when checking replies,
        /// so a reply hashed with different key bytes fails the comparison in Deserialize.
        /// </summary>
        private static readonly string kFixedSecurityKey = "YOUR_HMAC_SECRET_KEY";

		/// <summary>
		/// Reused by every SerializeCore call and emptied before each pack; callers receive a fresh
		/// array, not this stream's storage.
		/// </summary>
		private MemoryStream cache_buffer_;
		/// <summary>
		/// Maps a reply's command byte to the type its message is unpacked into; unregistered bytes
		/// fall back to object.
		/// </summary>
		private Dictionary<byte, Type> response_type_table_;
        private NpMessagePack messagepack;
		/// <summary>
		/// Next number handed out by Serialize when no number is given; starts at 1 and skips 0
		/// after wrapping.
		/// </summary>
		private uint sequence_counter_ = 1;
        public CpVrmpTcpProtocol()
        {
            this.cache_buffer_ = new MemoryStream(CpVrmpTcpProtocol.kCacheBufferSize);
			this.response_type_table_ = new Dictionary<byte, Type>(CpVrmpTcpProtocol.kResponseTypeTableSize);
            messagepack = new NpMessagePack();
		}

        ~CpVrmpTcpProtocol()
        {
            this.cache_buffer_.Close();
        }

		/// <summary>
		/// 8.5.1.1	Msgpackデリゲート定義
		/// </summary>
		public interface ITcpResponse
		{
			IVenusResponse Body { get; }
		}

		/// <summary>
		/// 8.5.1.1	Msgpackデリゲート定義
		/// </summary>
		public interface IVenusResponse
		{
			// レスポンス(byte)
			byte Command { get; set; }
			// エラーコード（[?]System.UInt16）
			// エラー無しは、無し[=0]
			ushort ErrorCode { get; set; }
			// 動的に型指定（具象クラス別にリプライを定義）
			object Response { get; set; }
		}

		/// <summary>
		/// 8.5.1.1	Msgpackデリゲート定義
		/// </summary>
		public interface ITcpResponse<T>
		{
			IVenusResponse<T> Body { get; }
		}

		/// <summary>
		/// 8.5.1.1	Msgpackデリゲート定義
		/// </summary>
		public interface IVenusResponse<T>
		{
			// レスポンス(byte)
			byte Command { get; set; }
			// エラーコード（[?]System.UInt16）
			// エラー無しは、無し[=0]
			ushort ErrorCode { get; set; }
			// 動的に型指定（具象クラス別にリプライを定義）
			T Response { get; set; }
		}

		/// <summary>
		/// 8.5.1.1	Msgpackデリゲート定義
		/// </summary>
		public class TcpResponse : ITcpResponse
		{
			public VenusResponse body;

			// 動的プロパティでアクセス
			public IVenusResponse Body { get { return body; } }
		}

		/// <summary>
		/// 8.5.1.1	Msgpackデリゲート定義
		/// </summary>
		public class VenusResponse : IVenusResponse
		{
			// レスポンス(byte)
			public byte command;
			// エラーコード（[?]System.UInt16）
			// エラー無しは、無し[=0]
			public ushort errorCode;
			// 動的に型指定（具象クラス別にリプライを定義）
			public object response;

			// 動的プロパティ
			public byte Command { get { return command; } set { command = value; } }
			public ushort ErrorCode { get { return errorCode; } set { errorCode = value; } }
			public object Response { get { return response; } set { response = value; } }
		}

		/// <summary>
		/// 静的型指定のデリゲート（8.5.8デリゲートクラス設計方針参照）
		/// </summary>
		public class TcpResponse<T> : ITcpResponse<T>
			, ITcpResponse
		{
			public VenusResponse<T> body;

			// 静的プロパティでアクセス
			public IVenusResponse<T> Body { get { return body; } }

			// 動的プロパティでアクセス
			IVenusResponse ITcpResponse.Body { get { return body; } }
		}

		/// <summary>
		/// 静的型指定のデリゲート（8.5.8デリゲートクラス設計方針参照）
		/// </summary>
		public class VenusResponse<T> : IVenusResponse<T>
			, IVenusResponse
		{
			// レスポンス(byte)
			public byte command;
			// エラーコード（[?]System.UInt16）
			// エラー無しは、無し[=0]
			public ushort errorCode;
			// 動的に型指定（具象クラス別にリプライを定義）
			public T response = default(T);

			// 静的プロパティ
			byte IVenusResponse<T>.Command { get { return command; } set { command = value; } }
			ushort IVenusResponse<T>.ErrorCode { get { return errorCode; } set { errorCode = value; } }
			T IVenusResponse<T>.Response { get { return response; } set { response = value; } }
			// 動的プロパティ
			public byte Command { get { return command; } set { command = value; } }
			public ushort ErrorCode { get { return errorCode; } set { errorCode = value; } }
			/// <summary>
			/// Setting through the untyped interface casts to T, so a value of another type throws
			/// InvalidCastException here.
			/// </summary>
			public object Response { get { return response; } set { response = (T)value; } }
		}

        // WebApi API Call 用
        private class VenusRequestContent
        {
            /// <summary>
            /// Also sent outside the hashed data, because the outer packet packs this same content
            /// object again after param has been replaced.
            /// </summary>
            public string key;		// 認証キー
			// Scope
			// “common”(注5)
			public string scope;
			// [=配列][?]idが指定された場合は"id"に受け取ったIDが格納されます。nullの場合は空配列が格納されます。
			public List<uint> id;						// [=配列] 各リクエストで異なる変数
			/// <summary>
			/// Holds the caller's parameter while the hashed data is built, then is replaced by a
			/// dictionary holding the Base64 data.
			/// </summary>
			public object param;
        }

        // WebApi API Call 用
        private class VenusRequest
        {
			// デリゲート。送受共通使用
            // 【リクエスト固定】MessagePack形式の文字列byte配列
            public Dictionary<string, byte> command = new Dictionary<string, byte>();

			// デリゲート。送受共通使用
            // リクエスト時
            // MessagePack形式の文字列byte配列
			// レスポンス時
            // MessagePack形式のbase64エンコードされた文字列
            // param: {
			// 		data: ...
            //      hash: ...
            //}
            // とnameを固定
			public VenusRequestContent content = new VenusRequestContent();

            // WebApiタイプ
            public string type = "common";
        }

		#region Sending Methods
		/// <summary>
		/// レスポンスタイプの登録をするメソッド
		/// </summary>
		/// <param name="response_id"></param>
		/// <param name="response_type"></param>
		public void SetResponseType( byte response_id, Type response_type )
		{
			// Null is rejected because Deserialize uses the stored type both to unpack the message
			// and to print its name.
			if ( response_type == null ) {
				throw new ArgumentNullException( "response_type" );
			}
			this.response_type_table_[response_id] = response_type;
		}

		/// <summary>
		/// WebAPI送信コマンド発行。Photon Plugin を操作する命令を出力する。
        /// HMACSHA512ハッシュをSaltを適応して出力する。
		/// </summary>
		/// <param name="command"></param>
		/// <param name="buffer"></param>
		public uint Serialize(CpVrmpApiCommand command, out byte[] buffer)
		{
			// If the increment has wrapped the counter to 0, it restarts at 1, so 0 is never
			// handed out. Example: a counter of 5 returns 5 and leaves 6.
			if (this.sequence_counter_ == 0)
			{
				this.sequence_counter_ = 1;
			}
			uint ret = this.sequence_counter_;
			this.sequence_counter_++;
			SerializeCore(command, ret, out buffer);
			return ret;
		}



		/// <summary>
		/// WebAPI送信コマンド発行。Photon Plugin を操作する命令を出力する。
		/// HMACSHA512ハッシュをSaltを適応して出力する。
		/// </summary>
		/// <param name="command"></param>
		/// <param name="appSequenceCounter"></param>
		/// <param name="buffer"></param>
        public void Serialize(CpVrmpApiCommand command, uint appSequenceCounter, out byte[] buffer)
        {
			SerializeCore(command, appSequenceCounter, out buffer);
        }


        private void SerializeCore(CpVrmpApiCommand command, uint appSequenceCounter, out byte[] buffer)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // The packet's type field keeps its initial value and is sent as is.
            VenusRequest packet = new VenusRequest();
            // WebAPIコマンドIDのセット
            packet.command[CpVrmpTcpProtocol.kCommandKeyName] = command.BaseCommand.Id;

            // データセット。
            packet.content.param = command.BaseCommand.Parameter;
            packet.content.key = command.Key;
            // A null id_list becomes an empty list, so the id field is never null in the packet.
            packet.content.id = ((command.id_list != null) ? new List<uint>(command.id_list) : new List<uint>());
            packet.content.scope = command.Scope;

            // パラメータ部+hash用認証キーをmsgpackに渡す為，データ部の msgpack buffer を生成．
            MemoryStream message_buffer = new MemoryStream();
            // This first pack covers key, scope, id list and the caller's parameter, which is the
            // part the hash protects.
            this.messagepack.Pack(packet.content, message_buffer);
			// The sequence number is written big-endian on either kind of host. Example: 1 becomes
			// the bytes 00 00 00 01.
			if (BitConverter.IsLittleEndian)
			{
				byte[] bytes = BitConverter.GetBytes(appSequenceCounter);
				Array.Reverse(bytes);
				message_buffer.Write(bytes, 0, bytes.Length);
			}else{
				message_buffer.Write(BitConverter.GetBytes(appSequenceCounter), 0, 4);
			}
            // msgpack
            // パラメータ部を hash化
            byte[] hmbuff;
            // The hash covers the packed content followed by the 4 sequence bytes, so a change to
            // either changes the 64-byte result.
            using (HMACSHA512 hmac = new HMACSHA512(Encoding.ASCII.GetBytes(CpVrmpTcpProtocol.kFixedSecurityKey)))
            {
                hmbuff = hmac.ComputeHash(message_buffer.ToArray()); // hmbuffの値は間違いない
            }
            // Drops the 4 sequence bytes just hashed, so the layout becomes content, 64-byte hash,
            // then the sequence number again. Example: 100 content bytes give 168 bytes in total.
            message_buffer.SetLength(message_buffer.Length - 4);
            message_buffer.Write(hmbuff, 0, hmbuff.Length);
            if (BitConverter.IsLittleEndian)
            {
                byte[] bytes = BitConverter.GetBytes(appSequenceCounter);
                Array.Reverse(bytes);
                message_buffer.Write(bytes, 0, bytes.Length);
            }
            else
            {
                message_buffer.Write(BitConverter.GetBytes(appSequenceCounter), 0, 4);
            }

            // 念のため、後で流し込む
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // The whole binary block goes out as one Base64 string under the data key.
            dict["data"] = Convert.ToBase64String(message_buffer.ToArray());
            packet.content.param = dict;
            // 最終的に送るメッセージのパッキング
            this.cache_buffer_.SetLength( 0 ); // キャッシュを一旦クリアする．
            // The outer pack holds the command dictionary, the content with key, scope, id and the
            // new param, and the type string.
            this.messagepack.Pack( packet, this.cache_buffer_ );

            byte[] tmpBuffer = this.cache_buffer_.ToArray();
            // The debug hook sees the packet before the header is added.
            CpWebApiNetDebug.HookSend(this, tmpBuffer);
			buffer = this.addHeaderBuffer (tmpBuffer);	// ヘッダを付けて送信バッファに格納；
        }

        /// <summary>
        /// 公式アプリ内部からでは使用しないメソッドです<br/>
        /// コマンドのシリアル化 [VirtualExtensionからのリクエスト]
        /// </summary>
        /// <param name="command"></param>
        /// <param name="buffer"></param>
        public void Serialize(CpWebApiCommand command, out byte[] buffer)
        {
            // Only id and parameter are carried over; key, scope and id list stay null, so the id
            // field is sent as an empty array.
            var tcom = new CpVrmpApiCommand();// to command
            tcom.Scope = null;
            tcom.Key = null;
            tcom.id_list = null;
            tcom.BaseCommand = command;

            // Takes a number from the shared counter, like the peer's own requests.
            this.Serialize(tcom, out buffer);
        }

        /// <summary>
        /// WebAPI リプライ用デシリアライザメソッド
        /// </summary>
        /// <param name="command"></param>
        /// <param name="buffer"></param>
        public void Deserialize(out CpWebApiCommand command, byte[] buffer)
        {
            try
            {
                if (buffer == null)
                {
                    throw new ArgumentNullException("buffer");
                }
                // This generic read is used only to look for the sys and body keys; the typed
                // unpack below reads the same buffer again.
                Dictionary<string, object> packet = this.messagepack.Unpack<Dictionary<string, object>>(buffer);
				// System コマンドがある場合
				if (packet.ContainsKey("sys"))
				{
					// A sys key takes precedence: no body, hash or type handling happens for such
					// a reply.
					CpWebApiNetDebug.PrintText(this, "WebApi Protocol : System Command\n", CpWebApiDebugLevel.Debug);
					command = new CpWebApiCommand();
					command.IsSystem = true;
					return;
				}
                if ( packet.ContainsKey( "body" ) ) {
					CpWebApiNetDebug.PrintText(this, "WebApi Protocol : Body found\n", CpWebApiDebugLevel.Debug);

                    // A body that is not a map yields an error command with code -1 instead of an
                    // exception.
                    Dictionary<object, object> body = packet["body"] as Dictionary<object, object>;
                    if ( body == null )
                    {
                        CpWebApiNetDebug.PrintText(this, string.Format("WebApi Protocol Error : Body not found. Type? => {0}\n", packet["body"].GetType().ToString()), CpWebApiDebugLevel.Debug);
                        command = new CpWebApiCommand();
                        command.ErrorCode = -1;
                        command.ErrorMessage = string.Format("WebApi Protocol Error : Body not found. Type? => {0}", packet["body"].GetType().ToString());
                        command.IsSystem = false;
                        return;
                    }

					if (body.ContainsKey("errorCode"))
					{
						// エラー通知
						// アプリケーションでは使わないが、何らか接続共通プロトコルがエラーだった場合に落としておいて欲しい
            	        CpWebApiNetDebug.PrintText(this, "WebApi Protocol : Error Code found... Check Start...\n", CpWebApiDebugLevel.Debug);

						int errorCode = 0;
						// A code that parses to a non-zero int ends decoding here; zero or an
						// unparsable value falls through to the normal path.
						if (int.TryParse(Convert.ToString(body["errorCode"]), out errorCode) && errorCode != 0)
						{
	                        CpWebApiNetDebug.PrintText(this, "WebApi Protocol Error : ErrorCode Hit " + errorCode + "\n", CpWebApiDebugLevel.Debug);
							command = new CpWebApiCommand();
							command.ErrorCode = errorCode;
							if (body.ContainsKey ("errorMsg")) {
								command.ErrorMessage = string.Format ("{0}", body ["errorMsg"]);
							}else{
								command.ErrorMessage = string.Format ("{0}", "エラーメッセージがない");
							}
							// The command byte is parsed from its string form; a value outside 0
							// to 255 or a non-number throws and is reported by the general catch
							// as -50.
							command.Id = body.ContainsKey ("command") ? byte.Parse (Convert.ToString (body ["command"])) : (byte)0;
							command.IsSystem = false;
                            // Parameter refers back to the command object itself.
                            command.Parameter = command;
							return;
						}                        
					}
                }
	            
                CpWebApiNetDebug.PrintText(this, "WebApi Protocol : TcpResponse deserialize\n", CpWebApiDebugLevel.Debug);
                // The untyped body leaves Body.Response as a raw map, read by key below.
                ITcpResponse response = this.messagepack.Unpack<TcpResponse>(buffer);
                if ( response == null ) {
                    throw new CpWebApiException( "Response buffer error." );
                }
                
                command = new CpWebApiCommand();
                
                Type response_type = null;
                // Unregistered command bytes fall back to object, so the message is unpacked into
                // the unpacker's generic form.
                if ( !this.response_type_table_.TryGetValue( response.Body.Command, out response_type ) ) {
                    response_type = typeof( object );
                }
                // A Response that is not a map, or data that is not a string, raises
                // InvalidCastException (-13); a missing data key or invalid Base64 ends in the
                // general catch (-50).
                byte[] tmp64Convert = Convert.FromBase64String((string)((Dictionary<object,object>)response.Body.Response)["data"]); // ユーザの取得とエラーの取得を対応
                // Incoming data is the message followed by a 64-byte hash, with no sequence
                // number. Example: 200 decoded bytes give a 136-byte message and the hash in bytes
                // 136 to 199. Fewer than 64 bytes make this negative, and creating the array below
                // then throws.
                int tmpDeserializeStart = tmp64Convert.Length-64;
                byte[] getbyte = new byte[64]; // ハッシュ値格納用
                byte[] getbytetarg = new byte[tmpDeserializeStart];
                
                Array.Copy(tmp64Convert, tmpDeserializeStart, getbyte, 0, 64);
                Array.Copy(tmp64Convert, getbytetarg, tmpDeserializeStart);
                
                // 対象のメッセージから取得したハッシュ64バイト
                byte[] hmbuff;
                using (HMACSHA512 hmac = new HMACSHA512(Encoding.ASCII.GetBytes(CpVrmpTcpProtocol.kFixedSecurityKey)))
                {
                    hmbuff = hmac.ComputeHash(getbytetarg); // hmbuffの値は間違いない
                }
                
                // The computed and received hashes are compared as hex strings.
                string calcset = CpUtility.BytesToHexString(hmbuff, false); // 内部から認証した値を変換
                string getset =  CpUtility.BytesToHexString(getbyte, false); // サーバから渡されたハッシュ値
                
                // On mismatch the message is not unpacked; Parameter holds DontHashMatch and the
                // message text shows both hashes.
                if (calcset != getset)
                {
                    command.Id = response.Body.Command;
                    command.Parameter = CpWebApiErrorCode.DontHashMatch;
                    command.ErrorMessage = string.Format("Dont message hash match. Server[{0}] Client[{1}]", getset, calcset);
                    return;
                }
                            
                
                CpWebApiNetDebug.PrintText(this, "WebApi Protocol : " + response_type.Name +  " deserialize\n", CpWebApiDebugLevel.Debug);
                // Only the verified bytes are unpacked, using the registered type.
                object msgorg = this.messagepack.Unpack(getbytetarg, response_type);
                CpWebApiNetDebug.PrintText(this, "WebApi Protocol : " + response_type.Name + " deserialize OK [ErrorCode="+response.Body.ErrorCode+"]\n", CpWebApiDebugLevel.Debug);
                // A non-zero error code in the typed body keeps the unpacked message out of
                // Parameter and reports only the code.
                if (response.Body.ErrorCode == 0)
                {
                    command.Id = response.Body.Command;
                    command.Parameter = msgorg;
                }
                else {
                    command.Id = response.Body.Command;
                    command.ErrorCode = response.Body.ErrorCode;
                    command.ErrorMessage = string.Empty;
                }
                
            } catch (InvalidCastException exceptionBuffer) {
                string exMessage = string.Empty;
                exMessage += "Deserialize InvalidCastException message : " + exceptionBuffer.Message;
                exMessage += "\n";
                exMessage += "Deserialize InvalidCastException StackTrace : " + exceptionBuffer.StackTrace;
                exMessage += "\n";
                exMessage += "Deserialize InvalidCastException TargetSite : " + exceptionBuffer.TargetSite.Name;
                UnityEngine.Debug.LogWarning(exMessage);
                command = new CpWebApiCommand();
                // -13 marks a cast failure, such as a reply field of an unexpected type.
                command.ErrorCode = -13;
                command.ErrorMessage = "受信データの整形に失敗しました。 : " + exceptionBuffer.Message;
                command.IsSystem = false;
            } catch (OutOfMemoryException ex)
            {
                string exMessage = string.Empty;
                exMessage += "Deserialize OutOfMemoryException message : " + ex.Message;
                exMessage += "\n";
                exMessage += "Deserialize OutOfMemoryException StackTrace : " + ex.StackTrace;
                exMessage += "\n";
                exMessage += "Deserialize OutOfMemoryException TargetSite : " + ex.TargetSite.Name;
                UnityEngine.Debug.LogWarning(exMessage);
                command = new CpWebApiCommand();
                command.ErrorCode = -12;
                command.ErrorMessage = "OutOfMemoryException";
                command.IsSystem = false;
                // The error command is built and logged, but the exception is still rethrown, so
                // the caller gets no result for out-of-memory.
                throw ex;
            }
            catch (ArgumentException exceptionBuffer)
            {
                string exMessage = string.Empty;
                exMessage += "Deserialize ArgumentException message : " + exceptionBuffer.Message;
                exMessage += "\n";
                exMessage += "Deserialize ArgumentException StackTrace : " + exceptionBuffer.StackTrace;
                exMessage += "\n";
                exMessage += "Deserialize ArgumentException TargetSite : " + exceptionBuffer.TargetSite.Name;
                UnityEngine.Debug.LogWarning(exMessage);
                command = new CpWebApiCommand();
                // -51 by default, or -52 when the message says a value cannot be converted to the
                // target type; a null buffer also lands here as ArgumentNullException.
                command.ErrorCode = -51;
                if (exceptionBuffer.Message.Equals(string.Empty))
                {
                    command.ErrorCode = -51;
                }
                else if(exceptionBuffer.Message.IndexOf("cannot be converted to target") >= 0)
                {
                    command.ErrorCode = -52;
                }
                command.ErrorMessage = "受信データの整形に失敗しました。 : " + exceptionBuffer.Message;
                command.IsSystem = false;
            }
            catch (Exception exceptionBuffer)
            {
                string exMessage = string.Empty;
                exMessage += "Deserialize UnexpectedException message : " + exceptionBuffer.Message;
                exMessage += "\n";
                exMessage += "Deserialize UnexpectedException StackTrace : " + exceptionBuffer.StackTrace;
                exMessage += "\n";
                exMessage += "Deserialize UnexpectedException TargetSite : " + exceptionBuffer.TargetSite.Name;
                UnityEngine.Debug.LogWarning(exMessage);
                command = new CpWebApiCommand();
                // -50 covers every remaining failure, such as invalid Base64 or a missing key.
                command.ErrorCode = -50;
                command.ErrorMessage = "受信データの整形に失敗しました。 : " + exceptionBuffer.Message;
                command.IsSystem = false;
            }
        }

		/// <summary>
		/// サーバ先アプリケーション用ヘッダの設定
		/// </summary>
		/// <param name="tmpBuffer"></param>
		/// <returns></returns>
        private byte[] addHeaderBuffer(byte[] tmpBuffer)
        {
            // Capacity is exact: payload plus the 10-byte header.
            MemoryStream headerBuffer = new MemoryStream (tmpBuffer.Length + CpVrmpTcpProtocol.kHeaderBuffer);

            // サーバ側で受信時必要なヘッダを付加する

            int messageLenInt = tmpBuffer.Length + CpVrmpTcpProtocol.kHeaderBuffer;
            // Only a payload so large that adding the header overflows int makes this negative.
            if (messageLenInt < 0)
            {
                throw new CpWebApiException("送信するデータのサイズが不正です");
            }
            // The length includes the header. Example: a 100-byte payload gives 110, sent as 00 00
            // 00 6E.
            uint messageLen = (uint)System.Net.IPAddress.HostToNetworkOrder(messageLenInt);
            
            // UINT32バイト数分取得
            byte[] messageLenByte = new byte[CpVrmpTcpProtocol.kHeaderSizeBuffer];
            // GetBytes writes the host-order bytes of the already swapped value, which puts them
            // in network order on either kind of host.
            messageLenByte = BitConverter.GetBytes (messageLen);

            byte[] headerTmpBuffer = new byte[CpVrmpTcpProtocol.kHeaderBuffer];
			Array.Copy (messageLenByte, headerTmpBuffer, (int)CpVrmpTcpProtocol.kHeaderSizeBuffer);
			// Byte 4 marks the payload as MessagePack; bytes 5 to 9 stay zero.
			headerTmpBuffer [CpVrmpTcpProtocol.kDataTypeIndex] = CpVrmpTcpProtocol.kDataTypeMsgPack;
			headerBuffer.Write (headerTmpBuffer, 0, (int)CpVrmpTcpProtocol.kHeaderBuffer);

			headerBuffer.Write (tmpBuffer, 0, tmpBuffer.Length);

			return headerBuffer.ToArray ();
        }


        #endregion
    }
}
