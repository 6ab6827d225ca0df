namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Chat room kinds as the int room_type the chat listeners receive (the values of CpChatRoom.Type).
	/// </summary>
	public enum CpChatRoomType
	{
		INVALID = 0,
		GLOBAL = 1,
		PARTY = 2,
		DIRECT = 3,
		AREA = 4,
		GUILD = 5,
	}
}
