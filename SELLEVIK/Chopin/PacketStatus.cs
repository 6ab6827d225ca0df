namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Status in a WebAPI response's result (0 is OK).
	/// </summary>
	public enum PacketStatus
	{
		OK = 0,
	}
}
