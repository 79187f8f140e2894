/*
 * Roman candle that, once lit, fires a fixed number of explosive bullets at random intervals.
 * ShootFireworks swaps the unused model for the used one and starts the sequence, which ItemUpdate
 * advances one bullet at a time. While the candle is held, it is aimed along the camera with a
 * fixed yaw offset, and bullets go toward the holder's shoot point. Otherwise they go along the
 * muzzle's forward axis.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class RomanCandle : Item
    {

        [SerializeField]
        private bool shooting = false;
        [SerializeField]
        private int bulletsToShoot = 5;
        [SerializeField]
        private ExplosiveBullet bullet;
        [SerializeField]
        private Transform shootPos;
        [SerializeField]
        private float minBulletWait = 0.2f, maxBulletWait = 0.4f;
        [SerializeField]
        private GameObject unused;
        [SerializeField]
        private GameObject used;
        private float shootTimer = 0.0f, shootWaitTime = 0.0f;
        private int bulletsShot = 0;
        [SerializeField]
        private float rotationOffset = 135;

        [SerializeField]
        private string shootSound = "Fireworks_Fire";

        protected override void ItemUpdate()
        {
            base.ItemUpdate();
            // shooting is never cleared; the bullet count alone ends the sequence after
            // bulletsToShoot shots.
            if(shooting && bulletsShot < bulletsToShoot)
            {
                shootTimer += Time.deltaTime;
                // shootWaitTime starts at 0, so the first bullet fires on the first update after
                // lighting. Each later one waits a random 0.2 to 0.4 seconds by default, so five
                // bullets span about 0.8 to 1.6 seconds after the first.
                if (shootTimer >= shootWaitTime)
                {
                    ShootBullet();
                    shootTimer = 0;
                    SetShootCooldown();
                    ++bulletsShot;
                }
            }
        }

        protected override void EnterBeingUsedState()
        {
            base.EnterBeingUsedState();
            rightHandTarget = myCharacter.iKController.commonHandTargets.rightHandShoot;
        }

        protected override void UpdateBeingUsedState()
        {
            base.UpdateBeingUsedState();
            // The candle faces the camera's forward vector and is then turned rotationOffset
            // degrees (135 by default) about its local Y axis.
            transform.rotation = Quaternion.LookRotation(myCharacter.cameras.forwardVector);
            transform.localRotation *= Quaternion.Euler(0, rotationOffset, 0);
        }

        protected override void ExitBeingUsedState()
        {
            base.ExitBeingUsedState();
            rightHandTarget = null;
        }

        void SetShootCooldown()
        {
            shootWaitTime = Random.Range(minBulletWait, maxBulletWait);
        }

        public void ShootFireworks()
        {
            unused.gameObject.SetActive(false);
            used.gameObject.SetActive(true);
            shooting = true;
        }

        void ShootBullet()
        {
            PlaySound(shootSound, gameObject);

            Quaternion rot;
            if (CurrentItemState == ItemState.BeingUsed)
            {
                // A held candle aims from the muzzle at the holder's shoot point.
                rot = Quaternion.LookRotation(myCharacter.GetShootPoint() - shootPos.position);
            }
            else
            {
                rot = Quaternion.LookRotation(shootPos.forward);
            }
            // The bullet's creator is lastCharacter rather than myCharacter, so shots fired after
            // the candle has left the hand can still be credited.
            Instantiate(bullet, shootPos.position, rot).SetCreator(lastCharacter);
        }
    }
}
