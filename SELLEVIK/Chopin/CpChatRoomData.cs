/*
 * Keeps per-room chat state: the room IDs it covers, a buffer of incoming messages and a list of
 * chat data. ChatRoomDataFactory picks the subclass from the room type and registers the room's
 * ID. CpChatRoomData dedupes room IDs, replaces buffered messages that share a nonzero remark ID,
 * and answers read-state, existence and badge-count queries over the lists.
 */
namespace SELLEVIK.Chopin
{
	using System.Collections.Generic;
	using System.Linq;

	public class ChatRoomDataFactory
	{
		/// <summary>
		/// ルームからデータを生成する
		/// </summary>
		public static CpChatRoomData Create(CpChatRoom room)
		{
			// A null room gives null, and so does a type with no matching case.
			if(room == null) return null;
			CpChatRoomData data = Create((CpChatRoom.Type)room.RoomType);
			if(data != null) data.AddRoomId(room.ID);
			return data;
		}

		/// <summary>
		/// ルーム種別からデータを生成する
		/// </summary>
		public static CpChatRoomData Create(CpChatRoom.Type room_type)
		{
			// Any type not listed in the switch leaves data null.
			CpChatRoomData data = null;
			switch(room_type)
			{
				case CpChatRoom.Type.Global :
					data = new WorldChatRoomData();
					break;

				case CpChatRoom.Type.Direct :
					data = new DirectChatRoomData();
					break;

				case CpChatRoom.Type.Area :
					data = new AreaCharRoomData();
					break;

				case CpChatRoom.Type.Guild :
					data = new GuildChatRoomData();
					break;

				case CpChatRoom.Type.Party :
					data = new PartyChatRoomData();
					break;
			}
			return data;
		}
	}

	public abstract class CpChatRoomData
	{
		#region Public
		/// <summary>
		/// Type comes from each subclass's GetRoomType override.
		/// </summary>
		public CpChatRoom.Type	Type { get{ return GetRoomType(); } }
		// 前回のスクロール位置
		public float LastScrollPosition = 0;
		public List<string>			RoomIdList		{ get{ return room_id_list_;}}				// 該当するルームID配列
		public List<CpChatMessage>	MessageBufferList {get{ return message_buffer_list_;} }		// チャットバッファ
		public int					MessageBufferCount { get { return message_buffer_list_.Count; } }
		public List<CpChatData>		ChatDataList { get{return chat_data_list_;} }				// チャットリスト
	
		public CpChatRoomData()
		{
			room_id_list_ = new List<string>();
			message_buffer_list_ = new List<CpChatMessage>();
			chat_data_list_ = new List<CpChatData>();
		}
		public abstract CpChatRoom.Type GetRoomType();
		public void	Clear()
		{
			this.room_id_list_.Clear();
			this.message_buffer_list_.Clear();
			this.chat_data_list_.Clear();
		}

		public void AddRoomId(string room_id)
		{
			// Duplicate IDs are ignored, so each ID appears once.
			if(!room_id_list_.Contains(room_id))
			{
				room_id_list_.Add(room_id);
			}
		}

		public void RemoveRoomId(string room_id)
		{
			room_id_list_.Remove(room_id);
			// Once the last ID is removed, the message and chat lists are replaced with new empty
			// ones; references taken earlier from MessageBufferList or ChatDataList still point to
			// the old lists.
			if(room_id_list_.Count == 0)
			{
				message_buffer_list_ = new List<CpChatMessage>();
				chat_data_list_ = new List<CpChatData>();
			}
		}

		/// <summary>
		/// メッセージを追加
		/// </summary>
		public void AddMessage(CpChatMessage message)
		{
			int sameRemarkIndex = message_buffer_list_.FindIndex((CpChatMessage obj) =>
			                                                     {
				// A remark ID of 0 never matches, so such messages are always appended.
				return obj.RemarkId == message.RemarkId && message.RemarkId != 0;
			});
			if(sameRemarkIndex == -1)
			{
				message_buffer_list_.Add(message);
			}
			else
			{
				// A message with the same nonzero remark ID overwrites the earlier one in place
				// and keeps its position.
				message_buffer_list_[sameRemarkIndex] = message;
			}
		}

		public void RemoveMessageTop()
		{
			if(message_buffer_list_.Count > 0) message_buffer_list_.RemoveAt(0);
		}

		/// <summary>
		/// 既読化チェック
		/// </summary>
		public bool IsProcessedCheck(uint remark_id)
		{
			foreach(CpChatData recievedChatData in chat_data_list_)
			{
				// Returns true if any chat entry has a remark ID equal to or above the argument;
				// for example, entries up to 10 make 8 count as processed.
				if(recievedChatData.RemarkId >= remark_id) return true;
			}
			return false;
		}

		/// <summary>
		/// バッジ数量計算
		/// </summary>
		public virtual int GetBadgeCount(long user_id, long chat_system_start_time)
		{
			// Counts buffered messages from other users sent at or after the start time.
			return message_buffer_list_.Count((CpChatMessage arg) =>
			                                  {
			                                  	return arg.RemarkUserId != user_id
			                                  	&& chat_system_start_time <= arg.Unixtime;
			                                  });
		}

		/// <summary>
		/// メッセージが存在するか
		/// </summary>
		public bool IsExistMessage(long messageid)
		{
			// True when at least one chat entry has this remark ID.
			long count = chat_data_list_.Count((CpChatData arg) =>
			                                   {
				return arg.RemarkId == messageid;
			});

			if(count == 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		#endregion

		#region Private
		private List< string > room_id_list_;
		private List< CpChatMessage >	message_buffer_list_;
		private List< CpChatData >		chat_data_list_;
		#endregion
	}
}
