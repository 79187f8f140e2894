/*
 * Item that plays a particle zone while held in use for as long as lifeTime lasts. lifeTime drains
 * by frame time, and empty sounds play once it runs out. Each use resets usedTime. Once lifeTime
 * is spent and the use has lasted over 0.25 s, the gun leaves the use state. While in use, it
 * awards point-party points to the holder at most once per pointRewardCooldown, filtered by
 * character type. Picking the gun up passes the holder to the particle zone, so every collider
 * credits that character.
 */
using UnityEngine;
using Homebrew;
using Photon.Pun;

namespace WELVEREN
{
    public class ParticleGun : Item {

        //Hand ik stuff
        [Foldout("Ik Properties (Hands when shooting)", false)]
        public Transform shootingRightHandTarget;
        [Foldout("Ik Properties (Hands when shooting)", false)]
        public Transform shootingLeftHandTarget;

        //Shooting state
        public enum ShootState { None, Shooting, Cooldown};

        //Shooting
        [SerializeField, Foldout("Particle Gun", false)]
        protected bool canShoot = false;
        [SerializeField, Foldout("Debug", false)]
        protected ShootState shootState = ShootState.None;

        public bool emptyNoise;
        [Foldout("Particle Gun", false)]
        public float lifeTime = 0f;
        public string shootText = "Shoot the";
        public string shootLoopShot = "";
        public string shootLoopShotStop = "";
        public string shootLoopEmpty = "";
        public string shootLoopEmptyContStop = "";
        public string shootLoopEmptyCont = "";
        private float initialLifeTime;

        [Foldout("Particle Gun", false)]
        public WELVERENParticleSystemZone particleZone;
        [Foldout("Point Party Properties", true)]
        [SerializeField]
        private int shootPoints = 0;
        [SerializeField]
        private string pointMessage;
        [SerializeField]
        private CharacterTypeOption characterToEffect = CharacterTypeOption.Both;
        [SerializeField]
        private float pointRewardCooldown = 1f;
        private float nextPointTime = 0f;

        public float usedTime = 0f;

        protected override void Awake()
        {
            base.Awake();

            // The starting lifeTime is kept so callers can compare the remaining amount against it
            // through GetInitialLifetime.
            initialLifeTime = lifeTime;
        }

        protected override void Start()
        {
            base.Start();
            
        }

        protected override void InitializeControlMessages()
        {
            SetItemControlMessages(shootText, "Throw", "Move");
            SetItemControls(GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop);
        }

        protected override void EnterBeingUsedState()
        {
            usedTime = 0f;

            //Shooting ?
            rightHandTarget = GetCharacter().iKController.commonHandTargets.rightHandShoot;

            // An empty gun starts no particles; it only plays the empty loop if emptyNoise is set.
            if (lifeTime > 0)
            {
                particleZone.Play();
                PlaySound(shootLoopShot);
            }

            if (lifeTime <= 0 && emptyNoise)
            {
                PlaySound(shootLoopEmptyCont);
            }
        }

        protected override void UpdateBeingUsedState()
        {
            // lifeTime can go below zero, which is why every check uses <= 0.
            lifeTime -= Time.deltaTime;

            usedTime += Time.deltaTime;

            // While empty, this sound is requested again on every frame of use.
            if(lifeTime <= 0)
            {
                PlaySound(shootLoopEmptyCont);
            }

            UpdatePoints();
        }

        protected override void ExitBeingUsedState()
        {
            //Stop ?
            rightHandTarget = null;
            particleZone.Stop();

            if(lifeTime <= 0)
            {
                PlaySound(shootLoopEmpty);
            }

            if (lifeTime <= 0 && emptyNoise)
            {
                PlaySound(shootLoopEmptyContStop);
            }

            PlaySound(shootLoopShotStop);
        }

        protected override bool ExitBeingUsedStateCondition()
        {
            //Shooting ?
            if (lifeTime <= 0 && usedTime > 0.25f)
            {
                return  true;
            }

            return base.ExitBeingUsedStateCondition();
        }

        [PunRPC]
        public override void PickUp(int characterId)
        {
            base.PickUp(characterId);

            if (particleZone != null)
            {
                // Hands the new holder to every collider in the zone, so particle hits and points
                // credit this character.
                particleZone.SetCharacter(GetCharacter());
            }
        }

        public float GetInitialLifetime()
        {
            return initialLifeTime;
        }

        public void UpdatePoints()
        {
            if (Time.time > nextPointTime)
            {
                // Both matches any holder; Baby or Daddy matches only a holder of that type.
                if (characterToEffect == CharacterTypeOption.Both || 
                    (characterToEffect == CharacterTypeOption.Baby && myCharacter.characterType == CharacterType.Baby) || 
                    characterToEffect == CharacterTypeOption.Daddy && myCharacter.characterType == CharacterType.Daddy)
                {
                    GameMode.ScorePointPartyPoints(myCharacter, shootPoints, pointMessage);
                }

                // The next reward time advances even when the holder's type does not match. With a
                // 1 s cooldown, an award at t=2.0 allows the next one after t=3.0.
                nextPointTime = Time.time + pointRewardCooldown;
            }
        }

    }
}
