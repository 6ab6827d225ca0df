using System.Diagnostics;

namespace SELLEVIK.Chopin.Core
{
	/// <summary>
	/// Measures the time between BeginProfile and EndProfile; ElapseTimeMilli holds the last span.
	/// </summary>
	public static class CpProfiler
	{
		static readonly Stopwatch stopwatch_ = new Stopwatch();

		public static long ElapseTimeMilli { get; private set; }

		public static void BeginProfile()
		{
			stopwatch_.Restart();
		}

		public static void EndProfile()
		{
			stopwatch_.Stop();
			ElapseTimeMilli = stopwatch_.ElapsedMilliseconds;
		}
	}
}
