using UnityEngine;

namespace WELVEREN
{
	/// <summary>
	/// A WELVERENObject with no behaviour of its own; PropaneTrigger links its Rigidbody to the tank.
	/// </summary>
	public class Grill : WELVERENObject
	{

	}
}
