/*
 * Relays a body part's collisions to its owning Character and adds ragdoll behaviour. While a suck
 * zone is set and active, the character is ragdolled and non-main parts are pulled toward the
 * zone. While ragdolling, collisions set a surface sound switch, play impact sounds behind a
 * cooldown and may break items this client owns. Awake caches the parent Character, this object's
 * Collider and its attached Rigidbody, which the later callbacks use.
 */
using UnityEngine;

// This class controls Character Colliders

namespace WELVEREN {
    public class CharacterCollider : MonoBehaviour {
        #region public variables
        public CharacterColliderType colliderType;
        public CharacterColliderSubType colliderSubType;
        #endregion

        #region serialized variables
        [SerializeField]
        protected Character myCharacter;
        #endregion

        #region hidden variables
        [HideInInspector]
        public Collider myCollider;
        [HideInInspector]
        public Rigidbody rb;
        #endregion

        public Character Character {
            get => myCharacter;
        }

        void Awake() {
            myCharacter = GetComponentInParent<Character>();
            myCollider = GetComponent<Collider>();
            rb = myCollider.attachedRigidbody;
        }

        void FixedUpdate() {
            // Apply suck to the rigidbody
            if (suckZone) {
                if (suckZone.gameObject.activeInHierarchy) {
                    // Play starts only when not already ragdolling, so the ragdoll isn't restarted
                    // every physics step.
                    if (myCharacter.ragdoll.GetRagdollState() != Ragdoll.RagdollState.Ragdolling) myCharacter.ragdoll.Play(0.25f, false);
                    // Adding -Physics.gravity as acceleration cancels gravity, leaving only a pull
                    // of suckSpeed toward the zone. For example, a zone straight above gives
                    // direction (0,1,0) and an acceleration of 20 upward.
                    if (colliderType != CharacterColliderType.Main) rb.AddForce(-Physics.gravity + (suckZone.transform.position - rb.position).normalized * suckSpeed, ForceMode.Acceleration);
                }
                else {
                    // A zone whose object is inactive is dropped, so the pull and ragdolling stop.
                    suckZone = null;
                }
            }
        }

        public void OnCollisionEnter(Collision col) {
            if (myCharacter == null) return;
            myCharacter.OnCharacterCollision(col, colliderType);

            if (myCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.Ragdolling) {
                string surfaceType = col.collider.material.GetSurfaceType();
                SoundManager.SetSwitch(colSwitch, surfaceType, gameObject);

                // nextPlayTime is static, so this 0.1 s sound cooldown is shared by every
                // CharacterCollider, not kept per body part.
                if (Time.time < nextPlayTime)
                    return;

                if (rb == null) return;
                // A relative speed under 1.5 returns here, which skips both the sound and the
                // item-break check below.
                if (col.relativeVelocity.magnitude < minVelocityMagnitudeForSound) return;

                if (colliderSubType == CharacterColliderSubType.Head || colliderSubType == CharacterColliderSubType.Pelvis) {
                    myCharacter.PlaySound(bodyImpact, gameObject);
                    nextPlayTime = Time.time + 0.1f;
                }
                else if (colliderSubType == CharacterColliderSubType.LeftHand || colliderSubType == CharacterColliderSubType.RightHand) {
                    myCharacter.PlaySound(armLegs_Impact, gameObject);
                    nextPlayTime = Time.time + 0.1f;
                }

                //check if we should break an item
                Item item = col.gameObject.GetComponentInParent<Item>();
                if (!item || colliderType == CharacterColliderType.Main) return;
                // Only the client whose PhotonView owns the item sends the break, so other clients
                // skip it.
                if (!item.phoView || !item.phoView.IsMine) return;

                // An item in flight credits its lastCharacter with the break. Otherwise this
                // collider's character is credited.
                if (item.GetItemState() == Item.ItemState.InAir) {
                    item.SendBreakItem(item.lastCharacter);
                } else {
                    item.SendBreakItem(GetCharacter());
                }
            }
        }

        // This method handles triggers/sensors/radars. Use OnColisionEnter for solid colliders.
        public void OnTriggerEnter(Collider col) {
            if (colliderType == CharacterColliderType.Main) return; // main collider shouldn't be handling this

            if (myCharacter == null) return;

            Rigidbody rigidbody = col.attachedRigidbody;
            if (rigidbody == null) return;

            Item item = rigidbody.GetComponent<Item>();

            // Only trigger colliders react. Items that are Characters, this character itself, or
            // last held by it are ignored.
            if (item && myCollider.isTrigger) {
                if (item is Character) return;
                if (item == myCharacter) return; // cant collide with self
                if (item.lastCharacter == myCharacter) return; //dont collide w items tht r myCharacter

                item.CollisionAction(myCollider, item.transform.position, (item.transform.position - transform.position).normalized, null);

                // Items faster than breakForce break. Slower ones bounce back at 75% speed, so a
                // velocity of (4,0,0) becomes (-3,0,0).
                if (item.GetRigidbody().velocity.magnitude > item.breakForce) {
                    if (item.GetItemState() == Item.ItemState.InAir) {
                        item.SendBreakItem(item.lastCharacter);
                    }
                    else {
                        item.SendBreakItem(GetCharacter());
                    }
                }
                else {
                    rigidbody.velocity = (-rigidbody.velocity) * 0.75f;
                }
            }
        }

        string colSwitch = "Surfaces";
        string bodyImpact = "BodyImpact";
        string armLegs_Impact = "ArmLegs_Impact";
        /// <summary>
        /// Static, so one value sets the pull strength for every collider.
        /// </summary>
        public static float suckSpeed = 20f;
        float minVelocityMagnitudeForSound = 1.5f;

        private static float nextPlayTime = 0f;

        PhysicMaterial lastMaterial = null;
        string lastMaterialSurfaceType = "";
        /// <summary>
        /// The cache holds only the last material, so alternating between two materials repeats the
        /// lookup each time.
        /// </summary>
        string GetSurfaceType(Collider col) {
            // Most of the time this block of caching will save us from performing a lookup every time
            if (lastMaterial != null && lastMaterial == col.material) {
                return lastMaterialSurfaceType;
            } else {
                lastMaterial = col.material;
                lastMaterialSurfaceType = col.material.GetSurfaceType();
                return lastMaterialSurfaceType;
            }
        }

        public Character GetCharacter() {
            return myCharacter;
        }
        public void SetCharacter(Character character) {
            myCharacter = character;
        }

        public SuckZone suckZone { get; private set; } = null;
        public Collider[] ragdollColliders;
        /// <summary>
        /// Setting a non-null zone also forces the character out of any vehicle. Passing null just
        /// clears the zone.
        /// </summary>
        public void SetSuckZone(SuckZone newSuckZone) {
            suckZone = newSuckZone;

            if (newSuckZone && myCharacter.myVehicle) {
                myCharacter.myVehicle.ExitVehicle(true);
            }
        }
    }
}
