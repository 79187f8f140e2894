/*
 * Drives a rideable, Photon-networked chair. Entering enables the collider that matches the
 * occupant's type, and exiting disables it. Each physics step does a ground check by sphere cast,
 * turns a rotation helper toward a point ahead of the camera, and then applies force and torque
 * from the movement input. Each frame handles the jump (sent by RPC to all clients), tracks
 * whether forward is held, pins the occupant to the seat and plays start/stop rolling sounds.
 * Collisions play a rate-limited impact sound, and on the owning client they trip, damage and
 * score characters that are hit and destroy tagged objects.
 */
using System;
using System.Linq;
using UnityEngine;
using Photon.Pun;
using Homebrew;
using ExitGames.Client.Photon;
using Object = UnityEngine.Object;

namespace WELVEREN
{
	public class Chair : Vehicle
	{
		[FoldoutAttribute("Air Control", false)]
		public float airSpinSpeed = 10.0f;
		[FoldoutAttribute("Air Control", false)]
		public float airFlipSpeed = 10.0f;
		[FoldoutAttribute("Chair Properties", false)]
		public Transform rotationHelper;
		[FoldoutAttribute("Chair Properties", false)]
		public float jumpForce = 25.0f;
		[FoldoutAttribute("Chair Debug", false)]
		[SerializeField] protected bool isGrounded = false;
		[SerializeField]
		[FoldoutAttribute("Chair Properties", false)]
		protected Transform groundedCheckStartPoint;
		[FoldoutAttribute("Chair Properties", false)]
		public float sphereCheckDistance = 0.6f;
		[FoldoutAttribute("Chair Properties", false)]
		public float sphereCheckRadius = 0.2f;
		[FoldoutAttribute("Chair Properties", false)]
		public LayerMask jumpLayer;
		[FoldoutAttribute("Chair Properties", false)]
		public CapsuleCollider daddyCollider;
		[FoldoutAttribute("Chair Properties", false)]
		public CapsuleCollider babyCollider;
		[FoldoutAttribute("Chair Properties", false)]
		public float pushSpeed = 5;
		[FoldoutAttribute("Chair Properties", false)]
		public Vehicle passengerSeat;

		/// <summary>
		/// Headshot and HitDaddy share this cooldown through canScoreNextTime, so at most one score
		/// of either kind lands per 0.05 s, even when several colliders are hit in the same
		/// contact.
		/// </summary>
		private float scoreCooldown = 0.05f;
		private float canScoreNextTime;
		public string headShotDaddy = "Headshot";
		public string hitDaddy = "Ran into Daddy";
		private int headShotPoints = 100;
		private int hitPoints = 25;

		[SerializeField]
		[FoldoutAttribute("Chair Sounds", false)]
		private string jumpSound = "";
		[SerializeField]
		[FoldoutAttribute("Chair Sounds", false)]
		private string enterSound = "";
		[SerializeField]
		[FoldoutAttribute("Chair Sounds", false)]
		private string impactSoundEvent = "";

		[SerializeField]
		[FoldoutAttribute("Chair Sounds", false)]
		private bool useImpactSurfaceSwitch;

		[FoldoutAttribute("Chair Sounds", false)]
		[SerializeField]
		private string startSound = "";
		[FoldoutAttribute("Chair Sounds", false)]
		[SerializeField]
		private string stopSound = "";
		[SerializeField]
		[FoldoutAttribute("Chair Sounds", false)]
		public string landSoundEvent = "Baby_Car_Land";

		[FoldoutAttribute("Baby Car Properties", false)]
		public float downforce = 15.0f;
		/// <summary>
		/// Set only in Update_ForwardButton: while grounded it follows whether moveVertical is
		/// above 0.1. In the air it stays true until the input falls below 0.1.
		/// </summary>
		protected bool forwardHeldBeforeJumping = false;
		private float jumpCoolDown = 0.2f;
		private Vector3 targetPos, curPos;
		private float canPlayImpactSoundTime = 0;
		private float canJumpTime = 0;

		/// <summary>
		/// Cache for GroundedColliderString, so the surface name is looked up again only when the
		/// collider's material changes.
		/// </summary>
		private PhysicMaterial lastGroundMaterial;
		private string lastGroundColliderString;

		/// <summary>
		/// Stays true from the frame velocity first becomes nonzero until it is exactly zero, so
		/// the start and stop sounds each play once per movement.
		/// </summary>
		public bool rolling;

		protected override void Start()
		{
			base.Start();
			// The two arrays pair by index: the "Jump" message shows the Jump control, and "Exit"
			// shows Drop.
			vehicleMessages = new string[] { "Jump", "Exit" };
			vehicleControls = new GameControlSprite.Control[] { GameControlSprite.Control.Jump, GameControlSprite.Control.Drop };
		}

