/*
 * Stops the character from being detected while active, setting that again every frame, and drives
 * a flour overlay. The overlay is activated on apply and on every refresh through ReApplyBuff, and
 * faded out on removal before detection is restored.
 */
using UnityEngine;

namespace WELVEREN
{
    public class FlourBuff : Buff
    {
        private Color overlayColor = Color.white;

        public FlourOverlayEffect flourOverlayEffect;


        protected override void ApplyBuff()
        {
            base.ApplyBuff();
            
            toBuff.SetCanDetect(false);
            flourOverlayEffect.Activate(toBuff);
        }

        protected override void DuringBuff()
        {
            toBuff.SetCanDetect(false);
            base.DuringBuff();
        }


        protected override void RemoveBuff()
        {
            flourOverlayEffect.FadeOut(this.transform);


            toBuff.SetCanDetect(true);
            base.RemoveBuff();
        }

        /// <summary>
        /// Base resets the timers first, then the overlay is activated again for the refresh.
        /// </summary>
        public override void ReApplyBuff(float newLifetime)
        {
            base.ReApplyBuff(newLifetime);
            flourOverlayEffect.Activate(toBuff);
        }

        public void SetColor(Color color)
        {
            overlayColor = color;
        }
    }
}
