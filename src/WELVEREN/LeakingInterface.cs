/*
 * Interface that lets callers ask whether an object is currently leaking.
 */
using UnityEngine;

namespace WELVEREN
{
	public interface LeakingInterface
	{
		bool IsLeaking();
	}
} //WELVEREN
