/*
 * Unlocks an achievement for a baby's linked party member when it leaves the oven zone already
 * dead; exits reported by the base OnDisable count too.
 */
using UnityEngine;

namespace WELVEREN
{
    public class OvenZone : TemperatureZone
    {
        Baby baby;
        const string WhatsCookingAchIden = "What's Cooking?";
        protected override void OnCharacterExited(Character exited)
        {
            base.OnCharacterExited(exited);
            if(exited.characterType == CharacterType.Baby)
            {
                // Assumes every character of type Baby has a Baby component.
                baby = exited.GetComponent<Baby>();
                if(baby.dead)
                {
                    WELVERENAchievementManager.UnlockAchievement(exited.LinkedPartyMember, WhatsCookingAchIden);
                }
            }
        }
    }
}
