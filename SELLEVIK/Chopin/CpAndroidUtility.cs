/// <summary>
/// Cp android utility.
/// </summary>
using UnityEngine;
using Valvador.Common;

/// <summary>
/// CpAndroidUtility
/// </summary>
namespace SELLEVIK.Chopin {
/// <summary>
/// Cp android utility.
/// </summary>
public static class CpAndroidUtility
{
	/// <summary>
	/// Gets the locale.
	/// </summary>
	/// <returns>The locale.</returns>
	public static string GetLocale ()
	{
		return GetUtility ().CallStatic<string>("GetLocale");			
	}

	/// <summary>
	/// Gets the app package name.
	/// </summary>
	/// <returns>The app package name.</returns>
	public static string GetAppPackageName ()
	{
#if UNITY_EDITOR
		return string.Empty;
#else
		return GetPackageInfo ().Get<string>("packageName");
#endif
	}
	
	/// <summary>
	/// Gets the app version name.
	/// </summary>
	/// <returns>The app version name.</returns>
	public static string GetAppVersionName ()
	{
#if UNITY_EDITOR
		return string.Empty;
#else
		return GetPackageInfo ().Get<string>("versionName");
#endif
	}

	/// <summary>
	/// Gets the advertising identifier.
	/// </summary>
	/// <returns>The advertising identifier.</returns>
	public static string GetAdvertisingId ()
	{
		return NpDeviceInfo.GetGuid();
	}
	
	/// <summary>
	/// Gets the strage free space.
	/// </summary>
	/// <returns>The strage free space.</returns>
	/// <param name="path">Path.</param>
	public static long GetStrageFreeSpace( string path ) {
		return GetUtility().CallStatic<long>( "GetStrageFreeSpace", new object[]{ path } );
	}

#region Tools
	private static AndroidJavaObject GetUtility ()
	{
		return new AndroidJavaObject ("sellevik.chopin.CpUtility");
	}
	
	private static AndroidJavaObject GetCurrentActivity ()
	{
		AndroidJavaClass player = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		return player.GetStatic<AndroidJavaObject> ("currentActivity");
	}
	
	private static AndroidJavaObject GetPackageInfo ()
	{
		return GetUtility ().CallStatic<AndroidJavaObject> ("GetPackageInfo", new object[]{GetCurrentActivity()});
	}
#endregion Tools

}
}
