namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Lengths of time in seconds.
	/// </summary>
	public static class CpConstants
	{
		public const long SecondsPerMinute = 60;
		public const long SecondsPerHour = 60 * SecondsPerMinute;
		public const long SecondsPerDay = 24 * SecondsPerHour;
	}
}
