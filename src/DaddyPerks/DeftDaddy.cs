/*
 * Daddy perk that calls SetNeverGonnaTripYouUp on the daddy when initialized.
 */
using UnityEngine;

namespace DaddyPerks
{
    public class DeftDaddy : WELVEREN.DaddyPerk
    {
        public override void Initialize(WELVEREN.Character myCharacter)
        {
            base.Initialize(myCharacter);

            myDaddy.SetNeverGonnaTripYouUp();
        }
    }
}
