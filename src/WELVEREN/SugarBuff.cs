/*
 * Sugar-rush buff. On start it awards party points, adds 0.5 to speed, multiplies recharge by ten
 * and clears any crash. While active it blends a run animation in and back out, and on removal it
 * undoes those changes and, unless another sugar buff remains, starts a 20-second crash.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
	public class SugarBuff : Buff
	{
		protected override void ApplyBuff()
		{
			GameMode.ScorePointPartyPoints(this.toBuff, this.sugarRushPoints, this.sugarRushPointMessage);
			this.toBuff.animController.SetTrigger("SugarRush");
			this.toBuff.movement.AddToSpeed(0.5f);
			this.lerpIn = 0f;
			this.toBuff.stats.MultiplyRechargeMultiplier(10f);
			this.toBuff.buffManager.Remove(typeof(CrashBuff));
			base.ApplyBuff();
		}

		protected override void DuringBuff()
		{
			base.DuringBuff();
			if (this.lerpIn <= 1f)
			{
				// lerpIn rises at 2 per second, so the run blend reaches full in about half a
				// second.
				this.lerpIn += Time.deltaTime * 2f;
				this.toBuff.animController.SetFloat(this.sugarRushRun, Mathf.Lerp(0f, 1f, this.lerpIn));
			}
			if (this.currentLife <= 0.5f)
			{
				// In the last half of the buff's life the blend fades with it: currentLife 0.25
				// gives a blend of 0.5.
				this.toBuff.animController.SetFloat(this.sugarRushRun, Mathf.Lerp(0f, 1f, this.currentLife * 2f));
			}
		}

		protected override void RemoveBuff()
		{
			this.toBuff.animController.SetTrigger("ClearExpression");
			this.toBuff.animController.SetFloat(this.sugarRushRun, 0f);
			this.toBuff.movement.AddToSpeed(-0.5f);
			base.RemoveBuff();
			// Multiplying by 0.1 reverses the tenfold recharge set in ApplyBuff.
			this.toBuff.stats.MultiplyRechargeMultiplier(0.1f);
			if (!this.toBuff.buffManager.ContainsBuff(typeof(SugarBuff)))
			{
				this.toBuff.buffManager.Buff(this.crashBuff, 20f);
			}
		}

		[SerializeField]
		private int sugarRushPoints = 10;

		[SerializeField]
		private string sugarRushPointMessage = "Sugar Rush";

		public Buff crashBuff;

		private float lerpIn;

		private string sugarRushRun = "SugarRushRun";
	}
}
