/*
 * Slows a stabbed character by multiplying their speed multiplier by 0.333, takes 20 health from
 * Daddy characters, and multiplies the speed multiplier by 3.0 on removal.
 */
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class StabbedBuff : Buff
    {
        protected override void ApplyBuff()
        {
            base.ApplyBuff();
            toBuff.movement.ModifySpeedMultiplier(0.333f);
            if(toBuff.characterType == CharacterType.Daddy)
            {
                (toBuff as Daddy).ChangeHealth(-20f, -1);
            }
        }
        protected override void RemoveBuff()
        {
            toBuff.movement.ModifySpeedMultiplier(3.0f);
            base.RemoveBuff();
        }
    }
}
