/*
 * Chat room data for the area room type; ChatRoomDataFactory creates it for CpChatRoom.Type.Area,
 * and CpChatRoomData holds all its lists.
 */
namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 周辺チャットルームデータ管理
	/// </summary>
	public class AreaCharRoomData : CpChatRoomData
	{
		#region Public
		public AreaCharRoomData()
		{
		}
		#endregion

		#region Private
		#endregion

		#region implements CpChatRoomData
		public override CpChatRoom.Type GetRoomType()
		{
			return CpChatRoom.Type.Area;
		}
		#endregion
	}

}
