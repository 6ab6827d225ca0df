namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Result codes of the WebAPI responses (0 is success, as the other clients compare).
	/// </summary>
	public enum CpMessage
	{
		kSuccess = 0,
	}
}
