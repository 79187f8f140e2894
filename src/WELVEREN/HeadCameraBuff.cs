/*
 * Tracks a head camera fixed to the character, plays an equip sound when applied, and pins the
 * camera to a fixed local offset every frame while active.
 */
using UnityEngine;
using Photon.Realtime;

namespace WELVEREN
{
    public class HeadCameraBuff : Buff
    {
        private HeadCamera headCamera;

        string equipSound = "Head_Camera_Equip";
        protected override void ApplyBuff()
        {
            base.ApplyBuff();
            toBuff.PlaySound(equipSound);
        }

        protected override void DuringBuff()
        {
            base.DuringBuff();
            if(headCamera)
            {
                headCamera.transform.localPosition = new Vector3(-0.104f, -0.0122f, 0);
            }
        }

        /// <summary>
        /// A non-null camera is made undetectable with its light on and colliders off. Null
        /// switches the previous camera's light off and reactivates its colliders before the
        /// reference is cleared. Passing a new camera leaves the previous one untouched.
        /// </summary>
        public void SetCamera(HeadCamera camera)
        {
            if(camera != null)
            {
                camera.SetStateUndetectable();
                camera.ActivateLight(true);
                camera.colliders.Deactivate();
            }
            else
            {
                if(headCamera != null)
                {
                    headCamera.SetStateUndetectable();
                    headCamera.ActivateLight(false);
                    headCamera.colliders.Activate();
                }
            }

            this.headCamera = camera;
        }
    }
}
