/*
 * Gas particles that start fires and clean things. Each collision with a Fire-tagged object spawns
 * a pooled fire at the hit point, hitting a cleaning trigger cleans for the item's last character,
 * and a character that is hit gets doused.
 */
using System;
using System.Collections.Generic;
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
	public class GasParticle : WELVERENParticleCollider
	{
		[Foldout("Gas Particle")]
		public int points = 50;

		[Foldout("SFX")]
		public string sound = "TheKitchen_Item_Ketchup_Hit";

		ParticleSystem part;

		List<ParticleCollisionEvent> collisionEvents;

		public string DousedBuff = "DousedBuff";

		private string FireString = "Fire";

		void Start()
		{
			part = GetComponent<ParticleSystem>();
			collisionEvents = new List<ParticleCollisionEvent>();
		}

		protected override void OnParticleCollision(GameObject other)
		{
			int count = part.GetCollisionEvents(other, collisionEvents);
			for (int i = 0; i < count; i++)
			{
				if (other.tag.Equals(FireString))
				{
					// CreatePooledFire only sends from the client owning myCharacter, so each hit
					// point makes one fire across the network.
					FirePool.instance.CreatePooledFire(myCharacter, collisionEvents[i].intersection);
				}
				else
				{
					Debug.LogError(other.tag, other);
				}
			}

			CleaningTrigger trigger = other.GetComponent<CleaningTrigger>();
			if(trigger)
			{
				trigger.PlayCleanEffect();
				Clean(trigger.MyItem.lastCharacter);
			}
		}

		protected override void CharacterHit(Character hit)
		{
			if (myCharacter.phoView.IsMine)
            {
                // Only the gas owner's client sends the buff, so it is applied once, while the
                // sound plays on every client.
                hit.phoView.RPC("Buff", Photon.Pun.RpcTarget.All, DousedBuff, -1f);
            }


            hit.PlaySound(sound, false, null);
		}
	}
}
