/*
 * Baby perk that doubles the baby's detection throw power when initialized.
 */
using UnityEngine;

namespace BabyPerks
{
    public class BabyRuth : WELVEREN.BabyPerk
    {
        public override void Initialize(WELVEREN.Character myCharacter)
        {
            base.Initialize(myCharacter);

            myBaby.detection.throwPower *= 2;
        }
    }
}
