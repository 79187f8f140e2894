/*
 * Baby perk that multiplies the baby's stamina usage multiplier by 0.6 on initialization.
 */
using UnityEngine;

namespace BabyPerks
{
    public class EarlyWalker : WELVEREN.BabyPerk
    {
        /// <summary>
        /// Factor passed once to MultiplyStaminaUsageMultiplier during Initialize.
        /// </summary>
        private float staminaUsageMultiplier = 0.6f;

        public override void Initialize(WELVEREN.Character myCharacter)
        {
            base.Initialize(myCharacter);

            myBaby.MultiplyStaminaUsageMultiplier(staminaUsageMultiplier);
        }
    }
}
