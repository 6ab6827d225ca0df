/*
 * Turns API commands into framed Venus binary TCP messages, and received messages back into
 * CpWebApiCommand results. Outgoing content is packed with CpInazumaMsgPack and signed with
 * HMAC-SHA512 under a fixed key. The signed blob is Base64-encoded into a "data" field, the whole
 * request is packed again, and a 10-byte length/type header is prepended. Incoming buffers are
 * first checked as a generic map for system messages or server error codes. Otherwise they are
 * unpacked as TcpResponse, the trailing 64-byte HMAC of the "data" blob is verified, and the
 * payload is unpacked into the type registered for its command id through SetResponseType.
 * Serialize also keeps a sequence counter shared by all requests built by one instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SELLEVIK.Chopin.Core;
using System.Net.Sockets;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using System.Diagnostics;

namespace SELLEVIK.Chopin.Network
{
/*************************************************************************//**
*	Vins TCP Protocol Class
*
*	Info:	Vins TCP通信プロトコルクラス
*//**************************************************************************/
/**
 * Venusのバイナリプロトコルをサポートしたプロトコルクラス
 */

public class CpVrmpTcpProtocol : ICpWebApiProtocol
{
    /*********************************************************************//**
    *	コンストラクタ
    */
    /**
     * 送信用キャッシュバッファとレスポンス型の表を初期化します
     */
    public CpVrmpTcpProtocol()
    {
        // The capacity is only a starting size; the MemoryStream grows if a packed request is
        // larger, and it is reused for every request.
        cache_buffer_ = new MemoryStream(kCacheBufferSize);
        // The size is an initial capacity only; any number of command ids can be registered.
        response_type_table_ = new Dictionary<byte, Type>(kResponseTypeTableSize);
    }
    /**
     * デストラクタ
     */
    ~CpVrmpTcpProtocol()
    {
        // Releases the shared cache stream when the protocol object is finalized.
        cache_buffer_.Close();
    }

    /**
     * Response_Tの識別表データベースを規定する関数
     * @param id レスポンスを登録するコマンドID
     * @param response_type Response_Tのタイプ
     * @exception ArgumentException
     */
    public void SetResponseType( byte response_id, Type response_type )
    {
        if( response_type == null ) {
            throw new ArgumentNullException("response_type");
        }
        // Overwrites any type already stored for the same id.
        response_type_table_[response_id] = response_type;
    }

    /**
     * Webコマンド通信要求を行うバイナリデータを生成する関数
     * @param command 通信要求を送るコマンドの内容
     * @param buffer バイナリデータを作成するバッファの変更容認
     * @return 生成したapp sequence id
     */
    public UInt32 Serialize( CpVrmpApiCommand command, out byte[] buffer )
    {
        // カウンタチェック
        if( sequence_counter_ == 0 ) {
            // Skips 0, which appears after the counter wraps: once 4294967295 has been issued, ++
            // wraps the counter to 0, and this line resets it so the next id is 1.
            sequence_counter_ = 1;
        }

        UInt32 appSequenceCount = sequence_counter_;
        // The value returned is the one used for this request; the stored counter already points
        // to the next one.
        ++sequence_counter_;

        SerializeCore( command, appSequenceCount, out buffer );

        return appSequenceCount;
    }

    /**
     * Webコマンド通信要求を行うバイナリデータを生成する関数
     * @param command 通信要求を送るコマンドの内容
     * @param buffer バイナリデータを作成するバッファの変更容認
     * @param appSequenceCounter api sequence counter
     */
    public void Serialize( CpVrmpApiCommand command, UInt32 appSequenceCounter, out byte[] buffer )
    {
        // Does not touch sequence_counter_, so a caller-chosen id can match one the counter issues
        // later.
        SerializeCore( command, appSequenceCounter, out buffer );
    }

