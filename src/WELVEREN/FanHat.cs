/*
 * Scales the character's gravity power by 0.75 on every client, with no ownership check.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class FanHat : SkinScript
    {
        protected override void Apply()
        {
            base.Apply();
            myCharacter.MultiplyGravityPower(0.75f);
        }
    }
}
