/*
 * Holds the animator bool AnimationName true from the start of the move until the base timer
 * finishes it, in place of a trigger.
 */
using UnityEngine;

namespace WELVEREN
{
	public class DanceMove : SpecialMove
	{
		protected override void UseSpecialMove()
		{
			SetState(SpecialMove.State.Using);
			myCharacter.animController.SetBool(AnimationName, true);
		}

		protected override void MoveFinished()
		{
			base.MoveFinished();
			myCharacter.animController.SetBool(AnimationName, false);
		}
	}
}
