/*
 * A mower that a rider can push or drive, moved by setting its Rigidbody velocity directly on each
 * physics step. A baby rider gets automatic forward drive while fuel lasts and turns the body with
 * horizontal input. A daddy pushes with vertical input, which also drives his push animation, and
 * he skips the base entering sequence. Steering angles go to the wheel colliders, with the rear
 * wheels set opposite to the front. Collisions play a rate-limited impact sound and can knock down
 * a daddy when the owning client's mower hits one.
 */
using UnityEngine;
using Photon.Pun;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Homebrew;
using FIMSpace.Jiggling;


namespace WELVEREN
{
    public class PushMower : Mower, GasPowered
    {
        
        [Foldout("Mower Properties")] public Collider characterCollider;
        protected float curSteerAngle;

        [Foldout("Mower Properties")] public float speed = 10;
        [Foldout("Mower Properties")] public float spinSpeed = 180f;
        [Foldout("Mower Properties")] public float downforce = 15f;
        [Foldout("Mower Properties")] public float maxSteerAngle = 15f;

        [SerializeField] [Foldout("Mower Setup")] private Transform toRotate;
        [Foldout("Mower Setup")] [SerializeField] private float xRotation;
        [SerializeField] [Foldout("Mower Setup")] private WheelCollider fL;
        [SerializeField] [Foldout("Mower Setup")] private WheelCollider fR;
        [SerializeField] [Foldout("Mower Setup")] private WheelCollider rL;
        [SerializeField] [Foldout("Mower Setup")] private WheelCollider rR;
        [SerializeField] [Foldout("Mower Setup")] private Transform fl_Mesh;
        [SerializeField] [Foldout("Mower Setup")] private Transform fR_Mesh;
        [SerializeField] [Foldout("Mower Setup")] private Transform rL_Mesh;
        [Foldout("Mower Setup")] [SerializeField] private Transform rR_Mesh;


        [Foldout("PushMower SFX")] [SerializeField] private string MOWER_IMPACT = "LawnMower_Impact";

        private float canPlayImpactSoundTime;

        private bool ejected;

        protected override void Awake()
        {
            base.Awake();

        }

        protected override void Start()
        {
            base.Start();

            // Pins the centre of mass to the mower's origin and the inertia axes to its local
            // axes, overriding the values Unity computes from the colliders.
            GetRigidbody().centerOfMass = Vector3.zero;
            GetRigidbody().inertiaTensorRotation = Quaternion.identity;
        }

        public override void OnCollisionEnter(Collision col)
        {
            base.OnCollisionEnter(col);

            // The impact sound plays at most once every 0.2 s, so a burst of contacts doesn't
            // stack it.
            if (Time.time > canPlayImpactSoundTime)
            {
                PlaySound(MOWER_IMPACT);
                canPlayImpactSoundTime = Time.time + 0.2f;
            }

            if (myCharacter)
            {
                // Only ragdoll-layer hits count while someone is riding. The driver's own client
                // sends the forced ragdoll, only to a daddy who isn't already ragdolling, with a
                // push of 7.5 along the mower's forward.
                if (col.gameObject.layer == Ragdoll.RAGDOLL_LAYER)
                {
                    Character character = col.gameObject.GetComponent<CharacterCollider>().GetCharacter();

                    if (myCharacter.phoView.IsMine && character.characterType == CharacterType.Daddy && character.ragdoll.GetRagdollState() == Ragdoll.RagdollState.NONE)
                    {
                        character.SendRagdollForced(myCharacter.phoView.Owner, 3f, this.transform.forward * 7.5f);
                    }
                }
            }
        }

        protected override void InitializeDetectedMessages()
        {
            SetDetectedMessages(new string[] { "Use" });
            // One control slot, matching the single "Use" message.
            SetDetectedControls(new GameControlSprite.Control[1]);
        }

