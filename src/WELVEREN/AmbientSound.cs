/*
 * Plays one SoundManager event on this object when it starts and another when it is disabled.
 */
using UnityEngine;

namespace WELVEREN
{
    public class AmbientSound : MonoBehaviour
    {
        public string ambientSoundEvent = "";
        public string onDisableEvent = "";

        void Start()
        {
            SoundManager.PlaySound(ambientSoundEvent, gameObject);
        }

        void OnDisable()
        {
            SoundManager.PlaySound(onDisableEvent, gameObject);
        }
    }
}
