/*
 * Chat room data for guild rooms; ChatRoomDataFactory creates it for CpChatRoom.Type.Guild, and
 * CpChatRoomData holds all its lists.
 */
namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ギルドチャットルームデータ管理
	/// </summary>
	public class GuildChatRoomData : CpChatRoomData
	{
		#region Public
		public GuildChatRoomData()
		{
		}
		#endregion

		#region Private
		#endregion

		#region implements CpChatRoomData
		public override CpChatRoom.Type GetRoomType()
		{
			return CpChatRoom.Type.Guild;
		}
		#endregion
	}
}
