// Stands in for the Unity engine: shaders, materials, textures, sprites and meshes. Nothing is drawn; each keeps what
// is set on it (material properties in dictionaries by property id).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Always true here; Unity reports false for a shader the graphics device cannot run.
        /// </summary>
        public bool isSupported { get { return true; } }

        // One id a property name, handed out in order.
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
                return id;
            }
        }

        // One shader object a name, made on first use.
        public static Shader Find(string name)
        {
            // Any non-empty name gives a shader here, whereas Unity's Shader.Find returns null for
            // a name that no loaded shader has.
            if (string.IsNullOrEmpty(name)) return null;
            if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, object> props_ = new Dictionary<int, object>();

        // A material asset always has a shader; a blank one has the editor's default.
        Material() : this(Shader.Find("Standard")) { }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : string.Empty; }
        public Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; name = source.name; }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        // Only what was set on the material is known, as no shader source is read.
        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
        public bool HasProperty(int id) { return props_.ContainsKey(id); }

        private T Get<T>(int id) { return props_.TryGetValue(id, out var v) && v is T t ? t : default(T); }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int id, float value) { props_[id] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int id, int value) { SetFloat(id, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int id, Color value) { props_[id] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int id) { return Get<Color>(id); }
        public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
        public void SetVector(int id, Vector4 value) { props_[id] = value; }
        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int id, Texture value) { props_[id] = value; }
        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int id) { return Get<Texture>(id); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) return;
            foreach (var kv in mat.props_) props_[kv.Key] = kv.Value;
        }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> props = new Dictionary<int, object>();
        public void Clear() { props.Clear(); }
        public void SetFloat(string name, float value) { props[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int id, float value) { props[id] = value; }
        public void SetColor(string name, Color value) { props[Shader.PropertyToID(name)] = value; }
        public void SetColor(int id, Color value) { props[id] = value; }
        public void SetVector(string name, Vector4 value) { props[Shader.PropertyToID(name)] = value; }
        public void SetVector(int id, Vector4 value) { props[id] = value; }
        public void SetTexture(string name, Texture value) { props[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int id, Texture value) { props[id] = value; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        public byte[] rawData { get; private set; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>
        /// Only the recorded size changes here and rawData keeps its old bytes; Unity reallocates
        /// the texture's pixel data.
        /// </summary>
        public bool Resize(int width, int height) { this.width = width; this.height = height; return true; }

        // Keeps the file and takes its size from a PNG or JPEG header; nothing is decoded.
        public bool LoadImage(byte[] data)
        {
            if (data == null) return false;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            else if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    byte marker = data[i + 1];
                    int len = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        break;
                    }
                    i += 2 + len;
                }
            }
            else return false;
            rawData = data;
            return true;
        }
    }

    public struct RenderBuffer { }

    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> pool = new List<RenderTexture>();

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
        { this.width = width; this.height = height; this.depth = depth; this.format = format; }

        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public RenderBuffer colorBuffer { get { return default(RenderBuffer); } }
        public RenderBuffer depthBuffer { get { return default(RenderBuffer); } }
        private bool created_;
        /// <summary>
        /// Only sets a flag in this stub; Unity allocates the texture on the graphics device.
        /// </summary>
        public bool Create() { created_ = true; return true; }
        public void Release() { created_ = false; }
        public bool IsCreated() { return created_; }

        // A released texture of the same kind is handed out again.
        public static RenderTexture GetTemporary(int width, int height, int depth = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            lock (pool)
            {
                int i = pool.FindIndex(t => t.width == width && t.height == height && t.depth == depth && t.format == format);
                if (i < 0) return new RenderTexture(width, height, depth, format);
                var rt = pool[i];
                pool.RemoveAt(i);
                return rt;
            }
        }

        /// <summary>
        /// Pooled textures are never freed here, unlike Unity, which destroys temporaries left
        /// unused for a few frames.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null) return;
            lock (pool) if (!pool.Contains(temp)) pool.Add(temp);
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        // Size in world units, centred on the pivot as in Unity.
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        // pivot is given relative to the rect (0..1), kept in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                name = texture != null ? texture.name : string.Empty,
            };
        }
    }

    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }

    public sealed class Mesh : Object
    {
        public Bounds bounds { get; set; }
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public int vertexCount { get { return vertices.Length; } }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
}
