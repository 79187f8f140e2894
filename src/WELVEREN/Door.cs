/*
 * Models a hinged door that moves through four states (Closed, Opening, Open, Closing) and can be
 * locked by a character holding a Lock item. Start records the closed rotation and the hinge's
 * authored limits, then clamps the hinge shut. SetDoorState applies each state's sound, kinematic
 * flag, hinge limits and object toggling, and resets the shared progress timer.
 * EnterInteractingState picks targetState. UpdateInteracting then waits for the interacting
 * character's IK hand to be stretched before it starts a transition or finishes a lock, and it
 * advances the timer each frame until the next state is reached. The owner sends doorState and
 * lockState over the Photon stream, and non-owners apply the received door state only while nobody
 * is interacting.
 */
using UnityEngine;
using FIMSpace.Jiggling;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
	public class Door : Interactable
	{
		public enum DoorState
		{
			Closed,
			Open,
			Opening,
			Closing
		}

		public enum LockState
		{
			None,
			Locking,
			Locked,
			Permalocked
		}

		[SerializeField]
		[Foldout("Debug")]
		private bool AllowBabyToOpenFromInsideWhenLocked = true;
		[SerializeField]
		private bool keepNonKinematicOnClose;
		[SerializeField]
		private bool playCloseSoundOnCloseEnd;

		public float doorCloseCooldown = 1.0f;
		[SerializeField]
		[Foldout("Debug")]
		protected DoorState doorState;
		[SerializeField]
		[Foldout("Debug")]
		protected LockState lockState;

		private string lockedCabinet = "Cabinet_Cant_Open";

		private string closeLocked = "Close";
		private string lockSound = "Lock_Placed";

		[Foldout("Door Properties")]
		public GameObject[] setActiveBasedOnOpen;

		[Foldout("Door Properties")]
		public GameObject[] activateOnClose;

		[Foldout("Door Properties")]
		public float openDistance = 100f;

		[Foldout("Door Properties")]
		public float closeSpeed = 2f;

		private float scoreCooldown = 0.05f;

		/// <summary>
		/// Label passed with lockPoints to GameMode.ScorePointPartyPoints when a Daddy places a
		/// lock.
		/// </summary>
		public string lockedCabinets = "Locked Cabinet";

		private int lockPoints = 10;


		[SerializeField]
		private bool canUseCabinetLocks = true;

		[Foldout("Door Properties (Optional)")]
		[SerializeField]
		private Transform LocalXDirectionForBabyInsideCheck;

		[Foldout("Door Properties (Optional)")]
		[SerializeField]
		private SpawnArea spawnOnDoorOpen;
		/// <summary>
		/// Rigidbody rotation captured in Start; Closing slerps back to it and Closed snaps to it.
		/// </summary>
		protected Quaternion closedRot;
		/// <summary>
		/// Transition progress from 0 to 1, reset by every SetDoorState call.
		/// </summary>
		private float timer;

		/// <summary>
		/// Time spent Open since the last Closing began; while it is at most 1, Update keeps the
		/// door undetectable.
		/// </summary>
		public float closeTimer;

		/// <summary>
		/// Rotation at the moment Closing began, used as the slerp start.
		/// </summary>
		private Quaternion startCloseRot;
		private static string lockString = "Lock";

		protected static string openString = "Open";
		protected static string closedString = "Close";
		private HingeJoint hinge;

		public string doorOpenSound;

		public string doorCloseSound;

		private FJiggling_Simple myJiggle;

		private float canScoreNextTime;

		protected HandTarget originalLeftHandTarget;

		/// <summary>
		/// Zero-width limits shared by all doors, applied in Closed so the hinge cannot swing.
		/// </summary>
		private static JointLimits sharedClosedLimits = new JointLimits
			{ min = 0f, max = 0 };
		/// <summary>
		/// The hinge's authored limits, saved in Start before sharedClosedLimits replaces them.
		/// </summary>
		private JointLimits openLimits;

		[SerializeField]
		private DoorState targetState;

		/// <summary>
		/// Seconds a Baby has spent rattling a door it cannot open; the sound and jiggle start only
		/// when it is 0.
		/// </summary>
		private float shakeTimer;

		public Vector3 objectLocation;

		private Transform babylocation;

		[SerializeField]
		private DoorState networkDoorState;

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void Start()
		{
			base.Start();
			hinge = GetComponent<HingeJoint>();
			// The hinge is optional; without it, only the rigidbody rotation changes between
			// states.
			if (hinge != null)
			{
				// JointSpring is a struct, so the modified copy must be assigned back to the
				// hinge.
				hinge.spring = hinge.spring.SetTargetPosition(openDistance);
				openLimits = hinge.limits;
				hinge.limits = sharedClosedLimits;
			}
			// Whatever rotation the rigidbody has at Start becomes the closed pose.
			closedRot = GetRigidbody().rotation;
			SetKinematic(false);
			SetDetectedControls(new GameControlSprite.Control[1]);
			SetDetectedMessages(new string[] { openString });
			SetUIInfo(openString);
			SetUpJiggle();
			originalLeftHandTarget = leftHandTarget;
			if (LocalXDirectionForBabyInsideCheck == null)
			{
				LocalXDirectionForBabyInsideCheck = transform;
			}

			if (doorState == DoorState.Closed)
			{
				if (setActiveBasedOnOpen != null && setActiveBasedOnOpen.Length > 0)
				{
					for (int i = 0; i < setActiveBasedOnOpen.Length; i++)
					{
						if (setActiveBasedOnOpen[i] != null)
						{
							setActiveBasedOnOpen[i].SetActive(false);
						}
					}
				}
			}

			for (int i = 0; i < activateOnClose.Length; i++)
			{
				activateOnClose[i].gameObject.SetActive(doorState == DoorState.Closed);
			}

			// Forces Closed whatever doorState was serialized, snapping to closedRot and applying
			// the zero limits.
			SetDoorState(DoorState.Closed);
		}

		public virtual void SetUpJiggle()
		{
			// Each call adds a new FJiggling_Simple component; UpdateInteracting uses it to shake
			// a door that a Baby cannot open.
			myJiggle = gameObject.AddComponent<FJiggling_Simple>();
			myJiggle.JiggleTiltValue = 1.5f;
			myJiggle.JiggleFrequency = 40;
		}

		protected override void Update()
		{
			base.Update();
			// Keeps a just-opened door hidden from detection for about one second; the return
			// skips re-enabling detection.
			if (doorState == DoorState.Open && closeTimer <= 1f)
			{
				closeTimer += Time.deltaTime;
				isDetectable = false;
				return;
			}

			isDetectable = true;
		}

		public override void Detected(Character c)
		{
			// Prompt priority: an open, locked door shows closeLocked; otherwise Open or Close; a
			// held Lock on an unlocked door that accepts locks overrides both with Lock.
			if (doorState == DoorState.Open && lockState == LockState.Locked)
			{
				SetUIInfo(closeLocked);
			}
			else
			{
				SetUIInfo(doorState == DoorState.Open ? closedString : openString);
			}

			if ((c.inventory.curItem != null) && lockState == LockState.None && canUseCabinetLocks)
			{
				if (c.inventory.curItem is Lock)
				{
					SetUIInfo(lockString);
				}
			}

			base.Detected(c);
		}

		protected override void EnterInteractingState()
		{
			base.EnterInteractingState();
			// Any state other than Closed targets Closed, and Closed targets Open.
			targetState = doorState == DoorState.Closed ? DoorState.Open : DoorState.Closed;
		}

		private bool IsBabyBehindLockedDoor(Character c)
		{
			// Works for any character, not only babies; it also stores the transform and local
			// position in fields.
			babylocation = c.transform;
			objectLocation = LocalXDirectionForBabyInsideCheck.InverseTransformPoint(babylocation.position);
			if (objectLocation.x > 0)
			{
				//"Door Front"
				return true;
			}

			return false;
		}


		protected override void UpdateInteracting()
		{
			base.UpdateInteracting();

			// For a Baby, holding a Key at a locked door moves the original left target to the
			// right hand; holding anything but a Lock restores the left hand; holding a Lock keeps
			// the targets Interact set.
			if (Interacting.characterType == CharacterType.Baby)
			{
				if (Interacting.inventory.curItem is Key && lockState == LockState.Locked)
				{
					rightHandTarget = originalLeftHandTarget;
					leftHandTarget = null;
				}
				else if (!(Interacting.inventory.curItem is Lock))
				{
					rightHandTarget = null;
					leftHandTarget = originalLeftHandTarget;
				}
			}

			// Input is acted on only while the character's IK is aimed at this door.
			if (GetInteractingCharacter().iKController.GetCurrentInteractableTarget() == this)
			{
				// Because && binds tighter than ||, the lockState != Locking test guards only the
				// right-hand clause, and a stretched left hand qualifies in any lock state.
				if (leftHandTarget != null && GetInteractingCharacter().iKController.GetLeftHandState() == IKController.HandState.Stretched ||
				    rightHandTarget != null && GetInteractingCharacter().iKController.GetRightHandState() == IKController.HandState.Stretched
				    && lockState != LockState.Locking)
				{
					// open/close door

					if (lockState != LockState.Locking && targetState == DoorState.Closed)
					{
						// Closing ignores the lock, and it starts only once so startCloseRot is
						// not re-captured.
						if (targetState == DoorState.Closed && doorState != DoorState.Closing)
						{
							SetDoorState(DoorState.Closing);
						}
					}
					else if ((lockState == LockState.None || Interacting.characterType == CharacterType.Daddy ||
					          (IsBabyBehindLockedDoor(Interacting) && AllowBabyToOpenFromInsideWhenLocked) ||
					          (Interacting.characterType == CharacterType.Baby && Interacting.inventory.curItem is Key))
					         && targetState == DoorState.Open)
					{
						// Reached when the door is unlocked, the character is a Daddy, the
						// character stands on the positive-X side with the flag set, or a Baby
						// holds a Key.
						if (doorState != DoorState.Opening)
						{
							SetDoorState(DoorState.Opening);
						}
					}
					else if (Interacting is Baby && doorState == DoorState.Closed)
					{
						// The first frame plays the locked sound and starts the jiggle;
						// ExitInteractingStateCondition ends the rattle after 0.5 s.
						if (shakeTimer == 0)
						{
							PlaySound(lockedCabinet);
							myJiggle.StartJiggle();
						}

						shakeTimer += Time.deltaTime;
					}
				}
				else if (lockState == LockState.Locking || lockState == LockState.Locked)
				{
					// During Locking the left target is null and the right clause above is
					// blocked, so control arrives here and waits for a stretched right hand.
					if (GetInteractingCharacter().iKController.GetRightHandState() == IKController.HandState.Stretched &&
					    !(Interacting.inventory.curItem is Key))
					{
						// Placing a lock uses one Lock ammo, gives a Daddy 10 points, and leaves
						// the door Locked.
						if (GetInteractingCharacter().inventory.curItem is Lock)
						{
							(Interacting.inventory.curItem as Lock).ammo -= 1;

							
							if (Interacting.characterType == CharacterType.Daddy)
							{
								GameMode.ScorePointPartyPoints(Interacting, lockPoints, lockedCabinets);
							}

							SetLockState(LockState.Locked);
							PlaySound(lockSound);
							
						}
						else
						{
							// Without a Lock in hand, the lock state is cleared to None.
							SetLockState(LockState.None);
						}

						
						// Lock handling ends the interaction at once and restores the default hand
						// targets.
						CompleteInteraction();
						leftHandTarget = originalLeftHandTarget;
						rightHandTarget = null;
					}
				}
			}

			// Example: closeSpeed 2 at 60 fps adds about 0.033 per frame, so the slerp reaches
			// closedRot after about 30 frames.
			if (doorState == DoorState.Closing)
			{
				timer += Time.deltaTime * closeSpeed;
				GetRigidbody().rotation = Quaternion.Slerp(startCloseRot, closedRot, timer);

				if (timer >= 1f)
				{
					SetDoorState(DoorState.Closed);
				}
			}
			else if (doorState == DoorState.Opening)
			{
				// Opening does not rotate the body; it only waits out the timer while the
				// non-kinematic hinge, now given its open limits, moves under physics.
				timer += Time.deltaTime * closeSpeed;

				if (timer >= 1f)
				{
					SetDoorState(DoorState.Open);
				}
			}
		}

		protected override void CompleteInteraction()
		{
			base.CompleteInteraction();
			rightHandTarget = null;
			leftHandTarget = originalLeftHandTarget;
			// Resetting shakeTimer makes the next rattle play its sound and jiggle again.
			shakeTimer = 0f;
		}

		protected override bool ExitInteractingStateCondition()
		{
			// Ends the interaction when the target state is reached, or after more than 0.5 s of
			// rattling.
			return doorState == targetState || shakeTimer > 0.5f;
		}

		public override void Interact(Character character)
		{
			if (spawnOnDoorOpen)
			{
				if (PhotonNetwork.IsMasterClient)
				{
					spawnOnDoorOpen.SpawnItem();
				}

				spawnOnDoorOpen = null;
			}

			// A Lock with 0 ammo falls through to a normal open/close interaction.
			if (lockState == LockState.None)
			{
				if (character.inventory.curItem is Lock && canUseCabinetLocks && ((Lock) character.inventory.curItem).ammo > 0)
				{
					Debug.LogError("Locking the door.");
					lockState = LockState.Locking;
					rightHandTarget = originalLeftHandTarget;
					leftHandTarget = null;
				}
			}
			else
			{
				// On a door whose lock state is not None, holding a Lock blocks interaction
				// entirely.
				if (character.inventory.curItem is Lock && canUseCabinetLocks)
				{
					return;
				}
			}

			base.Interact(character);
		}

		public override bool IsDetectableByCharacter(Character detector)
		{
			// A moving door cannot be detected.
			return base.IsDetectableByCharacter(detector) && (doorState == DoorState.Closed ||
			       doorState == DoorState.Open);
		}

		protected virtual void SetDoorState(DoorState doorState)
		{
			this.doorState = doorState;
			// Every call restarts progress, even when it re-enters the same state.
			timer = 0f;

			if (doorState == DoorState.Opening)
			{
				if (!playCloseSoundOnCloseEnd)
				{
					PlaySound(doorOpenSound);
				}

				SetKinematic(false);
				if (hinge != null)
				{
					hinge.limits = openLimits;
				}
			}
			else if (doorState == DoorState.Closing)
			{
				closeTimer = 0f;
				if (!playCloseSoundOnCloseEnd)
				{
					PlaySound(doorCloseSound);
				}

				// Kinematic so that the slerp in UpdateInteracting drives the rotation instead of
				// physics.
				SetKinematic(true);
				startCloseRot = GetRigidbody().rotation;
			}
			else if (doorState == DoorState.Open)
			{
				if (playCloseSoundOnCloseEnd)
				{
					PlaySound(doorOpenSound);
				}

				SetKinematic(false);
				if (setActiveBasedOnOpen != null && setActiveBasedOnOpen.Length > 0)
				{
					for (int i = 0; i < setActiveBasedOnOpen.Length; i++)
					{
						if (setActiveBasedOnOpen[i] != null)
						{
							setActiveBasedOnOpen[i].SetActive(true);
						}
					}
				}

				if (hinge != null)
				{
					hinge.limits = openLimits;
				}

				targetState = DoorState.Open;
			}
			else if (doorState == DoorState.Closed)
			{
				if (playCloseSoundOnCloseEnd)
				{
					PlaySound(doorCloseSound);
				}

				GetRigidbody().rotation = closedRot;

				if (setActiveBasedOnOpen != null && setActiveBasedOnOpen.Length > 0)
				{
					for (int i = 0; i < setActiveBasedOnOpen.Length; i++)
					{
						if (setActiveBasedOnOpen[i] != null)
						{
							setActiveBasedOnOpen[i].SetActive(false);
						}
					}
				}

				if (hinge != null)
				{
					hinge.limits = sharedClosedLimits;
				}

				SetKinematic(true);
				if (keepNonKinematicOnClose)
				{
					SetKinematic(false);
				}

				targetState = DoorState.Closed;
			}

			// activateOnClose objects are active only in Closed, including during Opening.
			for (int i = 0; i < activateOnClose.Length; i++)
			{
				activateOnClose[i].gameObject.SetActive(doorState == DoorState.Closed);
			}
		}


		public void ForceOpen()
		{
			targetState = DoorState.Open;
			// Passing through Opening applies its limits and kinematic setting; exactly one open
			// sound plays, from Opening or from Open depending on playCloseSoundOnCloseEnd.
			SetDoorState(DoorState.Opening);
			SetDoorState(DoorState.Open);
		}

		public DoorState GetDoorState()
		{
			return doorState;
		}

		public virtual void SetLockState(LockState lockState)
		{
			this.lockState = lockState;
			// Only Locked sets the "Locked" tip; every other state passes an empty tip.
			SetWELVERENTip(lockState == LockState.Locked ? "Locked" : "");
		}

		protected override void WriteStream(PhotonStream stream)
		{
			base.WriteStream(stream);

			networkDoorState = doorState;
			// The send order must match ReadStream: door state, then lock state.
			stream.SendNext(doorState);
			stream.SendNext(lockState);
		}

		protected override void ReadStream(PhotonStream stream)
		{
			base.ReadStream(stream);

			// The received door state is only stored here; UpdateNonOwner applies it.
			networkDoorState = (DoorState) stream.ReceiveNext();
			LockState lockState = (LockState) stream.ReceiveNext();
			SetLockState(lockState);
		}

		protected override void UpdateNonOwner()
		{
			base.UpdateNonOwner();

			// Applies the received state through SetDoorState, with its sounds and toggles, only
			// when it differs and no one is interacting.
			if (networkDoorState != doorState && Interacting == null)
			{
				SetDoorState(networkDoorState);
			}
		}
	}
}
