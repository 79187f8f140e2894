/*
 * Halves the character's speed multiplier and marks the stats as freezing each frame. If the
 * character is burning, it clears freezing and asks the manager to remove it. Removal doubles the
 * multiplier, adds 0.1 to speed and clears the expression trigger.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class IcyBuff : Buff
    {
        private float lerpIn;
        protected override void ApplyBuff()
        {

            
            toBuff.movement.ModifySpeedMultiplier(.5f);
            lerpIn = 0;
            base.ApplyBuff();
        }

        protected override void DuringBuff()
        {
            base.DuringBuff();
            toBuff.stats.SetFreezing(true);
            if(toBuff.stats.IsBurning())
            {
                toBuff.stats.SetFreezing(false);
                // The manager deactivates through SetState, so RemoveBuff runs within this same
                // DuringBuff call.
                toBuff.buffManager.Remove(this);
            }
            if(lerpIn <= 1f)
            {
                lerpIn += Time.deltaTime * 2;
            }

        }

        protected override void RemoveBuff()
        {
            toBuff.stats.SetFreezing(false);
            toBuff.animController.SetTrigger("ClearExpression");
            toBuff.movement.ModifySpeedMultiplier(2);
            toBuff.movement.AddToSpeed(0.1f);
            base.RemoveBuff();
        }
    }
}
