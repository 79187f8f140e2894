/*
 * Trip debuff: ragdolls the character for the buff's whole lifetime, pushed with magnitude 2 along
 * its world-space move direction. It goes inactive at once if a passed-out debuff is already
 * present.
 */
using UnityEngine;

namespace WELVEREN
{
	public class TrippedDebuff : Buff
	{
		protected override void ApplyBuff()
		{
			// A standing character has a zero move direction, which normalizes to zero and gives
			// no push.
			this.toBuff.ragdoll.PlayWithForce(base.GetTotalLifeTime(), this.toBuff.transform.TransformDirection(this.toBuff.controls.GetMoveDir()).normalized * 2f, true, false);
			base.ApplyBuff();
			if (this.toBuff.buffManager.ContainsBuff(typeof(PassedOutDebuff)))
			{
				this.SetState(Buff.State.Inactive);
			}
		}
	}
}
