/*
 * Draws one of four gizmo shapes at a point in a given color, sized from a single value.
 */
namespace ExitGames.Client.GUI
{
    using UnityEngine;


    public class GizmoTypeDrawer
    {
        
        /// <summary>
        /// Can be used to draw some gizmo types for quick visualization.
        /// </summary>
     public static void Draw(Vector3 center, GizmoType type, Color color, float size)
        {
            // The color stays set on Gizmos after the call, and types outside the four cases draw
            // nothing.
            Gizmos.color = color;
            switch (type)
            {
                case GizmoType.Cube:
                    Gizmos.DrawCube(center, Vector3.one*size);
                    break;
                // Size is the full edge for cubes but is halved into a radius for spheres, so both
                // shapes span the same width; e.g. size 2 gives a 2-unit cube or a radius-1
                // sphere.
                case GizmoType.Sphere:
                    Gizmos.DrawSphere(center, size*0.5f);
                    break;
                case GizmoType.WireCube:
                    Gizmos.DrawWireCube(center, Vector3.one*size);
                    break;
                case GizmoType.WireSphere:
                    Gizmos.DrawWireSphere(center, size*0.5f);
                    break;
            }
        }
    }
}
