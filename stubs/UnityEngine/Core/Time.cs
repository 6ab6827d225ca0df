// Stands in for the Unity engine: Time, advanced by EngineHost.Frame.
namespace UnityEngine
{
    /// <summary>
    /// Holds a clock that Advance moves on by one frame's unscaled dt and Reset zeroes. Unlike
    /// Unity, smoothDeltaTime and fixedTime simply return deltaTime and time, and Advance does not
    /// clamp dt to maximumDeltaTime.
    /// </summary>
    public static class Time
    {
        internal static float s_Time, s_UnscaledTime, s_DeltaTime, s_UnscaledDeltaTime, s_Realtime;
        internal static int s_FrameCount;
        public static float time { get { return s_Time; } }
        public static float unscaledTime { get { return s_UnscaledTime; } }
        public static float timeSinceLevelLoad { get { return s_Time - levelLoadTime; } }
        internal static float levelLoadTime;
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float smoothDeltaTime { get { return s_DeltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return s_Time; } }
        public static float fixedUnscaledTime { get { return s_UnscaledTime; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return s_FrameCount; } }
        public static float realtimeSinceStartup { get { return s_Realtime; } }
        public static int captureFramerate { get; set; }

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_DeltaTime = s_UnscaledDeltaTime = s_Realtime = levelLoadTime = 0f;
            s_FrameCount = 0;
            timeScale = 1f;
        }
        internal static void Advance(float dt)
        {
            s_UnscaledDeltaTime = dt;
            s_DeltaTime = dt * timeScale;
            s_UnscaledTime += dt;
            s_Time += s_DeltaTime;
            s_Realtime += dt;
            s_FrameCount++;
        }
    }
}
