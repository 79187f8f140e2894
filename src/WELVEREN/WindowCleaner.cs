/*
 * A particle gun whose spray starts only once the user's right hand reaches the stretched IK pose.
 * It stops when the action button is released after spraying has begun.
 */
using UnityEngine;

namespace WELVEREN
{
    public class WindowCleaner : ParticleGun
    {
        public bool spray;
        float usedTime;
        protected override void EnterBeingUsedState()
        {
            // Does not call base; it resets spray and points the right hand at the shooting
            // target.
            spray = false;
            rightHandTarget = GetCharacter().iKController.commonHandTargets.rightHandShoot;
        }
        protected override void UpdateBeingUsedState()
        {
            lifeTime -= Time.deltaTime;

            usedTime += Time.deltaTime;
            
            Debug.Log("fuck1");
            if (Character.iKController.GetRightHandState() == IKController.HandState.Stretched && !spray)
            {
                // The spray flag makes the point update and the particle start happen once per
                // use.
                spray = true;
                UpdatePoints();
                particleZone.Play();
            }
        }
        protected override bool ExitBeingUsedStateCondition()
        {
            if (spray && Character.controls.actionUp)
            {
                return true;
            }
            return false;
        }
        protected override void ExitBeingUsedState()
        {
            spray = false;
            rightHandTarget = null;
            particleZone.Stop();
        }
    }
}
