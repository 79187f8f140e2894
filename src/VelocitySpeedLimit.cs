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
        // A zero limit leaves the squared limit at 0, which means no speed cap.
        if (maxVelocity.Equals(0f))
            return;

        this.maxVelocity = maxVelocity;
        // Squared limit avoids a square root each step; limit 5 gives 25.
        sqrMaxVelocity = maxVelocity * maxVelocity;
    }

    void FixedUpdate()
    {
        var v = rb.velocity;

        // With a negative limit every moving body is reversed.
        if (sqrMaxVelocity > 0f && v.sqrMagnitude > sqrMaxVelocity)
            rb.velocity = v.normalized * maxVelocity;

        if (maxAngularVelocityLimit > 0f)
            rb.maxAngularVelocity = maxAngularVelocityLimit;
    }

}
