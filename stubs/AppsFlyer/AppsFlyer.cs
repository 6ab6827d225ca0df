// Stand-in for the AppsFlyer install tracking SDK. There is no tracking server here: it keeps its
// settings and the events it is given, and sends nothing.
using System;
using System.Collections.Generic;

public static class AppsFlyer
{
	static readonly string id_ = Guid.NewGuid().ToString();

	public static string AppsFlyerKey { get; private set; }
	public static string AppId { get; private set; }
	public static string CustomerUserId { get; private set; }
	public static bool IsDebug { get; private set; }
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public static void setAppsFlyerKey(string key) { AppsFlyerKey = key; }
	public static void setAppID(string appId) { AppId = appId; }
	public static void setCustomerUserID(string userId) { CustomerUserId = userId; }
	public static void setIsDebug(bool isDebug) { IsDebug = isDebug; }

	// The id of this install, made once a process.
	public static string getAppsFlyerId() { return id_; }

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, eventValues));
	}
}
