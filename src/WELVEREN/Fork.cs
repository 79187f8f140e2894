/*
 * Makes a fork that acts as a plain Edible when ShouldEat holds, meaning a Daddy holder or a
 * queued immediate action, and as a stab weapon for any other holder. Using it to stab sets a
 * custom right-hand IK target three units ahead of the camera. After a short delay, the owner's
 * fixed update raycasts from the stab point and splats the nearest valid hit into a character, a
 * networked object or the world. Each splat drops the fork, plays sounds and effects, and ends the
 * stab; a thrown fork can also splat when it collides. While undetectable, the fork stays
 * kinematic with its colliders off for stabTime seconds, then becomes detectable again unless it
 * is stuck in an outlet.
 */
using Homebrew;
using Photon.Pun;
using static ProfileSave;
using RootMotion.FinalIK;
using UnityEngine;

namespace WELVEREN
{
    public class Fork : Edible
    {
        /// <summary>
        /// None means idle. Stabbing lasts from use until a splat, the loss of the holder, or the
        /// right hand's IK state returning to None resets it.
        /// </summary>
        private enum StabState
        {
            None,
            Stabbing,
        }

        [SerializeField, Foldout("Stab Settings", false)]
        private LayerMask stabbable;
        [SerializeField, Foldout("Stab Settings", false)]
        private Transform stabPoint;
        
        [Foldout("Stab Settings", false)][SerializeField] private ParticleSystem stabFX;
        [Foldout("Stab Settings", false)] [SerializeField] private float stabRaycastLength = 1f;
        [Foldout("Stab Settings", false)] [SerializeField] private Transform prongPos;
        [Foldout("Stab Settings", false)]
        [SerializeField] public bool canStabOutlet = true;
        [Foldout("Stab Settings", false)] [SerializeField] private AchievementStatId onStabAchievementStat;
        
        /// <summary>
        /// Reused raycast buffer; its length of five caps how many hits a single stab cast can
        /// consider.
        /// </summary>
        [SerializeField, Foldout("Stab Settings", false)] RaycastHit[] hitResults = new RaycastHit[5];

        [SerializeField] private FIMSpace.Jiggling.FJiggling_Simple jiggle;
        
        private StabState stabState;

        /// <summary>
        /// Delay in seconds before the first stab raycast, counted in waitTimer from the last
        /// SetStabState call.
        /// </summary>
        private float stabWait = 0.1f;
        private float waitTimer;
        [Foldout("Fork Properties", false)]
        public Mesh stuckInOutletMesh;
        /// <summary>
        /// Serves both as the undetectable duration before the fork turns detectable again and as
        /// the duration of the stab buff.
        /// </summary>
        private float stabTime = 5f;
        private float timer;
        
        [SerializeField] private StabbedBuff stabBuff;

        [SerializeField] private Vector3 stabRotationOffset;
        private Vector3 stabPosition;
        private Vector3 stabLookDirection;
        private Ray stabCastRay;
        
        [Foldout("Stab debug", false)]
        [SerializeField] private Transform toFollowTransform;

        [SerializeField, Foldout("Stab debug", false)] private Mesh toFollow;
        
        private string STAB_SOUND = "Knife_Stab_Player";
        private string STAB_WALL = "Knife_Stab_Surface";
        private string STAB_WOBBLE = "Knife_Wobble";

        /// <summary>
        /// Once OnStuckInOutlet sets this, UpdateUndetectableState skips its kinematic and
        /// countdown steps, so this class never returns the fork to detectable.
        /// </summary>
        private bool stuckInOutlet = false;


        private const string DaddyThatKillsPeopleAchIden = "Daddy That Kills People";

        /// <summary>
        /// Recorded on every in-air update and restored on a splat collision, so the fork keeps the
        /// orientation it had in flight.
        /// </summary>
        private Quaternion previousRotBeforeCollision;
        
        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Every state change restarts waitTimer, so a new stab always waits the full stabWait.
        /// </summary>
        private void SetStabState(StabState state)
        {
            stabState = state;
            waitTimer = 0f;
        }

        /// <summary>
        /// Resets the countdown that UpdateUndetectableState uses and turns the colliders off while
        /// the fork is undetectable.
        /// </summary>
        protected override void EnterUndetectableState()
        {
            base.EnterUndetectableState();

            timer = 0f;
            
            colliders.Deactivate();
        }

        protected override void EnterDetectableState()
        {
            SetRoomAsParent();

            colliders.Activate();

            base.EnterDetectableState();
        }

        protected override void ItemUpdate()
        {
            base.ItemUpdate();
            
            // Cancels an active stab when the holder is gone or the right hand's IK state has
            // returned to None.
            if (stabState == StabState.Stabbing)
            {
                if (!myCharacter)
                    SetStabState(StabState.None);

                else if (myCharacter.iKController.GetRightHandState() == IKController.HandState.None) 
                    SetStabState(StabState.None);
            }
        }

