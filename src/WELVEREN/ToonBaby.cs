/*
 * A skin that multiplies its character's jump force by 1.3 once applied, if it found a character.
 */
using UnityEngine;

namespace WELVEREN
{
    public class ToonBaby : SkinScript
    {
        protected override void Apply()
        {
            base.Apply();
            myCharacter?.movement.MultilpyJumpForce(1.3f);
        }
    }
}
