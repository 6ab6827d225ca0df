// Stand-in for the SmartBeat crash reporting SDK. There is no report server here: it keeps what it
// is told (key, user, log switch, pause state) and sends nothing.
namespace SmartBeat
{
	public static class SmartBeat
	{
		public static string AppKey { get; private set; }
		public static bool Enabled { get; private set; }
		public static bool LogEnabled { get; private set; }
		public static bool Paused { get; private set; }
		public static string UserId { get; private set; }

		public static void init(string appKey, bool enabled)
		{
			AppKey = appKey;
			Enabled = enabled;
		}

		public static void enableLog() { LogEnabled = true; }

		public static void onPause(bool pause) { Paused = pause; }

		public static void setUserId(string userId) { UserId = userId; }
	}
}
