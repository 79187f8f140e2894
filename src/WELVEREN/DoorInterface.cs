/*
 * Door interface whose Open call returns a bool result.
 */
using UnityEngine;

namespace WELVEREN
{
	public interface DoorInterface
	{
		bool Open();
	}
} //WELVEREN
