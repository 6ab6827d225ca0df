// Stands in for the Unity engine: Camera (its settings, and the projection math between world, viewport and screen
// points), culling groups, Graphics, GL and command buffers. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public class CommandBuffer : IDisposable
    {
        private readonly List<KeyValuePair<Renderer, Material>> draws_ = new List<KeyValuePair<Renderer, Material>>();
        public string name { get; set; }
        /// <summary>
        /// Counts the recorded DrawRenderer calls here, whereas Unity reports the buffer's size in
        /// bytes.
        /// </summary>
        public int sizeInBytes { get { return draws_.Count; } }
        public void Clear() { draws_.Clear(); }
        public void DrawRenderer(Renderer renderer, Material material) { draws_.Add(new KeyValuePair<Renderer, Material>(renderer, material)); }
        public void Dispose() { Clear(); }
    }
}

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum TransparencySortMode { Default = 0, Perspective = 1, Orthographic = 2, CustomAxis = 3 }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public DepthTextureMode depthTextureMode { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }
        public OpaqueSortMode opaqueSortMode { get; set; }
        public TransparencySortMode transparencySortMode { get; set; }
        public bool useOcclusionCulling { get; set; } = true;
        public bool allowMSAA { get; set; } = true;

        // The enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
            set
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                rect = w > 0 && h > 0 ? new Rect(value.x / w, value.y / h, value.width / w, value.height / h) : rect;
            }
        }

        public float aspect { get { var r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; } }

        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
            cullingMask = other.cullingMask; clearFlags = other.clearFlags; backgroundColor = other.backgroundColor;
            depthTextureMode = other.depthTextureMode; rect = other.rect; orthographic = other.orthographic;
            orthographicSize = other.orthographicSize; depth = other.depth; targetTexture = other.targetTexture;
            opaqueSortMode = other.opaqueSortMode; transparencySortMode = other.transparencySortMode;
            useOcclusionCulling = other.useOcclusionCulling; allowMSAA = other.allowMSAA;
            transform.position = other.transform.position; transform.rotation = other.transform.rotation;
        }

        /// <summary>
        /// Renders nothing in this stub; Unity renders the camera's view at once with the
        /// replacement shader.
        /// </summary>
        public void RenderWithShader(Shader shader, string replacementTag) { }

        // Half the view's height and width at distance z in front of the camera.
        private Vector2 HalfExtent(float z)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtent(local.z);
            if (half.x == 0f || half.y == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(0.5f + 0.5f * local.x / half.x, 0.5f + 0.5f * local.y / half.y, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtent(position.z);
            var local = new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3(r.width > 0f ? (position.x - r.x) / r.width : 0f, r.height > 0f ? (position.y - r.y) / r.height : 0f, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        // From the near plane through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 vp = ScreenToViewportPoint(position);
            Vector3 near = ViewportToWorldPoint(new Vector3(vp.x, vp.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(vp.x, vp.y, farClipPlane));
            return new Ray(near, far - near);
        }
    }

    public struct BoundingSphere
    {
        public Vector3 position;
        public float radius;
        public BoundingSphere(Vector3 pos, float rad) { position = pos; radius = rad; }
    }

    public struct CullingGroupEvent
    {
        public int index { get; internal set; }
        public bool isVisible { get; internal set; }
    }

    // Nothing is culled: every sphere counts as visible.
    public class CullingGroup : IDisposable
    {
        public delegate void StateChanged(CullingGroupEvent sphere);
        /// <summary>
        /// Never raised in this stub, since no sphere's state ever changes; Unity calls it when a
        /// sphere's visibility or distance band changes.
        /// </summary>
        public StateChanged onStateChanged;
        public Camera targetCamera { get; set; }
        public bool enabled { get; set; } = true;
        private BoundingSphere[] spheres_ = new BoundingSphere[0];

        public void SetBoundingSpheres(BoundingSphere[] array) { spheres_ = array ?? new BoundingSphere[0]; }
        // Distances are not measured, so the bands and the reference point change nothing.
        public void SetBoundingDistances(float[] distances) { }
        public void SetDistanceReferencePoint(Transform transform) { }
        public bool IsVisible(int index) { return index >= 0 && index < spheres_.Length; }
        public void Dispose() { onStateChanged = null; spheres_ = new BoundingSphere[0]; }
    }

    public static class Graphics
    {
        /// <summary>
        /// Copies nothing here, so dest keeps its contents; Unity draws source into dest, through
        /// mat when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
        public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
        /// <summary>
        /// Does nothing here and leaves RenderTexture.active as it was, while Unity makes these two
        /// buffers the render target.
        /// </summary>
        public static void SetRenderTarget(RenderBuffer colorBuffer, RenderBuffer depthBuffer) { }
        /// <summary>
        /// The buffer's draws are not run here; Unity executes them at once.
        /// </summary>
        public static void ExecuteCommandBuffer(CommandBuffer buffer) { }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }
}
