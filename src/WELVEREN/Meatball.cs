/*
 * A thrown meatball that plays its hit sound on collision, at most once every 0.1 s. When the
 * collider carries a CharacterCollider, it stacks the meatballed buff on that character for
 * meatballbuffDuration seconds and plays the eat effect.
 */
using Homebrew;
using UnityEngine;
using WELVEREN;

namespace WELVEREN
{
    public class Meatball : Edible
    {
        [Foldout("Meatball", false)]
        public Buff meatballedBuff;
        [Foldout("Meatball", false)]
        public float meatballbuffDuration = 5f;

        [Foldout("Meatball", false)]
        public string hitSound = "";

        private float canPlayHitSoundTime = 0f;
        public override void OnCollisionEnter(Collision collision)
        {
            base.OnCollisionEnter(collision);

            CharacterCollider hitCharacter = collision.collider.GetComponent<CharacterCollider>();

            if (Time.time > canPlayHitSoundTime)
            {
                PlaySound(hitSound);
                canPlayHitSoundTime = Time.time + 0.1f;
            }

            if (hitCharacter)
            {
                //Give the character meatballed
                hitCharacter.GetCharacter().buffManager.BuffAdditive(meatballedBuff, meatballbuffDuration);
                eatEffect.Play();
            }
        }
    }
}
