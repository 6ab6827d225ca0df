namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Result of a server response; 0 is success.
	/// </summary>
	public enum ResultCode
	{
		RESULT_OK = 0,
	}
}
