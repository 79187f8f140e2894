/*
 * A chair with no on-screen messages or control prompts that its exit condition never releases.
 * While it is controlled, it plays a roll start or stop sound when angular speed crosses 1 radian
 * per second.
 */
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
	public class MilkBelly : Chair
	{
		[Foldout("MilkBelly Properties")]
		[SerializeField]
		private bool playingRollSound;

		private string startRollSoundEvent = "Animal_Milk_Roll_Start";
		private string stopRollSoundEvent = "Animal_Milk_Roll_Stop";

		protected override void Start()
		{
			base.Start();
			// Set after base.Start so they replace any values it assigned.
			vehicleMessages = new string[0];
			vehicleControls = new GameControlSprite.Control[0];
		}

		protected override void EnterEnteringState()
		{
			base.EnterEnteringState();
		}

		protected override void UpdateControllingState()
		{
			base.UpdateControllingState();
			Update_RollingSounds();
		}

		protected override void ExitControllingState()
		{
			base.ExitControllingState();
		}

		protected override bool ExitControllingStateCondition()
		{
			// Always false, so this condition never ends the ride.
			return false;
		}

		/// <summary>
		/// The start sound needs angular speed above 1 and the stop sound needs it below 1. Exactly
		/// 1 changes nothing, and each sound plays once per crossing.
		/// </summary>
		private void Update_RollingSounds()
        {
			if(!playingRollSound)
            {
				if(GetRigidbody().angularVelocity.magnitude > 1.0f)
                {
					PlaySound(startRollSoundEvent);
					playingRollSound = true;
				}
            }else
            {
				if(GetRigidbody().angularVelocity.magnitude < 1.0f)
                {
					PlaySound(stopRollSoundEvent);
					playingRollSound = false;
                }
            }
        }
	}
}