        protected override void VehicleLateUpdate()
        {
            base.VehicleLateUpdate();

            if (GetVehicleState() == VehicleState.Controlled)
            {
                // After the other updates in the frame, the controlling character is snapped to
                // its parent's origin and orientation.
                myCharacter.transform.localPosition = Vector3.zero;
                myCharacter.transform.localRotation = Quaternion.identity;
            }
        }

        protected override void EnterControllingState()
        {
            // Only a daddy gets movement animation. The push and steer speeds are reset so each
            // new rider starts from rest.
            if (GetCharacter().characterType == CharacterType.Daddy)
            {
                allowMovementAnimation = true;
            } else
            {
                allowMovementAnimation = false;
            }

            
            currentPushSpeed = 0;
            curSteerSpeed = 0;
            // This collider is enabled here and disabled in ExitExitingState, so it exists only
            // while someone is aboard.
            characterCollider.enabled = true;

            base.EnterControllingState();
        }

        protected override void EnterEnteringState()
        {
            if (GetCharacter().characterType == CharacterType.Baby)
            {
                base.EnterEnteringState();
            }
            else
            {
                // A daddy does not run the base entering sequence: he is given daddySeat and
                // enterCompleteTime is zeroed.
                seat = daddySeat;
                enterCompleteTime = 0f;
            }
        }

        protected override void FixedUpdateControllingState()
        {
            base.FixedUpdateControllingState();

            // Downforce grows with speed up to 4 units/s: at 2 units/s the pull is 15 × 2 = 30,
            // and above 4 units/s it stays at 60.
            GetRigidbody().AddForce(-Vector3.up * downforce * Mathf.Clamp(GetRigidbody().velocity.magnitude, 0, 4f), ForceMode.Acceleration);

            // Only a baby rider turns the body directly; both kinds of rider steer the wheels and
            // set the velocity.
            if (GetCharacter().characterType == CharacterType.Baby)
            {
                FixedUpdate_SteeringAngle();
            }
            
            FixedUpdate_Steer();
            FixedUpdate_Wheels();
        }

        private void FixedUpdate_SteeringAngle()
        {
            // Eases toward the input, and back to 0 four times faster when there is no input or a
            // baby has no fuel.
            if (myCharacter.controls.moveHorizontal != 0 && !(myCharacter.characterType == CharacterType.Baby && gasoline <= 0f))
            {
                curSteerSpeed = Mathf.Lerp(curSteerSpeed, myCharacter.controls.moveHorizontal, Time.deltaTime);
            }
            else
            {
                curSteerSpeed = Mathf.Lerp(curSteerSpeed, 0, Time.deltaTime * 4f);
            }
            if (myCharacter.phoView.IsMine)
            {
                // Turns at spinSpeed degrees per second times the horizontal input, mirrored when
                // the vertical input is negative. Mathf.Sign returns 1 for 0, so with no vertical
                // input the mower turns as if moving forward.
                GetRigidbody().rotation *= Quaternion.Euler(0f, GetCharacter().controls.moveHorizontal * spinSpeed * Mathf.Sign(GetCharacter().controls.moveVertical) * Time.fixedDeltaTime, 0f);
            }
        }

        private void FixedUpdate_Steer()
        {
            if (GetCharacter().phoView.IsMine)
            {
                curSteerAngle = Mathf.Lerp(curSteerAngle, myCharacter.controls.moveHorizontal * maxSteerAngle, Time.deltaTime * 10f);
                fL.steerAngle = curSteerAngle;
                fR.steerAngle = curSteerAngle;
                // Setting the rear wheels opposite to the front gives a tighter four-wheel turn.
                rR.steerAngle = -curSteerAngle;
                rL.steerAngle = -curSteerAngle;
            }
        }

