using UnityEngine;

/// <summary>
/// This buff will apply an increase to the energy recharge rate of ONLY the Baby (as characterType) (not the Dad)
/// </summary>

namespace WELVEREN
{
    /// <summary>
    /// Each removal must undo exactly the boost its apply added.
    /// </summary>
    public class CoffeeBuff : Buff
    {

        private float babyRechargeBoost = 4f;
        protected override void ApplyBuff()
        {
            base.ApplyBuff();
            if (toBuff.characterType != CharacterType.Daddy)
            {
                toBuff.stats.MultiplyRechargeMultiplier(babyRechargeBoost);
            }
        }

        protected override void RemoveBuff()
        {
            base.RemoveBuff();
            if (toBuff.characterType != CharacterType.Daddy)
            {
                // Dividing by the boost reverses the apply step. For example, 4 then 1/4 returns
                // the multiplier to its old value.
                toBuff.stats.MultiplyRechargeMultiplier(1/babyRechargeBoost);
            }
        }

        
    }
}
