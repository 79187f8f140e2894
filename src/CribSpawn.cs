/*
 * Component exposing one inspector-assigned Transform named spawnPosition, with no behaviour.
 */
using UnityEngine;

public class CribSpawn : MonoBehaviour
{
    public Transform spawnPosition;
}
