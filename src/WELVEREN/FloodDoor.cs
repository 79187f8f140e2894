/*
 * Drives a door's drain particle effect and water-gushing sound while the linked flood water is
 * active. The door counts as broken whenever its child door interface reports open. The effect
 * runs only when the door is open and the flood surface has reached this limiter's max water
 * point; otherwise any running effect and sound loop are stopped.
 */
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class FloodDoor : FloodLimiter
    {
        DoorInterface doorInterface;

        [Foldout("Setup")]
        [SerializeField] ParticleSystem drainEffect;

        SoundEventLoop waterGushing = new SoundEventLoop("Water_Gushing_Start", "Water_Gushing_Stop");

        private void Awake()
        {
            // Looked up once at startup, and Broken uses this reference on every call, so a
            // missing child is reported here.
            doorInterface = GetComponentInChildren<DoorInterface>();
            if(doorInterface == null)
                Debug.LogError("Flood door does not have door interface child. Crucial error.");
        }

        protected override void Reset()
        {
            base.Reset();

            // Reset runs in the editor when the component is added or reset, so this check reports
            // the missing child at setup time rather than in play.
            if(GetComponentInChildren<DoorInterface>() == null)
            Debug.LogError("Error. This door does not have a door interface child.");
        }

        public override bool Broken()
        {
            return doorInterface.Open();
        }

        void Update()
        {
            if(linkedFloodWater._State != FloodWater.State.None)
            {
                if (drainEffect == null)
                {
                    Debug.LogWarning("Flood door is missing drain effect.");
                    return;
                }

                // Compared on world Y only: with the max point at y=2, an open door drains with
                // the surface at 2.1 and stops at 1.9.
                if (Broken() && linkedFloodWater.Flood.transform.position.y >= MaxWaterPoint.position.y)
                {
                    // The isPlaying guards stop Play and the sound start from repeating every
                    // frame, so each start pairs with one stop.
                    if(!drainEffect.isPlaying)
                    {
                        drainEffect.Play();
                        waterGushing.Play(drainEffect.gameObject);
                    }
                }

                else
                {
                    if(drainEffect.isPlaying)
                    {
                        drainEffect.Stop();
                        waterGushing.Stop(drainEffect.gameObject);

                    }
                }
            }
        }
    }
}
