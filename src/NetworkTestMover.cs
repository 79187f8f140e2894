/*
 * Pushes a rigidbody back and forth along x, turning once it passes -3.5 or 3.5.
 */
using UnityEngine;

public class NetworkTestMover : MonoBehaviour
{
    Rigidbody rb;
    bool goLeft = true;
    float force = 0.75f;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        if (goLeft)
        {
            rb.AddForce(Vector3.left * force, ForceMode.Force);
            if (transform.position.x < -3.5f)
            {
                // Momentum carries the body past the bound, so it reverses only after the opposite
                // force has slowed it.
                goLeft = false;
                return;
            }
        }
        else
        {
            rb.AddForce(Vector3.right * force, ForceMode.Force);
            if (transform.position.x > 3.5f)
            {
                goLeft = true;
                return;
            }
        }
    }
}