    private void SerializeCore( CpVrmpApiCommand command, UInt32 appSequenceCounter, out byte[] buffer )
    {
        if( command == null ) {
            throw new ArgumentNullException("command");
        }

        VenusRequest vr = new VenusRequest();
        // The command id is sent under the "ctrl" key, next to the content map.
        vr.command[kCommandKeyName] = command.BaseCommand.Id;
        vr.content.param = command.BaseCommand.Parameter;
        vr.content.key = command.Key;
        // Copies the id array into a new list, so later changes to the caller's array do not
        // affect this request; null becomes an empty list.
        vr.content.id = command.id_list == null ? new List<uint>() : new List<uint>( command.id_list );
		vr.content.scope = command.Scope;

        // ハッシュ値つきのデータ作成
        CpInazumaMsgPack.PushSetting();
        // Map mode is set before packing and stays in force until PopSetting below, so both the
        // signed content and the outer request are packed in it.
        CpInazumaMsgPack.PackMode = CpCustomDataPackMode.Map;

        MemoryStream ms = new MemoryStream();
        CpInazumaMsgPack.Pack( vr.content, ms );

        // The counter is appended big-endian, e.g. 5 becomes 00 00 00 05, whatever the host byte
        // order is.
        byte[] rev_counter_data = System.BitConverter.GetBytes( appSequenceCounter );
        if( System.BitConverter.IsLittleEndian ) {
            Array.Reverse( rev_counter_data );
        }
        ms.Write( rev_counter_data, 0, rev_counter_data.Length );

        HMACSHA512 hmac = new HMACSHA512( System.Text.Encoding.ASCII.GetBytes( kFixedSecurityKey ) );
        // The HMAC covers the packed content followed by the 4 counter bytes, so the counter is
        // signed together with the content.
        byte[] hash = hmac.ComputeHash( ms.ToArray() );
        // Drops the 4 counter bytes so that the 64-byte hash can be written before them; the final
        // blob is content, then hash, then counter.
        ms.SetLength( ms.Length - 4 ); // remove and add "seq_counter" to last
        ms.Write( hash, 0, hash.Length );
        ms.Write( rev_counter_data, 0, rev_counter_data.Length );

        // ハッシュ値つきのデータ作成結果の適用
        Dictionary<string, string> body = new Dictionary<string, string>();
        // The signed blob replaces the original parameter, so the outer message carries only
        // {"data": base64}.
        body["data"] = Convert.ToBase64String( ms.ToArray() );
        vr.content.param = body;

        // データ送信

        cache_buffer_.SetLength(0);
        // Clearing the length first keeps bytes from a longer earlier request out of this one.
        CpInazumaMsgPack.Pack( vr, cache_buffer_ );
        CpInazumaMsgPack.PopSetting();
        
        // Copies the packed bytes out, because cache_buffer_ is reused by the next call.
        byte[] tmpBuffer = cache_buffer_.ToArray();

        //バイナリダンプを該当デバイスで採取する為のフック
        CpWebApiNetDebug.HookSend( this, tmpBuffer );

        // Prepends the 10-byte length/type header to form the bytes sent on the socket.
        buffer = addHeaderBuffer(tmpBuffer);
    }

    /**
     * Webコマンド通信要求を行うバイナリデータを生成する関数
     * @param command 通信要求を送るコマンドのヘッダ情報
     * @param buffer バイナリデータを作成するバッファの変更容認
     * @exception ArgumentException
     */
    public void Serialize( CpWebApiCommand command, out byte[] buffer )
    {
        // Wraps a plain command with no key, scope or id list and takes a new sequence id; the
        // base peer's Request calls this overload.
        CpVrmpApiCommand api_command = new CpVrmpApiCommand();
        api_command.Scope					= null;
        api_command.Key						= null;
		api_command.id_list					= null;
		api_command.BaseCommand				= command;

        Serialize(api_command, out buffer);
    }

