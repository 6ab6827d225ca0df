namespace SELLEVIK.Chopin.Core
{
	/// <summary>
	/// Debug log through a replaceable CpIDebugLogger; until one is set, messages go to the
	/// engine's Debug log.
	/// </summary>
	public static class CpDebug
	{
		static CpIDebugLogger logger_;

		public static void SetDebugLogger(CpIDebugLogger logger)
		{
			logger_ = logger;
		}

		public static void Log(string message)
		{
			if (logger_ != null) { logger_.Log(message); } else { UnityEngine.Debug.Log(message); }
		}

		public static void LogFormat(string format, params object[] args)
		{
			if (logger_ != null) { logger_.LogFormat(format, args); } else { UnityEngine.Debug.Log(string.Format(format, args)); }
		}

		public static void LogWarning(string message)
		{
			if (logger_ != null) { logger_.LogWarning(message); } else { UnityEngine.Debug.LogWarning(message); }
		}

		public static void LogError(string message)
		{
			if (logger_ != null) { logger_.LogError(message); } else { UnityEngine.Debug.LogError(message); }
		}
	}
}
