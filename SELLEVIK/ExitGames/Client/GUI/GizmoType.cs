/*
 * Enumerates four shapes: wire and solid spheres, then wire and solid cubes.
 */
namespace ExitGames.Client.GUI
{
    public enum GizmoType
    {
        WireSphere,
        Sphere,
        WireCube,
        Cube
    }
}
