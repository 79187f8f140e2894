/*
 * Drives a rideable mower built on Mower. While the controlling character has a key in the key
 * slot, fixed-step code turns input into front-wheel torque, steering and either ground or air
 * forces. Per-frame code handles jumping, the steering wheel, blades, pedals, the speedometer and
 * driving sounds. Update_Grounded runs in VehicleFixedUpdate and sets isGrounded, which picks
 * grounded or air forces and gates jumps, landing sounds and drift detection. Start must record
 * the rest rotations of the steering wheel, pedals and speedometer before the update methods lerp
 * away from them. Collisions handled by the owning client can trip, damage or destroy what the
 * mower hits, and the results go to every client through Photon RPCs.
 */
namespace WELVEREN
{
    using Homebrew;
    using Photon.Pun;
    using UnityEngine;

    public class DriveMower : Mower, GasPowered
    {
        // ### FIELDS ### \\

        #region Movement Variables

        [FoldoutAttribute("Driving Mower Properties")]
        public float speed = 15f;

        /// <summary>
        /// Acceleration along the mower's forward axis in Update_GroundedForces. It is doubled
        /// while run is held and scaled up at low speed.
        /// </summary>
        [FoldoutAttribute("Driving Mower Properties")]
        public float pushSpeed = 5f;

        /// <summary>
        /// Motor torque per unit of vertical input while run is held; speed is used otherwise. With
        /// full forward input and run held, each front wheel gets 35.
        /// </summary>
        [FoldoutAttribute("Driving Mower Properties")]
        public float maxSpeed = 35f;

        /// <summary>
        /// Velocity change per unit of the jump vector in Update_Jump. That vector is the flat
        /// input direction plus three units up, so every jump adds 75 upward.
        /// </summary>
        [FoldoutAttribute("Driving Mower Properties")]
        public float jumpForce = 25f;

        /// <summary>
        /// Passed to the ChangeHealth RPC on characters the mower hits.
        /// </summary>
        [FoldoutAttribute("Driving Mower Properties")]
        public float mowerDamage = -500f;

        /// <summary>
        /// Steer angle at full horizontal input at or below 1 unit/s. It is divided by speed
        /// clamped to 1..3, so above 3 units/s only a third (10 degrees) is reached.
        /// </summary>
        [FoldoutAttribute("Driving Mower Properties")]
        public float maxSteerAngle = 30f;

        /// <summary>
        /// Downward acceleration per unit of speed, with speed capped at 4, so at most 60.
        /// </summary>
        [FoldoutAttribute("Driving Mower Properties")]
        public float downforce = 15f;

        [FoldoutAttribute("Driving Mower Properties")]
        public int curBoosts = 3;

        [FoldoutAttribute("Driving Mower Properties")]
        public int totalBoosts = 3;

        [FoldoutAttribute("Driving Mower Properties")]
        public BabyCarUI babyCarUI;

        /// <summary>
        /// Divisor in GetBoostChargeProgress.
        /// </summary>
        [FoldoutAttribute("Driving Mower Properties")]
        public float boostRechargeTime = 5f;

        [FoldoutAttribute("Driving Mower Properties")]
        public Transform blade1;

        [FoldoutAttribute("Driving Mower Properties")]
        public Transform blade2;

        [FoldoutAttribute("Driving Mower Properties")]
        public float driftSoundForce = 4f;

        /// <summary>
        /// Minimum seconds between two damaging hits in CollisionAction.
        /// </summary>
        float impactDamageCooldown = 0.1f;

        /// <summary>
        /// Time.time after which the next hit may deal damage. It is shared by all targets.
        /// </summary>
        float canImpactDamageTime = 0f;

        [FoldoutAttribute("Driving Mower Properties")]
        public ParticleSystem smoke;

        /// <summary>
        /// Degrees per second each blade turns about its local Z axis.
        /// </summary>
        [FoldoutAttribute("Driving Mower Properties")]
        public float bladeSpeed = 60f;

        #endregion

        #region Air Control Variables

        /// <summary>
        /// Yaw acceleration per unit of horizontal input while airborne.
        /// </summary>
        [FoldoutAttribute("Air Control")]
        public float airSpinSpeed = 10f;

