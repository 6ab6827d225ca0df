/*
 * Signs, frames and sends each API request, then checks and decodes the reply. DoRequest fills a
 * fresh request through the caller's setup action and packs it with the session key. It then
 * appends a sequence number, signs the bytes with HMAC-SHA512 and posts the Base64 result inside a
 * JSON envelope. OnComplete reads the error code, routes failures to the shared error handler, and
 * verifies the reply's hash with the key used for sending; on success it adjusts server time and
 * calls back. GenericClientSettings holds the state every request shares.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;

using Valvador.MessagePack;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public static class GenericClientSettings
	{
		public const string kFixedSecurityKey = "YOUR_FIXED_SECURITY_KEY";
		
		public enum kSilentErrorCommands
		{
			GetServerTimeRequest 				= 5,
			ChatReceiveMessageRequest 			= 90,
		}

		/// <summary>
		/// A request whose command id matches any value here is signed with the fixed key instead
		/// of SharedSecurityKey. Matching is by number only, so the names serve as labels.
		/// </summary>
		public enum kForceFixedSecurityKeyCommands
		{
			GetAuthenticationTokenRequest		= 2,
			GameStartRequest 					= 3,
			GetServerTimeRequest 				= 5,
			GetMaintenanceInfo 					= 6,
			GetPenaltyUserInfo 					= 8,
			ChatReceiveMessageRequest 			= 90,
			GetRestrictionMasterDataRequest		= 170,
			AssetDownloadListRequest			= 172,
		}
		
		/// <summary>
		/// SessionKey is captured into each request when its data object is built; SequenceCounter
		/// supplies the per-request number appended to the signed payload.
		/// </summary>
		public static string SessionKey{ get; set; }
		public static string SharedSecurityKey{ get; set; }
		public static uint SequenceCounter{ get; set; }
		
        public static string GameApiURL{ get; set; }
        public static string UserID{ get; set; }
        public static int DownloadWorkerMaxCnt { get; set; }

		public static NpMessagePack MessagePack{ get; private set; }
		public static CpWWWLoader WWWLoader{ get; private set; }

		private static CpWebApiErrorHandler web_error_handler_ = null;
		public static CpWebApiErrorHandler WebApiErrorHandler
		{
			get
			{
				// The lookup repeats on each access until a handler is found, then the result is
				// cached; while none exists this returns null.
				if( web_error_handler_ == null )
				{
					web_error_handler_ = CpWebApiErrorHandler.FindObjectOfType<CpWebApiErrorHandler>();
				}
				return web_error_handler_;
			}
		}

        private static CpServerTimeUpdater serer_time_updater_;
        public static CpServerTimeUpdater ServerTimeUpdater
        {
            get
            {
                if( serer_time_updater_ == null )
                {
                    serer_time_updater_ = CpServerTimeUpdater.FindObjectOfType<CpServerTimeUpdater>();
                }
                return serer_time_updater_;
            }
        }
		
		/// <summary>
		/// Must run before any DoRequest, which dereferences MessagePack and WWWLoader. Each call
		/// resets SharedSecurityKey to the fixed key, while the packer and loader are only created
		/// or found once.
		/// </summary>
		public static void Initialize()
		{
			SharedSecurityKey = kFixedSecurityKey;
			
			if (MessagePack == null) {
				MessagePack = new NpMessagePack ();
			}
			
			if (WWWLoader == null) {
				WWWLoader = CpWWWLoader.FindObjectOfType<CpWWWLoader >();
			}
		}
	}

	public class GenericClient<RequestType ,ResponseType> where RequestType : RequestBase, new() where ResponseType : ResponseBase
	{
		private const int kHashSizeInBytes = 64;

		private Dictionary< string, object > request_params_;
		private Action< ResponseType > callback_;
		
		private class ReqestData
		{
			/// <summary>
			/// Read when the request object is created, so a later change to SessionKey does not
			/// affect a request already built.
			/// </summary>
			public string key = GenericClientSettings.SessionKey;
			public RequestType param = new RequestType ();
		}
        private ReqestData data_;

        public GenericClient()
		{
			callback_ = EMPTY_ACTION_ResponseType;
            data_ = new ReqestData();
		}

		/// <summary>
		/// The key this request was signed with, stored by Send so Unpack verifies the reply with
		/// that same key.
		/// </summary>
		private string hash_key_ = string.Empty;

		#region public function
		public static void DoRequest( Action< RequestType > setup , Action< ResponseType > callback ,bool is_detect_connect_error = true)
		{
			GenericClient< RequestType, ResponseType > request = new GenericClient< RequestType, ResponseType >();
			request.callback_ = callback;
			
			// setup runs synchronously here, before packing, so anything it reads must already be
			// valid.
			setup( request.data_.param );
			
			MemoryStream ms = new MemoryStream();
			
			GenericClientSettings.MessagePack.Pack( request.data_, ms );
			
			uint seq;
			// Each request takes the current counter and advances it; the uint wraps to 0 after
			// its maximum under default unchecked arithmetic.
			seq = GenericClientSettings.SequenceCounter;
			GenericClientSettings.SequenceCounter = seq + 1;

			var seq_byte = BitConverter.GetBytes(seq);
			// Reversing on little-endian hosts makes the number big-endian, so sequence 1 is
			// written as 00 00 00 01.
			if(BitConverter.IsLittleEndian)
			{
				Array.Reverse(seq_byte);
			}
			ms.Write(seq_byte, 0,seq_byte.Length);

			var use_key = GenericClientSettings.SharedSecurityKey;
			
			// Every enum value is checked, so the fixed key is used whenever the command id
			// appears anywhere in the list.
			foreach (GenericClientSettings.kForceFixedSecurityKeyCommands cmd in  Enum.GetValues(typeof(GenericClientSettings.kForceFixedSecurityKeyCommands)))
			{
				if( (int)cmd == request.data_.param.GetCommandID() )
				{
					use_key = GenericClientSettings.kFixedSecurityKey;
				}
			}

			using (var hmacsha512 = new HMACSHA512(System.Text.Encoding.ASCII.GetBytes(use_key)))
			{
				// The hash covers the packed data plus the sequence bytes. The four sequence bytes
				// are then cut off so the 64-byte hash can go in before them, giving packed data,
				// hash, sequence.
				var res = hmacsha512.ComputeHash(ms.ToArray());
				ms.SetLength( ms.Length - 4);
				ms.Write(res, 0, res.Length);
				ms.Write(seq_byte, 0, seq_byte.Length);
			}

			String outstring = Convert.ToBase64String( ms.ToArray() );
			// Each slash is escaped as backslash-slash before the string goes into JSON text built
			// by concatenation; OnComplete undoes the same escape on replies.
			outstring = outstring.Replace("/", "\\/");
			
			string json_string = "{\"type\":\"common\",\"command\":{\"ctrl\":"+ request.data_.param.GetCommandID() +"},\"content\":{\"param\":{\"data\":\"" + outstring + "\"}}}";

			request.Send( json_string, use_key );
		}

		public void Destruct(){
			callback_ = EMPTY_ACTION_ResponseType;
		}
		#endregion
		
		#region private function
		private void Send(string message, string used_key)
		{
			hash_key_ = used_key;
			
			request_params_ = new Dictionary< string, object >();
			request_params_.Add( "restype",	"json" );
			request_params_.Add( "id",		GenericClientSettings.UserID );
			request_params_.Add( "message",	message );
			_Send();
		}
		
		private void _Send() {
			// Posts request_params_ as stored, so a retry resends the same message with the same
			// sequence number and hash.
			GenericClientSettings.WWWLoader.POST( GenericClientSettings.GameApiURL, request_params_, OnComplete);
		}
		
		/// <summary>
		/// The status code comes from errorCode in content[0].msg. Any shape mismatch is reported
		/// as DeserializeCastError.
		/// </summary>
		private void OnComplete( CpWWWResponse response ) {
			int status_code = 0;
			Dictionary<string, object > message_content = null;

			if( response.ResultType == CpWWWResponse.RESULT_TYPE.SUCCESS )
			{
				try{
					var dict_data = (Dictionary<string, object>)MiniJSON.Json.Deserialize( response.ResponseData.text );
					var content_data = (System.Collections.IList)dict_data["content"];
					var message_data = (Dictionary<string, object>)content_data[0];
					message_content = (Dictionary<string, object>)message_data["msg"];
					status_code = (int)(long)message_content["errorCode"];
				}catch( System.Exception ){
					status_code = (int)CpWebApiErrorCode.DeserializeCastError;
				}
			}

			// Timeout and network errors set their own codes and leave message_content null, so
			// the error message comes from the raw response.
			if( response.ResultType == CpWWWResponse.RESULT_TYPE.TIME_OUT )
			{
				status_code = (int)CpWebApiErrorCode.ConnectionTimeOut ;
			}

			if( response.ResultType == CpWWWResponse.RESULT_TYPE.ERROR )
			{
				status_code = (int)CpWebApiErrorCode.NetworkIsUnreachable ;
			}

			if( status_code != (int)CpWebApiErrorCode.None )
			{
				// For a silent command the request ends here with no handler call and no callback.
				foreach (GenericClientSettings.kSilentErrorCommands cmd in Enum.GetValues(typeof(GenericClientSettings.kSilentErrorCommands)))
				{
					if ((int)cmd == data_.param.GetCommandID())
					{
						Destruct();
						return ;
					}
				}

				CpWebApiCommand error_cmd = new CpWebApiCommand();
				if(message_content != null)
				{
					if(message_content["command"] != null)
					{
						error_cmd.Id = (byte)(long)message_content["command"];
					}
					if(message_content["errorMsg"] != null)
					{
						error_cmd.ErrorMessage = message_content["errorMsg"].ToString();
					}
				}
				else
				{
					// Without a parsed message, such as after a timeout, the loader's error text
					// is used and Id keeps its default.
					error_cmd.ErrorMessage = response.ResponseData.error;
				}
				error_cmd.Name = error_cmd.Id.ToString();
				error_cmd.ErrorCode = status_code;

				// The handler decides what happens next. A negative value in its reply triggers an
				// unchanged resend; any other value leaves the request without a callback.
				GenericClientSettings.WebApiErrorHandler.OnResponse(error_cmd, (int error)=>{
					if( error < 0)
					{
						_Send();
					}
				});
				return;
			}

			// パケットを分離してシグネチャ検証する
			var content_dictionary = (Dictionary<string, object>)message_content["response"];
			var encoded_properties = content_dictionary["data"] as string;
			encoded_properties = encoded_properties.Replace("\\/", "/");

			var res_data = this.Unpack(encoded_properties);
			// A hash mismatch returns null, and the request ends with no callback.
			if( res_data == null )
			{
				Destruct();
				return;
			}
			

            GenericClientSettings.ServerTimeUpdater.AdjustTheTime( res_data.ts );

            callback_.Invoke(res_data);
            Destruct();
		}
		
		private ResponseType Unpack(string data)
		{
			// The reply layout is packed data followed by a 64-byte hash, with no sequence
			// trailer; a 200-byte reply splits into 136 bytes of data and 64 of hash.
			var all_bytes_msg_pack = Convert.FromBase64String( data );
			// Hash部分を計算して整合性を確認
			
			var msg_pack_key_offset = all_bytes_msg_pack.Length - kHashSizeInBytes;

			var hash_bytes = new byte[kHashSizeInBytes];
			var msg_pack_bytes = new byte[msg_pack_key_offset];

			Array.Copy(all_bytes_msg_pack, msg_pack_key_offset, hash_bytes, 0, kHashSizeInBytes);
			Array.Copy(all_bytes_msg_pack, msg_pack_bytes, msg_pack_key_offset);

			using (var hmacsha512 = new HMACSHA512(System.Text.Encoding.ASCII.GetBytes(hash_key_)))
			{
				var calc_hash = hmacsha512.ComputeHash(msg_pack_bytes);

				var calc_hash_str = CpUtility.BytesToHexString( calc_hash, false);
				var request_hash_str = CpUtility.BytesToHexString( hash_bytes, false);

				if( calc_hash_str != request_hash_str )
				{
					CpWebApiCommand error_cmd = new CpWebApiCommand();
					error_cmd.Id = 0;
					error_cmd.Parameter = CpWebApiErrorCode.DontHashMatch;
					error_cmd.ErrorMessage = string.Format("Dont message hash match. Server[{0}] Client[{1}]", request_hash_str, calc_hash_str);
					return null;
				}
				
				return GenericClientSettings.MessagePack.Unpack<ResponseType>(msg_pack_bytes);
			}
		}
		#endregion
		
		private static Action< ResponseType > EMPTY_ACTION_ResponseType = delegate( ResponseType param ){};
	}
}
