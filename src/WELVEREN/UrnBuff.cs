/*
 * Urn buff that inherits all of FlourBuff's behaviour unchanged.
 */
using UnityEngine;

namespace WELVEREN
{
	public class UrnBuff : FlourBuff
	{
	}
}
