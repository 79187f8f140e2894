/*
 * Ketchup particles that knock characters back and hurt daddies. When flammable, they also start
 * fires where they hit Fire-tagged objects, before the base collision handling runs.
 */
using System.Collections.Generic;
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
	public class KetchupParticle : WELVERENParticleCollider
	{
		[Foldout("Ketchup Particle")]
		public int points = 50;

		[Foldout("SFX")]
		public string sound = "TheKitchen_Item_Ketchup_Hit";

		public bool flammable;
		[SerializeField] private float dadSickness;
		public float DaddDamage = 20f;
		private string FireString = "Fire";

		List<ParticleCollisionEvent> collisionEvents;
		ParticleSystem part;

		void Start()
		{
			part = GetComponent<ParticleSystem>();
			collisionEvents = new List<ParticleCollisionEvent>();
		}

		public void Ignite(GameObject other)
		{
			int count = part.GetCollisionEvents(other, collisionEvents);
			for (int i = 0; i < count; i++)
			{
				if (other.tag.Equals(FireString))
				{
					FirePool.instance.CreatePooledFire(myCharacter, collisionEvents[i].intersection);
				}
			}
		}

		protected override void OnParticleCollision(GameObject other)
		{
			if (flammable)
			{
				Ignite(other);
			}
			
			base.OnParticleCollision(other);			
		}

		protected override void CharacterHit(Character hit)
		{
			// Only the client owning the hit character applies damage and knockback, so each hit
			// counts once.
			if (hit.phoView.IsMine)
			{
				if(hit.characterType == CharacterType.Daddy)
				{
					hit.ChangeHealth(-DaddDamage, -1);
					hit.ChangeSickness(dadSickness);
				}
				
				Debug.Log("Hit someone.");
				// Knockback follows the character's motion: the rigidbody velocity normally, or
				// the ragdoll root's velocity while ragdolling, passed through RemoveY, normalized
				// and scaled to length 6. A motionless character gets zero force, since
				// normalizing a zero vector yields zero.
				Vector3 forceHit = (hit.ragdoll.GetRagdollState() != (Ragdoll.RagdollState.Ragdolling ) ?  hit.GetRigidbody().velocity.RemoveY().normalized : hit.bodyParts.ragdollRoot.velocity.RemoveY().normalized)*6f;
			    hit.ragdoll.PlayWithForce(1.0f, forceHit, true);
			}
			
			hit.PlaySound(sound, false, null);
		}
	}
}
