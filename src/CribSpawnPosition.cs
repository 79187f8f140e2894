/*
 * Declares a component with no members, so it adds no behaviour where attached.
 */
using UnityEngine;

public class CribSpawnPosition : MonoBehaviour
{

}
