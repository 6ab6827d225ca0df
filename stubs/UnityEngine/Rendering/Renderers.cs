// Stands in for the Unity engine: renderers, Canvas, CanvasGroup, particle systems and the rendering enums.
// Nothing is drawn; each keeps what is set on it.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
    public enum LightProbeUsage { Off = 0, BlendProbes = 1, UseProxyVolume = 2 }
    public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1, BlendProbesAndSkybox = 2, Simple = 3 }
    public enum OpaqueSortMode { Default = 0, FrontToBack = 1, NoDistanceSort = 2 }
}

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
    [System.Flags] public enum AdditionalCanvasShaderChannels { None = 0, TexCoord1 = 1, TexCoord2 = 2, TexCoord3 = 4, Normal = 8, Tangent = 16 }

    public class Renderer : Component
    {
        private Material[] shared_ = new Material[0];
        private bool instanced_;
        private MaterialPropertyBlock block_;

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;
        public int sortingOrder { get; set; }

        // Nothing culls it: an enabled renderer on an active object counts as seen.
        public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return shared_.Length > 0 ? shared_[0] : null; }
            set { if (shared_.Length == 0) shared_ = new Material[1]; shared_[0] = value; }
        }

        public Material[] sharedMaterials { get { return (Material[])shared_.Clone(); } set { shared_ = value != null ? (Material[])value.Clone() : new Material[0]; } }

        // As in Unity, reading material(s) gives this renderer its own copies on first use.
        public Material material { get { return materials.Length > 0 ? shared_[0] : null; } set { sharedMaterial = value; instanced_ = true; } }

        public Material[] materials
        {
            get
            {
                if (!instanced_)
                {
                    for (int i = 0; i < shared_.Length; i++) if (shared_[i] != null) shared_[i] = new Material(shared_[i]);
                    instanced_ = true;
                }
                return (Material[])shared_.Clone();
            }
            set { sharedMaterials = value; instanced_ = true; }
        }

        /// <summary>
        /// Keeps a reference to the block, so later changes to it still count here; Unity copies
        /// the block's values at the call.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties) { block_ = properties; }

        protected virtual Bounds LocalBounds { get { return default(Bounds); } }

        // The local bounds moved to the object's place and scaled by its scale.
        public Bounds bounds
        {
            get
            {
                var b = LocalBounds;
                // Rotation does not widen the box here, whereas Unity's world bounds enclose the
                // rotated local box.
                return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, transform.lossyScale));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        protected override Bounds LocalBounds
        {
            get { var f = GetComponent<MeshFilter>(); return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : default(Bounds); }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
        public Mesh sharedMesh { get; set; }
        public Bounds localBounds { get; set; }
        public bool updateWhenOffscreen { get; set; }
        protected override Bounds LocalBounds { get { return localBounds; } }
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public int sortingOrder { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }


    public sealed class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        // As in Unity, the module is a view on its system: what is set on a copy reaches the system.
        public struct MainModule
        {
            private readonly ParticleSystem ps_;
            internal MainModule(ParticleSystem ps) { ps_ = ps; }
            public MinMaxGradient startColor { get { return ps_.startColor_; } set { ps_.startColor_ = value; } }
            public float simulationSpeed { get { return ps_.simulationSpeed_; } set { ps_.simulationSpeed_ = value; } }
        }

        private MinMaxGradient startColor_ = new MinMaxGradient(Color.white);
        private float simulationSpeed_ = 1f;

        public MainModule main { get { return new MainModule(this); } }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
