/*
 * A cookable food whose bite plays the eater's chicken eating sound.
 */
using UnityEngine;

namespace WELVEREN
{
	public class Chicken : Cookable 
	{
		protected override void PlayBiteSound()
		{
			GetCharacter().PlaySound(SoundEvents.CharacterSoundEvents.Eat_Chicken.ToString(), true, null);
		}
	}
}
