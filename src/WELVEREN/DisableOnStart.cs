/*
 * Deactivates its own object in Awake, so the object is hidden as soon as it first wakes.
 */
using UnityEngine;

namespace WELVEREN {
public class DisableOnStart : MonoBehaviour
{
    void Awake()
    {
        gameObject.SetActive(false);
    }
}
}
