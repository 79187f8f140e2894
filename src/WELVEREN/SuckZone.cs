/*
 * Turns a trigger volume into a pull area for items, characters and fires. Items other than
 * furniture, and character colliders, are given a reference to this zone when they enter. That
 * reference is cleared on exit only if it still points here. Fires are kept in a list and pulled
 * each frame from Update. Awake looks up the owning vacuum and pentababy, and OnSuckedItem uses
 * them to score, count and play effects, or to raise sickness.
 */
namespace WELVEREN
{
	using System.Collections.Generic;
	using Homebrew;
	using UnityEngine;

	public class SuckZone : MonoBehaviour
	{
		public Vacuum Vacuum => myVacuum;
		public float SuckRadius => suckRadius;
		[SerializeField]
		private List<Fire> fire = new();
		private Vacuum myVacuum = default;
		private Pentababy myPentababy = default;
		[FoldoutAttribute("Mayhem")]
		[SerializeField]
		private int MAYHEM_SUCK_POINT = 3;
		private float suckRadius = 1.0f;


		private void Awake()
		{
			myVacuum = GetComponentInParent<Vacuum>();
			myPentababy = GetComponentInParent<Pentababy>();
		}

		private void OnDisable()
		{
			fire.Clear();
		}

		private void Update()
		{
			for(int i = 0; i < fire.Count; i++)
			{
				// An entry can become null if its fire object is destroyed while inside. Such
				// entries are skipped here rather than removed.
				if(fire[i] == null)
					continue;
				
				fire[i].Suck(this, Item.suckSpeed);
			}
		}

		public void OnTriggerEnter(Collider other)
		{
			Item item = other.GetComponentInParent<Item>();

			if(item != null)
			{
				// Furniture is ignored completely, because returning here also skips the
				// character-collider check below.
				if(item is Furniture)
					return;
				
				item.SetSuckZone(this);
			}
			else if(other.CompareTag(Fire.FIRE_TAG))
			{
				Fire f = other.GetComponent<Fire>();

				Debug.Log("Sucked a fire!");
				if(fire.Contains(f) == false)
				{
					fire.Add(f);
				}
			}

			AddIfCharacterCollider(other);
		}

		public void OnTriggerExit(Collider other)
		{
			Item item = other.GetComponentInParent<Item>();

			if(item != null)
			{
				// The zone is cleared only when it is still this one, so leaving one zone does not
				// undo an overlapping zone's claim.
				if(item.suckZone != null && item.suckZone.Equals(this))
				{
					item.SetSuckZone(null);
				}
			}
			else if(other.CompareTag(Fire.FIRE_TAG))
			{
				Fire f = other.GetComponent<Fire>();
				fire.Remove(f);
			}

			RemoveIfCharacterCollider(other);
		}

		void AddIfCharacterCollider(Collider other)
		{
			CharacterCollider cCol = other.GetComponent<CharacterCollider>();

			if(cCol != null)
			{
				// With no vacuum nothing is assigned. The vacuum's own holder and any Daddy are
				// never pulled.
				if(!myVacuum)
					return;
				//should stop some weirdness
				if(myVacuum && cCol.GetCharacter() == myVacuum.myCharacter)
					return;
				if(cCol.GetCharacter() is Daddy)
					return;
				cCol.SetSuckZone(this);
			}
		}
		void RemoveIfCharacterCollider(Collider other)
		{
			CharacterCollider cCol = other.GetComponent<CharacterCollider>();
			
			//remove if not main collider
			//main collider won't be in here

			if(cCol != null && cCol.colliderType != CharacterColliderType.Main)
			{
				if(cCol.suckZone != null && cCol.suckZone.Equals(this))
				{
					cCol.SetSuckZone(null);
				}
			}
		}

		/// <summary>
		/// For example, with MAYHEM_SUCK_POINT at 3, each item sucked gives the vacuum's holder 3
		/// points and raises totalSuckage by one. A pentababy owner gains 10 sickness per item, and
		/// both paths run if both owners were found.
		/// </summary>
		public virtual void OnSuckedItem(Item sucked)
		{
			if(myVacuum)
			{
				GameMode.ScorePointPartyPoints(myVacuum.myCharacter, MAYHEM_SUCK_POINT, "Sucked " + sucked.GetWELVERENName());

				myVacuum.totalSuckage++;

				myVacuum.popEffect.Play(false);
			}

			if(myPentababy)
			{
				myPentababy.GetCharacter().ChangeSickness(10.0f);
			}
		}
	}
}
