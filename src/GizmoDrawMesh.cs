/*
 * Draws the assigned mesh as an editor gizmo at this transform's position, rotation and world
 * scale, when selected or, with alwaysDraw set, at all times.
 */
using UnityEngine;

public class GizmoDrawMesh : MonoBehaviour
{
    [SerializeField] private Mesh toDraw;
    [SerializeField] private bool alwaysDraw = false;

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawMesh(toDraw, transform.position, transform.rotation, transform.lossyScale);
    }
    
    private void OnDrawGizmos()
    {
        if (alwaysDraw)
        {
            Gizmos.DrawMesh(toDraw, transform.position, transform.rotation, transform.lossyScale);
        }
    }
}
