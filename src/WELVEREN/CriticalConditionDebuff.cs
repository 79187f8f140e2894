using UnityEngine;

namespace WELVEREN
{
    /// <summary>
    /// Stays active until the character's health is back to 75
    /// </summary>
    public class CriticalConditionDebuff: Buff
    {
        /// <summary>
        /// Ends on the first frame that health reaches 75, whatever time is left.
        /// </summary>
        protected override void DuringBuff()
        {
            if(toBuff.stats.health >= 75)
            {
                SetState(State.Inactive);
            }
        }
    }
}
