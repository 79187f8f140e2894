/*
 * Knob that flushes its toilet once per interaction. When the interactor's left hand reaches the
 * stretched IK state, it calls Flush once and then advances a timer by turnSpeed per second. The
 * interaction ends when the timer reaches 1, and CompleteInteraction clears flushed so the next
 * use can flush again.
 */
using Rewired;
using UnityEngine;

namespace WELVEREN
{
	public class ToiletKnob : Interactable
	{
		protected override void Awake()
		{
			base.Awake();
			this.startRotation = base.transform.localRotation;
			this.targetLocalRotation = Quaternion.Euler(this.targetLocalEuler);
			base.SetDetectedMessages(new string[]
			{
				"Flush"
			});
		}

		protected override void EnterInteractingState()
		{
			this.playedFlushSound = false;
			base.EnterInteractingState();
			this.timer = 0f;
		}

		protected override void Update()
		{
			base.Update();
		}

		private void PlayFlushSound()
		{
			if (this.playedFlushSound)
			{
				return;
			}
			this.playedFlushSound = true;
		}

		protected override void UpdateInteracting()
		{
			base.UpdateInteracting();
			if (Interacting.iKController.GetLeftHandState() == IKController.HandState.Stretched)
			{
				if (!this.flushed)
				{
					this.PlayFlushSound();
					this.toilet.Flush(Interacting, false);
					this.flushed = true;
				}
				// With turnSpeed 2, the timer reaches 1 after half a second with the hand
				// stretched.
				this.timer += Time.deltaTime * this.turnSpeed;
			}
		}

		protected override void CompleteInteraction()
		{
			base.CompleteInteraction();
			this.flushed = false;
		}

		protected override bool ExitInteractingStateCondition()
		{
			return this.timer >= 1f;
		}

		[SerializeField]
		private Toilet toilet;

		[SerializeField]
		private float turnSpeed = 2f;

		[SerializeField]
		private float returnSpeed = 3f;

		[SerializeField]
		private Vector3 targetLocalEuler;

		private Quaternion startRotation;

		private Quaternion targetLocalRotation;

		private bool playedFlushSound;

		private float timer;

		private bool flushed;
	}
}