        /// <summary>
        /// Pitch acceleration per unit of vertical input while airborne.
        /// </summary>
        [FoldoutAttribute("Air Control")]
        public float airFlipSpeed = 10f;

        /// <summary>
        /// Layers the grounded sphere cast treats as ground.
        /// </summary>
        [FoldoutAttribute("Driving Mower Properties")]
        public LayerMask jumpLayer;

        /// <summary>
        /// Object GetDetectedObject hands to most detectors while the mower is occupied.
        /// </summary>
        [FoldoutAttribute("Driving Mower Properties")]
        public Vehicle passengerSeat;
        
        #region Sound Variables

        /// <summary>
        /// Event names passed to PlaySound; drivingSpeedRTPC names the parameter that
        /// SoundManager.SetRTPC is given the speed value for.
        /// </summary>
        private static string jumpSoundEvent = "";
        private static string landSoundEvent = "";
        private static string impactSoundEvent = "Baby_Car_Impact";
        private static string boostSoundEvent = "";
        private static string drivingStartSoundEvent = "";
        private static string drivingReverseStartSoundEvent = "";
        private static string drivingStopSoundEvent = "";
        private static string driftingStartSoundEvent = "";
        private static string driftingStopSoundEvent = "";
        private static string drivingSpeedRTPC = "";
        private static string babyCarEnter = "Baby_Car_Enter";

        #endregion

        #endregion

        #region Grounded Variables

        /// <summary>
        /// Origin of the downward sphere cast in Update_Grounded.
        /// </summary>
        [FoldoutAttribute("Grounded Properties")]
        [SerializeField]
        protected Transform groundedCheckStartPoint;

        #endregion

        #region Parking Variables

        /// <summary>
        /// Enabled on entering control when the driver is not a baby; babyCollider is enabled for a
        /// baby driver. Both are disabled on exit.
        /// </summary>
        [FoldoutAttribute("Driver Mower Setup")]
        public Collider daddyCollider;

        [FoldoutAttribute("Driver Mower Setup")]
        public Collider babyCollider;

        /// <summary>
        /// HasKey gates every input-driven update in both the frame and physics control states.
        /// </summary>
        [SerializeField]
        [FoldoutAttribute("Driver Mower Setup")]
        KeySlot keySlot;

        #endregion

        #region Wheel Collider Variables

        /// <summary>
        /// Only the front wheels receive motor torque and steering; the rear colliders still drive
        /// their meshes and are zeroed in ResetTorque.
        /// </summary>
        [FoldoutAttribute("Wheel Colliders")]
        [SerializeField]
        protected WheelCollider frontLeft;

        [FoldoutAttribute("Wheel Colliders")]
        [SerializeField]
        protected WheelCollider frontRight;

        [FoldoutAttribute("Wheel Colliders")]
        [SerializeField]
        protected WheelCollider rearLeft;

        [FoldoutAttribute("Wheel Colliders")]
        [SerializeField]
        protected WheelCollider rearRight;

        #endregion

        #region  Wheel Visual Variables

        /// <summary>
        /// Meshes that copy their wheel collider's world pose each frame.
        /// </summary>
        [FoldoutAttribute("Wheel Visuals")]
        [SerializeField]
        protected Transform frontLeft_Mesh;

        [FoldoutAttribute("Wheel Visuals")]
        [SerializeField]
        protected Transform frontRight_Mesh;

        [FoldoutAttribute("Wheel Visuals")]
        [SerializeField]
        protected Transform rearLeft_Mesh;

        [FoldoutAttribute("Wheel Visuals")]
        [SerializeField]
        protected Transform rearRight_Mesh;

        #endregion

        #region Steering Wheel Variables

        [FoldoutAttribute("Steering Wheel")]
        [SerializeField]
        protected Transform steeringWheel;

        /// <summary>
        /// Degrees about local Z the steering wheel turns at full horizontal input.
        /// </summary>
        [SerializeField]
        [FoldoutAttribute("Steering Wheel")]
        protected float steeringWheelRange = 170f;

        [SerializeField]
        [FoldoutAttribute("Steering Wheel")]
        protected float steeringWheelTurnSpeed = 10f;

