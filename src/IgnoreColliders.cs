/*
 * On start, tells physics to skip contacts between this object's collider and every collider in
 * the assigned array.
 */
using UnityEngine;

public class IgnoreColliders : MonoBehaviour
{
    public Collider[] ignoreTheseColliders;
    private Collider myCollider;

    void Start()
    {
        // Only one collider on this object is paired, even if it has several.
        myCollider = transform.GetComponent<Collider>();
        for (int i = 0; i < ignoreTheseColliders.Length; i++)
        {
            Physics.IgnoreCollision(myCollider, ignoreTheseColliders[i]);
        }
    }
}
