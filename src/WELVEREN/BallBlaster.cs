/*
 * Ball blaster whose ammo count equals the number of cosmetic ball models on the gun, and which
 * keeps those models in step with the ammo after each reload. A shot arrives as the networked
 * ShootBullet call. It takes the matching ball from the pool and launches it on a velocity
 * computed to reach the target. The shared Gun base then spends the ammo and starts the cooldown.
 * Reloading goes through the base class, which pools the ball and adds one ammo, before the
 * visible balls are refreshed.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    public class BallBlaster : Gun<BlasterBall>
    {
        #region Properties

        [Foldout("Blaster Properties", false)]
        public List<GameObject> cosmeticBalls;

        #endregion

        #region Privates
        // Parameters
        private string ball_Blaster_Fire = "Ball_Blaster_Fire";

        #endregion

        #region Base Methods

        protected override void Awake()
        {
            // Setting ammo and maxAmmo before base.Awake lets the base build its ammo text from
            // these values; three cosmetic balls give "3/3".
            ammo = cosmeticBalls.Count;
            maxAmmo = ammo;

            base.Awake();
        }

        [PunRPC]
        public override void ShootBullet(int bulletPhotonId, Vector3 shootPosition, Vector3 target)
        {
            // This ammo check comes before any ball is taken from the pool. The base call at the
            // end repeats the check before it decrements.
            if (ammo <= 0) return;


            // The view id picks the pooled ball with that id; if none matches, a new ball is
            // instantiated with that id.
            BlasterBall blasterBall = GetPooledBullet(bulletPhotonId);
            blasterBall.myBlaster = this;

            PlaySound(ball_Blaster_Fire);
            blasterBall.ActivateBall(true, myCharacter);
            blasterBall.SetRoomAsParent();
            blasterBall.transform.position = shootPos.position;
            // Velocity is zeroed first so nothing left over from the ball's last flight carries
            // into the new launch.
            blasterBall.GetRigidbody().velocity = Vector3.zero;
            blasterBall.GetRigidbody().velocity = blasterBall.GetRigidbody().GetVelocityToHitTarget(target, 0.25f);
            
            // The base call runs last; it plays the shoot sound, decrements ammo and enters
            // Cooldown.
            base.ShootBullet(bulletPhotonId, shootPosition, target);
        }

        public void ShootBall(Vector3 position, Vector3 target)
        {


        }

        protected override void Reload(BlasterBall toReload)
        {
            base.Reload(toReload);
            // The base Reload has already added one to ammo, so the refresh shows the new count.
            // For example, with three balls and ammo now 2, balls 0 and 1 are shown and ball 2 is
            // hidden.
            UpdateCosmeticBalls();
        }

        private void UpdateCosmeticBalls()
        {
            for (int i = 0; i < cosmeticBalls.Count; i++)
            {
                // This uses < so that after the increment in Reload exactly as many balls as the
                // ammo count stay visible.
                cosmeticBalls[i].gameObject.SetActive(i < ammo);
            }
        }

        #endregion
    }
}