        /// <summary>
        /// Rest rotation captured in Start; the steering target is applied on top of it.
        /// </summary>
        protected Quaternion steeringWheelStartRot;

        #endregion

        #region Pedal Variables

        [SerializeField]
        [FoldoutAttribute("Pedals")]
        protected Transform gasPedal;

        [SerializeField]
        [FoldoutAttribute("Pedals")]
        protected Transform reversePedal;

        /// <summary>
        /// X rotation of a fully pressed pedal relative to its rest rotation.
        /// </summary>
        [SerializeField]
        [FoldoutAttribute("Pedals")]
        protected float pedalRange = -45f;

        /// <summary>
        /// Rest and fully pressed rotations, filled by Start_GasPedal and blended by
        /// Update_GasPedal.
        /// </summary>
        protected Quaternion gasPedalStartRot;
        protected Quaternion gasPedalTargetRot;
        protected Quaternion reversePedalStartRot;
        protected Quaternion reversePedalTargetRot;

        [SerializeField]
        [FoldoutAttribute("Speedometer")]
        protected Transform speedometer;

        [SerializeField]
        [FoldoutAttribute("Speedometer")]
        protected float speedometerRange = 265f;

        protected Quaternion speedometerStartRot;

        /// <summary>
        /// Rate factor for easing the needle toward its target each frame.
        /// </summary>
        float speedometerLerpSpeed = 2f;

        /// <summary>
        /// Smoothed needle rotation, carried between frames so the needle eases instead of jumping.
        /// </summary>
        Quaternion speedometerRotTarget = Quaternion.identity;

        float pedalLerpSpeed = 4f;

        /// <summary>
        /// Press amount from 0 to 1 for each pedal, kept between frames.
        /// </summary>
        float gasPedalLerpValue = 0f;

        float reversePedalLerpValue = 0f;

        #endregion

        #region Exhaust Effect Variables

        /// <summary>
        /// Played by PlayBoostEffect.
        /// </summary>
        [SerializeField]
        [FoldoutAttribute("Exhaust Effects")]
        protected ParticleSystemArray exhaustEffects;

        [SerializeField]
        [FoldoutAttribute("Exhaust Effects")]
        protected float exhaustBoost = 10f;

        protected float nextExhaustBoostTime;

        [SerializeField]
        [FoldoutAttribute("Exhaust Effects")]
        protected float exhaustBoostCooldown = 0.1f;

        #endregion

        #region Driving Variables

        /// <summary>
        /// Numerator of GetBoostChargeProgress.
        /// </summary>
        protected float boostRechargeTimer = 0f;
        protected float curMotorTorque;
        /// <summary>
        /// Smoothed steering angle carried across physics steps; it is reset to zero whenever the
        /// key is missing.
        /// </summary>
        protected float curSteerAngle;

        /// <summary>
        /// Written by Update_Grounded each physics step and serialized so it shows in the
        /// inspector.
        /// </summary>
        [SerializeField]
        [FoldoutAttribute("Driving Mower Debug")]
        protected  bool isGrounded;

        protected BabyCarUI activeBabyCarUI;

        protected Vector3 steeringWheelTarget;

        /// <summary>
        /// Records whether forward was held at takeoff. While it is true in the air, forward input
        /// cannot pitch the mower forward.
        /// </summary>
        protected bool forwardHeldBeforeJumping;

        /// <summary>
        /// Time.time after which another impact sound may play.
        /// </summary>
        protected float canPlayImpactSoundTime;

        /// <summary>
        /// True between a driving start event and its stop event, so each event fires once per run.
        /// </summary>
        [SerializeField]
        [FoldoutAttribute("Driving Mower Debug")]
        protected bool drivingSoundPlaying;

        [SerializeField]
        [FoldoutAttribute("Driving Mower Debug")]
        protected bool driftingSoundPlaying;

        #endregion

        // ### GETTERS ### \\

        public float GetBoostChargeProgress()
        {
            // Ratio of elapsed recharge to its length; for example 2.5 of 5 gives 0.5. The result
            // is not clamped.
            return boostRechargeTimer / boostRechargeTime;
        }

        // ### FUNCTIONS ### \\

