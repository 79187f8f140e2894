/*
 * Logs an error, with this object as context, each time it is disabled.
 */
using UnityEngine;

public class DebugOnDisable : MonoBehaviour
{
    void OnDisable()
    {
        Debug.LogError("DISABLED!", gameObject);
    }
}
