/*
 * Implements the Chopin core debug-logger interface with empty method bodies, so every log,
 * warning and error call returns without producing output.
 */
using UnityEngine;

public sealed class CpDebugLogger : SELLEVIK.Chopin.Core.CpIDebugLogger
{
	public CpDebugLogger()
	{
	}

	public void Log(string message)
	{
	}

	public void LogFormat(string format, params object[] args)
	{
	}

	public void LogWarning(string message)
	{
	}

	public void LogWarningFormat(string format, params object[] args)
	{
	}

	public void LogError(string message)
	{
	}

	public void LogErrorFormat(string format, params object[] args)
	{
	}
}
