using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    /// <summary>
    /// This buff will apply an increase to the energy recharge rate
    /// applyBuff: when applied should remove that crash buff and increase energy recharge rate 
    /// </summary>
    public class HydratedBuff : Buff
    {
        /// <summary>
        /// Doubles recharge and cancels any sugar crash. Removal halves recharge back.
        /// </summary>
        protected override void ApplyBuff()
        {
            base.ApplyBuff();
            toBuff.stats.MultiplyRechargeMultiplier(2f);
            toBuff.buffManager.Remove(typeof(CrashBuff));
        }

        protected override void RemoveBuff()
        {
            base.RemoveBuff();
            toBuff.stats.MultiplyRechargeMultiplier(0.5f);
        }
    }
}
