/*
 * HidingPlace variant that also holds a ClimbTrigger reference.
 */
using UnityEngine;

namespace WELVEREN
{
	public class HidingPlaceClimb : HidingPlace
	{
		public ClimbTrigger myClimb;
	}
}
