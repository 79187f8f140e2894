/*
 * Changes the buffed character's health on a fixed interval. Each frame adds elapsed time to a
 * timer. Once tickRate seconds have passed, it applies damagePerTick through ChangeHealth and
 * restarts the timer.
 */
using UnityEngine;

/// <summary>
/// Used for damaging effects such as poison, fire
/// </summary>


namespace WELVEREN
{
    public class ApplyDamage_Buff : Buff
    {

        [Header("Damage Properties")]
        [SerializeField]
        private float damagePerTick = -1;
        [SerializeField]
        private float tickRate = 1;

        [Header("Debug")]
        [SerializeField]
        private float damage_timer = 0f;

        protected override void ApplyBuff()
        {
            base.ApplyBuff();
            // Restarts the tick timer on each activation, so a reused pooled instance waits a full
            // tickRate before its first tick.
            damage_timer = 0f;
        }

        protected override void Update()
        {
            base.Update();
            damage_timer += Time.deltaTime;

            if(damage_timer >= tickRate)
            {
                toBuff.ChangeHealth(damagePerTick);
                damage_timer = 0f;
            }
        }
    }
}