		public override void OnCollisionEnter(Collision col)
		{
			base.OnCollisionEnter(col);
			// The impact sound needs a speed above 1 unit/s and plays at most once every 0.2 s.
			// Every client runs this part, not just the owner.
			if(GetRigidbody().velocity.magnitude > 1.0f)
			{
				if (Time.time > canPlayImpactSoundTime)
				{

					// The surface switch is set before PlaySound so that the impact event picks
					// the material that was hit.
					if (useImpactSurfaceSwitch)
					{
						string surface = GroundedColliderString(col.collider);
						AkSoundEngine.SetSwitch("Surfaces", surface, gameObject);
					}
					PlaySound(impactSoundEvent, false);

					canPlayImpactSoundTime = Time.time + 0.2f;
				}
			}

			// Only the owning client applies the gameplay effects, so each trip, damage or score
			// RPC is sent once and not from every client.
			if(phoView.IsMine)
			{
				CollisionAction(col);

				if (col.collider.gameObject.CompareTag(StaticStrings.DESTROYABLE_TAG))
				{
					// The tag is checked on the collider's object, but Destroyable is looked up on
					// it or its parents.
					col.gameObject.GetComponentInParent<Destroyable>().Destroy(myCharacter);
				}
			}
		}

		protected override void InitializeDetectedMessages()
		{
			SetDetectedMessages(new string[] { "Enter" });
			// Sends a one-element array that holds the enum's default value, to pair with the
			// single "Enter" message.
			SetDetectedControls(new GameControlSprite.Control[1]);
		}

