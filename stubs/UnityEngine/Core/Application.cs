// Stands in for the Unity engine: Application (data paths under the system temp folder, or CHOPIN_DATA_PATH).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { Japanese = 22, English = 10, Korean = 23, Chinese = 6, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
    public enum ApplicationInstallMode { Unknown, Store, DeveloperBuild, Adhoc, Enterprise, Editor }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;
        public static event Action lowMemory;
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        static string Root
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("CHOPIN_DATA_PATH");
                return string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "chopin-data") : env;
            }
        }
        static string Dir(string name) { string p = Path.Combine(Root, name); Directory.CreateDirectory(p); return p; }
        public static string persistentDataPath { get { return Dir("persistent"); } }
        public static string temporaryCachePath { get { return Dir("cache"); } }
        public static string dataPath { get { return Dir("data"); } }
        public static string streamingAssetsPath { get { return Dir("StreamingAssets"); } }

        // The headless player answers as the editor would; a test may set another platform.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; } }
        /// <summary>
        /// isPlaying answers true at all times here, unlike Unity, whose editor answers false
        /// outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isFocused { get { return true; } }
        public static string version { get; set; } = "1.0.0";
        public static string unityVersion { get { return "2017.4.0f1"; } }
        public static string identifier { get; set; } = "com.example.chopin";
        public static string bundleIdentifier { get { return identifier; } }
        public static string productName { get; set; } = "Chopin";
        public static string companyName { get; set; } = "";
        public static string cloudProjectId { get { return ""; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static ApplicationInstallMode installMode { get { return ApplicationInstallMode.DeveloperBuild; } }
        internal static bool isQuitting { get; private set; }
        public static string absoluteURL { get { return ""; } }
        public static string lastOpenedURL { get; private set; }

        public static void Quit() { Quit(0); }
        /// <summary>
        /// Here the exit code is ignored and the process keeps running after the quitting event,
        /// while a Unity player would end and Unity's editor ignores the call.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (wantsToQuit != null) foreach (Func<bool> f in wantsToQuit.GetInvocationList()) if (!f()) return;
            isQuitting = true;
            PlayerPrefs.Save();
            quitting?.Invoke();
        }
        /// <summary>
        /// Nothing is opened; the URL is only kept in lastOpenedURL and logged.
        /// </summary>
        public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL: " + url); }
        /// <summary>
        /// Every scene name or index answers true here, unlike Unity, which answers false for a
        /// scene that is not in the build.
        /// </summary>
        public static bool CanStreamedLevelBeLoaded(string levelName) { return true; }
        public static bool CanStreamedLevelBeLoaded(int levelIndex) { return true; }
        // No advertising identifier on this device: false, and the callback is not called (as in Unity's editor).
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod) { return false; }
    }
}
