/*
 * Drives a jiggle component from the Rigidbody's speed: above activeVelocityMagnitude it eases the
 * jiggle frequency and scale toward their maximums, and otherwise back toward their minimums.
 */
using UnityEngine;
using FIMSpace.Jiggling;

public class VelocityJiggle : MonoBehaviour
{
    private Rigidbody rb;
    public FJiggling_Active jiggle;
    private bool active;
    public float activeVelocityMagnitude = 2;
    /// <summary>
    /// x is the resting frequency and y the moving frequency.
    /// </summary>
    public Vector2 jiggleFrequencyMinMax = new Vector2(1, 2);
    public Vector3 jiggleScaleMin = new Vector3(4, 4, 4);
    public Vector3 jiggleScaleMax = new Vector3(8, 8, 8);
    void Awake()
    {
        // Update reads this Rigidbody every frame, so the object must have one.
        rb = GetComponent<Rigidbody>();

        if(jiggle == null)
        {
            jiggle = GetComponent<FJiggling_Active>();
        }
    }

    void Update()
    {
        // The comparison is strictly greater, so a speed of exactly activeVelocityMagnitude counts
        // as idle.
        if(rb.velocity.magnitude > activeVelocityMagnitude)
        {
            active = true;
        }
        else
        {
            active = false;
        }

        if (active)
        {
            // Each frame closes about deltaTime*4 of the remaining gap. At 60 fps that is about
            // 0.067, so a frequency of 1 moves to about 1.07 after one frame. Speeding up uses
            // twice the rate of settling, which uses 2.
            jiggle.JiggleFrequency = Mathf.Lerp(jiggle.JiggleFrequency, jiggleFrequencyMinMax.y, Time.deltaTime * 4);
            jiggle.ScaleAxesMultiplier = Vector3.Lerp(jiggle.ScaleAxesMultiplier, jiggleScaleMax, Time.deltaTime * 4);
        }
        else
        {
            jiggle.JiggleFrequency = Mathf.Lerp(jiggle.JiggleFrequency, jiggleFrequencyMinMax.x, Time.deltaTime * 2);
            jiggle.ScaleAxesMultiplier = Vector3.Lerp(jiggle.ScaleAxesMultiplier, jiggleScaleMin, Time.deltaTime * 2);
        }
    }
}
