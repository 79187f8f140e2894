/*
 * Logs when blinding is applied and removed and otherwise defers to the base Buff. DuringBuff is
 * empty, so nothing extra happens per frame.
 */
using UnityEngine;

namespace WELVEREN
{
    /// <summary>
    /// Blind buff renders the player blind.
    /// </summary>
    public class BlindedBuff : Buff
    {
        protected override void ApplyBuff()
        {
            Debug.Log("Blinding the character!");
            base.ApplyBuff();
            
        }

        protected override void DuringBuff()
        {
        }

        protected override void RemoveBuff()
        {
            Debug.Log("Jesus has removed your blind.");
            base.RemoveBuff();
        }
    }
}
