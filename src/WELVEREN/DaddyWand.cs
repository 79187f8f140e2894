/*
 * Wand that fires self-propelled explosive bullets and costs its wielder health on every shot.
 * Each bullet flies straight along its own forward axis until it touches a layer in its hit mask
 * or has covered its lifetime distance; either way it explodes. The wand's networked ShootBullet
 * instantiates a new bullet on each client, gives it the character's throw power as its range, and
 * records the character as creator of the explosion.
 */
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    /// <summary>
    /// Self-propelled bullet that detaches and activates its explosion object, then destroys
    /// itself.
    /// </summary>
    public class ExplosiveBullet : WELVERENObject
    {
        #region Inspector Vars
        [SerializeField]
        private Explosion toActivate;

        [SerializeField]
        private float lifeTimeDistance = 30;
        [SerializeField]
        private float bulletSpeed = 5;

        private float distanceTraveled;
        private Rigidbody gunRb;
        [SerializeField]
        private LayerMask toHit;
        [Foldout("Debug", false)]
        [SerializeField]
        private Character creator;
        #endregion



        /// <summary>
        /// The creator is passed down to the ExplosionZone under the explosion object, but only
        /// when both the creator and the zone are present.
        /// </summary>
        public void SetCreator(Character creator)
        {
            this.creator = creator;
            if (creator)
            {
                ExplosionZone zone = toActivate.GetComponentInChildren<ExplosionZone>();
                if (zone)
                {
                    zone.SetExplosionCreator(creator);
                }
            }
        }


        private void OnTriggerEnter(Collider other)
        {
            // This is true when the layer's bit is missing from the mask; for layer 8, bit 256 is
            // tested.
            if(toHit != (toHit | (1 << other.gameObject.layer)))
            {
                return;
            }
            // Hits on anything whose rigidbody carries a DaddyWand are ignored, so the bullet does
            // not go off on the wand.
            if (other.attachedRigidbody && other.attachedRigidbody.GetComponent<DaddyWand>())
            {
                return;
            }
            

            Explode();
        }

        public override void OnCollisionEnter(Collision other)
        {
            if(toHit != (toHit | (1 << other.collider.gameObject.layer)))
            {
                return;
            }
            if (other.collider.attachedRigidbody && other.collider.attachedRigidbody.GetComponent<DaddyWand>())
            {
                return;
            }
            

            Explode();
        }
        private void FixedUpdate()
        {
            // Velocity is reset on every physics step, so the bullet holds a constant speed along
            // its forward axis even when other forces act on it.
            rb.velocity = transform.forward * bulletSpeed;

            // The distance covered this physics step is added to distanceTraveled.
            distanceTraveled += bulletSpeed * Time.fixedDeltaTime;
            // At speed 5 and a 0.02 s physics step, 0.1 is added per step, so a 30 unit range
            // explodes after 300 steps.
            if (distanceTraveled >= lifeTimeDistance)
            {
                Explode();
            }
        }

        protected virtual void Explode()
        {
            // The explosion is reparented before Destroy, so it stays alive when this object and
            // its children are removed.
            toActivate.transform.parent = HierarchyManager.Effects;
            toActivate.transform.localScale = Vector3.one;
            toActivate.gameObject.SetActive(true);
            transform.position.ExplosionForce(1, 10, toHit);
            Destroy(gameObject);
        }

        public void SetLifeTimeDistance(float d)
        {
            lifeTimeDistance = d;
        }
    }

    public class DaddyWand : Gun<ExplosiveBullet>
    {
        #region Inspector Vars
        [SerializeField, Foldout("Wand Properties", false)]
        private float daddyHealthCost = -10;
        #endregion

        /// <summary>
        /// Firing is done directly here and does not call the base Fire, so no pooled view id or
        /// point reward is used. Only the owning client sends the RPC, with -1 as the id, and the
        /// health cost is applied after it.
        /// </summary>
        protected override void Fire()
        {
            onShoot.Play();
            if (phoView.IsMine)
            {
                phoView.RPC("ShootBullet", RpcTarget.All, -1, shootPos.position, GetCharacter().detection.GetRaycastPos());
            }
            Debug.Log("Firing!");
            // With the cost at -10 and health above 10, the full cost is applied. Otherwise the
            // change is -(health - 1), clamped to between -100 and 0: health 6 gives -5, and
            // health 0.5 gives +0.5, which is clamped to 0.
            if (myCharacter.stats.health > Mathf.Abs(daddyHealthCost))
            {
                myCharacter.ChangeHealth(daddyHealthCost);
            }
            else
            {
                float deltaDamage = myCharacter.stats.health - 1;
                deltaDamage = -deltaDamage;
                deltaDamage = Mathf.Clamp(deltaDamage, -100, 0);
                myCharacter.ChangeHealth(deltaDamage);
            }
        }

        protected override void FixedUpdateBeingUsedState()
        {
            base.FixedUpdateBeingUsedState();
        }

        [PunRPC]
        public override void ShootBullet(int bulletPhotonId, Vector3 shootPosition, Vector3 target)
        {
            // The base call handles the sound, ammo and cooldown. A fresh bullet is then
            // instantiated on every client that receives the RPC, aimed from the shoot position
            // toward the target.
            base.ShootBullet(bulletPhotonId, shootPosition, target);
            ExplosiveBullet explosiveBullet = Instantiate(bullet, shootPosition, Quaternion.LookRotation(target - shootPosition));
            // The character's throw power becomes the distance this bullet travels before it
            // explodes by itself.
            explosiveBullet.SetLifeTimeDistance(myCharacter.detection.throwPower);
            explosiveBullet.SetCreator(myCharacter);
           
        }
    }
}