        #region RPC Functions
        
        public virtual void CollisionAction(Collision col)
        {
            // Uses the CharacterCollider on the exact collider touched. Colliders without one skip
            // every check below, so nothing happens.
            CharacterCollider characterCollider = col.collider.gameObject.GetComponent<CharacterCollider>();

            if (characterCollider != false)
            {
                // Baby characters are never tripped or damaged.
                if (characterCollider.GetCharacter().characterType == CharacterType.Baby)
                {
                    return;
                }

                if (GetCharacter() == null)
                {
                    return;
                }

                // Only the owning client applies effects, so a hit is reported once rather than
                // once by each client simulating it.
                if (phoView.IsMine == false)
                {
                    return;
                }

                // Contact below 1.5 units/s is harmless.
                if (GetRigidbody().velocity.magnitude < 1.5f)
                {
                    return;
                }

                // A standing character's main collider gets tripped instead of damaged. A
                // SugarBuff holder returns here too, so it takes neither a trip nor damage.
                if (characterCollider.colliderType == CharacterColliderType.Main && characterCollider.GetCharacter().stance.GetCurrentStance() == Stance.StanceState.Standing)
                {
                    // TRIP THE PLAYER
                    if (characterCollider.GetCharacter().buffManager.ContainsBuff(typeof(SugarBuff)))
                    { return; }
                    characterCollider.GetCharacter().phoView.RPC("Tripped", RpcTarget.All);
                    return;
                }
                else
                {
                    // Every other character collider takes damage: a main collider not standing,
                    // or any other collider type. The shared cooldown allows at most one damaging
                    // hit per 0.1 s across all targets.
                    if (characterCollider.colliderType == CharacterColliderType.Main && Time.time > canImpactDamageTime)
                    {
                        characterCollider.GetCharacter().phoView.RPC("PlayHitEffect", RpcTarget.All, col.GetContact(0).point);
                        // The driver's view ID is sent as the damage source, or -1 when
                        // myCharacter is null.
                        characterCollider.GetCharacter().phoView.RPC("ChangeHealth", RpcTarget.All, mowerDamage, myCharacter ? myCharacter.phoView.ViewID : -1);
                        canImpactDamageTime = Time.time + impactDamageCooldown;
                        return;
                    }
                    else if (Time.time > canImpactDamageTime)
                    {
                        characterCollider.GetCharacter().phoView.RPC("PlayHitEffect", RpcTarget.All, col.GetContact(0).point);
                        characterCollider.GetCharacter().phoView.RPC("ChangeHealth", RpcTarget.All, mowerDamage, myCharacter ? myCharacter.phoView.ViewID : -1);
                        canImpactDamageTime = Time.time + impactDamageCooldown;
                        return;
                    }
                }
            }
        }

        #endregion

        #region Update Functions

        void Update_Grounded()
        {
            RaycastHit hit;
            // Casts a sphere of radius 0.2 down 0.6 units against jumpLayer only.
            if (Physics.SphereCast(groundedCheckStartPoint.position, 0.2f, -Vector3.up, out hit, 0.6f, jumpLayer))
            {
                // The landing sound fires only on the change from airborne to grounded, not on
                // every grounded step.
                if (!isGrounded)
                {
                    isGrounded = true;
                    PlaySound(landSoundEvent);
                }
            }
            else
            {
                isGrounded = false;
            }
        }

        void Update_Wheels()
        {
            // Torque is vertical input times maxSpeed or speed. For example, half forward input
            // without run gives 0.5 × 15 = 7.5 on each front wheel.
            curMotorTorque = myCharacter.controls.moveVertical * (myCharacter.controls.runButton ? maxSpeed : speed);
            frontLeft.motorTorque = curMotorTorque;
            frontRight.motorTorque = curMotorTorque;
        }

