/*
 * Interface for tanks that fill by an amount and report their level.
 */
using UnityEngine;

namespace WELVEREN
{
	public interface GasPowered
	{
		void FillTank(float amount);
		bool IsFull();
		float FillAmount();
	}
} //WELVEREN
