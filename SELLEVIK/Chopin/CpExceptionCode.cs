namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Result codes of the server's responses (ResponseBase.result); 0 means no error.
	/// </summary>
	public static class CpExceptionCode
	{
		public const int NoException = 0;
	}
}
