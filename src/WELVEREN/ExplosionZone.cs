/*
 * Applies an explosion to characters whose colliders touch its trigger: a health change, an
 * optional buff, an optional item drop, ejection from a vehicle, a smoke effect and a ragdoll push
 * away from the zone centre. Characters are found directly through CharacterCollider, or through
 * the driver of a vehicle-tagged rigidbody. A client acts only when it owns the photon view of the
 * culprit, which is the creator when this client owns it and otherwise the hit character. With a
 * creator set, damage is sent to all clients by RPC; without one, ChangeHealth is called locally.
 */
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class ExplosionZone : MonoBehaviour
    {
        [SerializeField] bool HitBabbies = true;
        [SerializeField] bool HitDaddies = true;
        [SerializeField] float hitTime = 3;
        [SerializeField] float explosionForce = 10;
        /// <summary>
        /// Passed unchanged to ChangeHealth as the health delta.
        /// </summary>
        [SerializeField] float damage = -1000;
        /// <summary>
        /// When set, smoke and the health change are skipped; buffs, drops, vehicle ejection and
        /// the knockback still apply.
        /// </summary>
        [SerializeField] bool KnockBackOnly;
        [FoldoutAttribute("Optional", false)] public ElectrocudeBuff explosionBuff;
        [SerializeField] bool makeDropItem;
        /// <summary>
        /// Set through SetExplosionCreator; it decides the culprit and is the attacker id sent with
        /// damage.
        /// </summary>
        [FoldoutAttribute("Debug", false)] [SerializeField] Character creator;

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag == StaticStrings.CHARACTERTAG)
            {
                CharacterCollider c = other.GetComponent<CharacterCollider>();
                if(c != null)
                {
                    HitCharacter(c.GetCharacter());
                }
            }
            else if (other.attachedRigidbody)
            {
                // A vehicle hit is passed on to its driver; an empty vehicle is ignored.
                if (other.attachedRigidbody.tag == Vehicle.TAG_VEHICLE)
                {
                    var v = other.GetComponentInParent<Vehicle>();
                    if(v.GetCharacter() != null)
                    {
                        HitCharacter(v.GetCharacter());
                    }
                }
            }
        }

        public void SetExplosionCreator(Character creator)
        {
            this.creator = creator;
        }

        void HitCharacter(Character entered)
        {
            // Example: an explosion created by a remote player's character has a creator this
            // client doesn't own, so the culprit falls back to the hit character and that
            // character's owner handles the hit.
            Character culpret = entered;
            if (creator && creator.phoView.IsMine)//beacause of RPC needed for rpc
            {
                culpret = creator;
            }

            if (culpret.phoView.IsMine)
            {
                if (entered.characterType == CharacterType.Baby)
                {
                    if (HitBabbies)
                    {
                        if (makeDropItem)
                        {
                            // Baby hits can make the current item drop and eject the character
                            // from its vehicle before the buff and damage.
                            entered.inventory.curItem?.Drop();
                        }

                        if (entered.myVehicle)
                        {
                            entered.myVehicle.ExitVehicle(false);
                        }

                        if(explosionBuff != null)
                        {
                            entered.buffManager.Buff(explosionBuff, hitTime);
                        }

                        if (!KnockBackOnly)
                        {
                            entered.effector.PlayEffector(Effects.EffectType.Smoke, -1);

                            // Without a creator the health change is applied only on this client;
                            // with a creator the RPC reaches every client.
                            if (creator == null)
                            {
                                entered.ChangeHealth(damage, creator ? creator.phoView.ViewID : -1);
                            }
                            else
                            {
                                if (creator.phoView.IsMine)
                                {
                                    entered.phoView.RPC("ChangeHealth", Photon.Pun.RpcTarget.All, damage, creator.phoView.ViewID);
                                }
                            }
                        }

                        // Direction runs from the zone centre to one unit above the character.
                        // Example: zone at the origin, character at (3,0,0) gives (3,1,0),
                        // normalised to about (0.95,0.32,0); at explosionForce 10 the push is
                        // about (9.5,3.2,0).
                        Vector3 forceDirection = entered.transform.position + Vector3.up - transform.position;
                        forceDirection.Normalize();
                        // When the hit character is the culprit, this client owns it and plays the
                        // ragdoll directly; otherwise SendRagdollForced is used with the culprit's
                        // owner.
                        if (culpret == entered)
                        {
                            entered.ragdoll.PlayWithForce(hitTime, forceDirection * explosionForce);
                        }
                        else
                        {
                            if (culpret.phoView.IsMine)
                            {
                                entered.SendRagdollForced(culpret.phoView.Owner, hitTime, forceDirection * explosionForce);
                            }
                        }
                    }
                }
                else if (entered.characterType == CharacterType.Daddy)
                {
                    // Daddy hits skip the item drop, vehicle exit and buff, and their smoke lasts
                    // hitTime.
                    if (HitDaddies)
                    {
                        if (!KnockBackOnly)
                        {
                            entered.effector.PlayEffector(Effects.EffectType.Smoke, hitTime);

                            if (creator == null)
                            {
                                entered.ChangeHealth(damage, (creator ? creator.phoView.ViewID : -1));
                            }
                            else
                            {
                                if(creator.phoView.IsMine)
                                {
                                    entered.phoView.RPC("ChangeHealth", Photon.Pun.RpcTarget.All, damage, creator.phoView.ViewID);
                                }
                            }
                        }

                        Vector3 forceDirection = entered.transform.position + Vector3.up - transform.position;
                        forceDirection.Normalize();
                        if(culpret == entered)
                        {
                            entered.ragdoll.PlayWithForce(3, forceDirection * explosionForce);
                        }
                        else
                        {
                            if (culpret.phoView.IsMine)
                            {
                                entered.SendRagdollForced(culpret.phoView.Owner, hitTime, forceDirection * explosionForce);
                            }
                        }
                    }
                }
            }
            
        }
    }
}
