// Stands in for the Unity engine: TextAsset and AssetBundle. A bundle's contents cannot be read here: its assets
// are looked up like Resources ("Assets/Resources/x/y.prefab" -> "x/y"), registered ones or blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        public TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return m_Bytes; } }
        public long dataSize { get { return m_Bytes.LongLength; } }
        public override string ToString() { return text; }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_Bundle;
        public AssetBundle assetBundle { get { return m_Bundle; } }
    }

    public class AssetBundleRequest : ResourceRequest
    {
        internal Object[] m_All = new Object[0];
        public Object[] allAssets { get { return m_All; } }
    }

    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        public bool isStreamedSceneAssetBundle { get { return false; } }
        public Object mainAsset { get { return null; } }

        static AssetBundle Open(string name)
        {
            var b = new AssetBundle { name = name ?? "" };
            s_Loaded.Add(b);
            return b;
        }
        /// <summary>
        /// Any non-null bytes make a bundle here, and the CRC overloads ignore their checksum;
        /// Unity reads the data and gives null for bytes that are not a valid bundle.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary) { return binary == null ? null : Open("memory"); }
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc) { return LoadFromMemory(binary); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return Done(LoadFromMemory(binary)); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc) { return Done(LoadFromMemory(binary)); }
        /// <summary>
        /// Any existing file opens as a bundle named after the file here, with CRC and offset
        /// ignored, unlike Unity, which gives null for a file that is not a bundle.
        /// </summary>
        public static AssetBundle LoadFromFile(string path) { return File.Exists(path) ? Open(Path.GetFileName(path)) : null; }
        public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path); }
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset) { return LoadFromFile(path); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return Done(LoadFromFile(path)); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) { return Done(LoadFromFile(path)); }
        public static AssetBundle[] GetAllLoadedAssetBundles() { return s_Loaded.ToArray(); }
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { s_Loaded.Clear(); }
        static AssetBundleCreateRequest Done(AssetBundle b) { var r = new AssetBundleCreateRequest { m_Bundle = b }; r.SetDone(); return r; }

        static string ResourcePath(string name)
        {
            string p = (name ?? "").Replace('\\', '/');
            int i = p.IndexOf("/Resources/", StringComparison.OrdinalIgnoreCase);
            if (i >= 0) p = p.Substring(i + "/Resources/".Length);
            else if (p.StartsWith("Assets/", StringComparison.OrdinalIgnoreCase)) p = p.Substring("Assets/".Length);
            int dot = p.LastIndexOf('.');
            if (dot > p.LastIndexOf('/')) p = p.Substring(0, dot);
            return p;
        }

        /// <summary>
        /// True for every name here; Unity answers true only for assets the bundle holds.
        /// </summary>
        public bool Contains(string name) { return true; }
        public string[] GetAllAssetNames() { return new string[0]; }
        public string[] GetAllScenePaths() { return new string[0]; }
        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return Resources.Load<T>(ResourcePath(name)); }
        // An asset asked for as any Object is of the kind its file names (a blank ".mat" is a material).
        public Object LoadAsset(string name, Type type)
        {
            bool material = type == typeof(Object) && name != null && name.EndsWith(".mat", StringComparison.OrdinalIgnoreCase);
            return Resources.Load(ResourcePath(name), material ? typeof(Material) : type);
        }
        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var a = LoadAsset(name, type);
            var r = new AssetBundleRequest { m_Asset = a, m_All = a == null ? new Object[0] : new[] { a } };
            r.SetDone();
            return r;
        }
        public Object[] LoadAssetWithSubAssets(string name) { return LoadAssetWithSubAssets(name, typeof(Object)); }
        public T[] LoadAssetWithSubAssets<T>(string name) where T : Object { return Array.ConvertAll(LoadAssetWithSubAssets(name, typeof(T)), o => (T)o); }
        public Object[] LoadAssetWithSubAssets(string name, Type type) { var a = LoadAsset(name, type); return a == null ? new Object[0] : new[] { a }; }
        public AssetBundleRequest LoadAssetWithSubAssetsAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetWithSubAssetsAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetWithSubAssetsAsync(string name, Type type) { return LoadAssetAsync(name, type); }
        public Object[] LoadAllAssets() { return new Object[0]; }
        public AssetBundleRequest LoadAllAssetsAsync()
        {
            var all = LoadAllAssets();
            var r = new AssetBundleRequest { m_All = all, m_Asset = all.Length > 0 ? all[0] : null };
            r.SetDone();
            return r;
        }
        public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }
        public Object[] LoadAllAssets(Type type) { return new Object[0]; }
        /// <summary>
        /// The argument is ignored, so assets already loaded stay alive, while Unity destroys them
        /// when it is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { s_Loaded.Remove(this); m_Destroyed = true; }
    }
}
