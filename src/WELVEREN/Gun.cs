/*
 * Networked base for pooled guns, run as a shot cycle of None, Shooting and Cooldown. While the
 * item is held and the state is None, a loaded gun with the right hand's IK fully raised moves to
 * Shooting. That triggers the shoot animation, whose "Fire" event calls Fire, or calls Fire
 * directly when there is no animator. Fire runs on the owner only: it picks a bullet view id and
 * sends ShootBullet to all clients, which spend ammo and enter Cooldown. ItemUpdate counts the
 * cooldown back to None and drives reloading, which moves the left hand to a target bullet and
 * pools it once the hand is stretched.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    public abstract class Gun<T> : Item where T : WELVERENObject
    {
        public enum Reliability
        {
            ReliableOrdered,
            Unreliable,
        }

        public enum ReloadState
        {
            None,
            Reloading,
        }

        public enum ShootState
        {
            None,
            Shooting,
            Cooldown,
        }

        [Foldout("Network", false)]
        public Reliability reliability;

        [Foldout("Gun", false)]
        public Animator animator;
        [Foldout("Gun", false)]
        public string shootAnimation;
        [Foldout("Gun", false)]
        public Transform shootPos;
        [Foldout("Gun", false)]
        public AnimatorEventHandler gunAnimatorEventListener;

        [Foldout("Bullets", false)]
        public T bullet;

        [Foldout("Gun", false)]
        public float coolDown = 1;
        [Foldout("Gun", false)]
        public int ammo = 10;
        [Foldout("Gun", false), HeaderAttribute("Use -1 for infinite ammo")]
        public int maxAmmo = 10;
        [SerializeField, Foldout("Gun", false), Tooltip("Disable this to shoot instantly")]
        protected bool cooldownOnEnterBeingUsed = true;

        [Foldout("Ik Properties (Hands when shooting)", false)]
        public Transform shootingLeftHandTarget;
        [Foldout("Ik Properties (Hands when shooting)", false)]
        public Transform shootingRightHandTarget;

        [Foldout("VFX", false)]
        public ParticleSystem onShoot;

        [Foldout("Gun Sounds", false), SerializeField]
        protected string shootSound = "";
        #region Privates
        private string curAmmoString = string.Empty;
        private string inf = "Infinite";
        /// <summary>
        /// Pooled bullets are inactive and looked up by view id, so a shot sent with a pooled id
        /// reuses that object on each client.
        /// </summary>
        protected List<T> bulletPool = new List<T>();

        [SerializeField]
        CharacterTypeOption characterToEffect = CharacterTypeOption.Both;
        [SerializeField]
        private float pointRewardCooldown = 1;
        // Parameters
        private string fire = "Fire";


        [Foldout("Debug", false)]
        [SerializeField]
        protected ShootState shootState;

        [SerializeField, Foldout("Point Party Properties", true)]
        private int shootPoints;
        [SerializeField]
        private string pointMessage;
        private float nextPointTime;
        protected ReloadState reloadState;
        private T reloadTarget;
        private Transform originalLeft;
        private Transform originalRight;
        protected float cooldownTimer;

        #endregion


        /// <summary>
        /// With maxAmmo at -1 the text is "Infinite" whatever ammo holds; otherwise ammo 3 of 10
        /// gives "3/10".
        /// </summary>
        protected void UpdateCurAmmoString()
        {
            if (maxAmmo == -1)
            {
                curAmmoString = inf;
                return;
            }
            curAmmoString = ammo.ToString() + "/" + maxAmmo.ToString();
        }

        protected virtual void PoolBullet(T toPool)
        {
            bulletPool.Add(toPool);
            toPool.gameObject.SetActive(false);
        }


        protected override void Awake()
        {
            base.Awake();
            originalLeft = leftHandTarget;
            originalRight = rightHandTarget;
            if (animator != null && gunAnimatorEventListener != null)
            {
                // Animation events are only listened to when both the animator and the listener
                // are assigned; otherwise Fire comes from SetShootState directly.
                gunAnimatorEventListener.animatorEventHandler += HandleEvents;
            }
            UpdateCurAmmoString();

        }

        protected override void InitializeControlMessages()
        {
            SetItemControlMessages("Shoot", "Throw", "Move");
            SetItemControls(GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop);

        }

        [PunRPC]
        public virtual void ShootBullet(int bulletPhotonId, Vector3 shootPosition, Vector3 target)
        {
            PlaySound(shootSound);
            // The shoot sound plays before this check, so it is heard even when the shot is
            // refused for lack of ammo. With infinite ammo the count keeps decrementing, but the
            // text stays "Infinite".
            if (ammo <= 0 && maxAmmo != -1) return;

            ammo--;
            cooldownTimer = 0;
            SetShootState(ShootState.Cooldown);
            UpdateCurAmmoString();
        }


        protected override void UpdateBeingUsedState()
        {
            leftHandTarget = shootingLeftHandTarget;
            rightHandTarget = GetCharacter().iKController.commonHandTargets.rightHandShoot;
            if (shootState == ShootState.None)
            {
                // Shooting starts only once the right hand's IK weight has reached 1, so the arm
                // is fully raised before the first shot.
                if ((ammo > 0 || maxAmmo == -1) && GetCharacter().iKController.GetRightHandWeight() >= 1)
                {
                    SetShootState(ShootState.Shooting);
                }
            }
        }

        protected override void ExitBeingUsedState()
        {
            leftHandTarget = rightHandTarget = null;
        }
        protected override void ItemUpdate()
        {
            if (reloadState == ReloadState.Reloading)
            {
                // A gun with no holder drops any reload in progress.
                if(GetCharacter() == null)
                {
                    reloadTarget = default(T);
                    reloadState = ReloadState.None;
                }
                else if(reloadTarget != null && reloadTarget.IsDetectableByCharacter(GetCharacter()))
                {
                    leftHandTarget = reloadTarget.transform;

                    // Reload completes on the frame the left hand reports Stretched while reaching
                    // for the bullet.
                    if (GetCharacter().iKController.GetLeftHandState() == IKController.HandState.Stretched)
                    {
                        Reload(reloadTarget);
                    }
                }
                else
                {
                    reloadTarget = default(T);
                    leftHandTarget = null;
                    reloadState = ReloadState.None;
                }
            }

            if (shootState == ShootState.Cooldown)
            {
                cooldownTimer += Time.deltaTime;
                // With coolDown 1, the gun returns to None on the first frame after 1 second has
                // built up, and can then shoot again.
                if (cooldownTimer >= coolDown)
                {
                    SetShootState(ShootState.None);
                }
            }
        }
        protected override void EnterBeingUsedState()
        {
            base.EnterBeingUsedState();

            // Entering Cooldown here delays the first shot after equipping by coolDown seconds;
            // with the flag off, the next update can shoot at once.
            if (cooldownOnEnterBeingUsed)
            {
                SetShootState(ShootState.Cooldown);
            }
        }

        protected virtual void SetShootState(ShootState shootState)
        {
            this.shootState = shootState;

            if (shootState == ShootState.Cooldown)
            {
                cooldownTimer = 0;
            }
            else if (shootState == ShootState.Shooting)
            {
                // With an animator, firing waits for the animation's "Fire" event; without one,
                // Fire runs right away.
                if (animator != null)
                {
                    animator.SetTrigger(shootAnimation);
                }
                else
                {
                    Fire();
                }
            }
        }

        private void HandleEvents(AnimationEvent animationEvent)
        {
            if (animationEvent.stringParameter == fire)
            {
                Fire();
            }
        }

        protected virtual void Fire()
        {
            if (phoView.IsMine)
            {
                int bulletId = -1;
                // An empty pool gets a newly allocated view id for the local player; otherwise the
                // first pooled bullet's id is sent, so every client takes that same bullet out of
                // its pool.
                if (bulletPool.Count == 0)
                {
                    bulletId = PhotonNetwork.AllocateViewID(PhotonNetwork.LocalPlayer.ActorNumber);
                }
                else
                {
                    bulletId = bulletPool[0].phoView.ViewID;
                }
                UpdatePoints();
                // The target is the point from the holder's detection raycast, and it is sent with
                // the muzzle position to every client, this one included.
                phoView.RPC("ShootBullet", RpcTarget.All, bulletId, shootPos.position, GetCharacter().detection.GetRaycastPos());
            }
            
        }

        public virtual void BeginReload(T toReload)
        {
            reloadTarget = toReload;
            // This only records the target; Reload itself runs later from ItemUpdate.
            reloadState = ReloadState.Reloading;
        }

        protected virtual void Reload(T toReload)
        {
            Debug.Log("RELOAD COMPLETE");
            leftHandTarget = null;
            reloadState = ReloadState.None;
            // The returned bullet is added back to ammo and deactivated into the pool, which makes
            // its id available to the next Fire.
            ammo++;
            PoolBullet(toReload);

            UpdateCurAmmoString();
        }

        public override string GetUIText()
        {
            return curAmmoString;
        }

        protected T GetPooledBullet(int photonViewId)
        {
            // The search is linear by view id; a match is removed from the pool and activated.
            // With no match, a new bullet is instantiated and given that id, which is how the -1
            // ids and freshly allocated ids are served.
            for (int i = 0; i < bulletPool.Count; i++)
            {
                if (bulletPool[i].phoView.ViewID == photonViewId)
                {
                    T toRet = bulletPool[i];
                    bulletPool.RemoveAt(i);
                    toRet.gameObject.SetActive(true);
                    return toRet;
                }
            }
            T temp = Instantiate(bullet);
            temp.gameObject.SetActive(true);
            temp.phoView.ViewID = photonViewId;
            return temp;
        }

        void UpdatePoints()
        {
            // Rewards are throttled: with a pointRewardCooldown of 1, points are granted at most
            // once per second. The next time is pushed back even when the character type does not
            // qualify.
            if (Time.time > nextPointTime)
            {
                if (characterToEffect == CharacterTypeOption.Both ||
                    (characterToEffect == CharacterTypeOption.Baby && myCharacter.characterType == CharacterType.Baby) ||
                    characterToEffect == CharacterTypeOption.Daddy && myCharacter.characterType == CharacterType.Daddy)
                {
                    GameMode.ScorePointPartyPoints(myCharacter, shootPoints, pointMessage);
                }
                nextPointTime = Time.time + pointRewardCooldown;
            }
        }
    }
}
