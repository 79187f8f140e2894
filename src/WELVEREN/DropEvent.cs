using UnityEngine;

namespace WELVEREN
{
	/// <summary>
	/// Adds nothing to WELVERENEvent.
	/// </summary>
	public class DropEvent: WELVERENEvent
	{
	}
}
