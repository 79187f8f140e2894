/*
 * Drives a networked ride-on car built on Vehicle. While someone is controlling it and its key
 * slot holds a key, per-frame updates read the driver's controls for jumping, boosting, the horn,
 * the steering wheel animation and the driving and drifting sounds. Fixed updates set front-wheel
 * torque and steer angle and apply either grounded or airborne forces. A sphere-cast grounded
 * flag, refreshed each fixed step, chooses between those two force sets and gates jumps and
 * sounds. Horn and boost effects reach every client through Photon RPCs, while collision damage,
 * trips and destruction are sent only from the owner's instance.
 */
using System;
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
	public class BabyCar : Vehicle
	{
		[FoldoutAttribute("Baby Car Sounds", true)]
		[SerializeField] protected string jumpSoundEvent = "Baby_Car_Jump";
		[SerializeField] protected string landSoundEvent = "Baby_Car_Land";
		[SerializeField] protected string impactSoundEvent = "Baby_Car_Impact";
		[SerializeField] protected string boostSoundEvent = "Baby_Car_Power_Up";
		[SerializeField] protected string hornSoundEvent = "Baby_Car_Honk";
		[SerializeField] protected string drivingStartSoundEvent = "Baby_Car_Drive";
		[SerializeField] protected string drivingReverseStartSoundEvent = "Baby_Car_Reverse";
		[SerializeField] protected string drivingStopSoundEvent = "Baby_Car_Stop";
		[SerializeField] protected string driftingStartSoundEvent = "";
		[SerializeField] protected string driftingStopSoundEvent = "";
		[SerializeField] protected string drivingSpeedRTPC = "Baby_Car_Speed";
		[SerializeField] protected string babyCarEnter = "Baby_Car_Enter";

		[FoldoutAttribute("Baby Car Properties")]
		public float carDamage = 25;
		[FoldoutAttribute("Baby Car Properties")]
		public float speed = 15;
		[FoldoutAttribute("Baby Car Properties")]
		public float pushSpeed = 5;
		[FoldoutAttribute("Baby Car Properties")]
		public float maxSpeed = 35;
		[FoldoutAttribute("Baby Car Properties")]
		public float jumpForce = 25;
		[FoldoutAttribute("Baby Car Properties")]
		public float maxSteerAngle = 30;
		[FoldoutAttribute("Baby Car Properties")]
		public float downforce = 15;
		[FoldoutAttribute("Baby Car Properties")]
		public int curBoosts = 3;
		[FoldoutAttribute("Baby Car Properties")]
		public int totalBoosts = 3;
		[FoldoutAttribute("Baby Car Properties")]
		public float boostRechargeTime = 5.0f;
		[FoldoutAttribute("Baby Car Properties")]
		public float driftSoundForce = 4;
		[FoldoutAttribute("Air Control")]
		public float airSpinSpeed = 10;
		[FoldoutAttribute("Air Control")]
		public float airFlipSpeed = 10;
		[SerializeField, FoldoutAttribute("Steering Wheel")] protected float steeringWheelRange = 170;
		[FoldoutAttribute("Steering Wheel")]
		[SerializeField] protected float steeringWheelTurnSpeed = 10;
		[FoldoutAttribute("Pedals")]
		[SerializeField] protected float pedalRange = -45;
		[FoldoutAttribute("Speedometer")]
		[SerializeField] protected float speedometerRange = 265;
		/// <summary>
		/// Per-second smoothing rate for the speedometer needle, applied in Update_Speedometer.
		/// </summary>
		private float speedometerLerpSpeed = 2.0f;
		private Quaternion speedometerRotTarget = Quaternion.identity;
		private float pedalLerpSpeed = 4.0f;
		[FoldoutAttribute("Exhaust Effects")]
		[SerializeField] protected float exhaustBoost = 10;
		[FoldoutAttribute("Exhaust Effects")]
		[SerializeField] protected float exhaustBoostCooldown = 0.1f;

		/// <summary>
		/// Minimum seconds between damage RPCs from CollisionAction, tracked through
		/// canImpactDamageTime.
		/// </summary>
		private float impactDamageCooldown = 0.1f;

		[FoldoutAttribute("Grounded Properties")]
		[SerializeField] protected Transform groundedCheckStartPoint;

		[FoldoutAttribute("Wheel Colliders")]
		[SerializeField] protected WheelCollider frontLeft;
		[FoldoutAttribute("Wheel Colliders")]
		[SerializeField] protected WheelCollider frontRight;
		[FoldoutAttribute("Wheel Colliders")]
		[SerializeField] protected WheelCollider rearLeft;
		[FoldoutAttribute("Wheel Colliders")]
		[SerializeField] protected WheelCollider rearRight;

		[FoldoutAttribute("Wheel Visuals")]
		[SerializeField] protected Transform frontLeft_Mesh;
		[FoldoutAttribute("Wheel Visuals")]
		[SerializeField] protected Transform frontRight_Mesh;
		[FoldoutAttribute("Wheel Visuals")]
		[SerializeField] protected Transform rearLeft_Mesh;
		[FoldoutAttribute("Wheel Visuals")]
		[SerializeField] protected Transform rearRight_Mesh;

		[FoldoutAttribute("Steering Wheel")]
		[SerializeField] protected Transform steeringWheel;

		[FoldoutAttribute("Pedals")]
		[SerializeField] protected Transform gasPedal;
		[FoldoutAttribute("Pedals")]
		[SerializeField] protected Transform reversePedal;

		/// <summary>
		/// Captured once in Start_GasPedal and used as the fixed ends of each pedal's lerp.
		/// </summary>
		protected Quaternion gasPedalStartRot;
		protected Quaternion gasPedalTargetRot;
		protected Quaternion reversePedalStartRot;
		protected Quaternion reversePedalTargetRot;

		[FoldoutAttribute("Speedometer")]
		[SerializeField] protected Transform speedometer;

		protected Quaternion speedometerStartRot;

		/// <summary>
		/// Blend between start and pressed pose, kept in 0..1 by Update_GasPedal.
		/// </summary>
		private float gasPedalLerpValue;
		private float reversePedalLerpValue;

		[FoldoutAttribute("Exhaust Effects")]
		[SerializeField] protected ParticleSystemArray exhaustEffects;

		/// <summary>
		/// Fraction of the current recharge, e.g. a timer of 2.5 with a recharge time of 5 gives
		/// 0.5; the timer resets to 0 each time a boost is refilled.
		/// </summary>
		public float GetBoostChargeProgress()
		{
			return boostRechargeTimer / boostRechargeTime;
		}

		protected float boostRechargeTimer;

		protected float curMotorTorque;
		protected float curSteerAngle;

		[FoldoutAttribute("Baby Car Debug")]
		[SerializeField] protected bool isGrounded = false;

		/// <summary>
		/// On the owner's client, skips Baby characters, an empty car and speeds under 1.5. A
		/// standing main collider takes carDamage and is tripped, a main collider in any other
		/// stance takes 100, and any other collider part takes 100 with a hit effect. The driver's
		/// view ID, or -1, is sent as the damage source.
		/// </summary>
		public virtual void CollisionAction(Collision col)
		{
			// Objects without a CharacterCollider get no effect at all.
			CharacterCollider charCol = col.collider.gameObject.GetComponent<CharacterCollider>();

			// Bulldoze non-main colliders, trip main colliders
			if (charCol)
			{
				// Don't do damage 
				if (charCol.GetCharacter().characterType == CharacterType.Baby)
					return;

				if (GetCharacter() == null)
					return;

				// Since every RPC targets all clients, sending only from the owner applies each
				// hit once.
				if (!phoView.IsMine)
					return;

				if (GetRigidbody().velocity.magnitude < 1.5f)
					return;

				if (charCol.colliderType == CharacterColliderType.Main && charCol.GetCharacter().stance.GetCurrentStance() == Stance.StanceState.Standing)
				{
					if (Time.time > canImpactDamageTime)
					{
						charCol.GetCharacter().phoView.RPC("ChangeHealth", RpcTarget.All, -carDamage, myCharacter ? myCharacter.phoView.ViewID : -1);
						canImpactDamageTime = Time.time + impactDamageCooldown;
					}
					// This sits outside the cooldown check, so every qualifying contact trips the
					// character, even while damage is on cooldown.
					charCol.GetCharacter().phoView.RPC("Tripped", RpcTarget.All, new object[] { });
				}
				else if (charCol.colliderType == CharacterColliderType.Main)
				{
					if (Time.time > canImpactDamageTime)
					{
						// The first contact point is used as the hit effect position.
						charCol.GetCharacter().phoView.RPC("PlayHitEffect", RpcTarget.All, col.GetContact(0).point);
						charCol.GetCharacter().phoView.RPC("ChangeHealth", RpcTarget.All, -100, myCharacter ? myCharacter.phoView.ViewID : -1);
						canImpactDamageTime = Time.time + impactDamageCooldown;
					}
				}
				else if (Time.time > canImpactDamageTime)
				{
					charCol.GetCharacter().phoView.RPC("PlayHitEffect", RpcTarget.All, col.GetContact(0).point);
					charCol.GetCharacter().phoView.RPC("ChangeHealth", RpcTarget.All, -100, myCharacter ? myCharacter.phoView.ViewID : -1);
					canImpactDamageTime = Time.time + impactDamageCooldown;

				}
			}
		}

		protected Quaternion steeringWheelStartRot;
		protected BabyCarUI activeBabyCarUI;
		[FoldoutAttribute("Baby Car Properties")]
		public LayerMask jumpLayer;
		[FoldoutAttribute("Baby Car Properties")]
		public KeySlot keySlot;
		[FoldoutAttribute("Baby Car Properties")]
		public BabyCarUI babyCarUI;
		[FoldoutAttribute("Baby Car Properties")]
		public Vehicle passengerSeat;

		protected Vector3 steeringWheelTarget;

		protected float nextExhaustBoostTime;
		/// <summary>
		/// Set while grounded if forward was held; in the air it caps the forward flip until
		/// forward is released.
		/// </summary>
		protected bool forwardHeldBeforeJumping;
		protected float canPlayImpactSoundTime;
		private float canImpactDamageTime;

		[FoldoutAttribute("Baby Car Debug")]
		[SerializeField] protected bool drivingSoundPlaying;
		[FoldoutAttribute("Baby Car Debug")]
		[SerializeField] protected bool driftingSoundPlaying;

		private void Update_Grounded()
		{
			// A sphere of radius 0.2 is cast 0.6 down from groundedCheckStartPoint; the land sound
			// plays only on the airborne-to-grounded change.
			if (Physics.SphereCast(groundedCheckStartPoint.position, 0.2f, -Vector3.up, out RaycastHit hit, 0.6f, jumpLayer))
			{
				// Player just landed
				if (!isGrounded)
				{
					isGrounded = true;
					PlaySound(landSoundEvent, false, null);
				}
			}
			else
			{
				isGrounded = false;
			}
		}

		private void Update_Wheels()
		{
			// Front-wheel drive.
			curMotorTorque = myCharacter.controls.moveVertical * (myCharacter.controls.runButton ? maxSpeed : speed);
			frontLeft.motorTorque = curMotorTorque;
			frontRight.motorTorque = curMotorTorque;
		}

		private void Update_WheelVisuals()
		{
			//Front Right Wheel
			Vector3 frPos;
			Quaternion frRot;
			// Copies each collider's simulated pose, including suspension travel and spin, onto
			// its mesh so the visuals match the physics.
			frontRight.GetWorldPose(out frPos, out frRot);
			frontRight_Mesh.transform.position = frPos;
			frontRight_Mesh.transform.rotation = frRot;
			//Front Left Wheel
			Vector3 flPos;
			Quaternion flRot;
			frontLeft.GetWorldPose(out flPos, out flRot);
			frontLeft_Mesh.transform.position = flPos;
			frontLeft_Mesh.transform.rotation = flRot;
			//Rear Right Wheel
			Vector3 rrPos;
			Quaternion rrRot;
			rearRight.GetWorldPose(out rrPos, out rrRot);
			rearRight_Mesh.transform.position = rrPos;
			rearRight_Mesh.transform.rotation = rrRot;
			//Rear Left Wheel
			Vector3 rlPos;
			Quaternion rlRot;
			rearLeft.GetWorldPose(out rlPos, out rlRot);
			rearLeft_Mesh.transform.position = rlPos;
			rearLeft_Mesh.transform.rotation = rlRot;
		}

		private void Update_VehicleForces()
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

		/// <summary>
		/// Downforce grows with speed up to 4 m/s, e.g. 15 * 2 = 30 at 2 m/s and 60 from 4 m/s up.
		/// The push divides by speed clamped to 1..10, so it is strongest from standstill: at 5 m/s
		/// with full forward and run, 5 * 2 * 2 = 20.
		/// </summary>
		protected virtual void Update_GroundedForces()
		{
			// Downforce
			GetRigidbody().AddForce(-Vector3.up * downforce * Mathf.Clamp(GetRigidbody().velocity.magnitude, 0, 4), ForceMode.Acceleration);

			// Forward force
			GetRigidbody().AddForce(transform.forward * pushSpeed * myCharacter.controls.moveVertical * (myCharacter.controls.runButton ? 2 : 1) * (10 / Mathf.Clamp(GetRigidbody().velocity.magnitude, 1, 10)), ForceMode.Acceleration); ;
		}

		private void Update_ForwardButton()
		{
			if (isGrounded)
			{
				forwardHeldBeforeJumping = myCharacter.controls.moveVertical > 0.1f;
			}
			else
			{
				// If let go, reset for next time
				if (forwardHeldBeforeJumping && myCharacter.controls.moveVertical < 0.1f)
				{
					forwardHeldBeforeJumping = false;
				}
			}
		}

		private void Update_Horn()
		{
			// Honks only with an empty hand on an action press, and the RPC makes every client
			// play it.
			if (myCharacter.inventory.curItem == null && myCharacter.controls.actionDown)
			{
				phoView.RPC("PlayHornRPC", RpcTarget.All);
				// Play Honk Honk
			}
		}

		private void Update_AirForces()
		{
			// Spin
			GetRigidbody().AddTorque(transform.up * airSpinSpeed * myCharacter.controls.moveHorizontal, ForceMode.Acceleration);

			// Flip - positive is flip forward
			GetRigidbody().AddTorque(transform.right * airFlipSpeed * Mathf.Clamp(myCharacter.controls.moveVertical, -1, forwardHeldBeforeJumping ? 0 : 1), ForceMode.Acceleration);
		}

		private void ResetTorque()
		{
			frontLeft.motorTorque = 0;
			frontRight.motorTorque = 0;
			rearLeft.motorTorque = 0;
			rearRight.motorTorque = 0;
		}

		protected virtual void Update_SteeringAngle()
		{
			// The target angle shrinks with speed clamped to 1..5: full 30 degrees below 1 m/s and
			// 30 / 5 = 6 degrees at 5 m/s or more, eased at a rate of 10 per second.
			curSteerAngle = Mathf.Lerp(curSteerAngle, myCharacter.controls.moveHorizontal * maxSteerAngle * (1 / Mathf.Clamp(GetRigidbody().velocity.magnitude, 1, 5)), Time.deltaTime * 10);
			frontRight.steerAngle = curSteerAngle;
			frontLeft.steerAngle = curSteerAngle;
		}

		private void Update_Jump()
		{
			// Needs ground contact, a jump press and ownership of the driver's view.
			if (isGrounded && GetCharacter().controls.jumpButtonDown && GetCharacter().phoView.IsMine)
			{
				// JumpDir is flat and unit length, so with jumpForce 25 the velocity change is 75
				// upward plus 25 in the input direction, whatever the mass.
				Vector3 jumpDir = (jumpForce * (JumpDir() + Vector3.up * 3));
				GetRigidbody().AddForce(jumpDir, ForceMode.VelocityChange);
				PlaySound(jumpSoundEvent, false, null);
			}
		}

		private void Update_SteeringWheel()
		{

			// Wheel yaw follows horizontal input, up to plus or minus steeringWheelRange degrees
			// from its start rotation.
			steeringWheelTarget = new Vector3(0, myCharacter.controls.moveHorizontal * steeringWheelRange, 0);
			steeringWheel.localRotation = Quaternion.Lerp(steeringWheel.localRotation, steeringWheelStartRot * Quaternion.Euler(steeringWheelTarget), Time.deltaTime * steeringWheelTurnSpeed);
		}

		private void Start_GasPedal()
		{
			gasPedalStartRot = gasPedal.localRotation;
			gasPedalTargetRot = gasPedal.localRotation * Quaternion.Euler(new Vector3(pedalRange, 0, 0));

			reversePedalStartRot = reversePedal.localRotation;
			reversePedalTargetRot = reversePedal.localRotation * Quaternion.Euler(new Vector3(pedalRange, 0, 0));
		}

		private void Update_GasPedal()
		{
			// The blend rises in proportion to input and falls at a fixed rate: full input at
			// speed 4 takes it from 0 to 1 in 0.25 s. The reverse pedal mirrors this for negative
			// input.
			if (GetCharacter() && myCharacter.controls.moveVertical > 0.05f)
			{
				gasPedalLerpValue += myCharacter.controls.moveVertical * pedalLerpSpeed * Time.deltaTime;
			}
			else
			{
				gasPedalLerpValue -= Time.deltaTime * pedalLerpSpeed;
			}
			gasPedalLerpValue = Mathf.Clamp(gasPedalLerpValue, 0, 1);
			gasPedal.transform.localRotation = Quaternion.Lerp(gasPedalStartRot, gasPedalTargetRot, gasPedalLerpValue);

			if (GetCharacter() && myCharacter.controls.moveVertical < -0.05f)
			{
				reversePedalLerpValue += -myCharacter.controls.moveVertical * pedalLerpSpeed * Time.deltaTime;
			}
			else
			{
				reversePedalLerpValue -= Time.deltaTime * pedalLerpSpeed;
			}
			reversePedalLerpValue = Mathf.Clamp(reversePedalLerpValue, 0, 1);
			reversePedal.transform.localRotation = Quaternion.Lerp(reversePedalStartRot, reversePedalTargetRot, reversePedalLerpValue);
		}

		protected virtual void Update_ExhaustEffects()
		{
			if (myCharacter.controls.runButtonDown)
			{
				// A boost needs both the short cooldown to have passed and a stored charge.
				if (Time.time > nextExhaustBoostTime && curBoosts > 0)
				{
					// VelocityChange adds exhaustBoost straight to forward speed, ignoring mass.
					GetRigidbody().AddForce(transform.forward * exhaustBoost, ForceMode.VelocityChange);
					nextExhaustBoostTime = Time.time + exhaustBoostCooldown;
					curBoosts--;
					phoView.RPC("PlayBoostEffect", RpcTarget.All);
				}
			}

			// Charge one boost on a timer
			if (curBoosts < totalBoosts)
			{
				boostRechargeTimer += Time.deltaTime;
				if (boostRechargeTimer > boostRechargeTime)
				{
					boostRechargeTimer = 0;
					curBoosts++;
				}
			}
		}

		/// <summary>
		/// Runs on every client so all players see the exhaust and hear the boost.
		/// </summary>
		[PunRPC]
		public void PlayBoostEffect()
		{
			exhaustEffects.Play(false);
			PlaySound(boostSoundEvent, false, null);
		}

		private void Start_Speedometer()
		{
			if (speedometer)
			{
				speedometerStartRot = speedometer.transform.localRotation;
			}
			// Without a speedometer the target stays identity, and Update_Speedometer returns
			// early anyway.
			speedometerRotTarget = speedometerStartRot;
		}

		private Vector3 speedometerTarget;
		private void Update_Speedometer()
        {
			if (!speedometer)
				return;

			// Set target
			speedometerTarget.Set(0, GetRigidbody().velocity.magnitude * 10, 0);
			speedometerRotTarget = Quaternion.Lerp(speedometerRotTarget, speedometerStartRot * Quaternion.Euler(speedometerTarget), speedometerLerpSpeed * Time.deltaTime);
			speedometer.transform.localRotation = speedometerRotTarget;
		}

		private void Update_DrivingSounds()
		{
			// Start sounds only play on the ground, forward or reverse chosen by input beyond a
			// 0.1 deadzone.
			if (isGrounded && !drivingSoundPlaying)
			{
				if (myCharacter.controls.moveVertical > 0.1f)
				{
					drivingSoundPlaying = true;
					PlaySound(drivingStartSoundEvent, false, null);
				} else if (myCharacter.controls.moveVertical < -0.1f)
				{
					drivingSoundPlaying = true;
					PlaySound(drivingReverseStartSoundEvent, false, null);
				}
			}

			// Stopping sound
			if (drivingSoundPlaying && (!isGrounded || (GetRigidbody().velocity.magnitude < 2f && Mathf.Abs(myCharacter.controls.moveVertical) <= 0.1f)))
			{
				drivingSoundPlaying = false;
				PlaySound(drivingStopSoundEvent, false, null);
			}

			// Set RTPC
			SoundManager.SetRTPC(drivingSpeedRTPC, GetDrivingSpeedRTPC());
		}

		private void StopDrivingSounds()
		{
			PlaySound(drivingStopSoundEvent, false, null);
			SoundManager.SetRTPC(drivingSpeedRTPC, 0);
		}

		/// <summary>
		/// Ten times speed clamped to 0..100, e.g. 4 m/s gives 40 and 10 m/s or faster gives 100.
		/// </summary>
		private float GetDrivingSpeedRTPC()
		{
			return Mathf.Clamp(GetRigidbody().velocity.magnitude * 10, 0, 100);
		}

		private void Update_DriftingSounds()
		{
			if (IsDrifting())
			{
				if (!driftingSoundPlaying)
				{
					driftingSoundPlaying = true;
					PlaySound(driftingStartSoundEvent, false, null);
				}
			}
			else
			{
				if (driftingSoundPlaying)
				{
					driftingSoundPlaying = false;
					PlaySound(driftingStopSoundEvent, false, null);
				}
			}
		}

		private bool IsDrifting()
		{
			if (!isGrounded)
				return false;

			// Counts as drifting when grounded and spinning faster than 3 rad/s.
			return GetRigidbody().angularVelocity.magnitude > 3;
		}

		private Vector3 JumpDir()
		{
			// The camera-relative input is flattened and normalized; with no input the result is
			// zero, so the jump goes straight up.
			return (GetCharacter().controls.moveHorizontal * GetCharacter().cameras.GetRightVector() + GetCharacter().controls.moveVertical * GetCharacter().cameras.GetForwardVector()).RemoveY(0).normalized;
		}

		[PunRPC]
		public void PlayHornRPC()
		{
			PlaySound(hornSoundEvent, false, null);
		}

		protected override void Start()
		{
			base.Start();
			// Messages and controls pair by index: Honk with ObjectAction, Jump with Jump, Boost
			// with Run, Exit with Drop, matching the inputs read by the update methods.
			vehicleMessages = new string[] { "Honk", "Jump", "Boost", "Exit" };
			vehicleControls = new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Jump, GameControlSprite.Control.Run, GameControlSprite.Control.Drop };
			// Rest rotations are captured here, before any update lerps away from them.
			steeringWheelStartRot = steeringWheel.transform.localRotation;
			Start_GasPedal();
			Start_Speedometer();
		}

		public override void OnCollisionEnter(Collision col)
		{
			base.OnCollisionEnter(col);

			// The impact sound needs more than 1 m/s and plays at most once every 0.2 s.
			if (GetRigidbody().velocity.magnitude > 1 && Time.time > canPlayImpactSoundTime)
			{
				PlaySound(impactSoundEvent, false, null);
				canPlayImpactSoundTime = Time.time + 0.2f;
			}

			// Bulldoze non-main colliders, trip main colliders
			if (phoView.IsMine)
			{
				CollisionAction(col);
				if (col.collider.gameObject.tag == StaticStrings.DESTROYABLE_TAG)
				{
					Debug.Log("here tho");
					// The Destroyable is looked up on the hit object's parents and credited to the
					// driver.
					col.gameObject.GetComponentInParent<Destroyable>().Destroy(myCharacter);
				}
			}
		}

		public override WELVERENObject GetDetectedObject(Character detector)
		{
			// Return us or our passenger
			if (GetCharacter())
			{
				// Return passeneger seat, not person
				if (detector.characterType == CharacterType.Baby)
					return passengerSeat;

				return GetCharacter();
			}

			// Return us
			return base.GetDetectedObject(detector);
		}

		protected override void VehicleFixedUpdate()
		{
			// The grounded flag is refreshed before the base fixed update runs.
			Update_Grounded();
			base.VehicleFixedUpdate();
		}

		protected override void VehicleUpdate(bool isMine)
		{
			base.VehicleUpdate(isMine);

			// These visuals run on every client, but only while a driver is set.
			if (myCharacter != null)
			{
				Update_WheelVisuals();
				Update_GasPedal();
				Update_Speedometer();
			}
		}

		protected override void InitializeDetectedMessages()
		{
			// An empty car offers Enter on the ObjectAction control.
			base.SetDetectedMessages(new string[] { "Enter" });
			base.SetDetectedControls(new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction });
		}

		protected override void EnterEnteringState()
		{
			base.EnterEnteringState();
			transform.SelectMeInEditor();
			PlaySound(babyCarEnter, false, null);
		}

		protected override void EnterControllingState()
		{
			base.EnterControllingState();

			// Character feet follow animation.
			myCharacter.iKController.SetRightFootTarget(rightFootTarget);
			myCharacter.iKController.SetLeftFootTarget(leftFootTarget);

			// Show UI if we're the owner/our version of the game. Don't show if we are the clone
			if (myCharacter.phoView.IsMine && babyCarUI != null)
			{
				// No UI found, create one.
				if (activeBabyCarUI == null)
				{
					activeBabyCarUI = MonoBehaviour.Instantiate(babyCarUI);
				}

				// Setup UI
				activeBabyCarUI.SetCar(this);

				// Parent UI to UI not us
				myCharacter.PlayerHUD.ChildVehicleUI(activeBabyCarUI.transform);
				activeBabyCarUI?.gameObject.SetActive(true);

			}
		}

		protected override void UpdateControllingState()
		{
			base.UpdateControllingState();

			// Don't want to control it if we don't have key
			if (keySlot.HasKey)
			{
				Update_Jump();

				// Animation updates (client side only)
				Update_SteeringWheel();
				Update_ExhaustEffects();

				Update_ForwardButton();
				Update_Horn();

				Update_DrivingSounds();
				Update_DriftingSounds();
			}
			else
			{
				ResetTorque();
				curSteerAngle = 0f;
				frontLeft.steerAngle = 0f;
				frontRight.steerAngle = 0f;
			}

			// The driver is held at the car's origin each frame, and its rotation is reset only in
			// third person.
			GetCharacter().transform.localPosition = Vector3.zero;

			if (GetCharacter().cameras.GetMode() == Cameras.Mode.ThirdPerson)
				GetCharacter().transform.localRotation = Quaternion.identity;
		}

		protected override void FixedUpdateControllingState()
		{
			base.FixedUpdateControllingState();

			// Don't want to control it if we don't have key
			if (keySlot.HasKey)
			{
				// Wheel updates
				Update_Wheels();
				// Animation updates (client side only)
				Update_SteeringAngle();

				Update_VehicleForces();
			}
		}

		protected override void ExitControllingState()
		{
			base.ExitControllingState();

			// Stop IK
			myCharacter.iKController.SetRightFootTarget(null);
			myCharacter.iKController.SetLeftFootTarget(null);

			// Zeroing torque keeps the empty car from driving on, and StopDrivingSounds also sets
			// the speed RTPC to 0.
			ResetTorque();
			StopDrivingSounds();

			// Deactivate HUD
			activeBabyCarUI?.gameObject.SetActive(false);
			// The HUD is hidden and detached from the player's HUD but kept for the next entry.
			activeBabyCarUI?.transform.SetParent(null);
		}

		protected override bool ExitControllingStateCondition()
		{
			// Pressing drop ends control.
			return myCharacter.controls.dropDown;
		}

	}
}
