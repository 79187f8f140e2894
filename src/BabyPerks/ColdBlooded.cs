/*
 * Baby perk that scales the baby's temperature boost by 1.5 on initialization.
 */
using UnityEngine;

namespace BabyPerks
{
    public class ColdBlooded : WELVEREN.BabyPerk
    {
        public override void Initialize(WELVEREN.Character myCharacter)
        {
            base.Initialize(myCharacter);

            myBaby.MultiplyTemperatureBoost(1.5f);
        }
    }
}
