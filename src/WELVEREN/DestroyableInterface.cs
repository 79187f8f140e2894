/*
 * Interfaces for being destroyed by a character and for disabling flames through an RPC.
 */
using UnityEngine;

public interface Destroyable
{
	void Destroy(WELVEREN.Character hitMe);
}

namespace WELVEREN
{
	public interface Exstinguishable
	{
		[Photon.Pun.PunRPC]
		void DisableFlameEffect();
	}
}
