/*
 * Plays a sound event on this object whenever its particle system's live particle count grows
 * between frames.
 */
using UnityEngine;

[RequireComponent(typeof(AkGameObj))]
public class PlaySoundEventOnParticleEmit : MonoBehaviour
{
    [SerializeField]
    private string emitEvent = "";

    private ParticleSystem mySystem;

    private int lastCount;

    private void Start()
    {
        this.mySystem = this.GetComponent<ParticleSystem>();
    }

    private void Update()
    {
        // Many particles emitted in one frame still trigger only one play.
        if (this.mySystem.particleCount > this.lastCount)
        {
            SoundManager.PlaySound(emitEvent, this.gameObject);
        }
        this.lastCount = this.mySystem.particleCount;
    }
}
