/*
 * A throwable that, two seconds after the throw button is pressed, plays its smoke effect and
 * tells its trigger to open the smoke window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
	public class SmokeGrenade : Item
	{
		public ParticleSystem smokeEffect;
		public SmokeGrenadeTrigger smoketrigger;
		

		public override void ThrowButtonDown()
		{
			base.ThrowButtonDown();

			StartCoroutine(StartSmoke());
		}

		public IEnumerator StartSmoke()
		{
			yield return new WaitForSeconds(2);
			smokeEffect.Play();
			smoketrigger.EndSmoke();
		}

		
	}
}
