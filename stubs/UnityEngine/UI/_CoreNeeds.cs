// Stands in for the Unity engine. CORE NEEDS: members of the core's types that the UI/rendering part uses and the
// engine skeleton did not have yet; for the lead to fold into stubs/UnityEngine/Core.
namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    public static class Screen
    {
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 960;
        // 0, as Unity reports when the platform cannot tell.
        public static float dpi { get; set; }
    }
}
