// Stands in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent); listeners are kept and invoked.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    /// <summary>
    /// Holds only listeners added in code; Unity's event also keeps persistent listeners set in the
    /// Inspector.
    /// </summary>
    public abstract class UnityEventBase
    {
        // Listeners added at run time are not copied by Instantiate, as in Unity.
        [NonSerialized] protected readonly List<Delegate> listeners = new List<Delegate>();

        protected void Add(Delegate d) { if (d != null) listeners.Add(d); }
        /// <summary>
        /// List.Remove drops only the first equal delegate, so a listener added twice still runs
        /// once after one removal; Unity removes every match.
        /// </summary>
        protected void Remove(Delegate d) { listeners.Remove(d); }
        public void RemoveAllListeners() { listeners.Clear(); }
        // A copy, so a listener may add or remove listeners while the event runs.
        protected Delegate[] Snapshot() { return listeners.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (UnityAction d in Snapshot()) d(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in Snapshot()) d(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> d in Snapshot()) d(arg0, arg1); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> d in Snapshot()) d(arg0, arg1, arg2); }
    }
}
