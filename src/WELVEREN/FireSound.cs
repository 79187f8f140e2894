/*
 * Counts the fires that share one fire sound. Enabling starts the sound at a count of one; when
 * the count falls to zero, it plays the stop event, leaves FirePool's list and removes itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
	public class FireSound : MonoBehaviour 
	{
		string fireStart = "FirePlay";
		string fireStop = "FireOff";
		int fireStrength;

		private void OnEnable()
		{
			fireStrength = 1;
			SoundManager.PlaySound(fireStart, gameObject);
		}
		public void AddFire()
		{
			fireStrength += 1;
		}

		public void RemoveFire()
		{
			fireStrength -= 1;
			if(fireStrength == 0)
			{
				SoundManager.PlaySound(fireStop, gameObject);
				FirePool.instance.activeFireSounds.Remove(this);
				Destroy(this);
			}
		}

	}
}
