/*
 * An Item that holds liquid. Its fields configure the Douse drinking event, and the class handles
 * the cap and pouring. Awake finds the spout under holdPos, and Start hides the cap until it is
 * popped. The Empty RPC shows the pour on each client, but only the client owning the holder
 * drains the level. StopPour ends the drain and writes an explicit level. PopOffCap detaches the
 * cap as a physics object.
 */
using UnityEngine;
using RootMotion.Dynamics;
using Homebrew;
using Photon.Pun;

namespace WELVEREN
{
    public class Douseable : Item
    {
        //Variables
        [Foldout("Douseable Properties")]
        public int healthEffectPower = 0;
        [Foldout("Douseable Properties")]
        public int sicknessEffectPower = 0;
        [Foldout("Douseable Properties")]
        public int energyEffectPower = 0;
        [Foldout("Douseable Properties")]
        public bool consumableByDaddy = false;
        [Foldout("Douseable Properties")]
        public int pointValue = 15;

        [Foldout("Douseable Properties")]
        public Vector3 drinkOffset = new Vector3(3.0f, -3.0f, 3.0f);
        [Foldout("Douseable Properties")]
        public Vector3 drinkRotOffset = new Vector3(0.0f, 0.0f, 0.0f);
        [Foldout("Douseable Properties")]
        public Color drinkLiquidColor = new Color(1.0f, 1.0f, 1.0f, 0.1f);
        /// <summary>
        /// The seconds of character time Douse takes to drain a level of 1.
        /// </summary>
        [Foldout("Douseable Properties")]
        public float timeToDrink = 1.0f;
        [Foldout("Douseable Properties")]
        public LiquidVolumeAnimator liquidVolume;
        [Foldout("Douseable Properties")]
        public ParticleSystem pourEffect;
        /// <summary>
        /// When set, the liquid is shown only while it is being poured or drunk.
        /// </summary>
        [Foldout("Douseable Properties")]
        public bool hiddenliquid;
        /// <summary>
        /// Set to null once the cap is popped, so the cap can come off only once.
        /// </summary>
        [Foldout("Douseable Properties")]
        public Shard cap;
        [Foldout("Douseable Properties")]
        public bool dousedEnabled = false;
        public DousedBuff dousedBuff;

        [HideInInspector]
        public Transform spoutPos;

        /// <summary>
        /// emptyRoutine is non-null only while EmptyBoi is running on the owning client.
        /// </summary>
        Coroutine emptyRoutine;

        protected override void Awake()
        {
            base.Awake();
            if (holdPos && holdPos.childCount > 0)
            {
                spoutPos = holdPos.GetChild(0);
            }
        }

        protected override void Start()
        {
            // The cap starts hidden, kinematic and without collisions until PopOffCap releases it.
            if (cap != null)
            {
                cap.colliders.Deactivate();
                cap.GetRigidbody().isKinematic = true;
                cap.gameObject.SetActive(false);
            }
            base.Start();
            if (!hiddenliquid && liquidVolume != null)
            {
                liquidVolume.gameObject.SetActive(true);
            }
        }

        //methods
        [PunRPC]
        public virtual void Empty()
        {
            if (hiddenliquid)
            {
                liquidVolume.gameObject.SetActive(true);
                // Moves the liquid to the UI layer while it pours.
                liquidVolume.gameObject.layer = Layers.UI;
            }
            pourEffect.Play();
            // Other clients only show the pour; on those clients the level changes when StopPour
            // passes a value.
            if (GetCharacter().phoView.IsMine)
            {
                emptyRoutine = StartCoroutine(EmptyBoi());
            }
        }

        /// <summary>
        /// Lowers the level by one unit per second of game time until it reaches zero; a level of
        /// 0.5 empties in about half a second.
        /// </summary>
        System.Collections.IEnumerator EmptyBoi()
        {
            float timer = 0;
            while(liquidVolume.level > 0.0f)
            {
                timer += Time.deltaTime;
                liquidVolume.level -= Time.deltaTime;
                yield return null;
            }
            emptyRoutine = null;
        }

        void CancelEmpty()
        {
            // Does nothing when no drain is running.
            if(emptyRoutine != null)
            {
                StopCoroutine(emptyRoutine);
                emptyRoutine = null;
            }
        }

        [PunRPC]
        public void StopPour(float level)
        {
            // The drain is stopped before the level is written, so the coroutine cannot lower it
            // again afterward.
            CancelEmpty();
            if (hiddenliquid)
            {
                liquidVolume.gameObject.SetActive(false);
            }
            liquidVolume.level = level;
            pourEffect.Stop();
        }

        public virtual void PopOffCap()
        {
            if (cap != null)
            {
                // The cap's meshes are reparented under the cap so they move with it once it
                // leaves the container.
                for(int i = 0; i < cap.meshControl.Meshes.Count; i++)
                {
                    cap.meshControl.Meshes[i].transform.parent = cap.transform;
                }
                cap.gameObject.SetActive(true);
                cap.SetRoomAsParent();
                cap.colliders.Activate();
                cap.GetRigidbody().isKinematic = false;
                // The push is a velocity change of 2.5 along the container's negative right axis,
                // so it does not depend on the cap's mass.
                cap.GetRigidbody().AddForce(transform.right * -2.5f, ForceMode.VelocityChange);
                cap = null;
                // The container's outline is rebuilt because the cap's meshes are no longer part
                // of it.
                ResetMeshCollidersOutline();
            }
        }
    }
}
