/*
 * Destroys its own GameObject on Awake, so the object is removed right after loading.
 */
using UnityEngine;

public class DisableNotMobile : MonoBehaviour
{
    private void Awake()
    {
        Destroy(gameObject);
    }
}
