/*
 * Water volume that sets drowning on characters whose chest is at or below damageHeight. Fillable
 * zones animate the water between two heights and scales over fillTimer from 0 to 1. The None,
 * Filling, Filled and Drain states drive that animation from Update and activate or deactivate the
 * whole zone. When makeStuffFloat is set, items entering get an ItemFloatProperties entry.
 * FixedUpdate then bobs them on a sine wave between two world heights. Entering items also have
 * flames put out and powered electronics exploded over the network. Fire-tagged colliders are
 * extinguished.
 */
using Homebrew;
using Photon.Pun;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WELVEREN
{
    public class WaterZone : EffectZone
    {
        [System.Serializable]
        public class ItemFloatProperties
        {
            /// <summary>
            /// One full cycle counted from pi/2: 2.5 pi minus pi/2 is 2 pi.
            /// </summary>
            private const float INTERVAL_TIME = Mathf.PI * 2.5f;
            private const float HALF_PI = Mathf.PI / 2;
            private const float PI_AND_HALF_PI = Mathf.PI + Mathf.PI / 2;

            [SerializeField] private float timer = HALF_PI;
            [SerializeField] private float oscillationSpeed;
            [SerializeField] private float minY;
            [SerializeField] private float maxY;
            [SerializeField] private float centerY;
            [SerializeField] private float sinHeight;

            [SerializeField] private Item toOscillate;

            [SerializeField] private Vector3 position;
            private float lerpSpeed = 4;
            private Vector3 velocity;
            private bool enteredFromAboveInitally;

            public ItemFloatProperties(Item toOscillate, float minY, float maxY, float initialDampen)
            {
                this.toOscillate = toOscillate;
                this.minY = minY;
                this.maxY = maxY;
                // From above, the item starts at phase pi (sin 0) on a center of maxY, so its
                // first swing falls all the way to minY.
                if (toOscillate.transform.position.y >= maxY)
                {
                    enteredFromAboveInitally = toOscillate.transform.position.y >= maxY;
                    timer = Mathf.PI;
                }
                else
                {
                    // Maps height to phase: at maxY the value is 0 and timer is pi/2 (top), at
                    // minY it is 1 and timer is 1.5 pi (bottom).
                    float value = Mathf.InverseLerp(maxY, minY, toOscillate.transform.position.y);
                    timer = Mathf.Lerp(HALF_PI, PI_AND_HALF_PI, value);
                }
                CalculateCenterAndSin();

                // Damps the entry velocity, and the remaining vertical speed sets the starting bob
                // speed: -5 at 0.6 dampen becomes 3.
                toOscillate.Rigidbody.velocity *= initialDampen;
                oscillationSpeed = Mathf.Abs(toOscillate.Rigidbody.velocity.y);
            }


            public void UpdateMinAndMax(float minY, float maxY)
            {
                this.minY = minY;
                this.maxY = maxY;
                CalculateCenterAndSin();
            }

            private void CalculateCenterAndSin()
            {
                // Entry from above swings a full height below maxY; otherwise the wave is centered
                // between the bounds with half the height.
                if (enteredFromAboveInitally)
                {
                    centerY = maxY;
                    sinHeight = maxY - minY;
                }
                else
                {
                    sinHeight = (maxY - minY) * 0.5f;
                    centerY = minY + sinHeight;
                }
            }

            public void Oscillate(float oscillateSpeed)
            {
                // Raises speed at once to the zone speed but eases a faster speed down gradually.
                if (this.oscillationSpeed <= oscillateSpeed)
                {
                    this.oscillationSpeed = oscillateSpeed;
                }
                else
                {
                    this.oscillationSpeed = Mathf.Lerp(this.oscillationSpeed, oscillateSpeed, Time.fixedDeltaTime);
                }
                float sin = Mathf.Sin(timer) * sinHeight;
                velocity = toOscillate.Rigidbody.velocity;
                // Vertical velocity is zeroed so physics does not fight the eased move toward the
                // wave height.
                velocity.y = 0;
                toOscillate.Rigidbody.velocity = velocity;
                position = toOscillate.Rigidbody.position;
                position.y = centerY + sin;
                // Moves a fraction lerpSpeed times the fixed step toward the target (0.08 at a
                // 0.02 step), smoothing the motion.
                toOscillate.Rigidbody.MovePosition(Vector3.Lerp(toOscillate.Rigidbody.position, position, lerpSpeed * Time.fixedDeltaTime));

                timer += Time.fixedDeltaTime * this.oscillationSpeed;

                // At 1.5 pi the full-height swing reaches minY, which is also the bottom of the
                // centered wave, so switching here keeps the position continuous.
                if (enteredFromAboveInitally && timer >= PI_AND_HALF_PI)
                {
                    enteredFromAboveInitally = false;
                    CalculateCenterAndSin();
                }
                else if (timer >= INTERVAL_TIME)
                {
                    // Wraps by 2 pi, keeping any overshoot, and raises minY by a quarter of
                    // sinHeight so the bob shrinks each cycle: bounds 0 to 2 become 0.25 to 2.
                    timer = timer - INTERVAL_TIME + HALF_PI;
                    minY = Mathf.MoveTowards(minY, maxY, sinHeight * .25f);
                    CalculateCenterAndSin();
                }
            }
        }

        private Baby baby;

        [Foldout("WaterZone Properties")] public bool scaleYUp = true;
        [Foldout("WaterZone Properties")] public bool alwaysDrown = true;
        [Foldout("WaterZone Properties")] [SerializeField] public float fillSpeed = 1;

        [System.Serializable]
        public struct WaterLevel
        {
            /// <summary>
            /// The visible water that is moved between startHeight and endHeight.
            /// </summary>
            public SpriteRenderer waterRenderer;
            public Transform water;
            public Transform startHeight;
            public Transform endHeight;

            /// <summary>
            /// Set in Awake: endScale is the authored scale, startScale the same with zero height.
            /// </summary>
            [HideInInspector] public Vector3 startScale;
            [HideInInspector] public Vector3 endScale;
        }

        /// <summary>
        /// None is empty and inactive, Filling rises, Filled is full, Drain falls.
        /// </summary>
        public enum State { None, Filling, Filled, Drain }

        [SerializeField] private List<Electronic> electricsInZone;
        private List<Exstinguishable> exstinguishablesInZone;

        public State currentState;
        [Foldout("WaterZone Properties")] public bool isFillable;
        [Foldout("WaterZone Properties")] public WaterLevel waterLevel;
        [Foldout("WaterZone Properties")] public Transform damageHeight;

        private float currentHeight;
        private BoxCollider trigger;

        [Foldout("Float options")] [SerializeField] private float initialDampen = .6f;
        [Foldout("Float options")] [SerializeField] private bool makeStuffFloat;
        [Foldout("Float options")] [SerializeField] private float oscillateSpeed = 1f;
        [Foldout("Float options")] [SerializeField] private Transform minOscillationWorldHeight;
        [Foldout("Float options")] [SerializeField] private Transform maxOscillationWorldHeight;

        private Dictionary<Item, ItemFloatProperties> itemsFloating = 
            new Dictionary<Item, ItemFloatProperties>();
        [SerializeField] private ParticleSystem splash;

        private string FIRE_TAG = "Fire";

        protected override void Awake()
        {
            base.Awake();

            electricsInZone = new List<Electronic>();
            exstinguishablesInZone = new List<Exstinguishable>();

            trigger = GetComponent<BoxCollider>();

            if (damageHeight == null)
                damageHeight = transform;


            if (isFillable && scaleYUp)
            {
                // The zone's own collider scales with the water, so its trigger grows from nothing
                // to the authored size.
                waterLevel.endScale = transform.localScale;
                waterLevel.startScale = waterLevel.endScale;
                waterLevel.startScale.y = 0;
            }

        }

        protected override void ApplyEffect()
        {
            base.ApplyEffect();

            for (int i = 0; i < inTheZone.Count; i++)
            {
                // Without a fill state, only zones with alwaysDrown drown anyone.
                if (currentState != State.None || alwaysDrown)
                {
                    // Drowning uses the chest bone, so a character counts as submerged once its
                    // chest is at or below damageHeight.
                    if (inTheZone[i].animController.GetBone(HumanBodyBones.Chest).position.y <= damageHeight.position.y)
                    {
                        inTheZone[i].stats.SetDrowning(true);
                    }
                    else
                    {
                        inTheZone[i].stats.SetDrowning(false);
                    }
                }
                else
                {
                    inTheZone[i].stats.SetDrowning(false);
                }
            }
        }

        private void FixedUpdate()
        {
            for (int i = 0; i < itemsInTheZone.Count; i++)
            {
                // Items held by a character are left alone.
                if (itemsInTheZone[i].myCharacter != null)
                    continue;

                // Items get an itemsFloating entry only when makeStuffFloat is set; others are skipped.
                ItemFloatProperties ifp;
                if (!itemsFloating.TryGetValue(itemsInTheZone[i], out ifp))
                    continue;
                
                if (currentState == State.Filling || currentState == State.Drain)
                {
                    // While the level moves, the bob bounds follow the marker heights, which also
                    // undoes the shrinking of minY.
                    ifp.UpdateMinAndMax(
                        minOscillationWorldHeight.position.y, maxOscillationWorldHeight.position.y);
                }

                ifp.Oscillate(oscillateSpeed);
            }
        }

        protected override void OnCharacterExited(Character exited)
        {
            base.OnCharacterExited(exited);
            if (exited.characterType == CharacterType.Baby)
            {
                baby = exited.GetComponent<Baby>();
            }
            // Leaving the water always ends drowning.
            exited.stats.SetDrowning(false);
        }

        public void SetHeight(float height)
        {
            currentHeight = height;
        }

        protected override void OnItemExited(Item exited)
        {
            base.OnItemExited(exited);

            if (makeStuffFloat)
            {
                itemsFloating.Remove(exited);
            }
        }

        protected override void OnItemEntered(Item entered)
        {
            base.OnItemEntered(entered);

            if (makeStuffFloat)
            {
                // Dictionary.Add throws on a key already present, so this relies on exit removing
                // the item before it can enter again.
                ItemFloatProperties ifp = new ItemFloatProperties(entered,
                    minOscillationWorldHeight.transform.position.y,
                    maxOscillationWorldHeight.transform.position.y,
                    initialDampen);
                itemsFloating.Add(entered, ifp);
                
                if (splash != null)
                {
                    splash.transform.position = entered.transform.position;
                    splash.Play();
                }
            }

            Exstinguishable e = entered.GetComponentInParent<Exstinguishable>();
            Electronic elec = entered.GetComponentInParent<Electronic>();

            // Only the owner of the object sends the request, and it goes to every client.
            if (e != null && ((WELVERENObject)e).phoView.IsMine)
            {
                exstinguishablesInZone.Add(e);
                ((WELVERENObject)e).phoView.RPC("DisableFlameEffect", RpcTarget.All);
            }
            // Each electronic is recorded once; only a powered one owned here is exploded.
            if (elec != null && !this.electricsInZone.Contains(elec))
            {
                this.electricsInZone.Add(elec);
                if (elec.IsPoweredOn() && ((WELVERENObject)elec).phoView.IsMine)
                    ((WELVERENObject)elec).phoView.RPC("Explode", RpcTarget.All);
            }
        }

        protected override void OnOtherEntered(Collider other)
        {
            base.OnOtherEntered(other);
            if (other.CompareTag(FIRE_TAG))
            {
                Fire fire = other.gameObject.GetComponent<Fire>();
                // Fire tagged objects are extinguished on behalf of the master client.
                if (fire != null) fire.Extinguish(PhotonNetwork.MasterClient);
            }
        }

        public void StartFill()
        {
            // Filling resumes from the current fillTimer, so stopping a drain midway starts rising
            // from that level.
            if (!isFillable || currentState == State.Filling || currentState == State.Filled) return;

            SetState(State.Filling);
            // Snaps water and scale to the current level before the first Update.
            waterLevel.water.gameObject.transform.position = Vector3.Lerp(waterLevel.startHeight.position, waterLevel.endHeight.position, fillTimer);
            if (scaleYUp)
            {
                transform.localScale = Vector3.Lerp(waterLevel.startScale, waterLevel.endScale, fillTimer);
            }

            gameObject.SetActive(true);
        }
        public void StopFill()
        {
            if (!isFillable || currentState == State.None || currentState == State.Drain) return;

            // Nothing filled yet, so the zone goes straight to None instead of draining.
            if (fillTimer <= 0)
            {
                SetState(State.None);
                return;
            }
            SetState(State.Drain);
        }

        private void SetState(State state)
        {
            currentState = state;
            waterLevel.water.gameObject.SetActive(state != State.None);
            // Deactivating the zone itself stops its Update, so only an outside StartFill brings
            // it back.
            gameObject.SetActive(state != State.None);
        }

        private float fillTimer = 0f;

        protected override void Update()
        {
            base.Update();

            if (currentState == State.Filling)
            {
                // With fillSpeed 1 a fill takes about one second.
                fillTimer += Time.deltaTime * fillSpeed;
                waterLevel.water.gameObject.transform.position = Vector3.Lerp(waterLevel.startHeight.position, waterLevel.endHeight.position, fillTimer);
                if (scaleYUp)
                {
                    transform.localScale = Vector3.Lerp(waterLevel.startScale, waterLevel.endScale, fillTimer);
                }
                // Clamping sets exactly 1 when full, which IsFilled's equality check relies on.
                fillTimer = Mathf.Clamp(fillTimer, 0, 1);

                if (fillTimer >= 1)
                {
                    SetState(State.Filled);
                }
            }
            else if (currentState == State.Drain)
            {
                fillTimer -= Time.deltaTime * fillSpeed;
                waterLevel.water.gameObject.transform.position = Vector3.Lerp(waterLevel.startHeight.position, waterLevel.endHeight.position, fillTimer);
                if (scaleYUp)
                {
                    transform.localScale = Vector3.Lerp(waterLevel.startScale, waterLevel.endScale, fillTimer);
                }

                if (fillTimer <= 0)
                {
                    // The zone deactivates as soon as the level reaches 0.
                    SetState(State.None);
                }

                fillTimer = Mathf.Clamp(fillTimer, 0, 1);
            }
        }

        public bool IsFilled()
        {
            // True only after a fill has been clamped to exactly 1.
            return fillTimer == 1;
        }

        public float GetFillTime()
        {
            return fillTimer;
        }

        public State GetCurrentState()
        {
            return currentState;
        }

        public void SetFillTimer(float fillTimer)
        {
            this.fillTimer = fillTimer;
        }

        private void OnDrawGizmosSelected()
        {
            // Shown only while the zone is selected.
            Gizmos.DrawIcon(transform.position, "WaterZone");
        }
    }
}
