/*
 * Plays a one-shot explosion: Explode starts the particles, applies force around the position and
 * plays a sound. Update then counts time, keeping the zone on only for the first triggerActiveTime
 * seconds and finishing after explosionTime. On finish the zone is switched off, and the object is
 * either destroyed after five seconds or returned to the idle state for reuse.
 */
using UnityEngine;

namespace WELVEREN
{
	public class Explosion : MonoBehaviour 
	{
		public enum State
		{
			None,
			Exploding,
			Finished
		}

		State state = State.None;
		public ParticleSystem explosion;
		public ExplosionZone zone;
		public float explosionTime;
		public float triggerActiveTime = 0.1f;
		public bool PlayOnEnable = true;
		[SerializeField] private LayerMask layersToAddForceTo;
		public bool DestroyOnUse = true;

		[SerializeField] private string explosionSound = "Play_RandomSmallExplosion";

		private float timer;
		Character characterResponsible;

		void OnEnable()
		{
			if(PlayOnEnable)
				Explode();
		}

		public void Explode()
		{
			SetState(State.Exploding);
			explosion.Play();
			gameObject.transform.position.ExplosionForce(3, 10, layersToAddForceTo, true, characterResponsible);
			SoundManager.PlaySound(explosionSound, gameObject);
		}

		public void SetCharacter(Character character)
		{
			characterResponsible = character;
		}

		// Update is called once per frame
		void Update()
		{
			if(state == State.Exploding)
			{
				if(zone != null)
					zone.gameObject.SetActive(timer < triggerActiveTime);

				timer += Time.deltaTime;
				if(timer >= explosionTime)
				{
					SetState(State.Finished);
				}
			}
		}

		protected void SetState(State state)
		{
			// The timer resets on every state change, so the Finished branch turns the zone off
			// directly.
			timer = 0f;
			this.state = state;
			switch(state)
			{
				case State.Finished:
					if(zone != null)
						zone.gameObject.SetActive(false);

					if (DestroyOnUse)
						Destroy(gameObject, 5);
					else
						SetState(State.None);
				break;
			}
		}
	}
}
