// Stands in for the Unity engine: the MonoBehaviour messages (Awake, OnEnable, Start, OnDisable, OnDestroy ...) called by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue(key, out var m)) return m;
                for (var t = type; t != null && t != typeof(object) && m == null; t = t.BaseType)
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length == paramCount && !mi.IsGenericMethodDefinition) { m = mi; break; }
                s_Methods[key] = m;
                return m;
            }
        }

        internal static bool Has(Object target, string name) { return FindMethod(target.GetType(), name, 0) != null; }

        internal static void Call(Object target, string name)
        {
            var m = FindMethod(target.GetType(), name, 0);
            if (m == null) return;
            object r;
            try { r = m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return; }
            if (r is IEnumerator e2 && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e2);
        }

        internal static bool CallWithArg(MonoBehaviour target, string name, object arg)
        {
            var m = FindMethod(target.GetType(), name, 1);
            object[] args = { arg };
            if (m == null) { m = FindMethod(target.GetType(), name, 0); args = null; }
            if (m == null) return false;
            try
            {
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target.gameObject.activeInHierarchy) target.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.m_Awoken) return;
            mb.m_Awoken = true;
            Call(mb, "Awake");
        }

        static void Enable(MonoBehaviour mb)
        {
            if (mb.m_OnEnableCalled || mb.m_Destroyed) return;
            mb.m_OnEnableCalled = true;
            Call(mb, "OnEnable");
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            Call(mb, "OnDisable");
        }

        // A component just added (AddComponent or Instantiate): Awake and OnEnable when its object is active.
        internal static void OnAdded(Component c)
        {
            if (!(c is MonoBehaviour mb) || !c.gameObject.activeInHierarchy) return;
            Wake(mb);
            if (mb.m_Enabled && mb.gameObject.activeInHierarchy && !mb.m_Destroyed) Enable(mb);
        }

        internal static Dictionary<GameObject, bool> SnapshotActive(GameObject go)
        {
            var d = new Dictionary<GameObject, bool>();
            foreach (var t in go.transform.SelfAndDescendants()) d[t.gameObject] = t.gameObject.activeInHierarchy;
            return d;
        }

        internal static void ApplyActivationChange(GameObject go, Dictionary<GameObject, bool> before)
        {
            foreach (var t in go.transform.SelfAndDescendants())
            {
                var g = t.gameObject;
                if (g.m_Destroyed) continue;
                bool was = before != null && before.TryGetValue(g, out var w) && w, now = g.activeInHierarchy;
                if (was == now) continue;
                foreach (var c in g.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                    if (now)
                    {
                        Wake(mb);
                        if (mb.m_Enabled && g.activeInHierarchy) Enable(mb);
                    }
                    else
                    {
                        Disable(mb);
                        mb.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool was)
        {
            if (!(b is MonoBehaviour mb)) return;
            bool now = mb.isActiveAndEnabled;
            if (!was && now) { Wake(mb); Enable(mb); }
            else if (was && !now) Disable(mb);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is Transform) { c.gameObject?.DestroyNow(); return; }
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                if (mb.m_Awoken) Call(mb, "OnDestroy");
                mb.StopAllCoroutines();
                mb.m_Invokes.Clear();
            }
            c.m_Destroyed = true;
            c.gameObject?.m_Components.Remove(c);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            var all = new List<Transform>(go.transform.SelfAndDescendants());
            foreach (var t in all)
                foreach (var c in t.gameObject.m_Components.ToArray())
                    if (c is MonoBehaviour mb) Disable(mb);
            foreach (var t in all)
                foreach (var c in t.gameObject.m_Components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        if (mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnDestroy");
                        mb.StopAllCoroutines();
                        mb.m_Invokes.Clear();
                    }
            var p = go.transform.m_Parent;
            if (p != null) { p.m_Children.Remove(go.transform); go.transform.m_Parent = null; }
            foreach (var t in all)
            {
                var g = t.gameObject;
                foreach (var c in g.m_Components) c.m_Destroyed = true;
                g.m_Destroyed = true;
                GameObject.s_All.Remove(g);
            }
        }
    }
}
