/*
 * Moves the parent Rigidbody's centre of mass to this object's local position at start.
 */
using UnityEngine;

public class RBCenterOfMass : MonoBehaviour
{
    void Start()
    {
        GetComponentInParent<Rigidbody>().centerOfMass = transform.localPosition;
    }
}
