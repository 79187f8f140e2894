/*
 * Interface to control an Item on each update and to send a character's break-free request.
 */
using UnityEngine;

namespace WELVEREN
{
	public interface WELVERENItemController
	{
		void Update_ControlItem(Item toControl);

		void SendBreakFreeControl(Character breaker);
	}
} //WELVEREN
