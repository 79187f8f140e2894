/*
 * Applies damagePerSecond through ChangeHealth once every 1.5 seconds of its own timer, which
 * ApplyBuff resets on each activation.
 */
using UnityEngine;

namespace WELVEREN
{
    public class HeatWave_Buff : Buff
    {
        [Header("Heat Wave Properties")]
        [SerializeField]
        private float damagePerSecond = -1;

        [SerializeField]
        private float energyChangePerSecond = -5;

        [Header("Debug")]
        [SerializeField]
        private float damage_timer = 0f;

        protected override void ApplyBuff()
        {
            base.ApplyBuff();
            damage_timer = 0f;
        }

        protected override void Update()
        {
            base.Update();
            damage_timer += Time.deltaTime;

            // With the default of -1, health drops by 1 every 1.5 seconds, about 0.67 per second.
            if (damage_timer >= 1.5f)
            {
                toBuff.ChangeHealth(damagePerSecond);
                damage_timer = 0f;
            }
        }
    }
}
