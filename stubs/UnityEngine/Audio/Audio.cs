// Stands in for the Unity engine: audio (AudioSource, AudioClip, AudioListener, UnityEngine.Audio mixer types).
// No sound is made; a source plays its clip for the clip's length as Time advances.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        private float started_;
        private bool playing_;

        public AudioClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            get
            {
                if (playing_ && !loop && (clip == null || Time.time - started_ >= clip.length)) playing_ = false;
                return playing_;
            }
        }

        public void Play() { started_ = Time.time; playing_ = true; }
        public void Stop() { playing_ = false; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }
}
