/*
 * A bouncy cushion that an airborne character is entered into and thrown straight back out of,
 * higher the further they fell. Loose tagged objects that touch it are bounced directly instead.
 * Entering moves the seat onto the character and parents the character to it. Because
 * ExitControllingStateCondition is always true, control ends at once, and the exit plays the
 * sound, jiggles the mesh and launches the character.
 */
using FIMSpace.Jiggling;
using Homebrew;
using UnityEngine;
namespace WELVEREN {
    public class Cushion : Vehicle {
        public int bounceCount = 1;
        /// <summary>
        /// Upper clamp on the upward launch speed in GetExitForce.
        /// </summary>
        private float maxHeight = 30f;
        [Foldout("Cushion Debug", false)]
        [SerializeField]
        private FJiggling_Simple myJiggle;
        public string bounceSound;
        protected override void Start () {
            base.Start ();

            // Falls back to a jiggle component on the same object when none was assigned.
            if (!myJiggle) {
                myJiggle = GetComponent<FJiggling_Simple> ();
            }
        }

        /// <summary>
        /// Replaces the base entry entirely: it turns off the rider's colliders and parents the
        /// rider to the seat.
        /// </summary>
        protected override void EnterControllingState () {
            Debug.LogError ("AYYYY U IN THIS");
            myCharacter.colliders.Deactivate ();
            myCharacter.transform.transform.parent = seat;
        }

        protected override void ExitControllingState () {
            Debug.LogError ("AYYYY U out THIS");
            Character controlledChara = myCharacter;
            // Computed before base.ExitControllingState, while myCharacter is still the rider.
            var force = GetExitForce ();

            PlaySound (bounceSound);
            myJiggle.StartJiggle ();

            base.ExitControllingState ();

            controlledChara.movement.SetGroundedState (Movement.GroundedState.Jumping);
            controlledChara.SetKinematic (false);
            // A ragdolling character gets half the force through the ragdoll. Otherwise
            // VelocityChange adds the full value regardless of mass.
            if (controlledChara.ragdoll.GetRagdollState () == Ragdoll.RagdollState.Ragdolling) {
                controlledChara.ragdoll.PlayWithForce (1.0f, force * 0.5f, true, false);
            } else {
                controlledChara.GetRigidbody ().AddForce (force, ForceMode.VelocityChange);
                Debug.Log ("adding force to character now: " + controlledChara.GetRigidbody ().isKinematic);
            }
            controlledChara.movement.jumpTimer = 0.5f;
        }
        /// <summary>
        /// Always true, so the bounce ends the ride at the first check.
        /// </summary>
        protected override bool ExitControllingStateCondition () {
            return true;
        }

        protected override void EnterEnteringState () {
            // The seat is moved onto the character first, so parenting to it does not shift the
            // character.
            seat.transform.position = myCharacter.transform.position;
            seat.transform.rotation = myCharacter.transform.rotation;
            base.EnterEnteringState ();

        }
        /// <summary>
        /// Empty override so the base entering update does nothing here.
        /// </summary>
        protected override void UpdateEnteringState () {

        }

        /// <summary>
        /// Launch speed is 4.5 times air height, clamped to 3..maxHeight. For example, height 2
        /// gives 9, height 0.5 gives 2.25 and is raised to 3, and height 10 gives 45 and is cut to
        /// 30.
        /// </summary>
        public override Vector3 GetExitForce () {
            return Vector3.up * Mathf.Clamp (4.5f * myCharacter.movement.GetAirHeight (), 3, maxHeight);
        }

        /// <summary>
        /// The upward push equals the body's speed clamped to 1..4.5 and is tripled for vehicles.
        /// For example, speed 10 gives 4.5, or 13.5 for a vehicle. Vertical velocity is zeroed
        /// first so the push replaces the fall. A body at rest normalizes to zero and gets no push.
        /// </summary>
        private void BounceARigidbody (Rigidbody rb) {
            if (rb == null) {
                return;
            }
            PlaySound (bounceSound);
            myJiggle.StartJiggle ();
            Vector3 force = Vector3.up * rb.velocity.magnitude;
            force = force.normalized * (Mathf.Clamp (force.magnitude, 1, 4.5f));
            if (rb.gameObject.GetComponent<Vehicle> ()) {
                force *= 3;
            }
            Vector3 yVel = rb.velocity;
            yVel.y = 0;
            rb.velocity = yVel;
            rb.AddForce (force, ForceMode.VelocityChange);
        }

        /// <summary>
        /// Non-character colliders tagged as objects are bounced unless their rigidbody is tagged
        /// as a character, or is an item that is neither Detectable nor InAir. Characters must be
        /// owned here, not climbing, airborne and detectable.
        /// </summary>
        public void OnTriggerEnter (Collider other) {

            if (myCharacter != null) return;
            if (Time.time - lastEnterTime < reEnterCooldown)
                return;
            CharacterCollider col = other.GetComponent<CharacterCollider> ();
            if (col == null) {
                if (other.CompareTag (StaticStrings.OBJECTTAG)) {
                    WELVERENObject obj = other.GetComponentInParent<WELVERENObject> ();
                    Rigidbody rb = obj.GetRigidbody ();
                    if (rb.tag == StaticStrings.CHARACTERTAG)
                        return;
                    Item item = rb.GetComponent<Item> ();
                    if (item != null) {
                        if (item.GetItemState () != Item.ItemState.Detectable && item.GetItemState () != Item.ItemState.InAir) {
                            return;
                        }
                    }
                    BounceARigidbody (rb);
                }
                return;
            }
            Character character = col.GetCharacter ();
            if (!character.phoView.IsMine) {
                return;
            }
            if (character.movement.CurrentMovementState == Movement.MovementState.Climbing) {
                return;
            }
            if (character.movement.IsGrounded ()) {
                return;
            }
            if (!IsDetectableByCharacter (character))
                return;
            if (myCharacter == null) {
                Interact (col.GetCharacter ());
            }

        }
    }
}
