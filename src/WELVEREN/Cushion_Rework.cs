/*
 * Bounces characters and loose physics objects that fall onto a cushion trigger. Object
 * rigidbodies are bounced directly on the local client. Characters are bounced only by their
 * owning client, which plays feedback, scores points and sends an RPC, and every client then
 * applies a ragdoll push. A half-second per-character cooldown, kept in a dictionary plus a
 * parallel key list, stops repeated bounces from one landing. Upward force grows with fall speed
 * and is clamped between fixed limits.
 */
using System.Collections.Generic;
using FIMSpace.Jiggling;
using Homebrew;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace WELVEREN {
    [RequireComponent(typeof(PhotonView))]
    
    public class Cushion_Rework : MonoBehaviour {
        [Foldout("Setup"), SerializeField] FJiggling_Simple myJiggle;

        [SerializeField, Foldout("Properties")] public string bounceSound = "BeanbagChair_Bounce";
        [SerializeField, Foldout("Point Party")] int MAYHEM_POINTS = 5;
        [SerializeField, Foldout("Pointy Party")] string pointPartyMessage = "Bounce";

        float minForce = 7;
        float maxForce = 30;
        float minRagdoll = 10;

        PhotonView phoView;

        Dictionary<Character, float> cooldowns = new Dictionary<Character, float>();
        /// <summary>
        /// Parallel list of the dictionary's keys, so Update can walk and remove cooldowns by index
        /// without changing a dictionary it is enumerating.
        /// </summary>
        List<Character> keys = new List<Character>();

        void Awake() {
            phoView = GetComponent<PhotonView>();
        }
        
        void Update() {
            for (int i = 0; i < keys.Count; i++) {
                cooldowns[keys[i]] += Time.deltaTime;
                // After 0.5 seconds the character can bounce again; i-- keeps the index on the
                // element that slid into the removed slot.
                if (cooldowns[keys[i]] > 0.5f) {
                    cooldowns.Remove(keys[i]);
                    keys.RemoveAt(i);
                    i--;
                }
            }
        }

        void OnTriggerEnter(Collider other) {
            CharacterCollider cc = other.GetComponent<CharacterCollider>();
            if (cc == null) {
                if (other.CompareTag(StaticStrings.OBJECTTAG)) {
                    Rigidbody rb = other.GetComponentInParent<WELVERENObject>()?.GetRigidbody();
                    // Objects with no WELVERENObject rigidbody, or whose rigidbody carries the
                    // character tag, are ignored here.
                    if (rb == null || rb.tag == StaticStrings.CHARACTERTAG) {
                        return; 
                    }

                    Item item = rb.GetComponent<Item>();
                    // Items only bounce when lying detectable or flying through the air, so held
                    // or otherwise busy items pass through.
                    if (item && item.GetItemState() != Item.ItemState.Detectable && item.GetItemState() != Item.ItemState.InAir) return;
                    BounceARigidbody(rb);
                }
                return;
            }

            if (cc && !cooldowns.ContainsKey(cc.Character) && cc.Character.phoView.IsMine) {
                // A character counts as falling if its main rigidbody or, on a ragdoll collider
                // that is not the main one, its root muscle is moving downward.
                bool fallingNoRagdoll = (cc.Character.Rigidbody.velocity.y < 0 );
                bool fallingOnRagdoll = cc.Character.ragdoll.puppetMaster.muscles[0].rigidbody.velocity.y < 0 && cc.colliderType != CharacterColliderType.Main;
                
                if (fallingNoRagdoll || fallingOnRagdoll) {
                    // Trigger colliders on the character are skipped, so only solid body colliders
                    // start a bounce and a cooldown.
                    if(other.isTrigger == false) {
                        cooldowns.Add(cc.Character, 0f);
                        keys.Add(cc.Character);
                        BounceCharacter(cc.Character); 
                    }
                }
            }
        }

        protected virtual void BounceARigidbody(Rigidbody rb) {
            if (rb == null) return;
            
            SoundManager.PlaySound(bounceSound, gameObject);
            myJiggle.StartJiggle();
            // Magnitude comes from total speed but the push is straight up and clamped to 1–4.5: a
            // speed of 10 gives 4.5, a speed of 0.5 gives 1, and a resting body gets no push
            // because a zero vector normalizes to zero.
            Vector3 force = Vector3.up * rb.velocity.magnitude;
            force = force.normalized * Mathf.Clamp(force.magnitude, 1, 4.5f);
            if (rb.gameObject.GetComponent<Vehicle>()) {
                // Vehicles get three times the push, up to 13.5.
                force  *= 3; 
            }

            // Velocity passes through RemoveY before the push, so the new vertical velocity comes
            // from the applied velocity change.
            rb.velocity = rb.velocity.RemoveY();
            rb.AddForce(force, ForceMode.VelocityChange);
        }

        protected virtual void BounceCharacter(Character c) {
            if (!c.phoView.IsMine) return;
            
            SoundManager.PlaySound(bounceSound, gameObject);
            myJiggle.StartJiggle();
            GameMode.ScorePointPartyPoints(c, MAYHEM_POINTS, pointPartyMessage);
            var force = GetForce(c);
            phoView.RPC(nameof(BounceRPC), RpcTarget.All, c.phoView.ViewID, c.ragdoll.RagdollingState, force);
        }

        [PunRPC]
        public void BounceRPC(int characterId, Ragdoll.RagdollState state, Vector3 force) {
            var character = PhotonView.Find(characterId).GetComponent<Character>();
            character.movement.SetGroundedState(Movement.GroundedState.Jumping);
            character.movement.jumpTimer = 1f;
            // Each client computes the force from its own copy of the character's velocity and
            // applies half of it through the ragdoll.
            character.ragdoll.PlayWithForce(0.5f, GetForce(character) * 0.5f, true, true);
        }

        Vector3 GetForce(Character c) {
            // Ragdolling characters use the root muscle's vertical speed times 3, clamped to
            // 10–30; a speed of 2 gives 10. Otherwise the main rigidbody is used, clamped to 7–30:
            // a fall of 5 gives 15, a fall of 12 gives 30.
            if(c.ragdoll.RagdollingState != Ragdoll.RagdollState.NONE)
                return Vector3.up * Mathf.Clamp(Mathf.Abs(c.ragdoll.puppetMaster.muscles[0].rigidbody.velocity.y) * 3f, minRagdoll, maxForce);
            else 
                return Vector3.up * Mathf.Clamp(Mathf.Abs(c.Rigidbody.velocity.y) * 3f, minForce, maxForce);
        }

    }
}