        protected override void ItemFixedUpdate()
        {
            base.ItemFixedUpdate();

            // Only the client that owns the holder casts, so each stab is decided once and sent to
            // others through the splat calls with RPCOthers set to true.
            if (myCharacter == null || !myCharacter.phoView.IsMine)
                return;
            if (stabState == StabState.Stabbing)
            {
                waitTimer += Time.fixedDeltaTime;
                if (waitTimer < stabWait)
                    return;

                
                stabCastRay.origin = stabPoint.position;
                stabCastRay.direction = stabPoint.forward;

                // RaycastNonAlloc returns hits in no set order, so the first numHits entries are
                // sorted by distance and the nearest hit is processed first.
                int numHits = Physics.RaycastNonAlloc(stabCastRay, hitResults, stabRaycastLength, stabbable);
                System.Array.Sort(hitResults, 0, numHits,
                    System.Collections.Generic.Comparer<RaycastHit>.Create((a, b) => a.distance.CompareTo(b.distance)));

                //Loop over hit results to determine if they're in the ragdoll layer, then stab in them
                for (int i = 0; i < numHits; i++)
                {
                    // A ragdoll-layer hit with no CharacterCollider, or on the holder's own body,
                    // is skipped and the next hit is tried.
                    if (hitResults[i].collider.gameObject.layer == Ragdoll.RAGDOLL_LAYER)
                    {
                        var ccHit = hitResults[i].collider.gameObject.GetComponent<CharacterCollider>();
                        if (!ccHit || ccHit.GetCharacter() == myCharacter)
                            continue;
                        SetToHitPoint(hitResults[i].point);
                        // Local position and rotation are passed after SetToHitPoint has
                        // re-parented the fork through SetRoomAsParent.
                        SplatCharacter(ccHit, true, transform.localPosition,
                            transform.localRotation);
                        break;
                    }

                    // Tagged objects are stabbed through the PhotonView found on the collider or
                    // one of its parents.
                    if (hitResults[i].collider.gameObject.tag == StaticStrings.OBJECTTAG)
                    {
                        var objPho = hitResults[i].collider.GetComponentInParent<PhotonView>();

                        SetToHitPoint(hitResults[i].point);
                        SplatPhotonObject(objPho, true, transform.localPosition,
                            transform.localRotation);

                        break;
                    }

                    // Any other hit counts as the world and passes the rigidbody's world pose
                    // instead of local values. Only the first hit that is not skipped is acted on.
                    SetToHitPoint(hitResults[i].point);
                    SplatWorld(true, GetRigidbody().position, GetRigidbody().rotation);

                    break;

                }
            }
         
        }

        private bool ShouldEat()
        {
            // Daddy holders always eat, and so does any holder while an immediate action is
            // queued.
            return myCharacter.characterType == CharacterType.Daddy || queuedActionImmediately != null;
        }

        private void SetToHitPoint(Vector3 hitPoint)
        {
            SetRoomAsParent();
            // Offsets along the fork's right axis by the prong's local x, so the prongs rather
            // than the pivot land on the hit point; with x = 0.2, the pivot ends 0.2 units from
            // the point against transform.right.
            transform.position = hitPoint - (transform.right * prongPos.localPosition.x);
        }

        private void FindClosestMeshVertex(Character c, Vector3 hitPoint)
        {
            
        }
        
        
        protected override void UpdateUndetectableState()
        {
            base.UpdateUndetectableState();
            if (stuckInOutlet)
                return;
            
            // Forced kinematic every frame; once stabTime (5) seconds have accumulated, the fork
            // becomes detectable.
            SetKinematic(true);

            timer += Time.deltaTime;

            if (timer >= stabTime)
                SetStateDetectable();

        }

        protected override void UpdateBeingUsedState()
        {
            if (ShouldEat())
            {
                base.UpdateBeingUsedState();
                return;
            }

            // In stab mode, the custom hand target is released once the right hand reports
            // Stretched.
            if (myCharacter.iKController.GetRightHandState() == IKController.HandState.Stretched)   
                rightHandTarget = null;
        }

        protected override bool ExitBeingUsedStateCondition()
        {
            if (myCharacter == null || ShouldEat())
                return base.ExitBeingUsedStateCondition();
            // During a stab the item stays in use until stabState returns to None.
            return stabState == StabState.None;
        }

        protected override void EnterBeingUsedState()
        {
            if (ShouldEat())
            {
                base.EnterBeingUsedState();
                return;
            }

            if (stabState == StabState.None)
            {
                SetStabState(StabState.Stabbing);
                
                rightHandTarget = myCharacter.iKController.commonHandTargets.customTarget;

                // The target point lies three units along the camera forward. For example, a
                // camera at (0, 1.6, 0) facing +z gives (0, 1.6, 3) and a look direction of (0, 0,
                // 3), and stabRotationOffset is then applied as Euler angles.
                stabPosition = myCharacter.cameras.GetCurrentPosition() +
                               myCharacter.cameras.GetCamera().transform.forward * 3f;
                stabLookDirection = stabPosition - myCharacter.cameras.GetCurrentPosition();

                myCharacter.iKController.commonHandTargets.SetCustomHandTarget(stabPosition,
                    Quaternion.LookRotation(stabLookDirection) * Quaternion.Euler(stabRotationOffset));

                rightHandTarget = myCharacter.iKController.commonHandTargets.customTarget;
            }
        }

