/*
 * Each physics step sets the jiggle scale on all three axes straight to speed times
 * velocitymultiplier, with no easing. For example, 3 units/s with a multiplier of 2 gives (6,6,6),
 * and a body at rest gives zero.
 */
using UnityEngine;
using FIMSpace.Jiggling;

public class VelocityJiggle_Direct : MonoBehaviour
{
    private Rigidbody rb;
    private FJiggling_Active jiggle;
    private bool active;
    public float velocitymultiplier = 2;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        // Both components are looked up on this GameObject, so it needs a Rigidbody and an
        // FJiggling_Active.
        jiggle = GetComponent<FJiggling_Active>();
    }

    private void FixedUpdate()
    {
        jiggle.ScaleAxesMultiplier = rb.velocity.magnitude * velocitymultiplier * Vector3.one;
    }
}
