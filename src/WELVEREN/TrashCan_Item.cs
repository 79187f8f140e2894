/*
 * Runs the carried form of a trash can, paired with a separate TrashCan object, myCan. While the
 * item lies detectable, it copies myCan's rigidbody pose each physics step. When thrown or
 * dropped, it puts myCan at its own pose and has myCan predict the throw; throws also give myCan
 * velocity along the target direction. Using it triggers a dump animation, holds a fixed local
 * pose and ends after the emptyCan clip's length. A "PopLid" animation event from the holder opens
 * the lid. Babies detect the can itself rather than this item.
 */
namespace WELVEREN
{
	using System.Collections;
	using Homebrew;
	using Photon.Pun;
	using UnityEngine;

	public class TrashCan_Item : Item
	{
		[SerializeField]
		public TrashCan myCan;

		[SerializeField]
		private AnimationClip emptyCan;

		/// <summary>
		/// Seconds spent below 0.5 speed while airborne. More than 0.25 of them ends the in-air
		/// state early.
		/// </summary>
		private float exitAirTime = 0.0f;

		[SerializeField]
		private Vector3 localDumpPos;
		[SerializeField]
		private Vector3 localDumpRot;

		[SerializeField]
		[FoldoutAttribute("Trash can Debug")]
		private float useTimer = 0.0f;

		protected override void Start()
		{
			// Renderers are assigned before base.Start runs.
			meshControl.SetRenderers(GetComponentsInChildren<MeshRenderer>());

			base.Start();

			myCan.SetRoomAsParent();
		}

		protected override void EnterInAirState()
		{
			base.EnterInAirState();

			exitAirTime = 0.0f;
			// Drag of 1 slows the item while airborne and is reset to 0 when the in-air state
			// exits.
			GetRigidbody().drag = 1.0f;
		}

		protected override void UpdateInAir()
		{
			if(GetRigidbody().velocity.magnitude < 0.5f)
			{
				exitAirTime += Time.deltaTime;
			}

			base.UpdateInAir();
		}

		protected override void ExitInAir()
		{
			GetRigidbody().drag = 0.0f;
		}

		protected override bool ExitInAirCondition()
		{
			if(exitAirTime > 0.25f)
			{
				return true;
			}

			return base.ExitInAirCondition();
		}

		protected override void InitializeControlMessages()
		{
			SetItemControlMessages(new string[] { "Empty", "Throw", "Move" });
			SetItemControls(new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop });
		}

		protected override void InitializeDetectedMessages()
		{
			SetDetectedMessages(new string[] { "Empty", "Pick Up", "Move" });
			SetDetectedControls(new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Interact, GameControlSprite.Control.Drop });
		}

		public override void PickUp(int characterId)
		{
			base.PickUp(characterId);

			myCan.OpenLid(false);
			base.EnterHeldState();

			// Picking the item up replaces the can's shard list with an empty array.
			myCan.trashShards = new Shard[]{};
		}

		public override WELVERENObject GetDetectedObject(Character detector)
		{
			if(detector is Baby)
			{
				return myCan;
			}

			return base.GetDetectedObject(detector);
		}

		protected override void SetCharacter(Character myCharacter)
		{
			if(this.myCharacter)
			{
				// The handler is removed from the old holder before base replaces myCharacter;
				// otherwise that holder's events would still pop this lid. Removing with a new
				// delegate works because delegates compare by target and method.
				this.myCharacter.animController.animatorEventHandler -= new AnimatorController.HandleAnimationEvent(HandleAnimatorEvent);
			}

			base.SetCharacter(myCharacter);

			if(myCharacter)
			{
				myCharacter.animController.animatorEventHandler += new AnimatorController.HandleAnimationEvent(HandleAnimatorEvent);
			}
		}

		void HandleAnimatorEvent(AnimationEvent evnt)
		{
			if(evnt.stringParameter == "PopLid")
			{
				Debug.LogError("Popping the lid!");

				myCan.OpenLid(true);
			}
		}

		[PunRPC]
		protected override void ThrowItem(Vector3 target)
		{
			float usedForce = myCharacter.detection.throwPower;

			base.ThrowItem(target);
			// target.normalized has unit length, so the item is moved one unit along the throw
			// direction. The can is then placed at that spot.
			transform.position += target.normalized;

			myCan.transform.position = transform.position;
			myCan.transform.rotation = transform.rotation;

			myCan.SetNetworkPos(transform.position, transform.rotation);

			myCan.PredictThrow();

			// The can's velocity is the throw direction scaled by the throw power read before the
			// base call.
			myCan.GetRigidbody().velocity = (target.normalized * usedForce);
		}

		public override void Drop()
		{
			myCan.SetNetworkPos(transform.position, transform.rotation);

			base.Drop();

			myCan.PredictThrow();
		}

		string trashcanempty = "Trashcan_Empty";

		protected override void EnterBeingUsedState()
		{
			base.EnterBeingUsedState();

			myCharacter.animController.SetTrigger("DadTrashCan");

			PlaySound(trashcanempty);
			useTimer = 0.0f;
		}

		protected override void ExitBeingUsedState()
		{
			base.ExitBeingUsedState();
			myCan.OpenLid(false);
		}

		protected override void UpdateBeingUsedState()
		{
			base.UpdateBeingUsedState();

			useTimer += Time.deltaTime;
			transform.localPosition = localDumpPos;
			transform.localRotation = Quaternion.Euler(localDumpRot);
		}

		protected override bool ExitBeingUsedStateCondition()
		{
			// For example, with a 2-second clip, use ends once 2 seconds of use frames have
			// accumulated.
			return useTimer >= emptyCan.length;
		}

		protected override void EnterDetectableState()
		{
			base.EnterDetectableState();

			myCan.GetRigidbody().ResetCenterOfMass();
			myCan.GetRigidbody().ResetInertiaTensor();
		}

		protected override void FixedUpdateDetectableState()
		{
			// While detectable, the item's rigidbody follows the can's physics every fixed step.
			GetRigidbody().position = myCan.GetRigidbody().position;
			GetRigidbody().rotation = myCan.GetRigidbody().rotation;
		}

		public override void SetKinematic(bool state)
		{
			ItemState s = GetItemState();

			base.SetKinematic(state);
		}

		public override IEnumerator Shrink(float speed = 4.0f, Transform transformPoint = null)
		{
			// Any rider is ejected first. The base shrink always gets null as transformPoint,
			// whatever the caller passed.
			myCan.ExitVehicle(true);

			return base.Shrink(speed, null);
		}

		protected override bool UseNetworkPosition()
		{
			return false;
		}

		public void EjectBaby()
		{
		}

		public override void PostStretchLateUpdate()
		{
			base.PostStretchLateUpdate();

			myCan.PostStretchLateUpdate();
		}

		protected override void EnterDisabledState()
		{
			// A rider in the can is ejected before the item is disabled.
			if(myCan.GetCharacter())
			{
				myCan.ExitVehicle(true);
			}

			base.EnterDisabledState();
		}
	}
}
