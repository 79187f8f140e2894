/*
 * Tints the character black and plays smoke while active, and undoes both on removal. A buff with
 * lifeTime -1 ends itself once the ragdoll reports Dead and more than a second has passed since
 * activation.
 */
using UnityEngine;

namespace WELVEREN
{
    public class ElectrocudeBuff : Buff
    {

        float timer = 0;
        protected override void ApplyBuff()
        {
            base.ApplyBuff();
            // Reset on each activation so a reused instance waits the full second again.
            timer = 0;
            toBuff.skinControl.SetCustomColor(Color.black);
            toBuff.effector.PlayEffector(Effects.EffectType.Smoke);
        }

        protected override void DuringBuff()
        {
            base.DuringBuff();
            timer += Time.deltaTime;

            if (toBuff.ragdoll.GetRagdollState() == Ragdoll.RagdollState.Dead && lifeTime == -1f && timer > 1f)
            {
                SetState(State.Inactive);
            }
        }

        protected override void RemoveBuff()
        {
            toBuff.skinControl.SetCustomColor(Color.clear);
            toBuff.effector.StopEffector(Effects.EffectType.Smoke);
            base.RemoveBuff();
        }
    }
}
