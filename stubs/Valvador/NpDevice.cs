// Stand-in for the maker's native device plug-ins (clipboard, device info, background task,
// Android account, iOS utility, app launch by URL scheme, launch-URL catcher). This machine has
// none of those devices: each keeps what it is given and answers as a device without the feature.
using System;
using System.Collections.Generic;

namespace Valvador
{
	public static class NpClipBoard
	{
		public static string Text { get; private set; }

		public static void Save(string text)
		{
			Text = text;
		}
	}
}

namespace Valvador.Common
{
	public static class NpDeviceInfo
	{
		static readonly string guid_ = Guid.NewGuid().ToString();

		public static string GetOSVersion()
		{
			return Environment.OSVersion.Version.ToString();
		}

		// One id for the life of the process.
		public static string GetGuid()
		{
			return guid_;
		}
	}
}

namespace Valvador.Account
{
	// No device account.
	public static class NpAccountManagerAndroid
	{
		public static void EnableDebugLog(bool isDebug) {}

		public static bool isSetAccount()
		{
			return false;
		}

		public static string GetAccount()
		{
			return string.Empty;
		}
	}
}

namespace Valvador.IOS
{
	// Called only in iOS builds.
	public static class NpIOSUtility {}
}

namespace Valvador.OpenApp
{
	// No other app to open on this machine.
	public static class NpURL
	{
		public static void OpenAppScheme(string bundleId, string urlScheme) {}
	}
}

namespace Valvador.UrlScheme
{
	// The URL the app was opened with: none, unless Open reports one (the app opened by a link).
	public static class NpUrlScheme
	{
		static Uri url_;

		public static void Open(string url) { url_ = new Uri(url); }

		public static bool IsUrlSchemeAction() { return url_ != null; }

		public static string GetScheme() { return url_ == null ? string.Empty : url_.Scheme; }

		public static string GetHost() { return url_ == null ? string.Empty : url_.Host; }

		public static string GetPath() { return url_ == null ? string.Empty : url_.AbsolutePath; }

		public static Dictionary<string, object> GetQueryParam()
		{
			var query = new Dictionary<string, object>();
			if (url_ != null)
			{
				foreach (var pair in url_.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
				{
					var kv = pair.Split(new[] { '=' }, 2);
					query[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : string.Empty;
				}
			}
			return query;
		}

		public static void Clear() { url_ = null; }
	}
}

// Background time for saving when the app is sent away: the process here is never suspended.
public static class NpBackgroundTaskController
{
	public static void callNative_requestStartBackgroundTask() {}

	public static void callNative_endBackgroundTask() {}
}
