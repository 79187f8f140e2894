/*
 * Interface that lets callers ask whether an object is currently overflowing.
 */
using UnityEngine;

namespace WELVEREN
{
	public interface OverflowInterface
	{
		bool IsOverflowing();
	}
} //WELVEREN
