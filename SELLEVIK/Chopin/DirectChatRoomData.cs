/*
 * Chat room data for direct rooms. Besides the base badge count, it has an overload that also
 * counts the user's own system remarks and only counts messages newer than a last-received time.
 */
namespace SELLEVIK.Chopin
{
	using System.Linq;

	/// <summary>
	/// ダイレクトチャットルームデータ管理
	/// </summary>
	public class DirectChatRoomData : CpChatRoomData
	{
		#region Public
		public DirectChatRoomData()
		{
		}

		public int GetBadgeCount(long user_id, long chat_system_start_time, long last_recieved_time)
		{
			// This is an overload, not an override. A message counts if it is from someone else or
			// is a system remark, is at or after the start time, and is strictly newer than
			// last_recieved_time.
			return MessageBufferList.Count((CpChatMessage arg) =>
			(arg.RemarkUserId != user_id || arg.IsSystemRemark)
				&& chat_system_start_time <= arg.Unixtime
				&& last_recieved_time < arg.Unixtime);
		}
		#endregion

		#region Private
		#endregion

		#region implements CpChatRoomData
		public override CpChatRoom.Type GetRoomType()
		{
			return CpChatRoom.Type.Direct;
		}
		#endregion
	}
}
