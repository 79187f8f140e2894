/*
 * Shows an oil puddle that grows in and shrinks out depending on how full a linked line renderer
 * is, with 0.9 as the threshold. A fire-tagged trigger ignites the puddle unless it is off. If it
 * keeps burning while the fill stays at 0.9 or more for fire_length seconds, it explodes, swapping
 * object sets and showing an explosion effect. The burning flag travels through the Photon stream.
 * Extinguish, or reaching the Off state, puts the fire out.
 */
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    public class OilPuddle : WELVERENObject, Extinguishable
    {
        [Foldout("Setup")]
        [SerializeField]
        private GameObject[] deactivateOnExplode;
        [Foldout("Setup")]
        [SerializeField]
        private GameObject[] activateOnExplode;
        [Foldout("Setup")]
        [SerializeField]
        ParticleSystem oilFire;
        [Foldout("Setup")]
        [SerializeField]
        ParticleSystem oilFireTwo;
        [Foldout("Setup")]
        [SerializeField]
        WaterLineRenderer myLineRenderer;

        /// <summary>
        /// Fraction of a transition per second; 0.2 makes a full grow or shrink last five seconds.
        /// </summary>
        [Foldout("Setup")]
        [SerializeField]
        private float oilScaleSpeed = 0.2f;

        [Foldout("Debug")]
        [SerializeField]
        private State state;
        private State lastState;
        private float scaleTime;
        private Vector3 startScale;
        [SerializeField]
        private bool isOnFire;
        [SerializeField]
        private float onFireTimer = 0;
        private bool exploded = false;
        [SerializeField]
        private float fire_length = 6f;

        [SerializeField]
        [Foldout("Setup")]
        private Explosion toPlay;

        public bool OnFire {
            get
            {
                return isOnFire;
            }
        }

        protected override void Start()
        {
            base.Start();
            SetState(State.Off);
        }

        public enum State
        {
            Off,
            Shrinking,
            Growing,
            On
        }

        void Update()
        {
            if(myLineRenderer.fill >= 0.9f && isOnFire && !exploded)
            {
                // Counts only while the fill is high, and resets only when the fire is put out, so
                // a pause does not lose progress.
                onFireTimer += Time.deltaTime;
                if(onFireTimer >= fire_length)
                {
                    Explode();
                }
            }
            // SetState leaves lastState holding the previous state, so the frame after any change
            // calls SetState again with the same state and restarts scaleTime from the current
            // scale. This also picks up a state written directly to the field.
            if(lastState != state)
            {
                SetState(state);
            }
            switch (state)
            {
                case State.Off:
                    if (myLineRenderer.enabled && myLineRenderer.fill >= 0.9f)
                    {
                        SetState(State.Growing);
                    }
                    // Off keeps the puddle at zero scale until the fill reaches the threshold.
                    transform.localScale = Vector3.zero;
                    break;
                case State.Shrinking:
                    if (myLineRenderer.enabled && myLineRenderer.fill >= 0.9f)
                    {
                        SetState(State.Growing);
                    }
                    scaleTime += Time.deltaTime*oilScaleSpeed;
                    // Shrinking and Growing lerp from the scale captured on entering the state, so
                    // a reversal mid-transition continues from the current size.
                    transform.localScale = Vector3.Lerp(startScale, Vector3.zero, scaleTime);
                    //Set State to Off when this is done shrinking
                    if (scaleTime > 1) { SetState(State.Off); }
                    break;
                case State.Growing:
                    if (myLineRenderer.fill < 0.9f)
                    {
                        SetState(State.Shrinking);
                    }

                    scaleTime += Time.deltaTime*oilScaleSpeed;
                    transform.localScale = Vector3.Lerp(startScale, Vector3.one, scaleTime);
                    //Set State to On when this is done growing
                    if (scaleTime > 1) { SetState(State.On); }
                    break;
                case State.On:
                    if (myLineRenderer.fill < 0.9f)
                    {
                        SetState(State.Shrinking);
                    }
                    transform.localScale = Vector3.one;
                    break;
                default:
                    break;
            }
        }

        public void SetState(State newState)
        {
            lastState = state;
            state = newState;
            scaleTime = 0f;
            startScale = transform.localScale;
            // Entering Off always puts the fire out, which also resets the explosion timer.
            if (newState == State.Off)
            {
                PutOutFire();
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag(Fire.FIRE_TAG))
            {
                if (state != State.Off)
                {
                    SetOnFire();
                }

            }
        }
        
        private void SetOnFire()
        {
            // The guard stops the particle systems from restarting while already burning;
            // PutOutFire has the matching guard.
            if (isOnFire) return;

            isOnFire = true;
            oilFire.Play();
            oilFireTwo.Play();
        }

        private void PutOutFire()
        {
            if (!isOnFire) return;

            onFireTimer = 0;
            isOnFire = false;
            oilFire.Stop();
            oilFireTwo.Stop();
        }

        [PunRPC]
        private void Explode()
        {
            exploded = true;
            // The explosion object is moved under the shared effects parent before the puddle's
            // object sets are switched.
            toPlay.transform.parent = HierarchyManager.Effects;
            for (int i = 0; i < deactivateOnExplode.Length; i++)
            {
                deactivateOnExplode[i].SetActive(false);
            }
            for (int i = 0; i < activateOnExplode.Length; i++)
            {
                activateOnExplode[i].SetActive(true);
            }
            toPlay.gameObject.SetActive(true);
        }

        protected override void WriteStream(PhotonStream stream)
        {
            base.WriteStream(stream);
            stream.SendNext(isOnFire);
        }

        protected override void ReadStream(PhotonStream stream)
        {
            base.ReadStream(stream);
            bool newIsOnFire = (bool)stream.ReceiveNext();

            // Only a change in the received flag calls SetOnFire or PutOutFire, so the particles
            // do not restart on every packet.
            if (newIsOnFire && !isOnFire)
            {
                SetOnFire();
            }
            else if (!newIsOnFire && isOnFire)
            {
                PutOutFire();
            }
        }

        public void Extinguish(Character c)
        {
            // The view request happens only for the local player's character, but the fire goes
            // out locally either way.
            if (c.phoView.IsMine)
            {
                RequestPhotonView();
            }
            PutOutFire();
        }
    }
}
