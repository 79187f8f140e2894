using UnityEngine;

namespace WELVEREN
{
    /// <summary>
    /// This buff halves the character's energy and decreases their recharge rate.
    /// This buff is removed by the hydrated buff.
    /// </summary>
    public class CrashBuff : Buff
    {
       

        /// <summary>
        /// Energy is halved once and is not given back. The recharge multiplier of 0.5 is reversed
        /// on removal by 2.
        /// </summary>
        protected override void ApplyBuff()
        {
            toBuff.ChangeEnergy(-toBuff.stats.Energy*0.5f);
            toBuff.stats.MultiplyRechargeMultiplier(0.5f);
            toBuff.animController.SetTrigger("SugarCrash");
            base.ApplyBuff();
            
        }
        /// <summary>
        /// you don't need to add energy back
        /// </summary>
        protected override void RemoveBuff()
        {
            toBuff.stats.MultiplyRechargeMultiplier(2f);
            toBuff.animController.SetTrigger("ClearExpression");
            base.RemoveBuff();
        }
    }
}
