/*
 * A fan blade that acts as a rideable vehicle. A locally owned character that touches its trigger
 * mounts it automatically, if the parent Fan allows that character to enter. While the blade is
 * ridden, it awards party points on a cooldown whenever the fan's power switch is on, and it
 * drains the rider's energy. The ride ends on a jump press or when energy runs low, and the rider
 * is then flung out as a ragdoll. A thrown blade that hits the head of a locally owned Daddy
 * character deals a headshot through RPCs.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    public class Blade : Vehicle
    {
        [Foldout("Blade Properties", false)]
        public Transform camAndForceTarget;
        [Foldout("Blade Properties", false)]
        public float launchSpeed = 5f;
        [Foldout("Blade Properties", false), SerializeField]
        private int enterAndSpiningPoints = 10;
        [Foldout("Blade Properties", false), SerializeField]
        private string enterAndSpinningMessage = "Spinning!";

        /// <summary>
        /// Seconds between spin awards. At .666 with 10 points per award, a powered ride earns
        /// about 15 points per second.
        /// </summary>
        private float pointCooldown = .666f;

        /// <summary>
        /// The Fan found in the parents at Start. It gates entry, records the last rider, supplies
        /// the power switch and starts the re-enter timer.
        /// </summary>
        private Fan myFan;
        private float nextPointTime;

        private Quaternion targetBabyRotation = Quaternion.identity;

        protected string headShotSound = "Headshot";
        private float throwHeadshotDamage = 100;
        private float yRot;

        protected override void Start()
        {
            base.Start();
            myFan = GetComponentInParent<Fan>();
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            if (GetVehicleState() == VehicleState.Controlled)
            {
                if (GetCharacter().phoView.IsMine)
                {
                    // Only the rider's owning client applies the spin, so other clients do not
                    // rotate it a second time.
                    camAndForceTarget.RotateAround(camAndForceTarget.position, camAndForceTarget.up, yRot);
                }
            }
        }

        public override void OnCollisionEnter(Collision col)
        {
            CharacterCollider cC = col.gameObject.GetComponent<CharacterCollider>();
            if (cC)
            {
                // The hit is handled only by the client that owns the struck character, so damage
                // is sent once.
                if (!cC.GetCharacter().phoView.IsMine) return;

                if (cC.GetCharacter().characterType == CharacterType.Baby) return;

                // Only a Daddy's head collider counts. Babies were already excluded just above.
                if (cC.colliderType == CharacterColliderType.Head && cC.GetCharacter().characterType == CharacterType.Daddy)
                {
                    PlaySound(headShotSound, false);
                    cC.GetCharacter().phoView.RPC("PlayHitEffect", RpcTarget.All, new object[] { col.GetContact(0).point });
                    // The health change is passed as a negative value, so 100 damage becomes -100.
                    // It is sent to all clients.
                    cC.GetCharacter().phoView.RPC("ChangeHealth", RpcTarget.All, -throwHeadshotDamage, -1);
                }
            }
        }

        public void OnTriggerEnter(Collider other)
        {
            // An occupied blade ignores new triggers.
            if (myCharacter != null) return;

            // Blocks instant re-mounting within reEnterCooldown seconds of the last entry.
            if (Time.time - lastEnterTime < reEnterCooldown) return;

            CharacterCollider cC = other.GetComponent<CharacterCollider>();
            
            if (cC == null)
                return;

            Character character = cC.GetCharacter();

            if (!character.phoView.IsMine)
                return;

            if (!IsDetectableByCharacter(character))
                return;

            if (myCharacter == null)
            {
                Debug.Log("WOOP");
                // Enters locally first, then mirrors the entry to the other clients by view ID.
                Interact(cC.GetCharacter());
                InteractRPC(cC.GetCharacter().phoView.ViewID);
            }
        }

        protected override void EnterEnteringState()
        {
            base.EnterEnteringState();
            // Tells the fan who is riding, gives an immediate award, and schedules the next award
            // one cooldown later.
            myFan.SetLastCharacter(myCharacter);
            GameMode.ScorePointPartyPoints(myCharacter, enterAndSpiningPoints, enterAndSpinningMessage);
            nextPointTime = Time.time + pointCooldown;
            camAndForceTarget.localEulerAngles = camAndForceTarget.localEulerAngles.RemoveXZ();
        }

        protected override void UpdateControllingState()
        {
            base.UpdateControllingState();
            // Awards come only while the fan's powerSwitch is on. Without power, the ride still
            // drains energy but earns nothing.
            if(Time.time > nextPointTime && myFan.powerSwitch)
            {
                nextPointTime = Time.time + pointCooldown;
                GameMode.ScorePointPartyPoints(myCharacter, enterAndSpiningPoints, enterAndSpinningMessage);
            }
        }

        protected override void FixedUpdateControllingState()
        {
            if (GetCharacter().phoView.IsMine)
                GetCharacter().stats.Energy -= Time.deltaTime * 5;
        }

        protected override void ExitControllingState()
        {
            // The rider is kept in a local so the ragdoll launch below does not depend on
            // myCharacter after the base exit runs.
            Character charRef = myCharacter;
            myCharacter.movement.SetGroundedState(Movement.GroundedState.Jumping);
            base.ExitControllingState();
            myFan.SetReEnterTimer();
            charRef.ragdoll.PlayWithForce(1, GetExitForce(), true);
        }

        protected override bool ExitControllingStateCondition()
        {
            if (GetCharacter().controls.jumpButtonDown)
                return true;

            // Forces an exit once energy reaches 1 or less.
            if (GetCharacter().stats.Energy <= 1f)
                return true;

            return false;
        }

        public override Vector3 GetExitForce()
        {
            // The horizontal velocity is capped at 5, then launchSpeed is added along the blade's
            // left side. For example, a horizontal velocity of (8,0,0) becomes (5,0,0), plus 5
            // units along -right.
            return Vector3.ClampMagnitude(GetRigidbody().velocity.RemoveY(), 5) + -transform.right * launchSpeed;
        }

        public override bool IsDetectableByCharacter(Character detector)
        {
            // The fan can veto entry before the base detection rules apply.
            if (!myFan.CharacterCanEnter(detector)) return false;

            return base.IsDetectableByCharacter(detector);
        }

        /// <summary>
        /// Does nothing, which replaces the base implementation for the blade.
        /// </summary>
        public override void SetRoomAsParent()
        {
        }
    }
}
