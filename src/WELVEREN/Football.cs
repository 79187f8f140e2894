/*
 * Edible ball that plays an impact sound when it hits something at more than 1 unit per second: a
 * kick sound on leg colliders, a player-hit sound on other character colliders and a generic
 * impact otherwise.
 */
using UnityEngine;
namespace WELVEREN
{
    public class Football : Edible
    {
        /// <summary>
        /// All three sounds share one cooldown, so at most one plays per 0.1 seconds.
        /// </summary>
        protected float impactSoundCooldown = 0.1f;
        protected float canPlayImpactSoundTime;

        static string footballKick = "Football_Kick";
        static string playerHit = "Football_Player_Hit";
        static string footballImpact = "Football_Impact";

		public override void OnCollisionEnter(Collision other)
		{
			base.OnCollisionEnter(other);
            // Slow contacts such as rolling or resting make no sound.
            if (GetRigidbody().velocity.magnitude <= 1) return;

            CharacterCollider cc = other.gameObject.GetComponent<CharacterCollider>();

            if (cc == null)
            {
                if (Time.time > canPlayImpactSoundTime)
                {
                    PlaySound(footballImpact);
                    canPlayImpactSoundTime = Time.time + impactSoundCooldown;
                }
            }
            else
            {
                if (cc.colliderType == CharacterColliderType.Leg)
                {
                    if (Time.time > canPlayImpactSoundTime)
                    {
                        PlaySound(footballKick);
                        canPlayImpactSoundTime = Time.time + impactSoundCooldown;
                    }
                }
                else
                {
                    if (Time.time > canPlayImpactSoundTime)
                    {
                        PlaySound(playerHit);
                        canPlayImpactSoundTime = Time.time + impactSoundCooldown;
                    }
                }
            }
        }
    }
}
