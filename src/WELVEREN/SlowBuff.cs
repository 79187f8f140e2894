/*
 * Lowers the character's speed by 0.75 on apply and adds the same 0.75 back on removal, so the two
 * changes cancel.
 */
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class SlowBuff : Buff
    {
        protected override void ApplyBuff()
        {
            base.ApplyBuff();
            toBuff.movement.AddToSpeed(-0.75f);
        }

        protected override void RemoveBuff()
        {
            toBuff.movement.AddToSpeed(0.75f);
            base.RemoveBuff();
        }
    }
}