        void Update_WheelVisuals()
        {
            Vector3 newPos;
            Quaternion newRot;
            // Copies each collider's simulated pose onto its mesh, so the visuals follow
            // suspension and wheel spin.
            frontRight.GetWorldPose(out newPos, out newRot);
            frontRight_Mesh.transform.position = newPos;
            frontRight_Mesh.transform.rotation = newRot;
            frontLeft.GetWorldPose(out newPos, out newRot);
            frontLeft_Mesh.transform.position = newPos;
            frontLeft_Mesh.transform.rotation = newRot;
            rearRight.GetWorldPose(out newPos, out newRot);
            rearRight_Mesh.transform.position = newPos;
            rearRight_Mesh.transform.rotation = newRot;
            rearLeft.GetWorldPose(out newPos, out newRot);
            rearLeft_Mesh.transform.position = newPos;
            rearLeft_Mesh.transform.rotation = newRot;
        }

        void Update_VehicleForces()
        {
            if (isGrounded)
            {
                Update_GroundedForces();
            }
            else
            {
                Update_AirForces();
            }
        }

        void Update_GroundedForces()
        {
            // Downforce grows with speed up to 4 units/s: 2 units/s gives 30 and 10 units/s gives
            // 60.
            GetRigidbody().AddForce(-Vector3.up * downforce * Mathf.Clamp(GetRigidbody().velocity.magnitude, 0f, 4f), ForceMode.Acceleration);
            // The 10/clamp(speed,1,10) term boosts the push at low speed. Full forward with run
            // held gives 5×2×10 = 100 at rest and 5×2×1 = 10 at 10 units/s or more.
            GetRigidbody().AddForce(transform.forward * pushSpeed * myCharacter.controls.moveVertical * (myCharacter.controls.runButton ? 2f : 1f) * (10f / Mathf.Clamp(GetRigidbody().velocity.magnitude, 1f, 10f)), ForceMode.Acceleration);
        }

        void Update_ForwardButton()
        {
            // On the ground the flag follows forward input. In the air it can only be cleared,
            // once forward drops below 0.1, so releasing and pressing again lets forward pitch the
            // mower.
            if (isGrounded)
            {
                forwardHeldBeforeJumping = myCharacter.controls.moveVertical > 0.1f;
            }
            else
            {
                if (forwardHeldBeforeJumping && myCharacter.controls.moveVertical < 0.1f)
                {
                    forwardHeldBeforeJumping = false;
                }
            }
        }

        void Update_Horn()
        {
            if ((myCharacter.inventory.curItem == null) && myCharacter.controls.actionDown)
            {
            }
        }

        void Update_AirForces()
        {
            GetRigidbody().AddTorque(transform.up * airSpinSpeed * myCharacter.controls.moveHorizontal, ForceMode.Acceleration);
            // The upper clamp is 0 while forward was held since takeoff, which blocks forward
            // pitch from a held stick; backward input still pitches.
            GetRigidbody().AddTorque(transform.right * airFlipSpeed * Mathf.Clamp(myCharacter.controls.moveVertical, -1, forwardHeldBeforeJumping ? 0f : 1f), ForceMode.Acceleration);
        }

        void ResetTorque()
        {
            // All four wheels are zeroed, though only the front two ever get torque.
            frontLeft.motorTorque = 0f;
            frontRight.motorTorque = 0f;
            rearLeft.motorTorque = 0f;
            rearRight.motorTorque = 0f;
        }

        void Update_SteeringAngle()
        {
            // The target angle shrinks with speed: full right input gives 30 at 0.5 units/s and 10
            // at 6 units/s. The current angle eases toward it at 10 × deltaTime per frame.
            curSteerAngle = Mathf.Lerp(curSteerAngle, myCharacter.controls.moveHorizontal * maxSteerAngle * (1f / Mathf.Clamp(GetRigidbody().velocity.magnitude, 1f, 3f)), Time.deltaTime * 10f);
            frontRight.steerAngle = curSteerAngle;
            frontLeft.steerAngle = curSteerAngle;
        }

        void Update_Jump()
        {
            // Requires ground contact, a jump press this frame and ownership of the driver's view.
            if (isGrounded && GetCharacter().controls.jumpButtonDown && GetCharacter().phoView.IsMine)
            {
                // VelocityChange ignores mass. With forward input the change is 25 along the flat
                // direction and 75 up.
                GetRigidbody().AddForce(jumpForce * (JumpDir() + Vector3.up * 3f), ForceMode.VelocityChange);
                PlaySound(jumpSoundEvent);
            }
        }

