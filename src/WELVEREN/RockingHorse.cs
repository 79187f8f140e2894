/*
 * Turns the chair into a rocking horse. A Daddy rider gets feet IK targets, which are cleared on
 * exit. Horizontal input is zeroed while grounded, the rotation helper is never turned, horizontal
 * air input yaws instead of rolls, and fast spinning plays a rate-limited rocking sound.
 */
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
	public class RockingHorse : Chair
	{
		private float nextRockEventTime;

		[FoldoutAttribute("Horse", false)]
		[SerializeField]
		private string rockEvent = "Rocking_Horse_Rock";

		[FoldoutAttribute("Horse", false)]
		[SerializeField]
		private float rockEventMagnitude = 5.0f;

		protected override void EnterControllingState()
		{
			base.EnterControllingState();
			// The base enter runs first, then a Daddy's feet are attached to this vehicle's foot
			// targets.
			if (GetCharacter().characterType == CharacterType.Daddy)
			{
				GetCharacter().iKController.SetLeftFootTarget(leftFootTarget);
				GetCharacter().iKController.SetRightFootTarget(rightFootTarget);
			}
		}

		protected override void ExitControllingState()
		{
			base.ExitControllingState();

			if (GetCharacter().characterType == CharacterType.Daddy)
			{
				GetCharacter().iKController.SetLeftFootTarget(null);
				GetCharacter().iKController.SetRightFootTarget(null);
			}
		}

		protected override void UpdateControllingState()
		{
			base.UpdateControllingState();
			// Zeroing the input here, after the base update, also removes sideways force and
			// torque in the next physics step's Update_AirForces.
			if (isGrounded)
			{
				myCharacter.controls.moveHorizontal = 0;
			}

			Update_RockingSounds();
		}

		protected override void Update_AirForces()
		{
			GetRigidbody().AddForce((rotationHelper.forward * airSpinSpeed * 0.1f * GetCharacter().controls.moveVertical * (GetCharacter().controls.runButton ? 2 : 1)) + (rotationHelper.right * airSpinSpeed * 0.1f * GetCharacter().controls.moveHorizontal * (GetCharacter().controls.runButton ? 2 : 1)), ForceMode.Acceleration);
			// Same force as Chair, but horizontal input adds torque about the helper's up axis,
			// turning the horse instead of rolling it.
			GetRigidbody().AddTorque(((rotationHelper.right * GetCharacter().controls.moveVertical * airFlipSpeed) + (rotationHelper.up * GetCharacter().controls.moveHorizontal * airFlipSpeed)), ForceMode.Acceleration);
		}


		protected override void UpdateRotationHelper()
		{
			//dont update the rotation
		}

		private void Update_RockingSounds()
		{
			// The rock sound needs an angular speed above rockEventMagnitude (5 by default) and
			// plays at most once every 0.25 s.
			if (Time.time > nextRockEventTime)
			{
				if (GetRigidbody().angularVelocity.magnitude > rockEventMagnitude)
				{
					PlaySound(rockEvent);
					nextRockEventTime = Time.time + 0.25f;
				}
			}
		}
	}
}
