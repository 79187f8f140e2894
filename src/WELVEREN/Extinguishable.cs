/*
 * Interface for objects that a given character can extinguish.
 */
using UnityEngine;

namespace WELVEREN
{
	public interface Extinguishable
	{
		void Extinguish(Character extinguisher);
	}
}
