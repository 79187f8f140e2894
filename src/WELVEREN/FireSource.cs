/*
 * A fire that is switched on and off rather than pooled. Extinguishing only clears the burning
 * flag and deactivates the object, with no one-second delay, and daddies still score points.
 */
using Photon.Realtime;
using UnityEngine;

namespace WELVEREN
{
	public class FireSource : Fire, Extinguishable
	{
		private bool burning;

		protected override void AddToPool()
		{
			//Ignore Pooling.
		}

		public void SetBurning(bool isBurning)
		{
			burning = isBurning;
			gameObject.SetActive(burning);
		}

		public bool GetBurning ()
		{
			return burning;
		}

		public override void Extinguish(Character extinguisher)
		{
			if (extinguisher.characterType == CharacterType.Daddy && !extinguishing)
			{
				GameMode.ScorePointPartyPoints(extinguisher, extinguish_points, pointMessage);
			}
			SetBurning(false);
		}

		public override void Extinguish(Player extinguisher)
		{
			SetBurning(false);
		}
	}
}
