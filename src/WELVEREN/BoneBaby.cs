/*
 * Swaps the character's animator controller for the override and sets the Skins sound switch to
 * Skeleton, on every client since no ownership is checked.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class BoneBaby : SkinScript
    {
        public AnimatorOverrideController animOverride;
        protected override void Apply()
        {
            base.Apply();
            myCharacter.animController.GetAnim().runtimeAnimatorController = animOverride;
            SoundManager.SetSwitch("Skins", "Skeleton", myCharacter.gameObject);
        }
    }
}