    /**
     * 受信したバイナリデータからコマンドを生成する関数
     * @param command 生成したコマンドの内容
     * @param buffer 受信したバイナリデータ
     */
    public void Deserialize( out CpWebApiCommand command, byte[] buffer )
    {
        try
        {
            if( buffer == null ) {
                throw new ArgumentNullException("buffer");
            }

            // {ctrl=COMMAND_ID, content={error=error_code, response=somethig_data}} を生成
            Dictionary<string, object> debug_obj = CpInazumaMsgPack.Unpack<Dictionary<string, object>>(buffer);

            // system command
            if( debug_obj.ContainsKey("sys") ) {
                CpWebApiNetDebug.PrintText(this, 
                    string.Format("WebApi Protocol : System Command\n"),
                        CpWebApiDebugLevel.Debug);
                // A system message returns a command with only IsSystem set, and no id or
                // parameter.
                command = new CpWebApiCommand();
                command.IsSystem = true;
                return;
            }

            if( debug_obj.ContainsKey("body") ) {
                CpWebApiNetDebug.PrintText(this, 
                    string.Format("WebApi Protocol : Body found\n"),
                        CpWebApiDebugLevel.Debug);

                // A "body" that is not a map gives an error command with code -1.
                Dictionary<object, object> body_obj = debug_obj["body"] as Dictionary<object, object>;
                if( body_obj == null ) {  // body is None?
                    CpWebApiNetDebug.PrintText(this, 
                        string.Format("WebApi Protocol Error : Body not found. Type? => {0}\n",
                        debug_obj["body"].GetType().ToString()),
                            CpWebApiDebugLevel.Debug);
                    command = new CpWebApiCommand();
                    command.ErrorCode = -1;
                    command.ErrorMessage = string.Format("WebApi Protocol Error : Body not found. Type? => {0}", debug_obj["body"].GetType().ToString());
                    command.IsSystem = true;
                    return;
                }

                if( body_obj.ContainsKey("errorCode") ) {
                    CpWebApiNetDebug.PrintText(this, 
                        string.Format("WebApi Protocol : Error Code found... Check Start...\n"),
                            CpWebApiDebugLevel.Debug);

                    int body_error_code = 0;
                    // Only an errorCode that parses to a non-zero integer takes this path; a
                    // missing, zero or non-numeric code falls through to the normal typed decode.
                    if( Int32.TryParse(Convert.ToString(body_obj["errorCode"]), out body_error_code) &&
                        body_error_code != 0 ) { // Error Codeが0じゃなかったら

                        CpWebApiNetDebug.PrintText(this, 
                            string.Format("WebApi Protocol Error : ErrorCode Hit {0}\n",
                                body_error_code),
                                    CpWebApiDebugLevel.Debug);
                        command = new CpWebApiCommand();
                        command.ErrorCode = body_error_code;

                        if( body_obj.ContainsKey("errorMsg") ) {
                            command.ErrorMessage = string.Format("{0}", body_obj["errorMsg"]);
                        } else {
                            command.ErrorMessage = string.Format("{0}", "エラーメッセージがない");
                        }
                        // The id comes from "command" when present and is 0 otherwise; a value
                        // that does not fit a byte throws and is reported as UnexpectedException.
                        command.Id = body_obj.ContainsKey("command") ?
                            byte.Parse(Convert.ToString(body_obj["command"])) : (byte)0;
                        command.IsSystem = false;
                        // The error command is set as its own Parameter, so listeners get the
                        // error details in the Parameter as well.
                        command.Parameter = command;

                        return;
                    }
                }
            }

            CpWebApiNetDebug.PrintText(this, 
                string.Format("WebApi Protocol : TcpResponse deserialize\n"),
                    CpWebApiDebugLevel.Debug);
            CpInazumaMsgPack.PushSetting();
            CpInazumaMsgPack.PackMode = CpCustomDataPackMode.Map;
            // Map mode is set so the field names of TcpResponse and VenusResponse match the keys
            // read above ("body", "command", "errorCode").
            ITcpResponse response  = CpInazumaMsgPack.Unpack<TcpResponse>(buffer);
            CpInazumaMsgPack.PopSetting(); 

            if( response == null ) {
                throw new CpWebApiException("Response buffer error.");
            }

            command = new CpWebApiCommand();

            Type response_type = null;
            if( !response_type_table_.TryGetValue(response.Body.Command, out response_type) ) {
                // A command id with no registered type is unpacked as a plain object.
                response_type = typeof(System.Object); // 未定義の場合は object 扱い
            }

            // The reply's "data" blob is payload followed by a 64-byte HMAC, with no trailing
            // counter as in requests.
            byte[] content_response = Convert.FromBase64String(
                (string)((Dictionary<object, object>)response.Body.Response)["data"]);

            // データ長取得
            int orig_length = content_response.Length - 64;

            // ハッシュ値部分を取得する
            byte[] dec_hash = new byte[64];
            // A blob shorter than 64 bytes makes this length negative, and the array allocation
            // throws; that exception is caught below and reported as UnexpectedException.
            byte[] respose_origin = new byte[orig_length];
            Array.Copy(content_response, orig_length, dec_hash, 0, 64);
            Array.Copy(content_response, respose_origin, orig_length);

            HMACSHA512 hmac = new HMACSHA512(System.Text.Encoding.ASCII.GetBytes(kFixedSecurityKey));
            // Both hashes are compared as hex strings built from the HMAC over the payload part.
            string calc_hash = CpUtility.BytesToHexString(hmac.ComputeHash(respose_origin), false);
            string dec_hash_str = CpUtility.BytesToHexString(dec_hash, false);

            if (calc_hash != dec_hash_str) {
                command.Id = response.Body.Command;
                // On a mismatch the id is kept and Parameter holds DontHashMatch, while ErrorCode
                // keeps its default value.
                command.Parameter = CpWebApiErrorCode.DontHashMatch;
                command.ErrorMessage = string.Format("Dont message hash match. Server[{0}] Client[{1}]",
                    dec_hash_str, calc_hash);
                return;
            }

            CpWebApiNetDebug.PrintText(this, 
                string.Format("WebApi Protocol : {0} deserialize\n", response_type.Name),
                    CpWebApiDebugLevel.Debug);
                    
            // 個別Command毎のレスポンスのパース
            object deserialize_param = CpInazumaMsgPack.Unpack(respose_origin, response_type);
            CpWebApiNetDebug.PrintText(this, 
                string.Format("WebApi Protocol : {0} deserialize OK [ErrorCode={1}]\n", response_type.Name, response.Body.ErrorCode),
                CpWebApiDebugLevel.Debug);

            // A zero code delivers the unpacked payload; otherwise the command carries the code
            // with an empty message and no parameter.
            if (response.Body.ErrorCode == 0) {
                command.Id = response.Body.Command;
                command.Parameter = deserialize_param;
            } else {
                command.Id = response.Body.Command;
                command.ErrorCode = response.Body.ErrorCode;
                command.ErrorMessage = String.Empty;
            }
        }
        catch( InvalidCastException e )
        {
            string cas_msg	= string.Empty;
            cas_msg			+= "Deserialize InvalidCastException message : " + e.Message;
            cas_msg			+= "\n";
            cas_msg			+= "Deserialize InvalidCastException StackTrace : " + e.StackTrace;
            cas_msg			+= "\n";
            cas_msg			+= "Deserialize InvalidCastException TargetSite : " + e.TargetSite.Name;

            // Replaces any partly filled command with an InvalidCastException error result; the
            // payload type not matching the registered type can end here.
            command = new CpWebApiCommand();
            command.ErrorCode = (int)CpWebApiErrorCode.InvalidCastException;
            command.ErrorMessage = "受信データの整形に失敗しました。 : " + e.Message;
            command.IsSystem = false;
        }
        catch( OutOfMemoryException e )
        {
			// Unlike the other failures, running out of memory is rethrown instead of being turned
			// into an error command.
			string oom_msg	= string.Empty;
			oom_msg			+= "Deserialize OutOfMemoryException message : " 		+ e.Message;
			oom_msg			+= "\n";
			oom_msg			+= "Deserialize OutOfMemoryException StackTrace : " 	+ e.StackTrace;
			oom_msg			+= "\n";
			oom_msg			+= "Deserialize OutOfMemoryException TargetSite : " 	+ e.TargetSite.Name;
			
			// Crashさせて報告させる
			throw e;
        }
        catch( Exception e)
        {
            string ex_msg	= string.Empty;
            ex_msg			+= "Deserialize UnexpectedException message : " + e.Message;
            ex_msg			+= "\n";
            ex_msg			+= "Deserialize UnexpectedException StackTrace : " + e.StackTrace;
            ex_msg			+= "\n";
            ex_msg			+= "Deserialize UnexpectedException TargetSite : " + e.TargetSite.Name;

            // Any other failure, such as a format, overflow or null error during unpacking,
            // becomes an UnexpectedException error command.
            command = new CpWebApiCommand();
            command.ErrorCode = (int)CpWebApiErrorCode.UnexpectedException;
            command.ErrorMessage = "受信データの整形に失敗しました。 : " + e.Message;
            command.IsSystem = false;
        }
    }

