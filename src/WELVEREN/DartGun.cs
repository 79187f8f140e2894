/*
 * Dart gun whose darts are pooled and reused through reloads. It adds a minimum 0.4 second gap
 * between shots on top of the base cooldown. Fire records the time, then plays the sound and
 * particles. ShootBullet, run on every client, takes the dart with the sent id from the pool and
 * launches it with an impulse toward the target.
 */
using UnityEngine;
using Photon.Pun;
namespace WELVEREN
{
    public class DartGun : Gun<Dart>
    {
        public ParticleSystem toPlay;

        #region Privates
        private string dartGun_Fire = "DartGun_Fire";
        /// <summary>
        /// Starting at negative infinity makes Time.time - timer infinite, so the first shot is
        /// never blocked.
        /// </summary>
        private float timer = float.NegativeInfinity;
        #endregion

        #region Public Vars
        #endregion

        #region Privates Vars
        #endregion

        #region Properties
        #endregion

        #region Setters
        #endregion

        #region Unity Methods
        #endregion

        #region Udon Events
        #endregion

        #region Private Methods
        #endregion

        #region Public Methods
        #endregion
        /// <summary>
        /// Any state other than Shooting always passes straight through to the base class.
        /// </summary>
        protected override void SetShootState(ShootState shootState)
        {
            // The Shooting state is refused until 0.4 seconds have passed since Fire last set
            // timer.
            if(shootState == ShootState.Shooting && Time.time - timer < 0.4f)
            {
                return;
            }
            base.SetShootState(shootState);
        }
        #region Base Methods
        protected override void Fire()
        {
            base.Fire();
            timer = Time.time;
            PlaySound(dartGun_Fire);
            toPlay.Play();
        }
        #endregion
        [PunRPC]
        public override void ShootBullet(int bulletPhotonId, Vector3 shootPosition, Vector3 target)
        {
            // With no ammo, the dart is not spawned and the base bookkeeping is skipped too.
            if (ammo <= 0) return;


            Dart dart = GetPooledBullet(bulletPhotonId);
            dart.myGun = this;
            dart.ActivateDart(true, myCharacter);
            dart.SetRoomAsParent();
            dart.transform.position = shootPos.position;
            dart.GetRigidbody().velocity = Vector3.zero;
            // The direction comes from the sender's shoot position, while the dart is placed at
            // this client's shoot point.
            Vector3 dir = (target - shootPosition).normalized;
            dart.transform.rotation = Quaternion.LookRotation(dir);
            // VelocityChange adds 10 units per second along the direction at once, regardless of
            // the dart's mass.
            dart.GetRigidbody().AddForce(dir * 10, ForceMode.VelocityChange);
            
            
            // The base call plays the shoot sound, decrements ammo and starts the cooldown.
            base.ShootBullet(bulletPhotonId, shootPosition , target);
        }
    }
}
