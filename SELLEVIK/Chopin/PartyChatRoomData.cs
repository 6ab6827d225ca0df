/*
 * Chat room data for party rooms; ChatRoomDataFactory creates it for CpChatRoom.Type.Party, and
 * CpChatRoomData holds all its lists.
 */
namespace SELLEVIK.Chopin
{
	/// <summary>
	/// パーティチャットルームデータ管理
	/// </summary>
	public class PartyChatRoomData : CpChatRoomData
	{
		#region Public
		public PartyChatRoomData()
		{
		}
		#endregion

		#region Private
		#endregion

		#region implements CpChatRoomData
		public override CpChatRoom.Type GetRoomType()
		{
			return CpChatRoom.Type.Party;
		}
		#endregion
	}
}
