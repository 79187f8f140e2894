using UnityEngine;


/// <summary>
/// Caps linear speed by squared comparison and optionally sets the angular cap each physics step.
/// </summary>
public class VelocitySpeedLimit : MonoBehaviour
{
    public float maxVelocity;
    public float maxAngularVelocityLimit;

    private Rigidbody rb;
    private float sqrMaxVelocity;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        SetMaxVelocity(maxVelocity);
    }

    void SetMaxVelocity(float maxVelocity)
    {
        // A zero limit leaves the squared limit at 0, so any motion is rescaled to speed 0.
        if (maxVelocity.Equals(0f))
            return;

        this.maxVelocity = maxVelocity;
        // Squared limit avoids a square root each step; limit 5 gives 25.
        sqrMaxVelocity = maxVelocity * maxVelocity;
    }

    void FixedUpdate()
    {
        var v = rb.velocity;

        // With a zero or negative limit every moving body is set to zero speed or reversed.
        if (v.sqrMagnitude > sqrMaxVelocity)
            rb.velocity = v.normalized * maxVelocity;

        if (maxAngularVelocityLimit > 0f)
            rb.maxAngularVelocity = maxAngularVelocityLimit;
    }

}