        void Update_SteeringWheel()
        {
            steeringWheelTarget = new Vector3(0f, 0f, myCharacter.controls.moveHorizontal * steeringWheelRange);
            steeringWheel.localRotation = Quaternion.Lerp(steeringWheel.localRotation, steeringWheelStartRot * Quaternion.Euler(steeringWheelTarget), Time.deltaTime * steeringWheelTurnSpeed);
        }

        void Start_GasPedal()
        {
            // The pressed rotation is the rest rotation turned pedalRange about X, so this must
            // run before Update_GasPedal.
            gasPedalStartRot = gasPedal.localRotation;
            gasPedalTargetRot = gasPedal.localRotation * Quaternion.Euler(new Vector3(pedalRange, 0f, 0f));
            
            reversePedalStartRot = reversePedal.localRotation;
            reversePedalTargetRot = reversePedal.localRotation * Quaternion.Euler(new Vector3(pedalRange, 0f, 0f));
        }

        void Update_GasPedal()
        {
            // The press amount rises at input × pedalLerpSpeed per second and falls at
            // pedalLerpSpeed when input is 0.05 or less or there is no driver. At full input the
            // pedal is fully pressed after 0.25 s.
            if (GetCharacter() && myCharacter.controls.moveVertical > 0.05f)
            {
                gasPedalLerpValue += (myCharacter.controls.moveVertical * pedalLerpSpeed * Time.deltaTime);
            }
            else
            {
                gasPedalLerpValue -= Time.deltaTime * pedalLerpSpeed;
            }
            gasPedalLerpValue = Mathf.Clamp(gasPedalLerpValue, 0f, 1f);
            gasPedal.transform.localRotation = Quaternion.Lerp(gasPedalStartRot, gasPedalTargetRot, gasPedalLerpValue);

            // The reverse pedal mirrors this logic using negated backward input.
            if (GetCharacter() && myCharacter.controls.moveVertical < -0.05f)
            {
                reversePedalLerpValue += (-myCharacter.controls.moveVertical * pedalLerpSpeed * Time.deltaTime);
            }
            else
            {
                reversePedalLerpValue -= Time.deltaTime * pedalLerpSpeed;
            }
            reversePedalLerpValue = Mathf.Clamp(reversePedalLerpValue, 0f, 1f);
            reversePedal.transform.localRotation = Quaternion.Lerp(reversePedalStartRot, reversePedalTargetRot, reversePedalLerpValue);
        }

        void Update_ExhaustEffects()
        {
        }

        /// <summary>
        /// Marked PunRPC so it can be called on every client through the view.
        /// </summary>
        [PunRPC]
        public void PlayBoostEffect()
        {
            exhaustEffects.Play(false);
            PlaySound(boostSoundEvent);
        }

        void Start_Speedometer()
        {
            // The needle starts at its rest rotation so the first lerp begins from there.
            speedometerStartRot = speedometer.transform.localRotation;
            speedometerRotTarget = speedometerStartRot;
        }

        Vector3 speedometerTarget;
        void Update_Speedometer()
        {
            // The needle's Y target is speed × 10 degrees; 5 units/s gives 50 degrees.
            speedometerTarget.Set(0f, GetRigidbody().velocity.magnitude * 10f, 0f);
            speedometerRotTarget = Quaternion.Lerp(speedometerRotTarget, speedometerStartRot * Quaternion.Euler(speedometerTarget), speedometerLerpSpeed * Time.deltaTime);
            speedometer.transform.localRotation = speedometerRotTarget;
        }

        void Update_DrivingSounds()
        {

            // The start event plays once per run, only while grounded, and the input sign chooses
            // the forward or reverse event.
            if (isGrounded && !drivingSoundPlaying)
            {
                if (myCharacter.controls.moveVertical > 0.1f)
                {
                    drivingSoundPlaying = true;
                    PlaySound(drivingStartSoundEvent);
                }
                else if (myCharacter.controls.moveVertical < -0.1f)
                {
                    drivingSoundPlaying = true;
                    PlaySound(drivingReverseStartSoundEvent);
                }
            }
            // Stops the loop once when airborne, or below 2 m/s with the stick released, so the start
            // event can fire again on the next press.
            if (drivingSoundPlaying && (isGrounded == false || (GetRigidbody().velocity.magnitude < 2f && Mathf.Abs(myCharacter.controls.moveVertical) <= 0.1f)))
            {
                drivingSoundPlaying = false;
                PlaySound(drivingStopSoundEvent);
            }

            // The speed parameter is updated every frame whether or not a loop is playing.
            SoundManager.SetRTPC(drivingSpeedRTPC, GetDrivingSpeedRTPC());
        }

