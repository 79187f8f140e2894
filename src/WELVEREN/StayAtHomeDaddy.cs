/*
 * Daddy perk that calls SetStayAtHomeDaddy when initialized.
 */
using UnityEngine;

namespace WELVEREN
{
    public class StayAtHomeDaddy : DaddyPerk
    {
        public override void Initialize(Character myCharacter)
        {
            // Assigns myDaddy, which the next line uses.
            base.Initialize(myCharacter);
            myDaddy.SetStayAtHomeDaddy();
        }
    }
}
