// Stands in for the Unity engine: the player loop. The start and the tests drive it frame by frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        sealed class PendingDestroy { public Object Target; public float Due; }
        static readonly List<PendingDestroy> s_Pending = new List<PendingDestroy>();
        static readonly List<Action> s_ResetHooks = new List<Action>();

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_Pending.Add(new PendingDestroy { Target = obj, Due = Time.time + Math.Max(0f, delay) });
        }

        internal static void OnReset(Action hook) { s_ResetHooks.Add(hook); }

        static List<MonoBehaviour> Behaviours()
        {
            var l = new List<MonoBehaviour>();
            foreach (var go in GameObject.s_All.ToArray())
                foreach (var c in go.m_Components)
                    if (c is MonoBehaviour mb && !mb.m_Destroyed) l.Add(mb);
            return l;
        }

        static void ForActive(List<MonoBehaviour> list, string message, bool requireStarted)
        {
            foreach (var mb in list)
                if (mb && mb.isActiveAndEnabled && (!requireStarted || mb.m_Started)) Lifecycle.Call(mb, message);
        }

        /// <summary>Runs one frame: Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines, then pending Destroys.</summary>
        public static void Frame(float deltaTime = 1f / 30f)
        {
            Time.Advance(deltaTime);
            AsyncOperation.PollAll();
            var list = Behaviours();
            foreach (var mb in list)
            {
                if (!mb || mb.m_Started || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                Lifecycle.Call(mb, "Start");
            }
            // FixedUpdate runs exactly once per frame here, whatever deltaTime is, while Unity
            // runs it zero or more times per frame according to Time.fixedDeltaTime.
            ForActive(list, "FixedUpdate", true);
            ForActive(list, "Update", true);
            RunInvokes();
            Coroutines.Resume(Behaviours(), false);
            ForActive(list, "LateUpdate", true);
            Coroutines.Resume(Behaviours(), true);
            RunPendingDestroys();
        }

        public static void RunFrames(int n, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < n; i++) Frame(deltaTime);
        }

        static void RunInvokes()
        {
            foreach (var mb in Behaviours())
            {
                if (mb.m_Invokes.Count == 0) continue;
                foreach (var e in mb.m_Invokes.ToArray())
                {
                    if (e.Due > Time.time || !mb.m_Invokes.Contains(e)) continue;
                    if (e.Rate > 0f) e.Due += e.Rate; else mb.m_Invokes.Remove(e);
                    var m = Lifecycle.FindMethod(mb.GetType(), e.Method, 0);
                    if (m == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + e.Method + " couldn't be called."); continue; }
                    Lifecycle.Call(mb, e.Method);
                    if (!mb) break;
                }
            }
        }

        static void RunPendingDestroys()
        {
            foreach (var p in s_Pending.ToArray())
            {
                if (p.Due > Time.time) continue;
                s_Pending.Remove(p);
                if (p.Target) p.Target.DestroyNow();
            }
        }

        /// <summary>For tests: destroys every object at once, clears registered assets, PlayerPrefs in memory and the active scene, and sets Time back to 0.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.s_All.ToArray())
                if (go && go.transform.m_Parent == null) go.DestroyNow();
            GameObject.s_All.Clear();
            s_Pending.Clear();
            foreach (var h in s_ResetHooks) h();
            Time.Reset();
        }

        /// <summary>Calls every static method marked [RuntimeInitializeOnLoadMethod] in the assembly (BeforeSceneLoad ones first).</summary>
        public static void RunInitializeOnLoadMethods(Assembly assembly)
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
            var found = new List<(int, MethodInfo)>();
            foreach (var t in types)
                foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (a == null) continue;
                    // Every load type other than AfterSceneLoad shares order 0 here, so
                    // SubsystemRegistration, AfterAssembliesLoaded and BeforeSplashScreen methods
                    // run mixed in with BeforeSceneLoad ones, while Unity runs those stages one
                    // after another before BeforeSceneLoad.
                    int order = a.loadType == RuntimeInitializeLoadType.AfterSceneLoad ? 1 : 0;
                    found.Add((order, m));
                }
            foreach (var f in System.Linq.Enumerable.OrderBy(found, f => f.Item1)) f.Item2.Invoke(null, null);
        }
    }
}