    private byte[] addHeaderBuffer(byte[] tmpBuffer)
    {
        byte[] buffer = null;

        MemoryStream ms;
        // Sized for the header plus body, so the stream needs no growth.
        ms = new MemoryStream(tmpBuffer.Length + kHeaderBuffer);

        // note: This is special implement of Venus.
        // buffer[0:4] = total_length (raw format written by network-endian) 
        // buffer[4] = MIME (buf[4]==0x1 is MessagePack)
        // buffer[kHeaderBuffer:] = raw binary data

        // ヘッダサイズ送信 
        // 設計時点で int の最大値を超えることはない
        int headerSize = tmpBuffer.Length + kHeaderBuffer;
        // The sum turns negative only if it goes past int.MaxValue.
        if( headerSize < 0 ) {
            //通常ありえない
            throw new CpWebApiException("送信するデータのサイズが不正です");
        }

        // The total length includes the header itself, for example a 90-byte body gives 100, sent
        // as bytes 00 00 00 64.
        UInt32 networkHeaderSize = (UInt32)IPAddress.HostToNetworkOrder(headerSize);
        byte[] headerSizeBuffer = new byte[kHeaderSizeBuffer];
        headerSizeBuffer = BitConverter.GetBytes(networkHeaderSize);

        buffer = new byte[kHeaderBuffer];

        Array.Copy(headerSizeBuffer, buffer, (int)kHeaderSizeBuffer);

        // Byte 4 marks the body as MessagePack; bytes 5 to 9 of the header stay zero.
        buffer[kDataTypeIndex] = kDataTypeMsgPack;

        //ヘッダ設定
        ms.Write(buffer, 0, kHeaderBuffer);
    
        //BodyData設定
        ms.Write(tmpBuffer, 0, tmpBuffer.Length);
    
        return ms.ToArray();
    }

