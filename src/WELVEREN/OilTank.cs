/*
 * Component holding a serialized OilPuddle reference, with no behavior.
 */
using UnityEngine;

namespace WELVEREN
{
	public class OilTank : MonoBehaviour
	{
		[SerializeField]
		private OilPuddle puddle;
	}
}
