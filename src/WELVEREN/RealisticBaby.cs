/*
 * Multiplies the character's standing movement speed by 1.25 on every client.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class RealisticBaby : SkinScript
    {
        protected override void Apply()
        {
            base.Apply();
            myCharacter.SetStandMovementSpeedMultiplier(1.25f);
        }
    }
}