    /*********************************************************************//**
    *	private class / struct群
    */
    private class VenusRequestContent {
        /// <summary>
        /// The fields are packed in Map mode, so their names become the map keys the server reads.
        /// </summary>
        public string			key;
		public string			scope;
        public List<uint>		id;
        public object			param;
    }

    private class VenusRequest {
        /// <summary>
        /// Holds a single "ctrl" entry set to the command id.
        /// </summary>
        public Dictionary<string, byte> command = new Dictionary<string, byte>() ;
        public VenusRequestContent 		content = new VenusRequestContent() ;
        /// <summary>
        /// Sent with every request as the fixed value "common".
        /// </summary>
        public string type = "common";
    }

    /// <summary>
    /// Typed version of a reply body whose public and explicit interface properties read and write
    /// the same fields.
    /// </summary>
    public class VenusResponse<T> : IVenusResponse<T>, IVenusResponse {
        public byte     command		= 0;
        public UInt16	errorCode	= 0;
        public T        response	= default(T);

        byte   IVenusResponse<T>.Command 			{ get { return command;   }  set   {  command = value; } }
        UInt16 IVenusResponse<T>.ErrorCode 			{ get { return errorCode; }  set   {  errorCode = value; } }
        T      IVenusResponse<T>.Response 			{ get { return response;  }  set   {  response = value; } }

