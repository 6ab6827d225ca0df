// Stands in for the Unity engine: coroutines and yield instructions, resumed by EngineHost.Frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal float ResumeAt;
        internal int LastStepFrame;
        internal bool Done;
        internal List<Coroutine> Waiters;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// The resume check has no case for this type, so it resumes on the next frame like a plain
    /// null yield, unlike Unity, which resumes it after the next fixed-update step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntil;
                if (!wait) m_WaitUntil = -1f;
                return wait;
            }
        }
        public override void Reset() { m_WaitUntil = -1f; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        static readonly List<AsyncOperation> s_Polled = new List<AsyncOperation>();
        bool m_IsDone;
        Func<bool> m_Poll;
        Action<AsyncOperation> m_Completed;
        public bool isDone { get { if (!m_IsDone && m_Poll != null && m_Poll()) SetDone(); return m_IsDone; } }
        /// <summary>
        /// Progress is only ever 0 or 1 here, while Unity reports values in between as the
        /// operation advances.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }
        internal void SetDone()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            var c = m_Completed; m_Completed = null;
            c?.Invoke(this);
        }
        // Done when poll says so (work on another thread); the frame loop checks it, so completed runs on the main thread.
        internal void DoneWhen(Func<bool> poll) { m_Poll = poll; lock (s_Polled) s_Polled.Add(this); }
        internal static void PollAll()
        {
            AsyncOperation[] ops;
            lock (s_Polled) { ops = s_Polled.ToArray(); }
            foreach (var op in ops) if (op.isDone) lock (s_Polled) s_Polled.Remove(op);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }

    internal static class Coroutines
    {
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { Owner = owner, Routine = routine, MethodName = methodName };
            c.Stack.Push(routine);
            owner.m_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (var c in owner.m_Coroutines.ToArray()) if (which(c)) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.Done = true;
            c.Stack.Clear();
            c.Owner.m_Coroutines.Remove(c);
            var waiters = c.Waiters;
            c.Waiters = null;
            if (waiters != null) foreach (var w in waiters) if (!w.Done && w.Waiting == c) Step(w);
        }

        static void Step(Coroutine c)
        {
            c.LastStepFrame = Time.frameCount;
            while (!c.Done && c.Stack.Count > 0)
            {
                var top = c.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.Done) return;
                if (!moved)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.Stack.Push(nested); continue; }
                if (y is Coroutine other)
                {
                    if (other.Done) continue;
                    (other.Waiters ?? (other.Waiters = new List<Coroutine>())).Add(c);
                }
                c.Waiting = y;
                if (y is WaitForSeconds w) c.ResumeAt = Time.time + w.m_Seconds;
                return;
            }
            if (c.Stack.Count == 0) Finish(c);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object y = c.Waiting;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || c.LastStepFrame >= Time.frameCount) return false;
            if (y is WaitForSeconds) return Time.time >= c.ResumeAt;
            if (y is Coroutine) return false;
            if (y is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (y is AsyncOperation op) return op.isDone;
            return true;
        }

        internal static void Resume(List<MonoBehaviour> behaviours, bool endOfFrame)
        {
            foreach (var mb in behaviours)
            {
                if (mb.m_Coroutines.Count == 0) continue;
                foreach (var c in mb.m_Coroutines.ToArray())
                {
                    if (c.Done || !mb || !Ready(c, endOfFrame)) continue;
                    Step(c);
                }
            }
        }
    }
}
