/*
 * Lets a hinged edible be picked up, by destroying its hinge joint before the base pickup runs.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class WallClock : Edible
    {
        public HingeJoint HingeJoint;

        public override void PickUp(int characterId)
        {
            Destroy(HingeJoint);
            base.PickUp(characterId);
        }
    }

}
