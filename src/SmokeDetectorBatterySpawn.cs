/*
 * Marks a battery spawn point in the Scene view with an icon, plus a small cube while it is
 * selected.
 */
using UnityEngine;


public class SmokeDetectorBatterySpawn : MonoBehaviour
{
    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "BatterySpawn");
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawCube(transform.position, Vector3.one * 0.25f);
    }
}
