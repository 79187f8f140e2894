/*
 * Dispenser interactable with a limited stock of one item. Each completed interaction, while stock
 * remains, puts the item into the interacting character's inventory on the client that owns that
 * character. On every client it then decrements the count, plays a sound, and can hide an object
 * once empty. The remaining count travels through the Photon stream.
 */
namespace WELVEREN
{
	using UnityEngine;
	using UnityEngine.Events;
	using Photon.Pun;
	
	public class InteractableSpawnItem : Interactable
	{
		[SerializeField]
		[Homebrew.Foldout("Spawn Properties", false)]
		Item_Resources_Data item = default;

		[SerializeField]
		[Homebrew.Foldout("Spawn Properties", false)]
		protected string interactSound = "Trash_Bag_Dispense";
		
		[SerializeField]
		[Homebrew.Foldout("Spawn Properties", false)]
		int spawnAmount = 10;
		
		[Homebrew.Foldout("Spawn Properties", false)]
		[Tooltip("Optional: Set this to deactivate a gameobject when out of ammo")]
		[SerializeField] GameObject deactivateOnEmpty = default;
		
		protected override void CompleteInteraction()
		{
			if(spawnAmount > 0)
			{
				//if it is players, spawn!
				if (Interacting.phoView.IsMine)
				{
					Interacting.SpawnItemIntoInventory(item);
				}	
				spawnAmount--;
				PlaySound(interactSound);
				if (spawnAmount <= 0 && deactivateOnEmpty != null)
				{
					deactivateOnEmpty.SetActive(false);
				}
			}
			base.CompleteInteraction();
		}

		protected override void WriteStream(PhotonStream stream)
		{
			base.WriteStream(stream);
			stream.SendNext(spawnAmount);
		}

		protected override void ReadStream(PhotonStream stream)
		{
			base.ReadStream(stream);
			// Must read in the order WriteStream sent: base data first, then the count.
			spawnAmount = (int) stream.ReceiveNext();
		}
	}
}
