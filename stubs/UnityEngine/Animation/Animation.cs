// Stands in for the Unity engine: legacy Animation, AnimationClip, AnimationState, AnimationCurve and Keyframe.
// Nothing is sampled onto objects; a playing state runs for its clip's length as Time advances, and a curve
// evaluates with Unity's Hermite interpolation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    [Serializable]
    public class AnimationState
    {
        internal float started;
        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public bool enabled { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
    }

    public sealed class Animation : Behaviour, System.Collections.IEnumerable
    {
        private readonly List<AnimationState> states_ = new List<AnimationState>();
        private float last_ = float.NaN;

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name] { get { return states_.FirstOrDefault(s => s.name == name); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            var s = this[newName];
            if (s == null) states_.Add(s = new AnimationState { name = newName });
            s.clip = clip;
            s.wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public AnimationClip GetClip(string name) { var s = this[name]; return s != null ? s.clip : null; }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string animation)
        {
            var s = this[animation];
            if (s == null && clip != null && clip.name == animation) AddClip(clip, animation);
            s = this[animation];
            if (s == null) return false;
            foreach (var o in states_) o.enabled = false;
            s.enabled = true;
            s.started = Time.time;
            return true;
        }

        /// <summary>
        /// This plays the animation at once, stopping the others, and returns the state itself.
        /// Unity's PlayQueued waits for the current animations to finish and returns a new copy of
        /// the state.
        /// </summary>
        public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }

        public void Stop() { foreach (var s in states_) s.enabled = false; }
        public void Stop(string name) { var s = this[name]; if (s != null) s.enabled = false; }

        // A state plays until its clip's length has run at its speed, unless it loops.
        public bool IsPlaying(string name)
        {
            var s = this[name];
            if (s == null || !s.enabled) return false;
            var wm = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
            if (wm == WrapMode.Loop || wm == WrapMode.PingPong || wm == WrapMode.ClampForever) return true;
            if ((Time.time - s.started) * s.speed < s.length) return true;
            s.enabled = false;
            return false;
        }

        public bool isPlaying { get { return states_.ToArray().Any(s => IsPlaying(s.name)); } }

        /// <summary>
        /// This does nothing here, while Unity's Sample writes the current animation state onto the
        /// object's properties.
        /// </summary>
        public void Sample() { }

        public System.Collections.IEnumerator GetEnumerator() { return states_.GetEnumerator(); }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] keys_;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys { get { return (Keyframe[])keys_.Clone(); } set { keys_ = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToArray(); } }
        public int length { get { return keys_.Length; } }
        public Keyframe this[int index] { get { return keys_[index]; } }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        // Clamped at both ends; between two keys the cubic Hermite of their values and tangents.
        public float Evaluate(float time)
        {
            if (keys_.Length == 0) return 0f;
            if (time <= keys_[0].time) return keys_[0].value;
            var last = keys_[keys_.Length - 1];
            if (time >= last.time) return last.value;
            int i = 1;
            while (keys_[i].time < time) i++;
            Keyframe a = keys_[i - 1], b = keys_[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                 + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }
}