        void StopDrivingSounds()
        {
            PlaySound(drivingStopSoundEvent);
            SoundManager.SetRTPC(drivingSpeedRTPC, 0f);
        }

        float GetDrivingSpeedRTPC()
        {
            // Maps speed to 0..100: 4 units/s gives 40 and 12 units/s or more gives 100.
            return Mathf.Clamp(GetRigidbody().velocity.magnitude * 10f, 0f, 100f);
        }

        void Update_DriftingSounds()
        {
            // Start and stop events fire only when the drifting state changes.
            if (IsDrifting())
            {
                if (!driftingSoundPlaying)
                {
                    driftingSoundPlaying = true;
                    PlaySound(driftingStartSoundEvent);
                }
            }
            else
            {
                if (driftingSoundPlaying)
                {
                    driftingSoundPlaying = false;
                    PlaySound(driftingStopSoundEvent);
                }
            }
        }

        bool IsDrifting()
        {
            if (isGrounded == false)
            { return false; }
            if (GetRigidbody().velocity.magnitude < 1f)
            { return false; }
            // The dot uses unnormalized velocity, so it is the forward speed. Sliding sideways at
            // 3 units/s gives 0 and counts as drifting, and so does rolling backward.
            return (Vector3.Dot(GetRigidbody().velocity, transform.forward) < 0.25f);
        }

        Vector3 JumpDir()
        {
            // Blends the camera's right and forward vectors by input, passes the sum through
            // RemoveY(0f) and normalizes it.
            Vector3 vec = GetCharacter().controls.moveHorizontal * GetCharacter().cameras.GetRightVector() + GetCharacter().controls.moveVertical * GetCharacter().cameras.GetForwardVector();
            vec = vec.RemoveY(0f);
            return vec.normalized;
        }

        void Update_Blades()
        {
            // Both blades spin about their local Z axis at bladeSpeed degrees per second.
            blade1.Rotate(Vector3.forward * bladeSpeed * Time.deltaTime, Space.Self);
            blade2.Rotate(Vector3.forward * bladeSpeed * Time.deltaTime, Space.Self);
        }

        #endregion

        [PunRPC]
        public void PlayHornRPC()
        {

        }
    
        // ### METHODS ### \\

        #region Vehicle

        protected override void Start()
        {
            base.Start();
            // The prompt strings and control icons are listed in matching order: Jump, then Exit
            // with the Drop control.
            vehicleMessages = new string[]
            {
                "Jump",
                "Exit",
            };

            vehicleControls = new GameControlSprite.Control[]
            {
                GameControlSprite.Control.Jump,
                GameControlSprite.Control.Drop,
            };

            // Rest rotations are captured here before any update lerps away from them.
            steeringWheelStartRot = steeringWheel.transform.localRotation;

            Start_GasPedal();
            Start_Speedometer();
        }

        public override void OnCollisionEnter(Collision col)
        {
            base.OnCollisionEnter(col);

            // The impact sound plays on every client above 1 unit/s, at most once per 0.2 s.
            if (GetRigidbody().velocity.magnitude > 1f && Time.time > canPlayImpactSoundTime)
            {
                PlaySound(impactSoundEvent);
                canPlayImpactSoundTime = Time.time + 0.2f;
            }

            // Only the owning client runs hit effects and destroys objects tagged DESTROYABLE_TAG,
            // crediting the driver.
            if (phoView.IsMine)
            {
                CollisionAction(col);
                if (col.collider.gameObject.tag == StaticStrings.DESTROYABLE_TAG)
                {
                    Debug.Log("here tho");
                    col.gameObject.GetComponentInParent<Destroyable>().Destroy(myCharacter);
                }
            }
        }

