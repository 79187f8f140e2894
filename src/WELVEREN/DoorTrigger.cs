/*
 * A trigger sphere that starts an interaction when a character's main collider, or a vehicle
 * carrying a character, enters it, and drives an AutomaticDoor for that interaction. While nobody
 * interacts, FixedUpdate keeps forcing the door closed and puts its rigidbody to sleep once it is
 * slow and nearly shut. Entering the interaction frees the door to be pushed, and it is frozen
 * once it has swung past 88 degrees. Leaving the trigger or moving beyond twice the radius
 * completes the interaction, which force-closes the door. The door's lock part is turned toward
 * its locked rotation whenever the door is locked.
 */
using System.Collections;
using UnityEngine;
using PhotonHashTable = ExitGames.Client.Photon.Hashtable;

namespace WELVEREN {
	public class DoorTrigger : Interactable {

		public ConfigurableJoint doorJoint;
		public HandTarget doorKnob_rightOfHinge;
		public HandTarget doorKnob_leftOfHinge;
		public AutomaticDoor myDoor;
		public HingeJointDoor myDoorLock;

		public float timer;

		[SerializeField]
		LayerMask toCast = 1 << Layers.Character;

		float speed = 2.0f;
		Quaternion startRot;
		private SphereCollider sphereCollider;
		/// <summary>
		/// Set to three times the trigger radius in Awake.
		/// </summary>
		float distanceCheck = 10000;

		protected override void Awake() {
			// Does not call base.Awake; startRot is captured only when doorJoint is assigned.
			phoView = GetComponent<Photon.Pun.PhotonView>();
			if (doorJoint) {
				startRot = myDoor.transform.rotation;
			}

			sphereCollider = GetComponent<SphereCollider>();
			this.distanceCheck = sphereCollider.radius * 3;
		}

		/// <summary>
		/// Empty override, so the base Start does not run.
		/// </summary>
		protected override void Start() {
		
		}

		protected override void Update() {
			base.Update();

			if (myDoor.locked) {
				Debug.Log("ayy");
                timer += Time.deltaTime * speed;
				// Lerp clamps its factor, so once timer reaches 1 (0.5 s at speed 2) the lock sits
				// exactly at lockedRotation.
				myDoorLock.transform.rotation = Quaternion.Lerp(myDoorLock.transform.rotation, myDoorLock.lockedRotation, timer);
			}

			// A distance backstop for OnTriggerExit, at twice the sphere radius.
			if (Interacting && Vector3.Distance(Interacting.transform.position, transform.position) > sphereCollider.radius * 2f) {
				CompleteInteraction();
			}
		}

		private void FixedUpdate () {
			if (Interacting == null) {
				myDoor.FixedUpdate_ForceClosed();

				// Sleeps the door only when it is both slower than the sleep threshold and within
				// 0.2 of closed.
				if (myDoor.rb.angularVelocity.magnitude < myDoor.rb.sleepThreshold) {
					if (myDoor.GetCurrentAngle() < 0.2f) {
                        myDoor.rb.Sleep();
					}
				}
			}
		}

		protected override bool ExitInteractingStateCondition() {
			return false;
		}

		void OnTriggerEnter (Collider other) {
			// On activate (Interact)
			if (Interacting == null) {
				if (other.CompareTag(StaticStrings.CHARACTERTAG)) {
					CharacterCollider cc = other.GetComponent<CharacterCollider>();
					if (cc && cc.colliderType == CharacterColliderType.Main) {
						Interact(cc.GetCharacter());

						// Which is closer 'left' or 'right' of the hinges
						if (transform.InverseTransformPoint(cc.GetCharacter().transform.position).y > 0f) {
							leftHandTarget = doorKnob_rightOfHinge;
						} else {
							leftHandTarget = doorKnob_leftOfHinge;
						}
						return;
					}
				}

				// A non-character collider starts the interaction through its rigidbody's Vehicle
				// and that vehicle's character.
				if (other.attachedRigidbody) {
					Vehicle v = other.attachedRigidbody.GetComponent<Vehicle>();
					if (v && v.GetCharacter()) {
						Interact(v.GetCharacter());
					}
				}
			}
		}

		void OnTriggerExit (Collider other) {
			if (Interacting != null) {
				if (other.CompareTag(StaticStrings.CHARACTERTAG)) {
					CharacterCollider cc = other.GetComponent<CharacterCollider>();
					// Only the interacting character's own main collider ends the interaction.
					if (cc && cc.colliderType == CharacterColliderType.Main && Interacting == cc.GetCharacter()) {
						CompleteInteraction();
					}
				}
			}
		}

		protected override void EnterInteractingState() {
			base.EnterInteractingState();

			// Disable kinematics to allow for door movement
			myDoor.SetKinematic(false);
		}

		protected override void CompleteInteraction () {
			base.CompleteInteraction();

			// When the player exits forcefully close the door
			myDoor.ForceClose();
			myDoor.SetKinematic(false);

			//Force set the door to its correct state
			gameObject.SetActive(false);
			// Deactivating and reactivating the object runs its OnDisable/OnEnable callbacks.
			gameObject.SetActive(true);
		}

		protected override void UpdateInteracting()
		{
			base.UpdateInteracting();
			//Checks if the door is at roughly a certain angle, if so lock it in to prevent janky bullshit
			if (Quaternion.Angle(startRot, myDoor.transform.rotation) > 88.0f) {
				myDoor.SetKinematic(true);
			}
		}

		public bool IsClosed () {
			// The door counts as closed within 1 degree of startRot.
			if (Quaternion.Angle(startRot, myDoor.transform.rotation) < 1f) {
				return true;
			}
			return false;
		}
	}
}
