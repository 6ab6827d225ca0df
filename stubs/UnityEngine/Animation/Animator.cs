// Stands in for the Unity engine: Animator, its state and parameter types, controllers and StateMachineBehaviour.
// No state machine runs: the animator keeps its parameters, and the state last played advances with Time at the
// animator's speed over the length of the controller's clip of that name (one second when it has none).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
        public int nameHash { get { return Animator.StringToHash(name); } }
    }

    public struct AnimatorStateInfo
    {
        internal int shortHash, fullHash;
        internal float normalized, len;
        internal bool looping;

        public int fullPathHash { get { return fullHash; } }
        public int shortNameHash { get { return shortHash; } }
        public int nameHash { get { return fullHash; } }
        public float normalizedTime { get { return normalized; } }
        public float length { get { return len; } }
        public bool loop { get { return looping; } }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == fullHash || h == shortHash; }
    }

    public struct AnimatorTransitionInfo
    {
        public int fullPathHash { get; internal set; }
        public int nameHash { get; internal set; }
        public int userNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return Animator.StringToHash(name) == nameHash || Animator.StringToHash(name) == fullPathHash; }
        public bool IsUserName(string name) { return Animator.StringToHash(name) == userNameHash; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public virtual AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<AnimationClip, AnimationClip> overrides_ = new Dictionary<AnimationClip, AnimationClip>();

        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // The base controller's clips, each replaced by its override where one is set.
        public override AnimationClip[] animationClips
        {
            get { return runtimeAnimatorController == null ? new AnimationClip[0] : runtimeAnimatorController.animationClips.Select(c => this[c] ?? c).ToArray(); }
            set { }
        }

        public AnimationClipPair[] clips
        {
            get
            {
                var originals = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0];
                return originals.Select(c => new AnimationClipPair { originalClip = c, overrideClip = this[c] }).ToArray();
            }
        }

        public AnimationClip this[AnimationClip clip]
        {
            get { return clip != null && overrides_.TryGetValue(clip, out var o) ? o : null; }
            set { if (clip == null) return; if (value == null || value == clip) overrides_.Remove(clip); else overrides_[clip] = value; }
        }

        public AnimationClip this[string name]
        {
            get { var c = Original(name); return c != null ? this[c] : null; }
            set { var c = Original(name); if (c != null) this[c] = value; }
        }

        private AnimationClip Original(string name)
        {
            return runtimeAnimatorController == null ? null : runtimeAnimatorController.animationClips.FirstOrDefault(c => c != null && c.name == name);
        }
    }

    public class AnimationClipPair
    {
        public AnimationClip originalClip;
        public AnimationClip overrideClip;
    }

    /// <summary>
    /// Nothing in this animator calls these callbacks, since no state machine runs, while Unity
    /// calls them as states are entered, updated and left.
    /// </summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        private class State { public int hash; public string name; public float start, startNormalized; }

        [NonSerialized] private readonly Dictionary<int, object> values_ = new Dictionary<int, object>();
        [NonSerialized] private readonly Dictionary<int, AnimatorControllerParameter> params_ = new Dictionary<int, AnimatorControllerParameter>();
        [NonSerialized] private readonly Dictionary<int, State> states_ = new Dictionary<int, State>();
        [NonSerialized] private readonly Dictionary<int, float> weights_ = new Dictionary<int, float>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public AnimatorCullingMode cullingMode { get; set; }
        public bool isInitialized { get { return runtimeAnimatorController != null; } }
        /// <summary>
        /// There is always one layer here, named Base Layer, and layer weights are kept but change
        /// nothing. Unity reads layers from the controller and blends each one by its weight.
        /// </summary>
        public int layerCount { get { return 1; } }
        public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : string.Empty; }
        public void SetLayerWeight(int layerIndex, float weight) { weights_[layerIndex] = weight; }

        // The parameters set on this animator.
        public AnimatorControllerParameter[] parameters { get { return params_.Values.ToArray(); } }

        // Unity's hash: the CRC-32 of the name.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        /// <summary>
        /// Setting by name registers a parameter of the setter's type on first use, and the id
        /// overloads store values without registering one. Unity takes parameters from the
        /// controller and warns on a name it lacks.
        /// </summary>
        private void Set(string name, AnimatorControllerParameterType type, object value)
        {
            int id = StringToHash(name);
            if (!params_.ContainsKey(id)) params_[id] = new AnimatorControllerParameter { name = name, type = type };
            values_[id] = value;
        }

        private T Get<T>(int id) { return values_.TryGetValue(id, out var v) && v is T t ? t : default(T); }

        /// <summary>
        /// The trigger stays true until ResetTrigger or Rebind, since no transition consumes it,
        /// while in Unity a trigger resets itself when a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { Set(name, AnimatorControllerParameterType.Trigger, true); }
        public void SetTrigger(int id) { values_[id] = true; }
        public void ResetTrigger(string name) { Set(name, AnimatorControllerParameterType.Trigger, false); }
        public void ResetTrigger(int id) { values_[id] = false; }
        public void SetBool(string name, bool value) { Set(name, AnimatorControllerParameterType.Bool, value); }
        public void SetBool(int id, bool value) { values_[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetInteger(string name, int value) { Set(name, AnimatorControllerParameterType.Int, value); }
        public void SetInteger(int id, int value) { values_[id] = value; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetFloat(string name, float value) { Set(name, AnimatorControllerParameterType.Float, value); }
        public void SetFloat(int id, float value) { values_[id] = value; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Enter(layer, StringToHash(stateName), stateName, normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { Enter(layer, stateNameHash, null, normalizedTime); }
        /// <summary>
        /// The transition duration is ignored, and the state is entered as by Play with no blend,
        /// while Unity fades into the state over that time.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { Play(stateName, layer, normalizedTimeOffset); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { Play(stateHashName, layer, normalizedTimeOffset); }

        private void Enter(int layer, int hash, string name, float normalizedTime)
        {
            if (layer < 0) layer = 0;
            if (name == null)
            {
                var clip = Clips().FirstOrDefault(c => StringToHash(c.name) == hash);
                name = clip != null ? clip.name : null;
            }
            bool restart = !float.IsNegativeInfinity(normalizedTime);
            if (states_.TryGetValue(layer, out var cur) && cur.hash == hash && !restart) return;
            // Any hash is entered, even one that names no clip, while Unity warns and keeps its
            // current state when the state does not exist.
            states_[layer] = new State { hash = hash, name = name, start = Time.time, startNormalized = restart ? normalizedTime : 0f };
        }

        public bool HasState(int layerIndex, int stateID) { return Clips().Any(c => StringToHash(c.name) == stateID); }

        private IEnumerable<AnimationClip> Clips()
        {
            return runtimeAnimatorController != null ? runtimeAnimatorController.animationClips.Where(c => c != null) : Enumerable.Empty<AnimationClip>();
        }

        private AnimationClip ClipOf(State s) { return s.name == null ? null : Clips().FirstOrDefault(c => c.name == s.name); }

        private State StateOf(int layer)
        {
            if (!states_.TryGetValue(layer, out var s)) states_[layer] = s = new State { start = Time.time };
            return s;
        }

        /// <summary>
        /// Elapsed time is scaled by the current speed, so a change of speed rescales the time
        /// already played, while Unity advances each frame at the speed then in force.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = StateOf(layerIndex);
            var clip = ClipOf(s);
            float length = clip != null && clip.length > 0f ? clip.length : 1f;
            return new AnimatorStateInfo
            {
                shortHash = s.hash,
                fullHash = s.name != null ? StringToHash(GetLayerName(layerIndex) + "." + s.name) : s.hash,
                normalized = s.startNormalized + (Time.time - s.start) * speed / length,
                len = length,
                looping = clip != null && clip.wrapMode == WrapMode.Loop,
            };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var clip = ClipOf(StateOf(layerIndex));
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip, weight = 1f } };
        }

        // Nothing blends, so no transition is ever under way.
        public bool IsInTransition(int layerIndex) { return false; }
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return default(AnimatorTransitionInfo); }

        public void Rebind()
        {
            values_.Clear();
            states_.Clear();
        }
    }
}
