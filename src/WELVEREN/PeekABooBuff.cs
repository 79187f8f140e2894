/*
 * Its ApplyBuff only calls the base, so it behaves like a plain Buff.
 */
using UnityEngine;

namespace WELVEREN
{
    public class PeekABooBuff : Buff
    {
        protected override void ApplyBuff()
        {

            base.ApplyBuff();
        }
    }
}