        public override WELVERENObject GetDetectedObject(Character detector)
        {
            // While occupied, a baby detector gets the passenger seat. Anyone else gets the driver
            // if the driver is a baby, and the passenger seat otherwise. An empty mower defers to
            // the base class.
            if (GetCharacter())
            {
                if (detector.characterType == CharacterType.Baby)
                {
                    return passengerSeat;
                }
                else
                {
                    if (GetCharacter().characterType == CharacterType.Baby)
                    {
                        return GetCharacter();
                    }

                    return passengerSeat;
                }
            }
            else
            {
                return base.GetDetectedObject(detector);
            }
        }

        protected override void VehicleFixedUpdate()
        {
            // Ground contact is refreshed before the base physics step runs.
            Update_Grounded();

            base.VehicleFixedUpdate();
        }

        protected override void VehicleUpdate(bool isMine)
        {
            base.VehicleUpdate(isMine);

            // Visuals update only while someone is driving.
            if (myCharacter != null)
            {
                Update_WheelVisuals();
                Update_GasPedal();
                Update_Speedometer();
            }
        }

        protected override void InitializeDetectedMessages()
        {
            // An unoccupied mower offers a single Enter prompt bound to Interact.
            SetDetectedMessages(new string[]
            {
                "Enter"
            });

            SetDetectedControls(new GameControlSprite.Control[1]
            {
                GameControlSprite.Control.Interact
            });
        }

        protected override void EnterEnteringState()
        {
            base.EnterEnteringState();
            transform.SelectMeInEditor();

            // The enter sound plays only for baby drivers.
            if (myCharacter.characterType == CharacterType.Baby)
            {
                PlaySound(babyCarEnter);
            }
        }

        protected override void EnterControllingState()
        {
            base.EnterControllingState();
            smoke.Play();
            // Enables the collider that matches the driver type.
            if (myCharacter.characterType == CharacterType.Baby)
            {
                babyCollider.enabled = true;
            }
            else
            {
                daddyCollider.enabled = true;
            }
            // Plants the driver's feet on the pedal targets; ExitControllingState clears them.
            myCharacter.iKController.SetRightFootTarget(rightFootTarget);
            myCharacter.iKController.SetLeftFootTarget(leftFootTarget);

            jiggler.enabled = true;
        }

        protected override void UpdateControllingState()
        {
            base.UpdateControllingState();
            // Without a key no input is read. Torque and steering are zeroed, and smoke and the
            // jiggler are stopped, every frame.
            if (keySlot.HasKey)
            {
                Update_Jump();
                Update_SteeringWheel();
                Update_ExhaustEffects();
                Update_ForwardButton();
                Update_Horn();
                Update_DrivingSounds();
                Update_Blades();
            }
            else
            {
                smoke.Stop();
                jiggler.enabled = false;
                ResetTorque();
                curSteerAngle = 0f;
                frontLeft.steerAngle = 0f;
                frontRight.steerAngle = 0f;
            }
            // Pins the driver to the seat every frame; rotation is reset only in third-person
            // mode.
            GetCharacter().transform.localPosition = Vector3.zero;
            if (GetCharacter().cameras.GetMode() == Cameras.Mode.ThirdPerson)
            {
                GetCharacter().transform.localRotation = Quaternion.identity;
            }
        }

        protected override void FixedUpdateControllingState()
        {
            base.FixedUpdateControllingState();
            // Physics input is also gated by the key.
            if (keySlot.HasKey)
            {
                Update_Wheels();
                Update_SteeringAngle();
                Update_VehicleForces();
            }
        }

        protected override void ExitControllingState()
        {
            base.ExitControllingState();
            smoke.Stop();
            // Both colliders are disabled whatever the driver type.
            daddyCollider.enabled = false;
            babyCollider.enabled = false;
            myCharacter.iKController.SetRightFootTarget(null);
            myCharacter.iKController.SetLeftFootTarget(null);
            ResetTorque();
            StopDrivingSounds();
            jiggler.enabled = false;
        }

        protected override bool ExitControllingStateCondition()
        {
            // Pressing drop leaves the controlling state.
            return myCharacter.controls.dropDown;
        }

        #endregion
    }
}
