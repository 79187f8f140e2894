/*
 * Handles a character in water. For the local owner it spawns or reuses a networked Swimming
 * object and has the character interact with it, and each frame it sets drowning by comparing the
 * mouth height with the water surface. A static table maps player ids to their Swimming objects,
 * so leaving and re-entering water reuses the same object.
 */
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
	public class UnderwaterBuff : Buff
	{
		protected override void ApplyBuff()
		{
			base.ApplyBuff();
			// The shared table is created here on first use.
			if (UnderwaterBuff.localVehicles == null)
			{
				UnderwaterBuff.localVehicles = new Dictionary<int, Swimming>();
			}
			this.toBuff.stats.SetDrowning(true);
		}

		protected override void DuringBuff()
		{
			base.DuringBuff();
			// Climbing ends the buff at once for the owner.
			if (this.toBuff.phoView.IsMine && this.toBuff.movement.CurrentMovementState == Movement.MovementState.Climbing)
			{
				this.RemoveBuff();
			}
			else if (this.toBuff.phoView.IsMine)
			{
				// A Swimming object is sought only when none is held or the held one belongs to
				// another character, and only for a character that is alive, detectable, not
				// climbing and not controlling a character or vehicle.
				if (this.currentSwimming == null || this.toBuff != this.currentSwimming.GetCharacter())
				{
					if (this.toBuff.myCharacter == null && this.toBuff.myVehicle == null && !this.toBuff.dead && this.toBuff.movement.CurrentMovementState != Movement.MovementState.Climbing && this.toBuff.GetItemState() == Character.ItemState.Detectable)
					{
						// Stored entries can be destroyed objects, so both the key and a non-null
						// value are checked before reuse; otherwise a new Swimming object is
						// spawned over the network and stored for this player.
						if (UnderwaterBuff.localVehicles.ContainsKey(this.toBuff.playerId) && UnderwaterBuff.localVehicles[this.toBuff.playerId] != null)
						{
							this.currentSwimming = UnderwaterBuff.localVehicles[this.toBuff.playerId];
						}
						else
						{
							this.currentSwimming = PhotonNetwork.Instantiate("Swimming/Swimming", this.toBuff.transform.position, this.toBuff.transform.rotation, 0, null).GetComponent<Swimming>();
							if (!UnderwaterBuff.localVehicles.ContainsKey(this.toBuff.playerId))
							{
								UnderwaterBuff.localVehicles.Add(this.toBuff.playerId, this.currentSwimming);
							}
							else
							{
								UnderwaterBuff.localVehicles[this.toBuff.playerId] = this.currentSwimming;
							}
						}
						// The Swimming object is moved onto the character before the interaction
						// is sent with the character's view id.
						this.currentSwimming.transform.position = this.toBuff.transform.position;
						this.currentSwimming.transform.rotation = this.toBuff.transform.rotation;
						this.currentSwimming.InteractRPC(this.toBuff.phoView.ViewID);
					}
				}
			}
			if (this.currentSwimming)
			{
				// Drowning follows the mouth: above the Swimming object's water height it stops,
				// and at or below it resumes. Without a Swimming object, the state set in
				// ApplyBuff stays.
				if (this.toBuff.bodyParts.mouthPos.position.y > this.currentSwimming.WaterHeight)
				{
					this.toBuff.stats.SetDrowning(false);
					return;
				}
				this.toBuff.stats.SetDrowning(true);
			}
		}

		protected override void RemoveBuff()
		{
			Debug.Log("REMOVING THE BUFF!");
			// Dropping the reference makes a later application look up or spawn a Swimming object
			// again.
			this.currentSwimming = null;
			this.toBuff.stats.SetDrowning(false);
			base.RemoveBuff();
		}

		/// <summary>
		/// The vehicle table is static, so destroying a buff removes only its own player's entry.
		/// </summary>
		private void OnDestroy()
		{
			if (UnderwaterBuff.localVehicles != null && this.toBuff != null)
			{
				UnderwaterBuff.localVehicles.Remove(this.toBuff.playerId);
			}
		}

		private static Dictionary<int, Swimming> localVehicles;

		private Swimming currentSwimming;
	}
}
