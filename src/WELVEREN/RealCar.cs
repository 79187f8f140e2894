/*
 * Drives a car built on BabyCar, with a key-started engine, speed-scaled steering and thrust, an
 * exhaust boost and a crash explosion. A hit above explodeVelocity against a collider without a
 * rigidbody, seen on the driver's owning client, sends Explode to all clients. Explode scores
 * points, shows fire and effects and knocks both doors off. Each occupant's owning client then
 * damages and ejects that occupant. The exploded flag blocks repeats, and runningSound pairs the
 * engine start and stop sounds.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN {
    public class RealCar : BabyCar {

        [Foldout("Car Properties", true)]
        public Vehicle passengerSeat2;
        public Vehicle passengerSeat3;
        public Explosion toSpawn;
        public float explosionRadius = 3f;
        [SerializeField]
        private float explodeVelocity = 10f;
        public Mesh explodedMesh;
        public MeshFilter meshFilter;
        public ParticleSystemArray explosionEffect;
        public GameObject fireParent;
        /// <summary>
        /// Set by Explode; it blocks a repeat explosion and further crash checks.
        /// </summary>
        protected bool exploded;
        public Door driverDoor;
        public Door passengerDoor;

        [Header("Sounds")]
        [SerializeField]
        protected string startSound = "Car_Start_Engine";
        [SerializeField]
        protected string stopSound = "Car_Stop_Engine";
        private string explosionSound = "Play_CloseExplosion";

        [SerializeField]
        [Foldout("Point Party", false)]
        private int explosionPoints = 1000;
        [SerializeField]
        [Foldout("Point Party", false)]
        private string explosionPointsMessage = "Unlicensed Crash";
        [SerializeField]
        [Foldout("Point Party", false)]
        private string explosionPointsMessage_daddy = "Car Warranty Expired";
        /// <summary>
        /// True only after a keyed start played startSound, so stopSound plays only for a started
        /// engine.
        /// </summary>
        bool runningSound;

        string babyDrivingMessage = "Unlicensed Driver";

        [PunRPC]
        public void Explode()
        {
            // Returns at once if already exploded, so points and effects apply once.
            if (exploded) return;
            // The message depends on whether the driver is a baby.
            GameMode.ScorePointPartyPoints(myCharacter, explosionPoints, myCharacter.characterType == CharacterType.Baby ? explosionPointsMessage : explosionPointsMessage_daddy);

            Debug.Log("Ayyy");

            fireParent.SetActive(true);
            explosionEffect.Play(false);
            PlaySound(explosionSound);
            exploded = true;

            // Removing each hinge frees the door. The driver door is pushed along its -forward and
            // the passenger door along +forward, each with 6 upward, before both are parented to
            // the room.
            Destroy(driverDoor.GetComponent<HingeJoint>());
            driverDoor.GetRigidbody().AddForce(driverDoor.transform.forward * -5f + Vector3.up * 6f, ForceMode.Impulse);
            Destroy(passengerDoor.GetComponent<HingeJoint>());
            passengerDoor.GetRigidbody().AddForce(passengerDoor.transform.forward * 5f + Vector3.up * 6f, ForceMode.Impulse);
            driverDoor.SetRoomAsParent();
            passengerDoor.SetRoomAsParent();
            // With the references cleared, EnterControllingState skips its door check for the
            // detached doors.
            driverDoor = null;
            passengerDoor = null;

            // Only the owning client of each occupant damages and ejects that occupant, so the
            // effect runs once per character.
            if (GetCharacter().phoView.IsMine)
            {
                myCharacter.ChangeHealth(-100);
                lastCharacter.ragdoll.PlayWithForce(1f, GetExitForce());
                myCharacter.movement.SetGroundedState(Movement.GroundedState.Jumping);
                ExitVehicle();
            }
            (passengerSeat as PassengerSeat).ClearDoor();
            if (passengerSeat.GetCharacter() && passengerSeat.GetCharacter().phoView.IsMine)
            {
                passengerSeat.GetCharacter().ragdoll.PlayWithForce(1f, GetExitForce());
                passengerSeat.GetCharacter().movement.SetGroundedState(Movement.GroundedState.Jumping);
                passengerSeat.GetCharacter().ChangeHealth(-100);
                passengerSeat.ExitVehicle();
            }
            if (passengerSeat2.GetCharacter() && passengerSeat2.GetCharacter().phoView.IsMine)
            {
                passengerSeat2.GetCharacter().ragdoll.PlayWithForce(1f, GetExitForce());
                passengerSeat2.GetCharacter().movement.SetGroundedState(Movement.GroundedState.Jumping);
                passengerSeat2.GetCharacter().ChangeHealth(-100);
                passengerSeat2.ExitVehicle();
            }
            if (passengerSeat3.GetCharacter() && passengerSeat3.GetCharacter().phoView.IsMine)
            {
                passengerSeat3.GetCharacter().ragdoll.PlayWithForce(1f, GetExitForce());
                passengerSeat3.GetCharacter().movement.SetGroundedState(Movement.GroundedState.Jumping);
                passengerSeat3.GetCharacter().ChangeHealth(-100);
                passengerSeat3.ExitVehicle();
            }
        }

        protected override void EnterControllingState()
        {
            // With a key in the slot the engine starts; a baby driver also earns 100 points.
            if (keySlot.HasKey)
            {
                PlaySound(startSound);
                runningSound = true;
                if (myCharacter.characterType == CharacterType.Baby)
                {
                    GameMode.ScorePointPartyPoints(myCharacter, 100, babyDrivingMessage);
                }
            }
                
            // An open driver door gets an Interact from the driver before control begins.
            if (driverDoor != null && driverDoor.GetDoorState() == Door.DoorState.Open)
            {
                driverDoor.Interact(myCharacter);
            }
            base.EnterControllingState();
        }

        protected override void ExitControllingState()
        {
            if (runningSound)
            {
                PlaySound(stopSound);
                runningSound = false;
            }  
            base.ExitControllingState();
        }
        public override Vector3 GetExitForce()
        {
            // Occupants are pushed out along the seat's left side with a force of 15.
            return -seat.right * 15f;
        }

        protected override void Update_SteeringAngle()
        {
            // The steering target is divided by speed × 0.05 clamped to 1..2, so up to speed 20
            // the car has full lock, and from 40 up only half. At speed 30 the target is
            // maxSteerAngle / 1.5. The Lerp at 2 × deltaTime smooths the change.
            curSteerAngle = Mathf.Lerp(curSteerAngle, myCharacter.controls.moveHorizontal * maxSteerAngle * (1 / Mathf.Clamp(GetRigidbody().velocity.magnitude * 0.05f, 1f, 2f)), Time.deltaTime * 2f);
            frontRight.steerAngle = curSteerAngle;
            frontLeft.steerAngle = curSteerAngle;
        }

        protected override void Update_GroundedForces()
        {
            // Downforce scales with speed, capped at a factor of 4.
            GetRigidbody().AddForce(-Vector3.up * downforce * Mathf.Clamp(GetRigidbody().velocity.magnitude, 0f, 4f), ForceMode.VelocityChange);
            // Thrust follows the vertical input, is doubled while running and is scaled by 10 /
            // speed clamped to 1..10: ten times below speed 1, once at 10 and above. When velocity
            // points against the input direction (dot below -0.7), the push is 20 times stronger.
            GetRigidbody().AddForce((Vector3.Dot(rb.velocity.normalized, transform.forward.normalized * Mathf.Sign(myCharacter.controls.moveVertical)) < -0.7f ? 20f : 1f) * transform.forward * pushSpeed * myCharacter.controls.moveVertical * (myCharacter.controls.runButton ? 2f : 1f) * (10 / Mathf.Clamp(GetRigidbody().velocity.magnitude, 1f, 10f)), ForceMode.VelocityChange);
        }

        protected override void Update_ExhaustEffects()
        {
            // Only the driver's owner sends the boost sound RPC, on the frame run is pressed while
            // grounded.
            if (isGrounded && myCharacter.controls.runButtonDown && GetCharacter().phoView.IsMine)
            {
                phoView.RPC("PlayBoostSound", RpcTarget.All);
            }


            // The boost follows the sign of the vertical input and is zero with no input.
            if (myCharacter.controls.runButton && isGrounded)
                GetRigidbody().AddForce(transform.forward * (myCharacter.controls.moveVertical == 0 ? 0 : Mathf.Sign(myCharacter.controls.moveVertical)) * exhaustBoost, ForceMode.VelocityChange);
        }

        [PunRPC]
        public void PlayBoostSound()
        {
            PlaySound(boostSoundEvent);
        }

        public override void OnCollisionEnter(Collision col)
        {
            base.OnCollisionEnter(col);
            // Hits against objects with a rigidbody never explode the car; only colliders without
            // one count.
            if (col.collider.attachedRigidbody) return;
            // Only the driver's owner sends Explode, and it goes to all clients.
            if (col.relativeVelocity.magnitude > explodeVelocity && GetCharacter().phoView.IsMine && !exploded)
            {
                phoView.RPC("Explode", RpcTarget.All);
            }
        }
    }
}
