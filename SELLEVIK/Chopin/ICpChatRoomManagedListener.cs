namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Told by CpChatClientFsm when a room it was asked to create, join or leave is done.
	/// </summary>
	public interface ICpChatRoomManagedListener
	{
		void OnCreatedRoom(bool state, string room_id);
		void OnJoinedRoom(bool state);
		void OnLeavedRoom(bool state);
	}
}
