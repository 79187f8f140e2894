/*
 * Interface for objects that a SuckZone pulls with a given force.
 */
using UnityEngine;

namespace WELVEREN
{
	public interface Vacuumable
	{
		void Suck(SuckZone suckZone, float suckForce);
	}
} //WELVEREN
