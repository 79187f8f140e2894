/*
 * Light switch interactable that animates between on and off while a character holds the
 * interaction. Entering the interaction sets the target to the opposite of the current switch
 * state. Each interacting frame with the character's left hand stretched, the switch enters a
 * Turning state once, swaps the lamp bulb material, plays a sound and sets isOn. It then rotates
 * toward the target and settles when the timer reaches 1. The interaction ends once switchState
 * equals targetState.
 */
namespace WELVEREN
{
	using UnityEngine;
	using Photon.Pun;

	public class LampSwitch : Interactable
	{
		public enum SwitchState { On, Off, TurningOn, TurningOff };
		public bool isOn = false;

		[SerializeField]
		Material lightOn, lightOff;
		public Lamp lamp;

		public string buttonClick, switchPressOn = "Button_On", switchPressOff = "Button_Off";
		
		public SwitchState switchState;
		public string bathFanLoop;

		public float interactSpeed = 2f;
		public float timer;

		public Transform switchPos = default;
		[SerializeField]
		Vector3 onLocalEulerRotation = default;
		[SerializeField]
		Vector3 offLocalEulerRotation = default;
		
		[SerializeField]
		Vector3 onLocalPosition = default;
		
		[SerializeField]
		Vector3 offLocalPosition = default;

		Quaternion onLocalRotation;
		Quaternion offLocalRotation;

		public SwitchState targetState = default;
		
		string onString = "Turn On";
		string offString = "Turn Off";
		
		protected override void Start()
		{
			onLocalRotation = Quaternion.Euler(onLocalEulerRotation);
			offLocalRotation = Quaternion.Euler(offLocalEulerRotation);
			
			SetDetectedControls(new GameControlSprite.Control[]
				{
					GameControlSprite.Control.Interact
				});

			// Prompt and target come from the inspector's initial switchState; any value other
			// than On is treated as off.
			if (switchState == SwitchState.On)
			{
				SetDetectedMessages(
					new string[]
					{
						offString
					});

				targetState = SwitchState.Off;
			}
			else
			{
				SetDetectedMessages(
					new string[]
					{
						onString
					});
				targetState = SwitchState.On;
			}

			base.Start();
			switchPos.Rotate(0, 0, 0);

		}

		public override bool IsDetectableByCharacter(Character detector)
		{
			return base.IsDetectableByCharacter(detector);
		}

		protected override void SetState(InteractState state)
		{
			if (state == this.state)
			{
				return;
			}

			// Entering Interacting flips the target: On becomes Off, and Off or either Turning
			// state becomes On.
			if (state == InteractState.Interacting)
			{
				targetState = switchState;
				if (switchState == SwitchState.On)
				{
					targetState = SwitchState.Off;
				}
				else
				{
					targetState = SwitchState.On;
				}
			}

			

			base.SetState(state);
		}

		protected override void CompleteInteraction()
		{
			base.CompleteInteraction();
		}

		protected override bool ExitInteractingStateCondition()
		{
			return switchState == targetState;
		}

		protected override void UpdateInteracting()
		{
			base.UpdateInteracting();
			
			if (Interacting.iKController.GetLeftHandState() != IKController.HandState.Stretched)
				return;

			if (GetInteractingCharacter().iKController.GetLeftHandState() == IKController.HandState.Stretched)
			{
				// With interactSpeed 2, timer gains deltaTime*2, so each Turning phase settles
				// after about half a second.
				timer += Time.deltaTime * interactSpeed;

				if (targetState == SwitchState.Off)
				{
					SetUIInfo(onString, 0);
					// Runs once per transition, because SetButtonState moves switchState into the
					// matching Turning state and resets timer.
					if (switchState != SwitchState.TurningOff)
					{
						lamp.lightBulb.material = lightOff;

						PlaySound(switchPressOff);
						SetButtonState(SwitchState.TurningOff);
						SetPowerSwitch(false);
					}
				}
				else if (targetState == SwitchState.On)
				{
					SetUIInfo(offString, 0);
					if (switchState != SwitchState.TurningOn)
					{
						lamp.lightBulb.material = lightOn;

						PlaySound(switchPressOn);
						SetButtonState(SwitchState.TurningOn);
						SetPowerSwitch(true);
					}
				}

				if (switchState == SwitchState.TurningOff)
				{
					// Lerps from the current rotation with a growing timer, so the switch reaches
					// the target rotation by the time timer hits 1.
					switchPos.localRotation = Quaternion.Lerp(switchPos.localRotation, offLocalRotation, timer);

					if (timer >= 1f)
					{
						SetButtonState(SwitchState.Off);
					}
				}
				else if (switchState == SwitchState.TurningOn)
				{
					switchPos.localRotation = Quaternion.Lerp(switchPos.localRotation, onLocalRotation, timer);

					if (timer >= 1f)
					{
						SetButtonState(SwitchState.On);
					}
				}
			}
		}

		public void SetPowerSwitch(bool powerOn)
		{
			isOn = powerOn;
		}

		private void SetButtonState(SwitchState state)
		{
			switchState = state;
			timer = 0;
		}

	}
}
