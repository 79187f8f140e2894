/*
 * Event that walks the character to a standby pose, then waits for input: looking up completes it,
 * moving cancels it.
 */
using UnityEngine;

namespace WELVEREN
{
	[System.Serializable]
	public class StandbyEvent: WELVERENEvent
	{
		public Transform characterStandbyTarget, cameraStandyTarget;

		protected float eventTimer;
		protected Vector3 startPos;
		protected Quaternion startRot;
		public override void OnEventStart()
		{
			// Start pose kept as the fixed origin of the one-second blend.
			startPos = GetCharacter().transform.position;
			startRot = GetCharacter().transform.rotation;
			eventTimer = 0;
			GetCharacter().animController.SetInteger(StaticStrings.WALKING,1);
		}

		public override void OnEventUpdate()
		{
			eventTimer+=Time.deltaTime;
			// Over the first second the character blends from the start pose to the target, e.g.
			// at 0.5 s it is halfway; after that the walking animation stops.
			if(eventTimer<1)
			{
				GetCharacter().transform.position = Vector3.Lerp(startPos,characterStandbyTarget.position,eventTimer);
				GetCharacter().transform.rotation = Quaternion.Lerp(startRot,characterStandbyTarget.rotation,eventTimer);
			}
			else
			{
				GetCharacter().animController.SetInteger(StaticStrings.WALKING,0);
			}
		}

		public override void OnEventCancel()
		{

		}

		public override void OnEventComplete()
		{
			Debug.Log("ShockEvent");
			// Completion runs the same cleanup as cancelling, which does nothing here.
			OnEventCancel();
		}

		public override bool EventCompleteCondition()
		{
			// Look axis above 0.25 completes the event.
			if(GetCharacter().controls.lookVertical> .25f)
			{
				return true;
			}
			return false;
		}

		public override bool EventCancelCondition()
		{
			// Either move axis beyond 0.25 in either direction cancels.
			if(Mathf.Abs(GetCharacter().controls.moveVertical)> .25f)
			{
				return true;
			}
			if(Mathf.Abs(GetCharacter().controls.moveHorizontal)> .25f)
			{
				return true;
			}

			return false;
		}
	}
}
