/*
 * Drain object with a pour coroutine. It moves the character into position and triggers a pour
 * animation for everyone. After half a second it empties the drink, waits three more seconds, then
 * broadcasts Finished, which makes every client find the drink by view ID and drop it.
 */
using Photon.Pun;
using System.Collections;
using UnityEngine;

namespace WELVEREN
{
	public class LiquidDrain : WELVERENObject
	{
		public Transform characterPosition;

		Drinkable drank;

		public override void Detected(Character c)
		{
			if(c.inventory.curItem is Drinkable)
			{
				Drinkable drinkable = (Drinkable)c.inventory.curItem;
			}
		}

		public override void InteractButtonDown(Character c, bool held = false)
		{
			if(c.inventory.curItem is Drinkable)
			{
				Drinkable drinkable = (Drinkable)c.inventory.curItem;
				
			}
		}

		IEnumerator PourAnimation(Character character, Drinkable drank)
		{
			this.drank = drank;
			float timer = 0;
			// Waits until the character's move coroutine finishes before starting the animation.
			yield return character.MoveToSpot(characterPosition);
			character.phoView.RPC("TriggerAnimation", RpcTarget.All, "PourLiquid");
			while(timer < 0.5f)
			{
				if(character.controls.ActionCancel() && character.phoView.IsMine)
				{
				}
				timer += Time.deltaTime;
				yield return null;
			}

			
			drank.phoView.RPC("Empty", RpcTarget.All);
			timer = 0;

			while (timer < 3)
			{
				if (character.controls.ActionCancel() && character.phoView.IsMine)
				{
				}
				timer += Time.deltaTime;
				yield return null;
			}

			PourFinished(character,drank);

		}

		void PourFinished(Character character, Drinkable drank)
		{			
			// The drink is passed by its PhotonView ID so that each client can look up its own
			// copy.
			phoView.RPC("Finished", RpcTarget.All, drank.phoView.ViewID,drank.GetLiquidLevel());
		}

		[PunRPC]
		public void Finished(int viewId, float level)
		{			
			Drinkable drank = PhotonView.Find(viewId).GetComponent<Drinkable>();
			drank.Drop();
		}
	}
}
