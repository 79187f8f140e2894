/*
 * Nail gun that spawns a new nail from a resource path for each shot, not one taken from the
 * bullet pool. ShootBullet runs on every client. It plays the effect and sound and does the base
 * ammo and cooldown bookkeeping. It then creates the nail with the sent view id, just ahead of the
 * muzzle, moving on a velocity computed to reach the target. StickInCharacter repeats the same
 * bookkeeping but creates the nail already stuck in a character's body part.
 */
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    public class NailGun : Gun<Shard>
    {
        [SerializeField]
        private ParticleSystem effect;

        #region Privates 

        // Parameters

        [Foldout("Nail Gun Sounds", false), SerializeField]
        private string fire_sound = "Nail_Gun_Fire";

        #endregion

        #region Public Vars

        [SerializeField, Foldout("Setup", false)]
        private string nailPath = "Item/NailGun/Nail";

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

        #region Base Methods
        [PunRPC]
        public void StickInCharacter(int bulletId, int characterId, int bodyPartId, Vector3 localPosition, Vector3 lookDirection)
        {
            // This does the same ammo and cooldown steps as the base ShootBullet but skips its
            // ammo check and shoot sound.
            ammo--;
            cooldownTimer = 0;
            SetShootState(ShootState.Cooldown);
            UpdateCurAmmoString();

            Nail nail = Instantiate(Resources.Load<Nail>(nailPath));
            nail.phoView.ViewID = bulletId;
            // The nail is placed directly on the given body part, turned to face along
            // lookDirection.
            nail.SplatCharacterRPC(characterId, bodyPartId, localPosition, Quaternion.LookRotation(lookDirection));
        }

        [PunRPC]
        public override void ShootBullet(int bulletPhotonId, Vector3 shootPosition, Vector3 target)
        {
            effect.Play();
            // The base call handles ammo and cooldown; the nail is still spawned after it,
            // whatever the ammo count.
            base.ShootBullet(bulletPhotonId, shootPosition, target);
            PlaySound(fire_sound);

            Nail nail = Instantiate(Resources.Load<Nail>(nailPath));
            nail.phoView.ViewID = bulletPhotonId;

            Vector3 dir = (target - shootPosition).normalized;
            nail.transform.rotation = Quaternion.LookRotation(dir);
            // The nail starts a quarter unit out along the aim; from (0,1,0) toward (0,1,10) it
            // spawns at (0,1,0.25).
            nail.transform.position = shootPosition + dir * 0.25f;
            nail.GetRigidbody().velocity = nail.GetRigidbody().GetVelocityToHitTarget(target, 0.1f);
            // The shooter is recorded so the nail can skip its shooter's colliders and apply the
            // damage and point rules.
            nail.SetShooterType(myCharacter);
        }
        #endregion
    }
}
