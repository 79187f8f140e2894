/*
 * Maps baby perk ids to perk types and keeps the owning Baby for subclasses.
 */
using System;
using UnityEngine;

namespace WELVEREN
{
    public class BabyPerk : Perk
    {
        protected Baby myBaby;

        /// <summary>
        /// Ids 0 to 3 map to BabyPerks types; any other id gives null.
        /// </summary>
        public static Type CreatePerk(int id)
        {
            if (id == 0)
                return typeof(BabyPerks.EarlyWalker);
            if (id == 1)
                return typeof(BabyPerks.SecretStash);
            if (id == 2)
                return typeof(BabyPerks.Unvaccinated);
            if (id == 3)
                return typeof(BabyPerks.BabyRuth);
            return null;
        }
        public override void Initialize(Character myCharacter)
        {
            // myBaby is null if the character is not a Baby.
            myBaby = myCharacter as Baby;
        }
    }
}
