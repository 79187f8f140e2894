/*
 * Plays the impact sound when a collision starts, at most once per 0.2 seconds.
 */
using UnityEngine;

public class WheelImpactSound : MonoBehaviour
{
    public string impactSound;
    public float impactForceToPlay = 1;
    public Rigidbody rbToCheckVelocity;

    private float canPlayImpactSoundTime;

    private void OnCollisionEnter(Collision collision)
    {
        if (Time.time > canPlayImpactSoundTime)
        {
            SoundManager.PlaySound(impactSound, gameObject);
            // A burst of contacts within 0.2 seconds plays only one sound.
            canPlayImpactSoundTime = Time.time + 0.2f;
        }
    }
}
