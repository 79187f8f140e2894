using UnityEngine;

namespace WELVEREN
{
    /// <summary>
    /// This buff will slow the player by 0.33f of their walk speed.
    /// </summary>
    public class BuzzedBuff : Buff
    {
        /// <summary>
        /// Speed drops on apply and is restored by the same amount on removal, so the two values
        /// must stay equal.
        /// </summary>
        protected override void ApplyBuff()
        {
            base.ApplyBuff();
            toBuff.movement.AddToSpeed(-0.33f);
        }

        protected override void DuringBuff()
        {

        }

        protected override void RemoveBuff()
        {
           
            toBuff.movement.AddToSpeed(0.33f);
            base.RemoveBuff();
        }

    }
}
