// Stands in for the Unity engine: Object.Instantiate, copying serialized fields and remapping references inside the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject rootSrc = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (rootSrc == null)
            {
                var copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var pairs = new List<(Component, Component)>();
            var root = CloneTree(rootSrc, map, pairs);
            foreach (var (s, d) in pairs) CopyFields(s, d, map);
            root.name = rootSrc.name + "(Clone)";
            var rt = root.transform;
            var srcT = rootSrc.transform;
            if (parent != null)
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
                foreach (var t in rt.SelfAndDescendants()) t.gameObject.m_Scene = parent.gameObject.m_Scene;
                if (position.HasValue) { rt.position = position.Value; rt.rotation = rotation.Value; }
                else if (worldSpace) { rt.position = srcT.position; rt.rotation = srcT.rotation; }
            }
            else
            {
                rt.m_LocalPosition = position ?? srcT.position;
                rt.m_LocalRotation = rotation ?? srcT.rotation;
            }
            foreach (var t in rt.SelfAndDescendants())
            {
                var g = t.gameObject;
                if (!g.activeInHierarchy) continue;
                foreach (var c in g.m_Components.ToArray()) Lifecycle.OnAdded(c);
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, false);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_IsPlaceholder = src.m_IsPlaceholder;
            go.tag = src.tag;
            go.layer = src.layer;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add((src.transform, go.transform));
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)New(c.GetType());
                go.AttachComponent(nc);
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (var child in src.transform.m_Children)
            {
                var cg = CloneTree(child.gameObject, map, pairs);
                cg.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cg.transform);
            }
            return go;
        }

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        // The fields Unity would serialize: public or [SerializeField], not static, readonly or [NonSerialized]
        // (the engine's own classes keep their state in private fields, so all of theirs count).
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out var r)) return r;
                var l = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        if (t.Assembly == s_Engine || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) l.Add(f);
                    }
                return s_Fields[type] = l.ToArray();
            }
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || depth > 8) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is IDictionary))
            {
                // An object reached twice keeps one shared copy here, so two fields that shared it
                // still share it in the clone; Unity serializes such a plain class inline in each
                // field, so its clone gets separate objects.
                if (map.TryGetValue(v, out var done)) return done;
                var n = New(t);
                map[v] = n;
                foreach (var f in SerializedFields(t)) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
                return n;
            }
            // Any other reference, such as a dictionary or an instance of a class without
            // [Serializable], is handed to the copy as the same object; Unity does not serialize
            // these, so its copy keeps the value its own construction set.
            return v;
        }
    }
}
