/*
 * A fire trigger volume. On enter, any collider with an attached rigidbody is handled only as
 * possible propane, which makes smoke. Otherwise the Main collider of a Baby owned on this client
 * either loses its douse buff or starts its temperature changing. Leaving the trigger sets the
 * same kind of Baby's temperature to resetting.
 */
using System.Collections.Generic;
using UnityEngine;
using RootMotion.Dynamics;

namespace WELVEREN
{
    public class FireTrigger : MonoBehaviour
    {
        public float temperatueChangeRate = 2.5f;

        public void OnTriggerEnter(Collider other)
        {
            // Every collider with an attached rigidbody ends here, propane or not. Only colliders
            // without one reach the character checks below.
            if (other.attachedRigidbody)
            {
                var propane = other.attachedRigidbody.GetComponent<Propane>();
                if (propane != null)
                {
                    propane.ExplosionSmoke();
                }
                return;
            }

            CharacterCollider c = other.GetComponent<CharacterCollider>();

            if (c == null)
            {
                return;
            }

            Character character = c.GetCharacter();

            // Only the client that owns the character changes its buffs or temperature.
            if (!character.phoView.IsMine) return;

            if (c.colliderType == CharacterColliderType.Main && character.characterType == CharacterType.Baby)
            {
                // A doused Baby loses the buff instead of heating up; its temperature is not set
                // to Modifying on this entry.
                if(character.isDoused)
                {
                    character.buffManager.Remove(typeof(DousedBuff));
                }
                else
                {
                    character.stats.SetTemperatureState(Stats.TemperatureState.Modifying);
                }
            }
        }

        public void OnTriggerExit(Collider other)
        {
            CharacterCollider c = other.GetComponent<CharacterCollider>();

            if (c == null)
            {
                return;
            }

            Character character = c.GetCharacter();

            if (!character.phoView.IsMine) return;

            if (c.colliderType == CharacterColliderType.Main && character.characterType == CharacterType.Baby)
            {
                character.stats.SetTemperatureState(Stats.TemperatureState.Resetting);
            }
        }
    }
}
