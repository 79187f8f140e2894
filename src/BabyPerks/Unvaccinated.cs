/*
 * On initialize, after base setup, multiplies the baby's sickness boost by 1.5.
 */
namespace BabyPerks
{
    using UnityEngine;
    using WELVEREN;

    public class Unvaccinated : BabyPerk
    {
        private float sicknessBoost = 1.5f;

        public override void Initialize(Character myCharacter)
        {
            base.Initialize(myCharacter);
            myBaby.MultiplySicknessBoost(sicknessBoost);
        }
    }
}