        public byte   Command  	{ get { return command;   }  set   {  command = value; } }

        public UInt16 ErrorCode { get { return errorCode; }  set   {  errorCode = value; } }

        /// <summary>
        /// The setter casts to T, so assigning an object of another type throws
        /// InvalidCastException.
        /// </summary>
        public Object Response  { get { return response;  }  set   {  response = (T)value; } }
    }

    public class VenusResponse : IVenusResponse {
        public byte   command    = 0;
        public UInt16 errorCode  = 0;
        public Object response   = null;

        public byte   Command  { get { return command;   }  set   {  command   = value; } }

        public UInt16 ErrorCode { get { return errorCode; }  set   {  errorCode = value; } }

        public Object Response  { get { return response;  }  set   {  response  = value; } }
    }

    public class TcpResponse : ITcpResponse {
        /// <summary>
        /// The field name must stay "body" to match the map key Deserialize checks.
        /// </summary>
        public VenusResponse body;
        public IVenusResponse Body { get { return body; } }
    }

    public class TcpResponse<T> : ITcpResponse<T>, ITcpResponse {
        public VenusResponse<T> body;
        IVenusResponse ITcpResponse.Body { get { return body; } }
        public IVenusResponse<T> Body { get { return body; } }
    }

    public interface ITcpResponse {
        IVenusResponse Body { get; }
    }

    public interface ITcpResponse<T> {
        IVenusResponse<T> Body { get; }
    }

    public interface IVenusResponse {
        byte   Command  { get; set; }
        UInt16 ErrorCode { get; set; }
        Object Response  { get; set; }
    }

    public interface IVenusResponse<T> {
        byte   Command { get; set; }
        UInt16 ErrorCode { get; set; }
        T      Response { get; set; }
    }

    /*********************************************************************//**
    *		定数群部
    */

    //TCP送信時にMessage-Packを使う時に、コマンドの結び付けと、パラメータの2つの情報を格納する都合上、
    //これを便利にするためにcommandとcontentの2つを使ってデータの通信を行う
    private static readonly string kCommandKeyName				= "ctrl";

    /// <summary>
    /// Starting capacity in bytes of the reused send buffer.
    /// </summary>
    private static readonly int    kCacheBufferSize				= 1024;
    //とりあえずコマンド32個分(必ずしも超えない)とる
    private static readonly int    kResponseTypeTableSize		= 32;

    /// <summary>APIのTCP通信ヘッダのサイズ</summary>
    private static readonly UInt16 kHeaderSizeBuffer			= 4;
    /// <summary>API TCP通信のデータタイプバッファサイズ</summary>
    private static readonly UInt16 kDataTypeLength				= 1;
    /// <summary>API TCP 通信XXXXサイズ</summary>
    private static readonly UInt16 kHeaderOtherLength			= 5;
    /// <summary>API TCP 通信XXXXサイズ</summary>
    private static readonly UInt16 kHeaderBuffer				= (UInt16)(kHeaderSizeBuffer + kDataTypeLength + kHeaderOtherLength);
    /// <summary>API TCP通信時のデータタイプモード指定(MessagePack)</summary>
    private static readonly byte   kDataTypeMsgPack				= 0x01;// messagepack
    /// <summary>APIデータタイプ</summary>
    private static readonly UInt16 kDataTypeIndex				= 4;

    /// <summary>
    /// セキュリティカギデータ
    /// </summary>
    private static readonly string kFixedSecurityKey = "YOUR_HMAC_SECRET_KEY_PLACEHOLDER";

    /*********************************************************************//**
    *	基本的な変数群
    */
    private MemoryStream cache_buffer_;
    /// <summary>
    /// Maps a command id to the type its reply payload is unpacked into; filled through
    /// SetResponseType.
    /// </summary>
    private Dictionary<byte, Type> response_type_table_;

    // セッションカウンタ
    private UInt32 sequence_counter_ = 1;
}
}
