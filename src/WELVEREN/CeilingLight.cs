/*
 * A swinging lamp that an airborne player can grab, swing by steering with movement input, and
 * jump off. OnTriggerEnter decides who may grab it and calls Interact, which awards party points
 * before the base Vehicle entry runs. While the lamp is controlled, the owning client pushes the
 * rigidbody at the seat on each physics step and drains energy. LateUpdate pins the rider to the
 * seat, turns the rider pivot by look input and aims forceTarget along the velocity. A jump press
 * or low energy ends control, and the exit flings the rider as a ragdoll along forceTarget. The
 * owner streams the pivot's local rotation, and other clients ease toward it.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;
namespace WELVEREN {
    public class CeilingLight : Vehicle {

        [Foldout("Ceiling Light Properties")]
        public float swingSpeed = 5.0f;
        [Foldout("Ceiling Light Properties")]
        public float energyLossPerSecond = -10.0f;
        [Foldout("Ceiling Light Properties")]
        public string daddyJump = "Daddy_Wire_Jump";

        [Foldout("Ceiling Light Properties")]
        public string babyJump = "Baby_Wire_Jump";

        [Foldout("Ceiling Light Properties")]
        public Transform babyRotation;
        [Foldout("Ceiling Light Properties")]
        public Transform forceTarget;
        [Foldout("Ceiling Light Properties")]
        public bool ceilingLight;
        [Foldout("Ceiling Light Properties")]
        public bool pointsReceived = false;
        [Foldout("Ceiling Light Points")]
        [SerializeField]
        private int pointsRewardedOnEnter = 2;
        [Foldout("Ceiling Light Points")]
        [SerializeField]
        private string pointsRewardedOnEnterMessage = "Swinging Around";
        [SerializeField]
        [Foldout("Ceiling Light Points")]
        private int pointsRewardedOnLampToLampJump = 20;
        [Foldout("Ceiling Light Points")]
        [SerializeField]
        private int pointsRewardedOnCeilingJump = 100;
        [Foldout("Ceiling Light Points")]
        [SerializeField]
        private string pointsRewardedOnJumpToJumpMessage = "Acrobatically Inclined";
        [SerializeField]
        private string pointsRewardedOnJumpToCeilngJumpMessage = "Super Acrobatically Inclined";

        /// <summary>
        /// Latest pivot rotation received from the owner. Non-owners lerp toward it in
        /// UpdateControllingState.
        /// </summary>
        private Quaternion targetBabyLocalRotation = Quaternion.identity;
        private string Creak_Sound = "SwingingLight_Creak";

        [Foldout("Ceiling Light Debug", false)]
        [SerializeField]
        private bool pendingSound = true;
        /// <summary>
        /// Speed threshold compared with the rigidbody velocity magnitude, in units per second.
        /// </summary>
        private float sndMagnitude = 2.0f;


        private float yRot;
        private float soundTimer = 0;
        protected override void Start () {
            base.Start ();
            // The override below ignores its argument and always makes the body non-kinematic, so
            // the lamp swings under physics.
            SetKinematic (false);
            // One-second cooldown, compared with Time.time - lastEnterTime in OnTriggerEnter and
            // UpdateNoneState.
            reEnterCooldown = 1;
        }
        protected override void LateUpdate () {
            base.LateUpdate ();
            // Everything below runs only while a rider is attached.
            if (GetVehicleState () != VehicleState.Controlled) return;
            soundTimer += Time.deltaTime;
            // The creak plays once each time speed rises above 2. For example, speed 3 plays it
            // and clears pendingSound, and it can only play again after speed drops below 2. The
            // 0.85-second branch resets the timer but keeps pendingSound false, so a steady fast
            // swing does not creak again.
            if (pendingSound) {
                if (GetRigidbody ().velocity.magnitude > sndMagnitude) {
                    PlaySound (Creak_Sound);
                    pendingSound = false;
                    soundTimer = 0.0f;
                }
            } else {
                if (GetRigidbody ().velocity.magnitude < sndMagnitude) {
                    pendingSound = true;
                    soundTimer = 0.0f;
                } else if (soundTimer > 0.85f) {
                    soundTimer = 0.0f;
                    pendingSound = false;
                }
            }
            // The rider is snapped to the seat's local origin every frame on every client, so it
            // cannot drift from the lamp.
            this.GetCharacter ().transform.localPosition = Vector3.zero;
            this.GetCharacter ().transform.localRotation = Quaternion.identity;
            // Only the owning client drives the pivot and the force target.
            if (!this.GetCharacter ().phoView.IsMine)
                return;
            // yRot is sampled from mouse look in FixedUpdateControllingState and applied here as a
            // per-frame spin about the pivot's up axis.
            babyRotation.Rotate (Vector3.up * yRot, Space.Self);
            // Looking from the position toward position plus velocity is the same as
            // LookRotation(velocity).
            forceTarget.rotation = Quaternion.LookRotation (forceTarget.position + GetRigidbody ().velocity - forceTarget.position);
            // Pitch and roll are stripped so forward stays horizontal, which the exit launch in
            // GetExitForce relies on.
            forceTarget.localEulerAngles = new Vector3 (0, forceTarget.localEulerAngles.y, 0);
        }

        /// <summary>
        /// Only a free lamp and a character whose item state is Detectable get through. Points are
        /// scored before base.Interact attaches the rider.
        /// </summary>
        public override void Interact (Character character) {
            if (GetVehicleState () != VehicleState.None)
                return;
            if (character.GetItemState () != Item.ItemState.Detectable)
                return;
            AddPoints (character);
            base.Interact (character);
        }

        /// <summary>
        /// A character is grabbed only if it is owned here, airborne or ragdolling, not in another
        /// vehicle, detectable, and past the cooldown. A character standing on the ground without
        /// ragdolling is ignored, so the lamp is caught only by jumping or being flung into it.
        /// </summary>
        public void OnTriggerEnter (Collider other) {
            if (myCharacter != null) return;
            if (Time.time - lastEnterTime < reEnterCooldown)
                return;
            CharacterCollider col = other.GetComponent<CharacterCollider> ();
            if (col == null)
                return;
            Character character = col.GetCharacter ();
            if (!character.phoView.IsMine)
                return;
            if (character.movement.IsGrounded () && character.ragdoll.GetRagdollState () != Ragdoll.RagdollState.Ragdolling)
                return;
            if (character.myVehicle != null)
                return;
            if (!IsDetectableByCharacter (character))
                return;
            if (myCharacter == null) {
                Interact (col.GetCharacter ());
            }
        }
        /// <summary>
        /// Once the cooldown has passed, the lamp's colliders are re-enabled. The first collider's
        /// enabled flag stands for the whole set.
        /// </summary>
        protected override void UpdateNoneState () {
            if (Time.time - lastEnterTime > reEnterCooldown) {
                if (!colliders.colliders[0].enabled) {
                    colliders.Activate ();
                }
            }
        }
        /// <summary>
        /// Faces the pivot toward a point 5 units left of the camera at pivot height, then keeps
        /// only yaw and sets roll to -180. For example, a camera at (0,2,0) with right vector
        /// (1,0,0) aims at (-5, pivotY, 0).
        /// </summary>
        protected override void EnterEnteringState () {
            base.EnterEnteringState ();
            if (myCharacter.phoView.IsMine) {
                Vector3 targetPos = myCharacter.cameras.GetCurrentPosition () - myCharacter.cameras.GetRightVector () * 5;
                targetPos.y = babyRotation.position.y;
                babyRotation.LookAt (targetPos);
                babyRotation.localEulerAngles = new Vector3 (0, babyRotation.transform.localEulerAngles.y, -180);
            }
        }
        /// <summary>
        /// Entering uses the same physics as controlling, so the swing starts at once.
        /// </summary>
        protected override void FixedUpdateEnteringState () {
            FixedUpdateControllingState ();
        }
        /// <summary>
        /// Vertical input maps to camera forward and horizontal input to camera right. The sum
        /// times swingSpeed is applied at the seat, and the off-centre push makes the lamp swing.
        /// Energy drops by 5 per second of physics time, for example 0.1 per step at a 0.02 s step.
        /// </summary>
        protected override void FixedUpdateControllingState () {
            if (GetCharacter ().phoView.IsMine) {
                yRot = GetCharacter ().mLook.GetYRot ();
                Vector3 direction = (GetCharacter ().controls.moveVertical * GetCharacter ().cameras.GetForwardVector () + GetCharacter ().controls.moveHorizontal * GetCharacter ().cameras.GetRightVector ());
                GetCharacter ().stats.Energy -= Time.deltaTime * 5;
                GetRigidbody ().AddForceAtPosition (direction * swingSpeed, seat.position);
            }
        }
        protected override void UpdateControllingState () {
            base.UpdateControllingState ();
            if (!phoView.IsMine) {
                babyRotation.localRotation = Quaternion.Lerp (babyRotation.localRotation, targetBabyLocalRotation, Time.deltaTime * 5);
            }
        }
        protected override void ExitControllingState () {
            // The rider is cached before the base exit so the sound and ragdoll launch below can
            // still reach it.
            Character controlledChara = myCharacter;

            // The rider is put into the Jumping grounded state before the base exit runs.
            myCharacter.movement.SetGroundedState (Movement.GroundedState.Jumping);
            base.ExitControllingState ();
            if (controlledChara.characterType == CharacterType.Daddy) {
                PlaySound (daddyJump);
            } else {
                PlaySound (babyJump);
            }
            // Launches the rider as a ragdoll with the force from GetExitForce.
            controlledChara.ragdoll.PlayWithForce (1.0f, GetExitForce (), true, true);
        }
        /// <summary>
        /// Control ends on a jump press or when energy reaches 1 or less, which also stops the
        /// per-step drain.
        /// </summary>
        protected override bool ExitControllingStateCondition () {
            if (GetCharacter ().controls.jumpButtonDown)
                return true;
            if (GetCharacter ().stats.Energy <= 1)
                return true;
            return false;
        }
        /// <summary>
        /// The owner sends the base data first and then the pivot rotation. ReadStream must read in
        /// the same order.
        /// </summary>
        protected override void WriteStream (PhotonStream stream) {
            base.WriteStream (stream);
            stream.SendNext (babyRotation.localRotation);
        }
        protected override void ReadStream (PhotonStream stream) {
            base.ReadStream (stream);
            targetBabyLocalRotation = (Quaternion) stream.ReceiveNext ();
        }

        /// <summary>
        /// The force is 3 up plus forceTarget forward times (speed clamped to 0.1..1) times 3. For
        /// example, speed 0.5 gives 3 up and 1.5 forward, and any speed of 1 or more gives 3
        /// forward. Each call also deducts the rider's jump energy cost.
        /// </summary>
        public override Vector3 GetExitForce () {
            Vector3 exitForce = Vector3.up * 3.0f + forceTarget.forward * (Mathf.Clamp (GetRigidbody ().velocity.magnitude, 0.1f, 1)) * 3.0f;
            myCharacter.ChangeEnergy (-myCharacter.movement.JumpEnergyCost);
            return exitForce;
        }

        public override void SetKinematic (bool state) {
            GetRigidbody ().isKinematic = false;
        }

        /// <summary>
        /// Only Daddy characters score. A ceilingLight lamp not yet paid gives
        /// pointsRewardedOnCeilingJump once. Otherwise, a ragdolling character whose last vehicle
        /// is a different lamp of exactly this type gets the lamp-to-lamp reward, and anyone else
        /// gets the enter reward. The typeof check matches the exact type, so subclasses do not
        /// count as lamps.
        /// </summary>
        private void AddPoints (Character character) {
            if (character.characterType == CharacterType.Daddy) {
                if (character.lastVehicle && character.ragdoll.GetRagdollState () == Ragdoll.RagdollState.Ragdolling && character.lastVehicle.GetType () == typeof (CeilingLight) && character.lastVehicle != this) {
                    if (ceilingLight && !pointsReceived) {
                        GameMode.ScorePointPartyPoints(character, pointsRewardedOnCeilingJump, pointsRewardedOnJumpToCeilngJumpMessage);
                        pointsReceived = true;
                    } else {
                        GameMode.ScorePointPartyPoints(character, pointsRewardedOnLampToLampJump, pointsRewardedOnJumpToJumpMessage);
                    }

                } else {
                    if (ceilingLight && !pointsReceived) {
                        GameMode.ScorePointPartyPoints(character, pointsRewardedOnCeilingJump, pointsRewardedOnJumpToCeilngJumpMessage);
                        pointsReceived = true;
                    } else {
                        GameMode.ScorePointPartyPoints(character, pointsRewardedOnEnter, pointsRewardedOnEnterMessage);
                    }

                }
            }


        }
        /// <summary>
        /// Overridden to do nothing, so the lamp keeps its scene parent.
        /// </summary>
        public override void SetRoomAsParent () {
            return;
        }
    }
}
