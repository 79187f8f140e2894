/*
 * A fire that stops and disappears when extinguished, either directly or by being sucked into a
 * vacuum. Extinguishing stops its particles, waits one second and deactivates the object;
 * OnDisable then hands it to FirePool with the extinguishing player and releases its shared
 * FireSound. OnEnable clears the extinguishing flag so that a reused fire can go out again.
 */
using System.Collections;
using System.Collections.Generic;
using Homebrew;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

namespace WELVEREN
{
	public class Fire : MonoBehaviour, Extinguishable, Vacuumable
	{
		[SerializeField, Foldout("Point Party")]
		protected int extinguish_points = 10;
		[SerializeField, Foldout("Point Party")]
		protected string pointMessage = "Extinguished Fire";
		public static string FIRE_TAG = "Fire";
		protected ParticleSystemArray particles;
		private float suckRadius = 0.5f;
		Player extinguisher;
		[SerializeField] Rigidbody rb;
		protected bool extinguishing =false;
		FireSound fireSound;
		public void SetFireSound(FireSound newFireSound)
		{
			fireSound = newFireSound;
		}

		private void OnDisable()
		{
			AddToPool();
			if (fireSound != null)
				fireSound.RemoveFire();
		}

		private void OnEnable()
		{
			extinguishing = false;
		}

		protected virtual void AddToPool()
		{
			FirePool.instance.PoolFire(this,extinguisher);
		}

		protected virtual void Start()
		{
			particles = new ParticleSystemArray(GetComponentsInChildren<ParticleSystem>());
		}

		public virtual void Extinguish(Character extinguisher)
		{
			// Only daddies score, and only for a fire that is not already going out.
			if(extinguisher.characterType == CharacterType.Daddy && !extinguishing)
			{
				GameMode.ScorePointPartyPoints(extinguisher, extinguish_points, pointMessage);
			}
			Extinguish(extinguisher.phoView.Owner);
		}		

		public virtual void Extinguish(Player extinguisher)
		{			
			if (!extinguishing)
			{
				particles.Stop();
				this.extinguisher = extinguisher;
				// StartCoroutine runs YieldDestroy up to its first yield at once, so the flag is
				// set before this returns and repeat calls do nothing.
				StartCoroutine(YieldDestroy());
			}

		}

		IEnumerator YieldDestroy()
		{
			extinguishing = true;
			yield return new WaitForSeconds(1f);
			gameObject.SetActive(false);
		}

		public void Suck(SuckZone suckZone, float suckSpeed)
		{
			// The gravity term cancels gravity, so only the pull toward the zone centre, scaled by
			// suckSpeed, acts on the fire.
			rb.AddForce(-Physics.gravity + (suckZone.transform.position - rb.position).normalized * suckSpeed, ForceMode.Acceleration);
			rb.drag = 2;
			if (Vector3.Distance(rb.position, suckZone.transform.position) < suckRadius && !extinguishing)
			{
				Extinguish(suckZone.Vacuum.lastCharacter);
			}
		}
	}
}
