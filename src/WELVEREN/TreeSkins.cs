/*
 * A shout ability for tree skins. Apply sets the Trees sound switch and attaches the particle
 * system to the mouth. Using the ability needs empty hands, more than 25 energy, and an expired
 * one-second cooldown. A shout pushes every rigidbody in a sphere around the mouth, spends energy,
 * and plays the animation, particles and sound. Other characters owned by this client are
 * ragdolled and made immune for 10 seconds. Other items are broken, but only from the shouter's
 * owning client.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class TreeSkins : SkinScript
    {
        [SerializeField]
        private ParticleSystem particleSystem;

        [SerializeField]
        private LayerMask layersToEffect;

        [SerializeField]
        private float radius = 7.0f;

        [SerializeField]
        private float power = 24.0f;

        [SerializeField]
        private float energyCost = 25.0f;

        private string seedlingShout = "SeedlingShout";

        private string seedlingShoutEvent = "Seedling_Scream";

        private float nextCanShoutTime;

        [SerializeField]
        private float shoutCooldown = 1.0f;

        /// <summary>
        /// OverlapSphereNonAlloc fills at most this array's length, so colliders beyond 500 are not
        /// counted.
        /// </summary>
        [SerializeField]
        private Collider[] collidersHit = new Collider[500];

        [SerializeField]
        private ExplosionImmuneBuff explosionImmune;

        protected override void Apply()
        {
            base.Apply();
            SoundManager.SetSwitch("Skins", "Trees", myCharacter.gameObject);
            // Parenting the particles to the mouth makes them follow the head between shouts.
            particleSystem.transform.parent = myCharacter.bodyParts.mouthPos;
        }

        public override bool CanUseSkinAbility()
        {
            // The energy check is strict, so exactly 25 energy is not enough.
            return myCharacter.inventory.curItem == null && myCharacter.stats.Energy > energyCost && Time.time > nextCanShoutTime;
        }

        public override void UseSkinAbility()
        {
            ExplosionForce(myCharacter.bodyParts.mouthPos.position, radius, power, layersToEffect);
            myCharacter.ChangeEnergy(-energyCost);
            myCharacter.animController.SetTrigger(seedlingShout);
            particleSystem.transform.position = myCharacter.bodyParts.mouthPos.position;
            particleSystem.Play();
            myCharacter.PlaySound(seedlingShoutEvent);
            nextCanShoutTime = Time.time + shoutCooldown;
        }

        public void ExplosionForce(Vector3 position, float radius, float force, LayerMask layersToEffect)
        {
            var affectedObjects = new List<Rigidbody>();

            var amountHit = Physics.OverlapSphereNonAlloc(position, radius, collidersHit, (int)layersToEffect);

            for (int i = 0; i < amountHit; i++)
            {
                var attachedRigidbody = collidersHit[i].attachedRigidbody;
                // A body with several colliders is listed once, so it receives a single push.
                if (attachedRigidbody && !affectedObjects.Contains(attachedRigidbody))
                    affectedObjects.Add(attachedRigidbody);
            }

            float num2;
            for (int j = 0; j < affectedObjects.Count; j++)
            {
                // The push points away from the centre with the same magnitude whatever the
                // distance.
                Vector3 vector = force * (affectedObjects[j].position - position).normalized;
                // The push is scaled by 1/mass, clamped between 0.1 and 1. Mass 0.5 gives the full
                // 24, mass 4 gives 6, and any mass of 10 or more gives 2.4.
                num2 = Mathf.Clamp(1f / affectedObjects[j].mass, 0.1f, 1f);
                affectedObjects[j].AddForce(vector * num2, ForceMode.VelocityChange);

                var item = affectedObjects[j].GetComponent<Item>();
                if (item)
                {
                    // The push above has already been applied to every body, including the
                    // shouter's own, before these checks run.
                    if (item is Character)
                    {
                        if (item == myCharacter) continue;
                        var character = item as Character;
                        // Each client ragdolls only characters it owns. The 10-second immunity
                        // buff makes further shouts skip that character until it ends.
                        if (!character.phoView.IsMine) continue;
                        if (character.buffManager.ContainsBuff(typeof(ExplosionImmuneBuff))) continue;
                        var dir = force * (item.transform.position - position).normalized;
                        character.ragdoll.PlayWithForce(3.0f, dir, true);
                        character.buffManager.Buff(explosionImmune, 10.0f);
                    }
                    else if (myCharacter && myCharacter.phoView.IsMine)
                    {
                        // Non-character items are broken only from the shouter's owning client.
                        item.SendBreakItem(myCharacter);
                    }
                }
            }
        }
    }
}
