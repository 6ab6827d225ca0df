using UnityEngine;
using Valvador.IOS;


/// <summary>
/// CpIOSUtility
/// </summary>
namespace SELLEVIK.Chopin {
	/// <summary>
	/// Cp IOSUtility.
	/// </summary>
	public static class CpIOSUtility
	{
		/// <summary>
		/// Gets the app bundle identifier.
		/// </summary>
		/// <returns>The app bundle identifier.</returns>
		public static string GetAppBundleIdentifier ()
		{
#if UNITY_EDITOR || !UNITY_IOS
			return string.Empty;
#else
			return NpIOSUtility.GetPackageName();
#endif
		}
		
		/// <summary>
		/// Gets the advertising identifier.
		/// </summary>
		/// <returns>The advertising identifier.</returns>
		public static string GetAdvertisingId ()
		{
#if UNITY_EDITOR || !UNITY_IOS
			return string.Empty;
#else
			return NpIOSUtility.GetIDFAString();
#endif
		}
		
		/// <summary>
		/// Gets the locale.
		/// </summary>
		/// <returns>The locale.</returns>
		public static string GetLocale ()
		{
#if UNITY_EDITOR || !UNITY_IOS
			return string.Empty;
#else
			return NpIOSUtility.GetLocale();
#endif
		}
		
		/// <summary>
		/// Gets the app version name.
		/// </summary>
		/// <returns>The app version name.</returns>
		public static string GetAppVersionName ()
		{
#if UNITY_EDITOR || !UNITY_IOS
			return string.Empty;
#else
			return NpIOSUtility.GetVersion();
#endif
		}
		
		/// <summary>
		/// Gets the strage free space.
		/// </summary>
		/// <returns>The strage free space.</returns>
		public static long GetStrageFreeSpace() {
			// iOSのFileAttributeKey.systemFreeSizeはPrivate扱いなので取得しなかった
			return 0;
		}
		
		/// <summary>
		/// Shows the request review.
		/// </summary>
		public static bool ShowRequestReview (){
#if UNITY_IPHONE && !UNITY_EDITOR
			return NpIOSUtility.ShowRequestReview();
#else
			return false;
#endif
		}

		/// <summary>
		/// iOSのサイズとiPhoneXのサイズを比較して
		/// iPhoneXのSafeAreaを、Androidでも取れるようにセーフエリアのRectを返却する処理
		/// </summary>
		/// <returns>The safe area.</returns>
		public static Rect GetSafeArea()
		{
			Rect safeArea = new Rect( 
				0, 
				0, 
				Screen.width, 
				Screen.height
			);
			
			// iPhoneXだったらセーフエリア値を補正する
			if( Screen.width == CpDefine.iPhoneX_Screen_Width && 
			   	Screen.height == CpDefine.iPhoneX_Screen_Height )
			{
				Vector2 minVec = new Vector2( 
					0, 
					safeArea.size.y * 34f / 812f  
				);

				Vector2 offsetRes = minVec + new Vector2( 
					0, 
					safeArea.size.y * 44f / 812f 
				);

				safeArea.position = safeArea.position + minVec;
				safeArea.size = safeArea.size - offsetRes;
			}

			return safeArea;
		}
	}
}
