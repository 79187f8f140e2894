/*
 * Adds nothing beyond the base timer. Each frame it asks the buff manager to remove its type once
 * the character is drowning, which only deactivates it on the owner's side.
 */
using System.Collections.Generic;
using UnityEngine;


namespace WELVEREN
{
    public class DousedBuff : Buff
    {

        protected override void ApplyBuff()
        {
            base.ApplyBuff();
            
        }

        protected override void RemoveBuff()
        {
            base.RemoveBuff();
        }

        protected override void Update()
        {
            base.Update();

            if (toBuff.stats.IsDrowning())
            {
                toBuff.buffManager.Remove(this.GetType());
            }
        }
    }
}
