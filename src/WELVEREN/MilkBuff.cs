/*
 * Turns a non-Daddy character into a milk belly. The first effective apply adds a PoopyBuff
 * through the buff manager and scales the body. On the owning client it also spawns a networked
 * MilkBelly vehicle and hands it the character's view ID. Every apply scores 100 party points and
 * plays the grow sound. Removal undoes the setup only for Baby characters: it removes the stored
 * poopy buff, regrows the scaled bones and, on the owner, exits the vehicle.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
	public class MilkBuff : Buff
	{
		[Foldout("MilkBelly Properties", false)]
		public PoopyBuff poopyBuff;
		string growSoundEvent = "Animal_Milk_Grow";
		/// <summary>
		/// Set only on the owning client, since only the owner spawns the vehicle; on other clients
		/// it stays null.
		/// </summary>
		MilkBelly milkBellyVehicle;
		/// <summary>
		/// Set on every client by the first effective apply; non-owners use it to tell that the
		/// apply already happened.
		/// </summary>
		Buff myPoopyBuff;
		protected override void ApplyBuff()
		{				
			base.ApplyBuff();
			// Daddy characters get only the base apply and are switched off at once, before any
			// points, sound or spawning.
			if(toBuff.characterType == CharacterType.Daddy)
			{
				SetState(State.Inactive);
				return;
			}
			GameMode.ScorePointPartyPoints(toBuff, 100, "Milk Belly");
			toBuff.PlaySound(growSoundEvent, false);
			// Only the first apply makes the vehicle and the poopy buff, so re-applying while the
			// vehicle (or, on other clients, the poopy buff) exists just scores and plays the sound again.
			if(toBuff && (toBuff.phoView.IsMine ? milkBellyVehicle == null : myPoopyBuff == null))
			{
				myPoopyBuff = toBuff.buffManager.Buff(poopyBuff, -1f);

				if (toBuff.phoView.IsMine)
				{
					// Spawns the vehicle over the network at the character's pose, sets the pose
					// again, then passes the character's view ID so the vehicle takes the
					// character in.
					milkBellyVehicle = PhotonNetwork.Instantiate("Vehicles/MilkBelly/MilkBelly", toBuff.transform.position, toBuff.transform.rotation).GetComponent<MilkBelly>();
					milkBellyVehicle.transform.position = toBuff.transform.position;
					milkBellyVehicle.transform.rotation = toBuff.transform.rotation;
					milkBellyVehicle.InteractRPC(toBuff.phoView.ViewID);
				}
				ScaleBodyUp();
			}
		}
		
		protected override void RemoveBuff()
		{
			// Cleanup runs only for Baby characters; clearing the reference lets a later apply add
			// a fresh poopy buff.
			if(toBuff.characterType == CharacterType.Baby)
			{
				toBuff.buffManager.Remove(myPoopyBuff);
				myPoopyBuff = null;
				ScaleBodyDown();

				if(toBuff.phoView.IsMine && milkBellyVehicle)
				{
					milkBellyVehicle.ExitVehicle(false);
				}
			}
			base.RemoveBuff();
		}
		/// <summary>
		/// Hips grow threefold while the neck, upper arms and upper legs shrink to a third;
		/// ScaleBodyDown regrows exactly these six bones.
		/// </summary>
		void ScaleBodyUp()
		{
			toBuff.animController.AddBoneScaler(HumanBodyBones.Hips, new Vector3(3, 3, 3), 1);
			toBuff.animController.AddBoneScaler(HumanBodyBones.Neck, new Vector3 (0.333f, 0.333f, 0.333f), 1);
			toBuff.animController.AddBoneScaler(HumanBodyBones.LeftUpperArm, new Vector3 (0.333f, 0.333f, 0.333f), 1);
			toBuff.animController.AddBoneScaler(HumanBodyBones.RightUpperArm, new Vector3 (0.333f, 0.333f, 0.333f), 1);
			toBuff.animController.AddBoneScaler(HumanBodyBones.RightUpperLeg, new Vector3 (0.333f, 0.333f, 0.333f), 1);
			toBuff.animController.AddBoneScaler(HumanBodyBones.LeftUpperLeg, new Vector3 (0.333f, 0.333f, 0.333f), 1);
		}
		void ScaleBodyDown()
		{
			toBuff.animController.RegrowBone(HumanBodyBones.Hips);
           	toBuff.animController.RegrowBone(HumanBodyBones.Neck);
           	toBuff.animController.RegrowBone(HumanBodyBones.LeftUpperArm);
           	toBuff.animController.RegrowBone(HumanBodyBones.RightUpperArm);
           	toBuff.animController.RegrowBone(HumanBodyBones.RightUpperLeg);
           	toBuff.animController.RegrowBone(HumanBodyBones.LeftUpperLeg);
		}
	}
}
