/*
 * Chat room data for the global room type; ChatRoomDataFactory creates it for
 * CpChatRoom.Type.Global, and CpChatRoomData holds all its lists.
 */
namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ワールドチャットルームデータ管理
	/// </summary>
	public class WorldChatRoomData : CpChatRoomData
	{
		#region Public
		public WorldChatRoomData()
		{
		}
		#endregion

		#region Private
		#endregion

		#region implements CpChatRoomData
		public override CpChatRoom.Type GetRoomType()
		{
			return CpChatRoom.Type.Global;
		}
		#endregion
	}
}
