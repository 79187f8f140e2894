/*
 * Drives a rideable tricycle through its Vehicle base. The base's per-frame and fixed-step hooks
 * are routed into grouped Update_ helpers that read the driver's controls. Fixed steps refresh the
 * grounded check first; while a driver controls it, they set wheel torque and steering, add ground
 * or air forces and drain energy when running. Frame updates move the handlebar, handle jump and
 * horn, and start or stop the driving and drifting sound events. On the owning client, collisions
 * damage non-baby characters through Photon RPCs and destroy objects with the destroyable tag.
 * Leaving control clears torque, foot IK and sound.
 */
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
	public class Tricycle : Vehicle
	{
		//Public variables
		[Foldout("Tricycle Properties", false)]
		[SerializeField] GameObject babyDriverCollider;

		[Foldout("Baby Car Properties", false)]
		public LayerMask jumpLayer;

		[Foldout("Baby Car Properties", false)]
		public float carDamage = 25f;

		[Foldout("Tricycle Properties", false)]
		[SerializeField] float energyCost = 2f;

		[Foldout("Grounded Properties", false)]
		[SerializeField] protected Transform groundedCheckStartPoint;

		//Public Baby Car variables
		[Foldout("Baby Car Properties", false)]
		public float speed = 15f;

		[Foldout("Baby Car Properties", false)]
		public float pushSpeed = 5f;

		[Foldout("Baby Car Properties", false)]
		public float maxSpeed = 35f;

		[Foldout("Baby Car Properties", false)]
		public float jumpForce = 25f;

		[Foldout("Baby Car Properties", false)]
		public float maxSteerAngle = 30;

		[Foldout("Baby Car Properties", false)]
		public float downforce = 15f;

		[Foldout("Baby Car Properties", false)]
		public int curBoosts = 3;

		[Foldout("Baby Car Properties", false)]
		public int totalBoosts = 3;

		[Foldout("Baby Car Properties", false)]
		public float boostRechargeTime = 5f;

		[Foldout("Baby Car Properties", false)]
		public float driftSoundForce = 4f;

		[Foldout("Baby Car Properties", false)]
		public LayerMask boostablesLayer;

		/// <summary>
		/// A single cooldown shared by every character the tricycle hits, so two people struck
		/// within 0.1 s are only both damaged if the hits are far enough apart in time.
		/// </summary>
		float impactDamageCooldown = 0.1f;
		string pedalEvent = "Tricycle_Pedals";
		[SerializeField] float pedalFrequency = 1f;

		//Protected variables
		[Foldout("Wheel Colliders", false)]
		[SerializeField] protected WheelCollider rearLeft, rearRight, Front, Front2, Front3;

		/// <summary>
		/// Divided by boostRechargeTime in GetBoostChargeProgress: with 2.5 out of 5 seconds the
		/// result is 0.5.
		/// </summary>
		protected float boostRechargeTimer;

		protected float curMotorTorque;

		protected float curSteerAngle;

		[Foldout("Baby Car Debug", false)]
		[SerializeField] protected bool isGrounded;

        [Foldout("Baby Car Properties", false)]
		public Vehicle passengerSeat;

		[Foldout("Wheel Visuals", false)]
		[SerializeField] protected Transform rearLeft_Mesh, rearRight_Mesh, frontMesh;

		[Foldout("Steering Wheel", false)]
		[SerializeField] protected Transform steeringWheel;

		[Foldout("Steering Wheel", false)]
		[SerializeField] protected float steeringWheelRange = 170;

		[Foldout("Steering Wheel", false)]
		[SerializeField] protected float steeringWheelTurnSpeed = 10;
		protected Quaternion steeringWheelStartRot;

		protected BabyCarUI activeBabyCarUI;

		protected Vector3 steeringWheelTarget;

		protected float nextExhaustBoostTime;

		[Foldout("Pedals", false)]
		[SerializeField] protected Transform LeftPedal, RightPedal;

		public float GetBoostChargeProgress()
		{
			return boostRechargeTimer / boostRechargeTime;
		}

		/// <summary>
		/// True when forward was held on the ground just before leaving it; Update_AirForces uses
		/// it to block forward flip torque.
		/// </summary>
		protected bool forwardHeldBeforeJumping;
		protected float canPlayImpactSoundTime;

		private float canImpactDamageTime;
		/// <summary>
		/// Ignores babies and drivers-less trips, runs only on the owning client and only above 1.5
		/// m/s. A standing character hit on its main collider takes carDamage and is tripped. Any
		/// other hit (main collider while not standing, or any other collider type) plays a hit
		/// effect at the first contact and removes 100 health. The damage RPCs report the driver's
		/// view ID, or -1 with no driver.
		/// </summary>
		public virtual void CollisionAction(Collision col)
		{
			CharacterCollider chr = col.collider.gameObject.GetComponent<CharacterCollider>();

            if (chr)
            {
				if (chr.GetCharacter().characterType == CharacterType.Baby)
				{
					return;
				}

				if (GetCharacter() == null)
				{
					return;
				}

				if (!phoView.IsMine)
				{
					return;
				}

				if (GetRigidbody().velocity.magnitude < 1.5f)
				{
					return;
                }
                if (chr.colliderType == CharacterColliderType.Main && chr.GetCharacter().stance.GetCurrentStance() == Stance.StanceState.Standing)
                {
					if (Time.time > canImpactDamageTime)
					{
						// Damage is gated by the cooldown, but the Tripped RPC below is sent on
						// every qualifying contact.
						chr.GetCharacter().phoView.RPC("ChangeHealth", RpcTarget.All, -carDamage, myCharacter != null ? myCharacter.phoView.ViewID : -1);
						canImpactDamageTime = Time.time + impactDamageCooldown;
					}
                    
					chr.GetCharacter().phoView.RPC("Tripped", RpcTarget.All);
                }
                else
                {
                    switch (chr.colliderType)
                    {
                        case CharacterColliderType.Main:
							if (Time.time > canImpactDamageTime)
							{
								chr.GetCharacter().phoView.RPC("PlayHitEffect", RpcTarget.All, col.GetContact(0).point);
								chr.GetCharacter().phoView.RPC("ChangeHealth", RpcTarget.All, -100, myCharacter != null ? myCharacter.phoView.ViewID : -1);
								canImpactDamageTime = Time.time + impactDamageCooldown;
							}
                            break;
                        default:
							if (Time.time > canImpactDamageTime)
							{
								chr.GetCharacter().phoView.RPC("PlayHitEffect", RpcTarget.All, col.GetContact(0).point);
								chr.GetCharacter().phoView.RPC("ChangeHealth", RpcTarget.All, -100, myCharacter != null ? myCharacter.phoView.ViewID : -1);
								canImpactDamageTime = Time.time + impactDamageCooldown;
							}
                            break;
                    }
                }
            }
		}

		//Baby Car Update_Systems
		private void Update_Grounded()
		{
			RaycastHit hit;
			// Casts a 0.1-radius sphere 0.2 units down on jumpLayer from groundedCheckStartPoint.
			if(Physics.SphereCast(groundedCheckStartPoint.position, 0.1f, -Vector3.up, out hit, 0.2f, jumpLayer))
			{
				// The landing sound plays only on the airborne-to-grounded change, not on every
				// grounded step.
				if(isGrounded == false)
				{
					isGrounded = true;

					PlaySound(landSoundEvent, false);
				}
			}

			else
			{
				isGrounded = false;
			}
		}

		private void Update_Wheels()
		{
			// Holding run gives full-strength torque in the input's direction. An input of 0.3
			// becomes 35, while without run it is 0.3 × 15 = 4.5. The zero check is needed because
			// Mathf.Sign(0) returns 1, which would push the tricycle forward with no input.
			curMotorTorque = myCharacter.controls.runButton ? (myCharacter.controls.moveVertical == 0 ? 0 : Mathf.Sign(myCharacter.controls.moveVertical)) * maxSpeed : myCharacter.controls.moveVertical * speed;
			// Only the three front colliders are driven; the rear ones are only zeroed in
			// ResetTorque.
			Front.motorTorque = curMotorTorque;
			Front2.motorTorque = curMotorTorque;
			Front3.motorTorque = curMotorTorque;
		}

		private void Update_WheelVisuals()
		{
			Vector3 pos;
			Quaternion quat;
			//Right
			rearRight.GetWorldPose(out pos, out quat);
			rearRight_Mesh.transform.position = pos;
			rearRight_Mesh.transform.rotation = quat;
			//Left
			rearLeft.GetWorldPose(out pos, out quat);
			rearLeft_Mesh.transform.position = pos;
			rearLeft_Mesh.transform.rotation = quat;
			//Front
			Front.GetWorldPose(out pos, out quat);
			frontMesh.transform.position = pos;
			frontMesh.transform.rotation = quat;
		}

		//Grounded AND Air works on a different speed
		private void Update_VehicleForces()
		{
			if (isGrounded == true)
			{
				Update_GroundedForces();
			}
			else
			{
				Update_AirForces();
			}
		}

		/// Driving sounds
		[SerializeField] float curRPM = 0;
		float pedalTimer;
		private void Update_PedalSound()
		{
			// Eases the pedal rate toward the front wheel's absolute rpm at about four times per
			// second. pedalTimer builds up by that rate each second, so at a smoothed 10 rpm with
			// pedalFrequency 1 the pedal event plays about every 0.1 s.
			curRPM = Mathf.Lerp(curRPM, Mathf.Abs(Front.rpm), Time.deltaTime * 4);
			pedalTimer += curRPM * Time.deltaTime;

			if(pedalTimer > pedalFrequency)
			{
				pedalTimer = 0;

				PlaySound(pedalEvent, false);
			}
		}

		//FORCES
		protected virtual void Update_GroundedForces()
		{
			// The downforce grows with speed up to 2 m/s, so a stationary tricycle gets none and
			// anything at 2 m/s or faster gets double downforce.
			GetRigidbody().AddForce(-transform.up * downforce * Mathf.Clamp(GetRigidbody().velocity.magnitude, 0, 2), ForceMode.Acceleration);

			// The push is boosted at low speed: the factor is 10 at up to 1 m/s, 2 at 5 m/s and 1
			// from 10 m/s. With pushSpeed 5, full input, run held and 5 m/s, that gives 5 × 2 × 2
			// = 20 m/s².
			GetRigidbody().AddForce(transform.forward * pushSpeed * myCharacter.controls.moveVertical * (myCharacter.controls.runButton ? 2 : 1) * (10 / Mathf.Clamp(GetRigidbody().velocity.magnitude, 1, 10)), ForceMode.Acceleration);
		}

		private void Update_ForwardButton()
		{
			if (isGrounded)
			{
				forwardHeldBeforeJumping = myCharacter.controls.moveVertical > 0.1f;
			}
			else
			{
				// In the air the flag can only clear, once forward drops below 0.1, and it stays
				// clear until the next grounded step.
				if (forwardHeldBeforeJumping && myCharacter.controls.moveVertical < 0.1f)
				{
					forwardHeldBeforeJumping = false;
				}
			}
		}

		private void Update_Horn()
		{
			// The horn shares the action button with items, so it only sounds with empty hands;
			// the RPC makes every client play it.
			if (myCharacter.inventory.curItem == null && myCharacter.controls.actionDown)
			{
				phoView.RPC("PlayHornRPC", RpcTarget.All);
			}
		}

		[PunRPC]
		public void PlayHornRPC()
		{
			PlaySound(hornSoundEvent, false);
		}

		[Foldout("Air Control", false)]
		public float airSpinSpeed = 10;
		[Foldout("Air Control", false)]
		public float airFlipSpeed = 10;

		private void Update_AirForces()
		{
			GetRigidbody().AddTorque(transform.up * airSpinSpeed * myCharacter.controls.moveHorizontal, ForceMode.Acceleration);
			// While forwardHeldBeforeJumping is set the clamp's upper bound is 0, so forward input
			// adds no flip torque and only backward input tilts.
			GetRigidbody().AddTorque(transform.right * airFlipSpeed * Mathf.Clamp(myCharacter.controls.moveVertical, -1, forwardHeldBeforeJumping ? 0 : 1), ForceMode.Acceleration);
		}
		//FORCES
		void ResetTorque()
		{
			rearLeft.motorTorque = 0;
			rearRight.motorTorque = 0;
			Front.motorTorque = 0;
			Front2.motorTorque = 0;
			Front3.motorTorque = 0;
		}

		protected virtual void Update_SteeringAngle()
		{
			// Eases toward input × maxSteerAngle at a rate of 10 per second; full right input
			// targets 30 degrees.
			curSteerAngle = Mathf.Lerp(curSteerAngle, myCharacter.controls.moveHorizontal * maxSteerAngle, Time.deltaTime * 10);
			Front.steerAngle = curSteerAngle;
			Front2.steerAngle = curSteerAngle;
			Front3.steerAngle = curSteerAngle;
		}

		private void Update_Jump()
		{
			if(isGrounded && GetCharacter().controls.jumpButtonDown && GetCharacter().phoView.IsMine)
			{
				// Cleared at once so the jump cannot fire again before the next grounded check.
				isGrounded = false;
				// JumpDir is a flat unit vector from camera-relative input, or zero with no input.
				// With jumpForce 25 and no input the impulse is 75 straight up; full forward adds
				// 25 along the camera's flattened forward.
				GetRigidbody().AddForce(jumpForce * (JumpDir() + Vector3.up * 3), ForceMode.Impulse);

				PlaySound(jumpSoundEvent, false);
			}
		}

		private void Update_SteeringWheel()
		{
			// The handlebar turns up to steeringWheelRange degrees about its local Y from the rest
			// rotation captured in Start.
			steeringWheelTarget = new Vector3(0, myCharacter.controls.moveHorizontal * steeringWheelRange, 0);

			steeringWheel.localRotation = Quaternion.Lerp(steeringWheel.localRotation, steeringWheelStartRot * Quaternion.Euler(steeringWheelTarget), Time.deltaTime * steeringWheelTurnSpeed);
		}

		[Foldout("Baby Car Debug", false)]
		[SerializeField] protected bool drivingSoundPlaying;

		[Foldout("Baby Car Debug", false)]
		[SerializeField] protected bool driftingSoundPlaying;

		private void Update_DrivingSounds()
		{
			//Start sound
			if(isGrounded && !drivingSoundPlaying)
			{
				if(myCharacter.controls.moveVertical > 0.1f)
				{
					drivingSoundPlaying = true;

					PlaySound(drivingStartSoundEvent, false);
				}
				else if (myCharacter.controls.moveVertical < -0.1f)
				{
					drivingSoundPlaying = true;

					PlaySound(drivingReverseStartSoundEvent, false);
				}
			}

			//Stop sound
			if (drivingSoundPlaying && (isGrounded == false || (GetRigidbody().velocity.magnitude < 2f && Mathf.Abs(myCharacter.controls.moveVertical) <= 0.1f)))
			{
				drivingSoundPlaying = false;

				PlaySound(drivingStopSoundEvent, false);
			}

			SoundManager.SetRTPC(drivingSpeedRTPC, GetDrivingSpeedRTPC());
		}

		private void StopDrivingSounds()
		{
			PlaySound(drivingStopSoundEvent, false);

			SoundManager.SetRTPC(drivingSpeedRTPC, 0);
		}

		private float GetDrivingSpeedRTPC()
		{
			// Speed × 10, capped at 100, so the RTPC hits its maximum at 10 m/s.
			return Mathf.Clamp(GetRigidbody().velocity.magnitude * 10, 0, 100);
		}

		private void Update_DriftingSounds()
		{
			if(IsDrifting())
			{
				if(driftingSoundPlaying == false)
				{
					driftingSoundPlaying = true;

					PlaySound(driftingStartSoundEvent, false);
				}
			}
			else
			{
				if(driftingSoundPlaying)
				{
					driftingSoundPlaying = false;

					PlaySound(driftingStopSoundEvent, false);
				}
			}
		}

		private bool IsDrifting()
		{
			if (isGrounded == false) return false;

			// Counts as drifting only on the ground while spinning faster than 3 rad/s.
			return GetRigidbody().angularVelocity.magnitude > 3;
		}

		private Vector3 JumpDir()
		{
			return (GetCharacter().controls.moveHorizontal * GetCharacter().cameras.GetRightVector() + GetCharacter().controls.moveVertical * GetCharacter().cameras.GetForwardVector()).RemoveY().normalized;
		}

		[SerializeField, Foldout("Baby Car Sounds", true)]
		protected string jumpSoundEvent = "Baby_Car_Jump";

		[SerializeField]
		protected string landSoundEvent = "Baby_Car_Land";

		[SerializeField]
		protected string impactSoundEvent = "Baby_Car_Impact";

		[SerializeField]
		protected string boostSoundEvent = "Baby_Car_Power_Up";

		[SerializeField]
		protected string hornSoundEvent = "Baby_Car_Honk";

		[SerializeField]
		protected string drivingStartSoundEvent = "Baby_Car_Drive";

		[SerializeField]
		protected string drivingReverseStartSoundEvent = "Baby_Car_Reverse";

		[SerializeField]
		protected string drivingStopSoundEvent = "Baby_Car_Stop";

		[SerializeField]
		protected string driftingStartSoundEvent = "";

		[SerializeField]
		protected string driftingStopSoundEvent = "";

		[SerializeField]
		protected string drivingSpeedRTPC = "Baby_Car_Speed";

		public override void OnCollisionEnter(Collision col)
		{
			base.OnCollisionEnter(col);

			// The impact sound runs on every client, throttled to once per 0.2 s and only above 1
			// m/s; damage and destruction follow only on the owner.
			if(GetRigidbody().velocity.magnitude > 1 && Time.time > canPlayImpactSoundTime)
			{
				PlaySound(impactSoundEvent, false);
				canPlayImpactSoundTime = Time.time + 0.2f;
			}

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

		[SerializeField]
		protected string babyCarEnter = "Baby_Car_Enter";

		public override WELVERENObject GetDetectedObject(Character detector)
		{
			// When occupied, babies detect the passenger seat and everyone else detects the
			// driver; an empty tricycle defers to the base.
			if (GetCharacter()) //if we have a character
			{
				if(detector.characterType == CharacterType.Baby)
				{
					return passengerSeat;
				}
				else
				{
					return GetCharacter();
				}
			}
			else
			{
				return base.GetDetectedObject(detector);
			}
		}

		protected override void Start()
		{
			base.Start();

			// The messages and controls are paired by index: Honk with ObjectAction, Jump with
			// Jump, Pedal Faster with Run, Exit with Drop.
			vehicleMessages = new string[4] { "Honk", "Jump", "Pedal Faster", "Exit" };
			vehicleControls = new GameControlSprite.Control[4] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Jump, GameControlSprite.Control.Run, GameControlSprite.Control.Drop };

			// Update_SteeringWheel rotates relative to this rest rotation, so it must be captured
			// before control starts.
			steeringWheelStartRot = steeringWheel.transform.localRotation;
		}

		protected override void VehicleFixedUpdate()
		{
			// Refreshed before the base fixed step so anything it runs in this step reads the
			// current ground state.
			Update_Grounded();

			base.VehicleFixedUpdate();
		}

		protected override void VehicleUpdate(bool isMine)
		{
			base.VehicleUpdate(isMine);

			// Pedal sounds follow the wheel rpm whether or not anyone is driving.
			Update_PedalSound();

			if(myCharacter != null)
            {
				Update_WheelVisuals();
			}
		}

		protected override void InitializeDetectedMessages()
		{
			SetDetectedMessages(new string[1] { "Enter" });
			SetDetectedControls(new GameControlSprite.Control[1] { GameControlSprite.Control.Interact });
		}

		protected override void EnterEnteringState()
		{
			base.EnterEnteringState();

			transform.SelectMeInEditor();

			PlaySound(babyCarEnter, false);
		}

		protected override void EnterControllingState()
		{
			base.EnterControllingState();

			// Enables the driver collider and puts the driver's feet on the pedal targets;
			// ExitControllingState reverses both.
			babyDriverCollider.SetActive(true);

			myCharacter.iKController.SetRightFootTarget(rightFootTarget);
			myCharacter.iKController.SetLeftFootTarget(leftFootTarget);
		}

		protected override void UpdateControllingState()
		{
			base.UpdateControllingState();

			if (myCharacter)
			{
				Update_Jump();

				Update_SteeringWheel();

				Update_ForwardButton();

				Update_Horn();

				Update_DrivingSounds();

				Update_DriftingSounds();
			}

			// Keeps the driver pinned to the seat origin every frame; only in third person is its
			// local rotation reset as well.
			GetCharacter().transform.localPosition = Vector3.zero;

			if(GetCharacter().cameras.GetMode() == Cameras.Mode.ThirdPerson)
            {
				GetCharacter().transform.localRotation = Quaternion.identity;
			}
		}

		protected override void FixedUpdateControllingState()
		{
			base.FixedUpdateControllingState();

			if (myCharacter)
			{
				Update_Wheels();

				Update_SteeringAngle();

				Update_VehicleForces();

				Update_EnergyCosts();
			}
		}

		void Update_EnergyCosts()
		{
			if(myCharacter.controls.runButton)
            {
				// In a fixed step Time.deltaTime is the fixed timestep, so the drain is energyCost
				// per second: 2 per second, or 0.04 for a 0.02 s step.
				myCharacter.ChangeEnergy(-energyCost * Time.deltaTime);
            }
		}

		protected override void ExitControllingState()
		{
			base.ExitControllingState();

			babyDriverCollider.SetActive(false);

			myCharacter.iKController.SetRightFootTarget(null);
			myCharacter.iKController.SetLeftFootTarget(null);

			// Leaving control zeros all five wheel torques so the tricycle does not keep driving
			// itself.
			ResetTorque();

			StopDrivingSounds();

			// The UI may be unset, so both calls are null-conditional; it is hidden and detached
			// from its parent.
			activeBabyCarUI?.gameObject.SetActive(false);
			activeBabyCarUI?.transform.SetParent(null);
		}

		protected override bool ExitControllingStateCondition()
		{
			// Control ends as soon as the drop button is pressed.
			return myCharacter.controls.dropDown;
		}

		[PunRPC]
		public void PlayBoostEffect()
		{
			PlaySound(boostSoundEvent, false);
		}
	}
}
