/*
 * A ball the rider steers with camera-relative input, pushed by a force on each physics step.
 * Holding run doubles speed and drains energy, and a jump adds an impulse for 20 energy. Pressing
 * dropDown ends control.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;
namespace WELVEREN {
	public class HamsterBall : Vehicle
	{

		public Rigidbody ballRB;
		private Rigidbody rigidbodyBall;
		public float curSpeed;
		float sprintSpeed;

		[Foldout("HamsterBall Properties")]
		public float jumpForce = 5;

		public float orginalSpeed;

		protected override void Start()
		{
			// Derived before base.Start. For example, orginalSpeed 3 gives sprintSpeed 6.
			sprintSpeed = orginalSpeed * 2f;
			// Replaces any inspector-assigned ballRB with this object's own rigidbody.
			ballRB = GetComponent<Rigidbody>();
			base.Start();

		}

		protected override bool ExitControllingStateCondition()
		{
			return myCharacter.controls.dropDown;
		}

		protected override void FixedUpdateControllingState()
		{
			base.FixedUpdateControllingState();
			float moveH = myCharacter.controls.moveHorizontal;
			float moveV = myCharacter.controls.moveVertical;

			// A jump needs energy above 25, then deducts 20, so it never leaves energy below 5.
			if (myCharacter.controls.jumpButtonDown && myCharacter.stats.Energy > 25)
			{
				if (GetCharacter().stats.Energy > 20)
				{
					GetCharacter().stats.Energy -= 20;
				}
				else
				{
					return;
				}
				// For example, jumpForce 5 with forward input gives an impulse of 15 up and 5
				// forward.
				ballRB.AddForce(jumpForce * (JumpDir() + Vector3.up * 3f), ForceMode.Impulse);
				if (Mathf.Abs(GetCharacter().controls.moveVertical) > 0.1f && Mathf.Abs(GetCharacter().controls.moveHorizontal) > 0.1f)
				{
					// Applies only when both axes pass 0.1 and run is held.
					GetCharacter().stats.Energy -= Time.deltaTime * 20 * (GetCharacter().controls.runButton ? 1 : 0);
				}
			}
			if (myCharacter.controls.runButton && myCharacter.stats.Energy > 1)
			{
				curSpeed = sprintSpeed;
				// Drains 0.25 per physics step while sprinting.
				GetCharacter().stats.Energy -= 0.25f;
			}
			else
			{
				curSpeed = orginalSpeed;
			}
			Debug.Log("HERE?");
			// Force scales with the animator speed. Zero input normalizes to a zero direction, so
			// no force is added.
			ballRB.AddForce(MovementDirection() * (curSpeed * myCharacter.animController.GetAnimatorSpeed()));
		}

		public Vector3 MovementDirection()
		{
			return (GetCharacter().cameras.GetCurrentForwardVector() * myCharacter.controls.moveVertical + GetCharacter().cameras.GetRightVector() * myCharacter.controls.moveHorizontal).RemoveY(0).normalized;
		}

		public Vector3 JumpDir()
		{
			return (GetCharacter().controls.moveHorizontal * GetCharacter().cameras.GetRightVector() + GetCharacter().controls.moveVertical * GetCharacter().cameras.GetForwardVector()).RemoveY(0).normalized;
		}

	}
}
