namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Result codes of the client's web API responses (response.result).
	/// </summary>
	public static class CpClientError
	{
		public enum ClientErrorType
		{
			Success = 0,
		}
	}
}
