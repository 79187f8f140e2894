/*
 * Daddy perk that lengthens both the fps and tps detection distances by 2.5 each.
 */
using UnityEngine;

namespace DaddyPerks
{
    public class DaddyLongArms : WELVEREN.DaddyPerk
    {
        public override void Initialize(WELVEREN.Character myCharacter)
        {
            base.Initialize(myCharacter);

            // Additive rather than scaled, so a distance of 3 becomes 5.5.
            myDaddy.detection.fpsDetectDistance += 2.5f;
            myDaddy.detection.tpsDetectDistance += 2.5f;
        }
    }
}
