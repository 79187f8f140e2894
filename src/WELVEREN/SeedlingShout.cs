/*
 * Ties a shout attack to a character: while the buff is on, its particle system rides under the
 * mouth, and removal puts it back under this buff's own transform.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class SeedlingShout : Buff
    {
        [SerializeField]
        float radius = 7f;
        [SerializeField]
        float power = 24;
        [SerializeField]
        float energyCost = 25f;
        [SerializeField]
        ParticleSystem particleSystem;

        [SerializeField]
        LayerMask layersToEffect;
        string seedlingShout = "Seedling_Scream";

        protected override void ApplyBuff()
        {
            base.ApplyBuff();
            particleSystem.transform.parent = toBuff.bodyParts.mouthPos;
        }
        protected override void DuringBuff()
        {
            base.DuringBuff();
        }

        protected override void RemoveBuff()
        {
            base.RemoveBuff();
            particleSystem.transform.parent = transform;
        }

        /// <summary>
        /// Blasts objects in layersToEffect around the mouth with radius 7 and power 24 by default,
        /// crediting the character. It then costs 25 energy, sets the animation trigger and plays
        /// the particles at the mouth.
        /// </summary>
        void SeedlingShoutAttack()
        {
            Debug.LogError("SEEDLING SHOUT!");
            
            toBuff.bodyParts.mouthPos.position.ExplosionForce(radius, power, layersToEffect, true, characterResponisble : toBuff);
            toBuff.ChangeEnergy(-energyCost);

            toBuff.animController.SetTrigger(seedlingShout);
            particleSystem.transform.position = toBuff.bodyParts.mouthPos.position;
            particleSystem.Play();
        }

    }
}
