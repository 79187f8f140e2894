/*
 * Vehicle subclass with no members of its own; all behaviour is inherited.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class DaddysHands : Vehicle
	{
    }
}
