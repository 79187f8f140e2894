/*
 * Puts a character to sleep: they are ragdolled for the buff's lifeTime, the Sleep trigger is set,
 * the recharge multiplier is cut and 50 energy drains per second.
 */
using UnityEngine;

namespace WELVEREN
{
    public class SleepyBuff : Buff
    {
        protected override void ApplyBuff()
        {
            toBuff.ragdoll.Play(lifeTime, false);
            toBuff.stats.MultiplyRechargeMultiplier(0.01f);
            
            toBuff.animController.SetTrigger("Sleep");
            base.ApplyBuff();
        }
        [SerializeField]
        float energyLossPerSecond = 50f;
        
        protected override void DuringBuff()
        {
            base.DuringBuff();
            toBuff.ChangeEnergy(-energyLossPerSecond * Time.deltaTime);
        }

        protected override void RemoveBuff()
        {

            // Multiplying by 100 undoes the 0.01 from apply (0.01 × 100 = 1).
            toBuff.stats.MultiplyRechargeMultiplier(100f);
            toBuff.animController.SetTrigger("ClearExpression");
            base.RemoveBuff();
        }
    }
}
