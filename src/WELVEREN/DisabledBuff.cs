/*
 * While active, each frame keeps the ragdoll playing, enables the character's jiggler with fixed
 * frequency and tilt, and drains energy scaled by frame time. At the default 10 per second and 60
 * frames per second, each frame loses about 0.17. Removal stops the ragdoll and disables the
 * jiggler.
 */
using UnityEngine;


namespace WELVEREN
{
    /// <summary>
    /// Make player ragdoll uncontrollably and lose energy until this buff is gone
    /// </summary>
    public class DisabledBuff : Buff
    {
        [SerializeField]
        private float energyLossPerSecond = 10f;

        protected override void ApplyBuff()
        {
            base.ApplyBuff();
        }

       

        protected override void DuringBuff()
        {
            base.DuringBuff();
            toBuff.ragdoll.Play(3f, true);
            toBuff.GetJiggler().enabled = true;
            toBuff.GetJiggler().JiggleFrequency = 100f;
            toBuff.GetJiggler().JiggleTiltValue = 1;
            toBuff.ChangeEnergy(-energyLossPerSecond * Time.deltaTime);
        }

        

        protected override void RemoveBuff()
        {
            toBuff.ragdoll.Stop();
            base.RemoveBuff();
            toBuff.GetJiggler().enabled = false;
        }
    }
}
