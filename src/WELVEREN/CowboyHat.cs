/*
 * Multiplies the character's vehicle speed by 2.5 on every client, with no ownership check.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class CowboyHat : SkinScript
    {

        protected override void Apply()
        {
            base.Apply();
            myCharacter.MultiplyVehicleSpeed(2.5f);
        }
    }
}
