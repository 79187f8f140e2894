/*
 * Daddy perk that multiplies the daddy's sickness boost by 0.5 on initialization.
 */
using UnityEngine;

namespace DaddyPerks
{
    public class TrashyDaddy : WELVEREN.DaddyPerk
    {
        /// <summary>
        /// Factor handed once to MultiplySicknessBoost in Initialize.
        /// </summary>
        private float sicknessBoost = 0.5f;

        public override void Initialize(WELVEREN.Character myCharacter)
        {
            base.Initialize(myCharacter);

            myDaddy.MultiplySicknessBoost(sicknessBoost);
        }
    }
}