		/// <summary>
		/// In an occupied chair, a Daddy looking at a Baby driver detects the Baby itself. Anyone
		/// else detects the passenger seat if one is assigned, otherwise the driver. An empty chair
		/// falls back to the base detection.
		/// </summary>
		public override WELVERENObject GetDetectedObject(Character detector)
		{
			if(GetCharacter())
			{
				if(detector.characterType == CharacterType.Daddy && GetCharacter().characterType == CharacterType.Baby)
				{
					return GetCharacter();
				}
				else if(passengerSeat)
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

		private void Update_Grounded()
		{
			RaycastHit hit;

			// The landing sound plays only on the change from airborne to grounded, not on every
			// step that stays on the ground.
			if (Physics.SphereCast(groundedCheckStartPoint.position, sphereCheckRadius, -Vector3.up, out hit, sphereCheckDistance, jumpLayer))
			{
				if (isGrounded != true)
				{
					isGrounded = true;
					
					PlaySound(landSoundEvent, false);
				}
			}
			else
				isGrounded = false;
		}

		public void Headshot()
		{
			if (Time.time >= canScoreNextTime)
			{
				GameMode.ScorePointPartyPoints(myCharacter, headShotPoints, headShotDaddy);
				canScoreNextTime = Time.time + scoreCooldown;
			}
		}

		public void HitDaddy()
		{
			if (Time.time >= canScoreNextTime)
			{
				GameMode.ScorePointPartyPoints(myCharacter, hitPoints, hitDaddy);
				canScoreNextTime = Time.time + scoreCooldown;
			}
		}

		/// <summary>
		/// A null collider maps to the first surface name. Otherwise the cached string is reused
		/// while the material reference equals the last one seen.
		/// </summary>
		protected string GroundedColliderString(Collider col)
		{
			if (col == null)
			{
				return ExtensionMethods.SurfaceMaterialNames[0];
			}

			if (lastGroundMaterial != null && lastGroundMaterial == col.material)
			{
				return lastGroundColliderString;
			}
			else
			{
				lastGroundMaterial = col.material;
				lastGroundColliderString = lastGroundMaterial.GetCharacterSurfaceType();
				return lastGroundColliderString;
			}
		}

		/// <summary>
		/// Hits are ignored when the collider belongs to a Baby, when the chair is empty, when this
		/// client doesn't own the chair, or when the chair moves slower than 1.5 units/s. A
		/// standing character's main collider only trips them. Any other hit scores a headshot (100
		/// points) or a regular hit (25 points), plays a hit effect at the first contact point, and
		/// sends -100 health credited to lastCharacter's view ID, or -1 if there is none.
		/// </summary>
		public virtual void CollisionAction(Collision col)
		{
			CharacterCollider charCol = col.collider.gameObject.GetComponent<CharacterCollider>();
			if (charCol)
			{
				if (charCol.GetCharacter().characterType == CharacterType.Baby)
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

				if (charCol.colliderType == CharacterColliderType.Main && charCol.GetCharacter().stance.GetCurrentStance() == Stance.StanceState.Standing)
				{
					charCol.GetCharacter().phoView.RPC("Tripped", RpcTarget.All);
					return;
				}

				if (charCol.colliderType == CharacterColliderType.Head)
				{

					Headshot();
					charCol.GetCharacter().phoView.RPC("PlayHitEffect", RpcTarget.All, col.GetContact(0).point);
					charCol.GetCharacter().phoView.RPC("ChangeHealth", RpcTarget.All, -100.0f, lastCharacter ? lastCharacter.phoView.ViewID : -1);
				}
				else
				{
					HitDaddy();
					charCol.GetCharacter().phoView.RPC("PlayHitEffect", RpcTarget.All, col.GetContact(0).point);
					charCol.GetCharacter().phoView.RPC("ChangeHealth", RpcTarget.All, -100.0f, lastCharacter ? lastCharacter.phoView.ViewID : -1);
				}
			}
		}

		protected virtual void UpdateRotationHelper()
		{
			// The target is 5 units along the camera's forward vector. Before LookRotation, its
			// height goes through RemoveY with the helper's own y.
			targetPos = GetCharacter().cameras.GetCurrentPosition() + GetCharacter().cameras.GetForwardVector() * 5.0f;
			curPos = rotationHelper.position;

			rotationHelper.rotation = Quaternion.LookRotation(targetPos.RemoveY(rotationHelper.position.y) - curPos);
		}

		private void Update_VehicleForces()
		{
			Update_AirForces();
		}

		protected virtual void Update_AirForces()
		{
			// Force example: with airSpinSpeed 10, full forward input and run held, the
			// acceleration is 10 × 0.1 × 1 × 2 = 2 along the helper's forward. Torque pitches
			// about the helper's right for vertical input and rolls about its forward, with the
			// sign inverted, for horizontal input. Update_VehicleForces calls this every physics
			// step, grounded or not.
			GetRigidbody().AddForce((rotationHelper.forward * airSpinSpeed * 0.1f * GetCharacter().controls.moveVertical * (GetCharacter().controls.runButton ? 2 : 1)) + (rotationHelper.right * airSpinSpeed * 0.1f * GetCharacter().controls.moveHorizontal * (GetCharacter().controls.runButton ? 2 : 1)), ForceMode.Acceleration);
			GetRigidbody().AddTorque((rotationHelper.right * GetCharacter().controls.moveVertical * airFlipSpeed) + (rotationHelper.forward * GetCharacter().controls.moveHorizontal * -airFlipSpeed), ForceMode.Acceleration);
		}

		private Vector3 JumpDir()
		{
			// Gives the camera-relative horizontal input direction. With no input, the normalized
			// zero vector stays zero.
			return (GetCharacter().controls.moveHorizontal * GetCharacter().cameras.GetRightVector() + GetCharacter().controls.moveVertical * GetCharacter().cameras.GetForwardVector()).RemoveY(0f).normalized;
		}

		protected override void UpdateControllingState()
		{
			base.UpdateControllingState();

			Update_Jump();
			Update_ForwardButton();

			// The occupant is snapped to the seat's origin every frame. Rotation is reset only in
			// third-person mode.
			GetCharacter().transform.localPosition = Vector3.zero;

			if (GetCharacter().cameras.GetMode() == Cameras.Mode.ThirdPerson)
				GetCharacter().transform.localRotation = Quaternion.identity;

			if (rb.velocity.magnitude > 0)
			{
				if (!rolling)
				{
					PlaySound(startSound, false);
				}

				rolling = true;
			}

			if(rb.velocity.magnitude <= 0.0f && rolling)
			{
				PlaySound(stopSound);
				rolling = false;
			}
		}

		private void Update_Jump()
		{
			// Example: jumpForce 25 with forward input gives a velocity change of 75 up and 25
			// along the flattened camera forward. With no input the jump is straight up at 75. The
			// RPC goes to all clients, so each one applies it to its own copy.
			if (isGrounded && Time.time > canJumpTime && GetCharacter().controls.jumpButtonDown && GetCharacter().phoView.IsMine)
			{
				canJumpTime = Time.time + jumpCoolDown;
				phoView.RPC("Jump", RpcTarget.All, jumpForce * (JumpDir() + Vector3.up * 3));
			}
		}

		[PunRPC]
		public void Jump(Vector3 force)
		{
			// VelocityChange ignores mass, so the jump speed is the same whatever mass the
			// rigidbody has.
			GetRigidbody().AddForce(force, ForceMode.VelocityChange);
			PlaySound(jumpSound);
		}

		private void Update_ForwardButton()
		{
			if (isGrounded)
				forwardHeldBeforeJumping = myCharacter.controls.moveVertical > 0.1f;
			else if (forwardHeldBeforeJumping && myCharacter.controls.moveVertical < 0.1f)
				forwardHeldBeforeJumping = false;
		}

		protected override bool ExitControllingStateCondition()
		{
			return myCharacter.controls.dropDown;
		}

		protected override void ExitControllingState()
		{
			// Mirrors EnterControllingState: the occupant's type decides which collider is
			// disabled. This runs before the base exit, while myCharacter is still the occupant.
			if(myCharacter.characterType == CharacterType.Baby)
				babyCollider.gameObject.SetActive(false);
			else
				daddyCollider.gameObject.SetActive(false);

			base.ExitControllingState();
		}

		protected override void EnterControllingState()
		{
			if (enterSound != null)
				PlaySound(enterSound);

			if (myCharacter.characterType == CharacterType.Baby)
				babyCollider.gameObject.SetActive(true);
			else
				daddyCollider.gameObject.SetActive(true);

			base.EnterControllingState();
		}

		protected override void FixedUpdateControllingState()
		{
			// Grounding is refreshed first so that the base step and the forces work from this
			// step's contact state.
			Update_Grounded();

			base.FixedUpdateControllingState();

			UpdateRotationHelper();
			Update_VehicleForces();
		}
	}
}
