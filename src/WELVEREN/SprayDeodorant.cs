/*
 * Particle gun that sprays a regular zone and switches to a flame zone when its
 * DeodorantSprayTrigger reports firedUp. In flame mode it sets a FireSource burning and spawns
 * pooled fires at fireSpot at a timed interval. The base update still drains lifeTime and awards
 * points. Flames end when fuel runs out, when the source stops burning, or when use ends. Each of
 * those paths stops the flame zone, clears firedUp and Firing, and stops the source burning.
 */
using UnityEngine;

namespace WELVEREN
{
    public class SprayDeodorant : ParticleGun
    {

        public LateUpdateParticleSystem fireZone;
        public LateUpdateParticleSystem regZone;
        public DeodorantSprayTrigger fireSpray;
        public bool Firing = false;
        public float fireSpawnPerSecond = 0.5f;
        [SerializeField]
        private float fireForce = 12f;
        private float sprayMinTime = .1f;
        public float nextFireSpawnTime = 0f;
        [SerializeField]
        private string shootLoopEmptyStop = "";
        [SerializeField]
        private string fireLoopStart = "";
        [SerializeField]
        private string fireLoopStop = "";

        [SerializeField]
        private FireSource fireSource;

        private bool emptyHandled = false;

        protected override void EnterBeingUsedState()
        {
            usedTime = 0f;

            //Shooting ?
            rightHandTarget = GetCharacter().iKController.commonHandTargets.rightHandShoot;
            fireSpray.firedUp = false;
            // Starts true when the can is already empty, so the empty-handling block below does
            // not run again.
            emptyHandled = lifeTime <= 0;
            if (lifeTime > 0)
            {
                regZone.Play();
                PlaySound(shootLoopShot);
            }
            else
            {
                PlaySound(shootLoopEmpty);
            }
        }

        protected override void ExitBeingUsedState()
        {
            //Stop ?
            rightHandTarget = null;
            PlaySound(shootLoopEmptyStop);
            PlaySound(shootLoopShotStop);
            regZone.Stop();
            if (fireSpray.firedUp)
            {
                Debug.Log("AYYYY");
                fireZone.Stop();
                PlaySound(fireLoopStop);
                fireSpray.firedUp = false;
                Firing = false;
                fireSource.SetBurning(false);
            }
        }

        protected override void UpdateBeingUsedState()
        {
            base.UpdateBeingUsedState();

            usedTime += Time.deltaTime;

            // Firing limits the switch to flames to once; usedTime must first exceed sprayMinTime.
            if (lifeTime > 0 && fireSpray.firedUp && !Firing && usedTime > sprayMinTime)
            {
                    Debug.Log("AYYYY2");
                fireZone.Play();
                    PlaySound(fireLoopStart);
                    regZone.Stop();

                    Firing = true;
                    fireSource.SetBurning(true);
            }

            if (lifeTime > 0 && fireSpray.firedUp && fireSource.GetBurning() && usedTime > sprayMinTime && Time.time > nextFireSpawnTime)
            {
                Debug.Log("FirE???");

                // fireSpawnPerSecond is used as the gap between spawns, so 0.5 gives one fire
                // every half second.
                nextFireSpawnTime = Time.time + fireSpawnPerSecond;
                FirePool.instance.CreatePooledFire(myCharacter, fireSpray.fireSpot.position, Quaternion.Euler(-90f, 0, 0), fireSpray.fireSpot.forward * fireForce);
            }

            //Stop shooting ?
            if ((lifeTime <= 0f && !emptyHandled) || (fireSpray.firedUp && !fireSource.GetBurning()))
            {
                Debug.Log("AYYYY");
                emptyHandled = lifeTime <= 0f;
                fireZone.Stop();
                PlaySound(fireLoopStop);

                if (lifeTime > 0)
                {
                    regZone.Play();
                }
                else
                {
                    regZone.Stop();
                    PlaySound(shootLoopShotStop);
                    PlaySound(shootLoopEmpty);
                }

                fireSpray.firedUp = false;
                Firing = false;
                fireSource.SetBurning(false);

                usedTime = 0f;
            }
        }

        protected override bool ExitBeingUsedStateCondition()
        {


            return base.ExitBeingUsedStateCondition();

        }
    }
}
