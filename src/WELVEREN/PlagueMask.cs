/*
 * Sets the character's plague mask flag and an initial buff duration of 1.5, then scales sickness
 * boost by 0.75 for a Baby or healing power boost by 1.5 for a Daddy; other character types get
 * neither multiplier.
 */
using UnityEngine;
namespace WELVEREN
{
    public class PlagueMask : SkinScript
    {
        protected override void Apply()
        {
            base.Apply();
            myCharacter.plagueMask = true;
            myCharacter.intialBuffduration = 1.5f;
            if (myCharacter.characterType == CharacterType.Baby)
            {
                myCharacter.MultiplySicknessBoost(0.75f);
            }
            if (myCharacter.characterType == CharacterType.Daddy)
            {
                myCharacter.MultiplyHealingPOWERBoost(1.5f);
            }


        }
    }
}
