/*
 * Finds the Item it belongs to and plays a soap-bubble particle and sound effect on request.
 */
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
    public class CleaningTrigger : MonoBehaviour
    {
        private Item myItem;
        public Item MyItem { get { return myItem; } }

        public ParticleSystemArray cleanEffect;
        private string cleanSound = "Soap_Bubble_Pop";

        private void Awake()
        {
            myItem = GetComponentInParent<Item>();
        }
        private void Update()
        {
            // Set every frame, so any layer change made elsewhere is reverted on the next Update.
            gameObject.layer = Layers.IgnoreRaycast;
        }
        public void PlayCleanEffect()
        {
            cleanEffect.Play(true);
            SoundManager.PlaySound(cleanSound, gameObject);
        }
    }
}
