using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// リクエスト
	/// </summary>
	public class EchoRequest
	{
		/// <summary>
		/// Static, so the ID belongs to the type, not to each message instance. Every request type
		/// shown has its own ID except the three purchase commits, which share 12.
		/// </summary>
		public static byte CommandID {
			get { return 200; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
	public string message;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class EchoResponse
	{
	public string message;
	/// <summary>
	/// Signed 32-bit, so it holds values up to 2,147,483,647, half the range of the uint
	/// server_time in JoinChatRoomResponse.
	/// </summary>
	public int unix_timestamp;

	}

	/// <summary>
	/// リクエスト
	/// </summary>
	public class SendSecurityKeyRequest
	{
		/// <summary>
		/// Carries only commandkey; this request has no other payload.
		/// </summary>
		public static byte CommandID {
			get { return 198; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class SendSecurityKeyResponse
	{
	/// <summary>
	/// result and detail head every response shape in these files.
	/// </summary>
	public int result;
	public string detail;

	}

	/// <summary>
	/// リクエスト
	/// </summary>
	public class SetNickNameRequest
	{
		public static byte CommandID {
			get { return 43; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
	public string nickname;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class SetNickNameResponse
	{
	public int result;
	public string detail;
	public string nickname;

	}

	/// <summary>
	/// リクエスト
	/// </summary>
	public class CampaignCodeRequest
	{
		public static byte CommandID {
			get { return 62; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
	public int campaignId;
	public string serialCode;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class CampaignCodeResponse
	{
	public int result;
	public string detail;

	}

	/// <summary>
	/// リクエスト
	/// </summary>
	public class ChatRoomListRequest
	{
		public static byte CommandID {
			get { return 92; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class ChatRoomListResponse
	{
	/// <summary>
	/// room_list starts as an empty list, so reading it before data is filled in gives no rooms
	/// instead of null.
	/// </summary>
	public int result;
	public string detail;
		/// <summary>
		/// チャットルーム一覧
		/// </summary>
		public List<Map17_room_list> room_list = new List<Map17_room_list>();

	}

	/// <summary>
	/// リクエスト
	/// </summary>
	public class JoinChatRoomRequest
	{
		public static byte CommandID {
			get { return 93; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
	/// <summary>
	/// Same string type as CreateChatRoomResponse.room_id and the room_id sent by the exit and
	/// member list requests.
	/// </summary>
	public string room_id;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class JoinChatRoomResponse
	{
	public int result;
	public string detail;
	/// <summary>
	/// Same int code as the chat_type sent in CreateChatRoomRequest and listed in Map17_room_list.
	/// </summary>
	public int chat_type;
	/// <summary>
	/// Unsigned 32-bit, range 0 to 4,294,967,295; Map16_message_list.unixtime_stamp uses the same
	/// type.
	/// </summary>
	public uint server_time;

	}

	/// <summary>
	/// リクエスト
	/// </summary>
	public class CreateChatRoomRequest
	{
		public static byte CommandID {
			get { return 94; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
	public int chat_type;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class CreateChatRoomResponse
	{
	public int result;
	public string detail;
	public string room_id;

	}

	/// <summary>
	/// リクエスト
	/// </summary>
	public class ExitChatRoomRequest
	{
		public static byte CommandID {
			get { return 95; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
	public string room_id;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class ExitChatRoomResponse
	{
	public int result;
	public string detail;

	}

	/// <summary>
	/// リクエスト
	/// </summary>
	public class ChatRoomMemberList_oldRequest
	{
		public static byte CommandID {
			get { return 96; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
	public string room_id;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class ChatRoomMemberList_oldResponse
	{
	/// <summary>
	/// member_list starts empty, so an unfilled response yields no members rather than null. Each
	/// entry holds only user_id.
	/// </summary>
	public int result;
	public string detail;
		/// <summary>
		/// メンバーリストs
		/// </summary>
		public List<Map18_member_list> member_list = new List<Map18_member_list>();

	}

}