        protected override void ExitBeingUsedState()
        {
            // The base exit runs only when eating or when there is no holder, but the hand target
            // is cleared in every case.
            if (myCharacter == null || ShouldEat())
            {
                base.ExitBeingUsedState();
            }

            rightHandTarget = null;
        }

        [PunRPC]
        protected override void ThrowItem(Vector3 target)
        {
            base.ThrowItem(target);

            // target is treated as a direction: the fork faces it, yaws 90 degrees locally, then
            // moves one unit along it, so target (0, 0, 4) shifts the fork by (0, 0, 1).
            transform.rotation = Quaternion.LookRotation(target);
            transform.localRotation *= Quaternion.Euler(0, 90, 0);
            transform.position += target.normalized;
        }

        [PunRPC]
        public override void PickUp(int id)
        {
            base.PickUp(id);
            GetCharacter().CheckDanger();
        }


        public virtual void OnStuckInOutlet()
        {
            // Swaps the first child MeshFilter's mesh when an outlet mesh is set, then marks the
            // fork as stuck.
            if (stuckInOutletMesh != null)
            {
                GetComponentInChildren<MeshFilter>().mesh = stuckInOutletMesh;
            }

            stuckInOutlet = true;
        }

        protected override void SplatCharacter(CharacterCollider ccHit, bool RPCOthers, Vector3 localPosition, Quaternion localRotation, bool usePositions = false)
        {
            // Adds 25 to the achievement stat only on the client that owns a Daddy holder, and
            // this check runs before Drop.
            if (myCharacter && myCharacter.characterType == CharacterType.Daddy && myCharacter.phoView.IsMine)
            {
                Debug.Log("gayyy");
                WELVERENAchievementManager.IncrementStatForAchievement(myCharacter.LinkedPartyMember, DaddyThatKillsPeopleAchIden, onStabAchievementStat, 25);
            }

            if (myCharacter)
                Drop();
            
            base.SplatCharacter(ccHit, RPCOthers, localPosition, localRotation, usePositions);
            
            PlaySound(STAB_SOUND);

            SetStabState(StabState.None);

            if (stabFX != null)
                stabFX.Play();

            // The struck character receives stabBuff for stabTime seconds.
            if (stabBuff != null)
                ccHit.GetCharacter().buffManager.Buff(stabBuff, stabTime);
        }

        protected override void SplatPhotonObject(PhotonView photonObjectHit, bool RPCOthers, Vector3 localPosition, Quaternion localRotation, bool usePositions = false)
        {
            if (myCharacter)
                Drop();

            base.SplatPhotonObject(photonObjectHit, RPCOthers, localPosition, localRotation, usePositions);

            PlaySound(STAB_WALL);
            PlaySound(STAB_WOBBLE);
            
            SetStabState(StabState.None);
            
            if(stabFX != null)
                stabFX.Play();

            // Surface stabs also start the optional jiggle, alongside the wobble sound.
            jiggle?.StartJiggle();

        }

        protected override void SplatWorld(bool RPCOthers, Vector3 rigidbodyPosition, Quaternion rigidbodyRotation)
        {
            {
                if (myCharacter)
                    Drop();
                
                Debug.Log("Splatting in the world");
                base.SplatWorld(RPCOthers, rigidbodyPosition, rigidbodyRotation);
                PlaySound(STAB_WALL);
                PlaySound(STAB_WOBBLE);
            }

            SetStabState(StabState.None);
            
            if(stabFX != null)
                stabFX.Play();

            jiggle?.StartJiggle();
        }

        protected override void UpdateInAir()
        {
            base.UpdateInAir();
            
            previousRotBeforeCollision = transform.rotation;
        }

        public override void CollisionAction(Collider col, Vector3 hitPoint, Vector3 normal)
        {
            base.CollisionAction(col, hitPoint, normal);
            var cc = col.GetComponent<CharacterCollider>();
            // A fork collision never splats a Baby character; every other collider goes through
            // CheckSplatCollision.
            if (cc && cc.GetCharacter().characterType == CharacterType.Baby)
                return;
            CheckSplatCollision(col, hitPoint, normal);
        }

        protected override void PositionForSplatCollision(Collider col, Vector3 point)
        {
            // Only character hits move the fork to the contact point; on other surfaces it keeps
            // its position.
            var cc = col.GetComponent<CharacterCollider>();
            if (cc)
                SetToHitPoint(point);
        }

        protected override void RotateForSplatCollision(Vector3 normal)
        {
            // Ignores the surface normal and restores the rotation recorded while in air.
            transform.rotation = previousRotBeforeCollision;
        }

        protected override void ReadStream(PhotonStream stream)
        {
            GetItemState();
            base.ReadStream(stream);
        }
    }
}
