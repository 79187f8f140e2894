/*
 * Maps daddy perk ids to perk types and keeps the owning Daddy for subclasses.
 */
using System;
using UnityEngine;

namespace WELVEREN
{
    public class DaddyPerk : Perk
    {
        protected Daddy myDaddy;

        /// <summary>
        /// Ids 0 to 3 map to DaddyPerks types; any other id gives null.
        /// </summary>
        public static Type CreatePerk(int id)
        {
            if (id == 0)
                return typeof(DaddyPerks.DaddyLongArms);
            if (id == 1)
                return typeof(DaddyPerks.DeftDaddy);
            if (id == 2)
                return typeof(DaddyPerks.DaddySenses);
            if (id == 3)
                return typeof(DaddyPerks.TrashyDaddy);
            return null;
        }
        public override void Initialize(Character myCharacter)
        {
            // myDaddy is null if the character is not a Daddy.
            myDaddy = myCharacter as Daddy;
        }
    }
}
