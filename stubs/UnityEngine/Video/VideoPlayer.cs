// Stands in for the Unity engine: UnityEngine.Video. Nothing is decoded: a player keeps its settings, is prepared at
// once, and a video of no frames reaches its end as soon as it plays.
namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
    public enum VideoAspectRatio { NoScaling = 0, FitVertically = 1, FitHorizontally = 2, FitInside = 3, FitOutside = 4, Stretch = 5 }
    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2 }

    public sealed class VideoClip : Object { }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;

        [System.NonSerialized] private readonly System.Collections.Generic.Dictionary<ushort, AudioSource> targets_ = new System.Collections.Generic.Dictionary<ushort, AudioSource>();
        [System.NonSerialized] private readonly System.Collections.Generic.HashSet<ushort> enabledTracks_ = new System.Collections.Generic.HashSet<ushort>();

        public VideoSource source { get; set; }
        public string url { get; set; }
        public VideoClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public VideoRenderMode renderMode { get; set; }
        public VideoAspectRatio aspectRatio { get; set; }
        public Camera targetCamera { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public ushort controlledAudioTrackCount { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }

        public void EnableAudioTrack(ushort trackIndex, bool enabled) { if (enabled) enabledTracks_.Add(trackIndex); else enabledTracks_.Remove(trackIndex); }
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { if (source == null) targets_.Remove(trackIndex); else targets_[trackIndex] = source; }

        /// <summary>
        /// Prepare completes at once here: prepareCompleted is raised before Prepare returns,
        /// whereas Unity prepares asynchronously and raises the event later.
        /// </summary>
        public void Prepare()
        {
            if (source == VideoSource.Url ? string.IsNullOrEmpty(url) : clip == null)
            {
                errorReceived?.Invoke(this, "No video to play.");
                return;
            }
            isPrepared = true;
            prepareCompleted?.Invoke(this);
        }

        public void Play()
        {
            if (!isPrepared) Prepare();
            if (!isPrepared) return;
            isPlaying = true;
            // Unlike Unity, playback takes no time. loopPointReached fires inside Play, and a
            // player that isn't looping is no longer playing when Play returns.
            loopPointReached?.Invoke(this);
            if (!isLooping) isPlaying = false;
        }

        public void Stop() { isPlaying = false; isPrepared = false; }
    }
}
