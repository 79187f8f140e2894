/*
 * Caps a Rigidbody's linear speed and angular velocity each physics step, but skips bodies moving
 * slower than 1 unit per second; a limit of zero or less turns that cap off.
 */
using UnityEngine;

public class VelocityLimit : MonoBehaviour
{

    public float velocityLimit;
    public float angularVelocityLimit;

    [SerializeField]
    private Rigidbody rb;

    private void Awake()
    {
        if (rb == null)
            rb = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        if (rb.velocity.magnitude < 1.0f)
            return;

        if (velocityLimit > 0)
        {
            rb.velocity = Vector3.ClampMagnitude(rb.velocity, velocityLimit);
        }

        if (angularVelocityLimit > 0)
        {
            rb.maxAngularVelocity = angularVelocityLimit;
        }
    }
}
