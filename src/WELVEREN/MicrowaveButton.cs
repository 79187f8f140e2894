/*
 * Microwave keypad button: interacting runs the base interaction, forwards the press to myWave by
 * its Type (Number adds its number as a digit), then plays a beep.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
	public class MicrowaveButton : WELVERENObject
	{
		public enum Type { Number, Fan, Light, Start, Stop }

		public Type type;
		public int number;
		public Microwave myWave;

		string beepSoundEvent = "Microwave_Beep";

		public override void Interact(Character character)
		{
			base.Interact(character);
			UseButton();
			PlaySound(beepSoundEvent);
		}


		public void UseButton()
		{
			if (type == Type.Number)
			{
				myWave.AddDigit(number);
			}
			else if (type == Type.Fan)
			{
				myWave.ToggleFan();
			}
			else if (type == Type.Light)
			{
				myWave.ToggleLight();
			}
			else if (type == Type.Start)
			{
				myWave.StartMicrowave();
			}
			else if (type == Type.Stop)
			{
				myWave.StopMicrowave();
			}
		}
	}
}
