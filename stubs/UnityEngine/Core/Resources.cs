// Stands in for the Unity engine: Resources, loading what the start registers; anything else is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>(StringComparer.Ordinal);
        static readonly Dictionary<(string, Type), Object> s_Placeholders = new Dictionary<(string, Type), Object>();

        static Resources() { EngineHost.OnReset(() => { s_Assets.Clear(); s_Placeholders.Clear(); }); }

        static string Key(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

        /// <summary>Registers an asset for Resources.Load. A GameObject becomes a prefab: out of the scene, no lifecycle of its own.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) Placeholders.MakeAsset(go);
            else if (asset is Component c) Placeholders.MakeAsset(c.gameObject);
            s_Assets[Key(path)] = asset;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == null) systemTypeInstance = typeof(Object);
            string key = Key(path);
            if (s_Assets.TryGetValue(key, out var a) && a)
            {
                if (systemTypeInstance.IsInstanceOfType(a)) return a;
                var go = a as GameObject ?? (a as Component)?.gameObject;
                if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
                if (go != null && systemTypeInstance == typeof(GameObject)) return go;
                return null;
            }
            // Unity returns null for a path with no asset. This stub instead builds a placeholder,
            // keeps it per path and type, and builds a new one if the kept one has been destroyed.
            if (!s_Placeholders.TryGetValue((key, systemTypeInstance), out var p) || !p)
                s_Placeholders[(key, systemTypeInstance)] = p = Placeholders.Create(key, systemTypeInstance);
            return p;
        }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The request is done at once with the asset already loaded, unlike Unity, whose
            // LoadAsync loads in the background and may finish frames later.
            var r = new ResourceRequest { m_Asset = Load(path, type) };
            r.SetDone();
            return r;
        }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string key = Key(path);
            var l = new List<Object>();
            foreach (var kv in s_Assets)
            {
                if (!(kv.Key == key || key.Length == 0 || kv.Key.StartsWith(key + "/", StringComparison.Ordinal))) continue;
                var o = Load(kv.Key, systemTypeInstance);
                if (o != null && !l.Contains(o)) l.Add(o);
            }
            return l.ToArray();
        }
        public static T GetBuiltinResource<T>(string path) where T : Object { return Load<T>(path); }
        public static Object GetBuiltinResource(Type type, string path) { return Load(path, type); }
        /// <summary>
        /// Does nothing in this stub, whereas Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        /// <summary>
        /// Returns an operation that is already done and unloads nothing, whereas Unity frees
        /// assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.SetDone();
            return op;
        }
        /// <summary>
        /// Forwards to Object.FindObjectsOfType, whereas Unity's FindObjectsOfTypeAll also returns
        /// assets and inactive objects.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Object.FindObjectsOfType<T>(); }
        public static Object[] FindObjectsOfTypeAll(Type type) { return Object.FindObjectsOfType(type); }
    }

    internal static class Placeholders
    {
        internal static void MakeAsset(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants())
            {
                t.gameObject.m_IsAsset = true;
                GameObject.s_All.Remove(t.gameObject);
            }
            go.transform.m_Parent?.m_Children.Remove(go.transform);
            go.transform.m_Parent = null;
        }

        internal static Object Create(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, true) { m_IsPlaceholder = true };
                if (type == typeof(Object) || type == typeof(GameObject)) return go;
                if (type.IsAbstract || type.IsInterface) return null;
                return AddBlank(go, type);
            }
            if (type.IsAbstract) return null;
            var o = (Object)Cloner.New(type);
            o.name = name;
            return o;
        }

        // Adds a blank component whose serialized engine-object fields are blank objects of their field's type.
        internal static Component AddBlank(GameObject go, Type type) { return AddBlank(go, type, 0); }
        static Component AddBlank(GameObject go, Type type, int depth)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            var c = (Component)Cloner.New(type);
            go.AttachComponent(c);
            Fill(c, go, depth);
            // A button made in the editor draws with the Image beside it.
            if (c is UI.Selectable s && s.targetGraphic == null) s.targetGraphic = (UI.Graphic)go.GetComponent(typeof(UI.Image));
            Lifecycle.OnAdded(c);
            return c;
        }

        static readonly Dictionary<Type, Dictionary<FieldInfo, Type>> s_Casts = new Dictionary<Type, Dictionary<FieldInfo, Type>>();

        // The subclass the holder's code casts a reference to (ldfld f, then isinst or castclass): what the prefab held there.
        static Type CastType(Type host, FieldInfo f)
        {
            lock (s_Casts)
            {
                if (s_Casts.TryGetValue(host, out var casts)) return casts.TryGetValue(f, out var known) ? known : null;
                s_Casts[host] = casts = new Dictionary<FieldInfo, Type>();
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (var t = host; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                    foreach (var m in t.GetMethods(all))
                    {
                        var il = m.GetMethodBody()?.GetILAsByteArray();
                        for (int i = 0; il != null && i + 10 <= il.Length; i++)
                        {
                            if (il[i] != 0x7B || (il[i + 5] != 0x74 && il[i + 5] != 0x75)) continue;
                            try
                            {
                                var field = t.Module.ResolveField(BitConverter.ToInt32(il, i + 1));
                                var cast = t.Module.ResolveType(BitConverter.ToInt32(il, i + 6));
                                if (field.FieldType != cast && field.FieldType.IsAssignableFrom(cast) && !cast.IsAbstract) casts[field] = cast;
                            }
                            catch (Exception) { }
                        }
                    }
                return casts.TryGetValue(f, out var c) ? c : null;
            }
        }

        static void Fill(object target, GameObject host, int depth)
        {
            foreach (var f in Cloner.SerializedFields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
                var ft = CastType(target.GetType(), f) ?? f.FieldType;
                var v = f.GetValue(target);
                // A serializable class of the game's is serialized inline: its references are blanks too.
                if (v != null && !(v is Object) && !(v is Delegate) && v.GetType().IsSerializable && v.GetType().Assembly == f.DeclaringType.Assembly && depth < 2)
                {
                    Fill(v, host, depth + 1);
                    continue;
                }
                if (v != null && !(v is Object o && !o)) continue;
                object blank = null;
                if (ft == typeof(string)) blank = "";
                else if (ft.IsArray && ft.GetArrayRank() == 1) blank = Array.CreateInstance(ft.GetElementType(), 0); // Unity serializes no other arrays
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) blank = Activator.CreateInstance(ft);
                else if (typeof(Object).IsAssignableFrom(ft) && !ft.IsInstanceOfType(target)) blank = BlankObject(ft, f.Name, host, depth);
                if (blank != null) f.SetValue(target, blank);
            }
        }

        static readonly Regex s_PrefabName = new Regex("prefab|base_?$", RegexOptions.IgnoreCase);

        internal static GameObject BlankChild(string name, GameObject host)
        {
            var child = new GameObject(name, host.m_IsAsset) { m_IsPlaceholder = true, m_Scene = host.m_Scene };
            child.transform.m_Parent = host.transform;
            host.transform.m_Children.Add(child.transform);
            return child;
        }

        static Object BlankObject(Type ft, string name, GameObject host, int depth)
        {
            if (depth > 2) return null;
            if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
            {
                if (ft.IsAbstract && ft != typeof(Component)) return null;
                // A reference named as a prefab (…prefab…, …base) is another prefab: an asset of its own, out of the
                // scene, whose Awake waits for Instantiate. Any other reference is a child of the object holding it.
                bool prefab = s_PrefabName.IsMatch(name);
                var child = prefab ? new GameObject(name, true) { m_IsPlaceholder = true } : BlankChild(name, host);
                if (ft == typeof(GameObject)) return child;
                if (ft == typeof(Component) || typeof(Transform).IsAssignableFrom(ft)) return child.transform;
                return AddBlank(child, ft, prefab ? 0 : depth + 1);
            }
            if (ft.IsAbstract || ft == typeof(Object)) return null;
            try { var o = (Object)Cloner.New(ft); o.name = name; return o; }
            catch (Exception) { return null; }
        }
    }
}
