using UnityEngine;

/// <summary>
/// SmartBeatを使用するためのロジックを記述したスクリプト
/// </summary>
namespace SmartBeat {
public class SmartBeatBehaviour : MonoBehaviour
{
	// 引き渡されたSmartBeatのAPPKEY
	#if UNITY_ANDROID
	private const string APP_KEY = "YOUR_SMARTBEAT_APP_KEY";
	#else
	private const string APP_KEY = "YOUR_SMARTBEAT_APP_KEY";
	#endif
	#pragma warning disable 0618
	void Awake() {
		SmartBeat.init(APP_KEY, enabled());
		init();
		#if UNITY_ANDROID
		#elif UNITY_IOS
		SmartBeat.setAppLuncher();
		#endif
		#if UNITY_IOS
		DontDestroyOnLoad(gameObject);
		#endif
	}
	#pragma warning disable 0618
	private void init()
	{
		//ログ出力
        SmartBeat.enableLog ();
	}

	private bool enabled()
	{
		// 測定したいかどうか
		bool isEnable = true;
		return isEnable;
	}

	void OnApplicationPause (bool pauseStatus)
	{
		SmartBeat.onPause(pauseStatus);
	}
}
}
