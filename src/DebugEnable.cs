/*
 * Logs a message whenever its object is enabled or disabled.
 */
using UnityEngine;

public class DebugEnable : MonoBehaviour
{
    private void OnEnable()
    {
        Debug.Log("just enabled");
    }

    private void OnDisable()
    {
        Debug.Log("Just disabled");
    }
}