        private void FixedUpdate_Wheels()
        {
            // A fuelled baby gets full forward drive (1) whatever the input; with an empty tank
            // the mower coasts to a stop.
            if (myCharacter.characterType == CharacterType.Baby)
            {
                if (gasoline <= 0)
                {
                    currentPushSpeed = Mathf.Lerp(currentPushSpeed, 0, Time.deltaTime * 4f);
                }
                else
                {
                    currentPushSpeed = Mathf.Lerp(currentPushSpeed, 1, Time.deltaTime * 10);
                }
            }
            else
            {
                if (myCharacter.controls.moveVertical == 0)
                {
                    currentPushSpeed = Mathf.Lerp(currentPushSpeed, 0, Time.deltaTime * 4f);
                } else if (Mathf.Sign(currentY) != Mathf.Sign(rR.rpm))
                {
                    // When the sign of currentY differs from the rear-right wheel's spin
                    // direction, the push eases toward the input four times faster.
                    currentPushSpeed = Mathf.Lerp(currentPushSpeed, myCharacter.controls.moveVertical, Time.deltaTime * 4f);
                } else
                {
                    currentPushSpeed = Mathf.Lerp(currentPushSpeed, myCharacter.controls.moveVertical, Time.deltaTime);
                }

                // animation speed
                targetAnimSpeed = Mathf.Abs(currentPushSpeed) / 0.5f;

                // The target is the push magnitude doubled (a push of 0.5 gives 1), and the shown
                // value approaches it at 5 × fixedDeltaTime per step.
                currentAnimSpeedValue = Mathf.Lerp(currentAnimSpeedValue, targetAnimSpeed, Time.fixedDeltaTime * 5f);

                // MOVE_Y selects the forward or backward push animation: the live input while it
                // is held, otherwise the sign of the coasting push.
                if (myCharacter.controls.moveVertical != 0f)
                {
                    targetAnimSpeed = Mathf.Clamp(targetAnimSpeed, 1f, 2f);
                    myCharacter.animController.SetFloat(Swimming.MOVE_Y, myCharacter.controls.moveVertical);
                } else if (currentPushSpeed > 0)
                {
                    targetAnimSpeed = Mathf.Clamp(targetAnimSpeed, 0f, 2f);
                    myCharacter.animController.SetFloat(Swimming.MOVE_Y, 1f);
                } else
                {
                    targetAnimSpeed = Mathf.Clamp(targetAnimSpeed, 0f, 2f);
                    myCharacter.animController.SetFloat(Swimming.MOVE_Y, -1f);
                }
                myCharacter.animController.SetFloat(Swimming.SPEED, currentAnimSpeedValue);
            }

            // Horizontal velocity is replaced by push × speed along forward, while the vertical
            // part is kept so gravity and downforce still act; a full push gives 10 units/s at the
            // default speed.
            Vector3 curVel = GetRigidbody().velocity;
            float prevY = curVel.y;
            curVel = (transform.forward * currentPushSpeed) * speed;
            curVel.y = prevY;
            GetRigidbody().velocity = curVel;

        }

        protected override void ExitExitingState()
        {
            base.ExitExitingState();
            characterCollider.enabled = false;
            // Motor torque on all four wheels is zeroed when the rider leaves.
            rR.motorTorque = rL.motorTorque = fR.motorTorque = fL.motorTorque = 0f;
            if (ejected)
            {
                myCharacter.ragdoll.PlayWithForce(3f, this.transform.forward * 5f);
            }
            // Clearing the flag means a later exit won't ragdoll the rider again.
            ejected = false;
        }

        private float prevValue;

        /// <summary>
        /// Inspector value that is compared with the rear-right wheel's rpm when choosing the push
        /// easing rate.
        /// </summary>
        [SerializeField] [Foldout("Mower Debug")] private float currentY;
        private float currentAnimSpeedValue;
        private float currentPushSpeed;
        private float targetAnimSpeed;

        private float curSteerSpeed;

        protected override void VehicleUpdate(bool isMine)
        {
            base.VehicleUpdate(isMine);

            Update_WheelVisuals();
        }
        
        private void Update_WheelVisuals()
        {
        }
    }
}
