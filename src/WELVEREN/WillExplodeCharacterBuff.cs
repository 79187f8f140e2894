/*
 * Marks a character that will explode. Applying the buff attaches a particle effect at the waist,
 * and removing it spawns the explosion prefab at the character's centre before the base removal
 * runs.
 */
using UnityEngine;

namespace WELVEREN
{
	public class WillExplodeCharacterBuff : Buff
	{
		protected override void ApplyBuff()
		{
			base.ApplyBuff();
			ParticleSystem particleSystem = UnityEngine.Object.Instantiate<ParticleSystem>(this.fx_prefab);
			particleSystem.transform.SetParent(this.toBuff.bodyParts.waist);
			particleSystem.transform.localPosition = Vector3.zero;
		}

		protected override void RemoveBuff()
		{
			UnityEngine.Object.Instantiate<GameObject>(this.explosion, this.toBuff.Center().position, Quaternion.identity);
			base.RemoveBuff();
		}

		public GameObject explosion;

		[SerializeField]
		private ParticleSystem fx_prefab;
	}
}
