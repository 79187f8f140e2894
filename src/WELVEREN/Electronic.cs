/*
 * Interface for powered devices: power state, exploding through an RPC, and plug access.
 */
using UnityEngine;

namespace WELVEREN
{
	public interface Electronic
	{
		bool IsPoweredOn();
		void SetPower(bool turnOn);
		bool IsExploded();
		[Photon.Pun.PunRPC]
		void Explode();
		PowerPlug GetPlug();
	}
} //WELVEREN
