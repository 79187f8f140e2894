/*
 * A skin that stops its character passing out, assuming it is a Daddy, and switches the Skins
 * sound to Skeleton.
 */
using UnityEngine;

namespace WELVEREN
{
    public class SkeletonDaddy : SkinScript
    {
        protected override void Apply()
        {
            base.Apply();
            (myCharacter as Daddy).SetCanPassOut(false);
            SoundManager.SetSwitch("Skins", "Skeleton", myCharacter.gameObject);
        }
    }
}
