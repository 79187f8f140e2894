/*
 * Decides, on the client that owns this character, which world object the character is aiming at,
 * and passes interact and drop input to that object. Each Update first checks whether detection is
 * allowed at all (death, events, inventory, vehicles, a shard in either hand and more). While in
 * the Detecting state it casts camera rays and falls back to objects reported by a trigger into
 * curDetectedObjects. Trigger objects that are not yet detectable wait in pendingDetection until
 * they are. LateUpdate then notifies the chosen object and forwards button presses, so it relies
 * on Update having run earlier in the frame. The class also keeps a pool of screen UI markers and
 * a camera raycast cached once per frame for aim positions and rotations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WELVEREN;

namespace WELVEREN
{
    [System.Serializable]
    public class Detection
    {
        /// <summary>
        /// Detecting runs ray and trigger detection; Delayed waits while Update counts delayTimer
        /// down; entering NODETECTING clears the current target and its UI.
        /// </summary>
        public enum DetectionState { Detecting, Delayed, NODETECTING };
        [SerializeField]
        [Homebrew.Foldout("Debug", false)]
        private DetectionState detectionState;
        [SerializeField]
        private WELVERENObject curDetectedObject;
        [SerializeField]
        WELVERENObject prevDetectedObject;

        /// <summary>
        /// Trigger-reported objects that are currently detectable, in priority order:
        /// GetTriggerDetectedObject takes the first detectable entry, and InsertObject puts a baby
        /// at index 0.
        /// </summary>
        public List<WELVERENObject> curDetectedObjects;

        /// <summary>
        /// Trigger-reported objects this character cannot detect right now; CheckPendingDetectables
        /// moves them back to curDetectedObjects once IsDetectableByCharacter turns true.
        /// </summary>
        [SerializeField]
        private List<WELVERENObject> pendingDetection;

        /// <summary>
        /// LateUpdate sets this to -0.5 on every frame that has a target, DetectItems adds
        /// deltaTime to it, and it is zeroed when nothing is targeted.
        /// </summary>
        private float detectionTimer;
        /// <summary>
        /// UpdateDetectionState chooses Delayed while this is above zero; Update decrements it only
        /// in the Delayed state.
        /// </summary>
        private float delayTimer;
        /// <summary>
        /// Default delay used by the parameterless SetDetectDelay.
        /// </summary>
        private float delayTilRetarget = .01f;

        /// <summary>
        /// Base reach of the detection rays in first-person and third-person camera mode; the
        /// vehicle zoom distance times 1.75 is added, e.g. zoom 2 in third person gives 2 * 1.75 +
        /// 5 = 8.5.
        /// </summary>
        public float fpsDetectDistance = 2.5f;
        public float tpsDetectDistance = 5f;

        [SerializeField]
        private LayerMask detectionLayer;
        public LayerMask triggerDetectionLayer;
        /// <summary>
        /// A first-pass ray that hits a collider on this layer still stops there, but selects
        /// nothing, so the trigger-layer pass is tried instead.
        /// </summary>
        int BLOCKEDLAYER = 19;

        /// <summary>
        /// Tags that the first ray accepts only for a Daddy or a Baby character respectively.
        /// </summary>
        string daddyObject = "DaddyObject";
        string babyObject = "BabyObject";
        /// <summary>
        /// Point just off the surface hit by the trigger ray, from which the line-of-sight check
        /// starts; reset to zero at the start of every ShootRaycast.
        /// </summary>
        Vector3 triggerCheckPoint = Vector3.zero;

        public GameObject screenUiPoolObject;
        public ObjectTrigger detectionTrigger;
        ComponentPool<ObjectScreenUI> screenUiPool;

        /// <summary>
        /// ViewID of the target's phoView and the target's myId, set when a new target with a
        /// phoView is chosen; ClearDetected sets both to -1 when it clears an existing target.
        /// </summary>
        [HideInInspector]
        public int curDetectedId = 0;
        [HideInInspector]
        public int curDetectedChildId = 0;

        Character myCharacter;
        int playerId;

        [HideInInspector]
        ObjectScreenUI curObjectWorldUI;
        public string curObjectUIInfo;
        public List<ObjectWorldUI> dangerIndicators;

        float interactDownTime;
        public WELVERENObject CurrentDetectedObject { get { return curDetectedObject; } }
        /// <summary>
        /// Must run before Update and LateUpdate: it binds the character, builds the screen UI pool
        /// from screenUiPoolObject and creates the pending list.
        /// </summary>
        public void Set(Character newCharacter)
        {
            myCharacter = newCharacter;
            screenUiPool = new ComponentPool<ObjectScreenUI>(
                screenUiPoolObject,
                "ScreenUI");
            pendingDetection = new List<WELVERENObject>();
            playerId = newCharacter.playerId;
        }

        public void Update()
        {
            // Invalidates the cached aim raycast, so the first RaycastHit or GetRaycastPos call
            // this frame casts again.
            cachedRaycast = false;
            // Only the owning client updates the state and casts rays; on other clients the delay
            // countdown does not run either.
            if (myCharacter.phoView.IsMine)
            {
                UpdateDetectionState();
                if (detectionState == DetectionState.Detecting)
                {
                    // Returning here skips the delay countdown, which only matters in the Delayed
                    // state.
                    DetectItems();
                    return;
                }
                if (detectionState == DetectionState.Delayed)
                {
                    delayTimer -= Time.deltaTime;
                }
            }
        }

        public void LateUpdate()
        {
            // Input is forwarded only while a target exists; the action, interact and drop
            // branches are checked in that order and the first two return, so at most one of them
            // fires per frame.
            if (curDetectedObject)
            {
                curDetectedObject.Detected(myCharacter);
                // Keeps detectionTimer at -0.5 while something is detected, before DetectItems
                // adds to it.
                detectionTimer = -.5f;
                if (myCharacter.controls.interactDown)
                {
                    interactDownTime = Time.time;
                }
                if (myCharacter.controls.actionDown)
                {
                    ActionButtonDown(true);
                    return;
                }
                // Interact fires on a fresh press, or on every frame the button is held while
                // detecting an Interactable or Shard that is not prevDetectedObject.
                if ((myCharacter.controls.interactDown || (myCharacter.controls.interactHeld && detectionState == DetectionState.Detecting && ((curDetectedObject is Interactable) || (curDetectedObject is Shard)) && curDetectedObject != prevDetectedObject)))
                {
                    InteractButtonDown(true);
                    return;
                }
                if (myCharacter.controls.dropDown)
                {
                    // Drop is sent as an interact call with held set to true.
                    InteractButtonDown(true, true);
                }
            }
        }

        /// <summary>
        /// Ignores a repeated state, so ClearDetected runs only on the transition into NODETECTING
        /// and not every frame.
        /// </summary>
        void SetDetectionState(DetectionState detectionState)
        {
            if (this.detectionState == detectionState)
            {
                return;
            }
            this.detectionState = detectionState;
            if (detectionState == DetectionState.NODETECTING)
            {
                ClearDetected();
            }
        }

        /// <summary>
        /// Any blocking condition forces NODETECTING; otherwise delayTimer selects Detecting at or
        /// below zero and Delayed above zero.
        /// </summary>
        void UpdateDetectionState()
        {
            bool usingItem = myCharacter.inventory.UsingItem();
            bool isTyping = myCharacter.chatBox && myCharacter.chatBox.IsTyping();
            // Only the first interactable in use is checked for
            // preventCharacterDetectionDuringUse; an empty list does not block.
            bool interactableInUse = myCharacter.GetInteractables().Count > 0 ? myCharacter.GetInteractables()[0].preventCharacterDetectionDuringUse : false;
            // True when either hand holds a shard, which blocks detection below.
            bool doesntHaveShard = myCharacter.inventory.leftHandShard || myCharacter.inventory.rightHandShard;
            if (myCharacter.dead || myCharacter.curEvent != null || myCharacter.inventory.GetInventoryState() != Inventory.InventoryState.None || usingItem || myCharacter.IsPaused()
                || myCharacter.inventory.HasMoveable() || isTyping || doesntHaveShard || !myCharacter.CanDetect || interactableInUse)
            {
                SetDetectionState(DetectionState.NODETECTING);
                return;
            }
            // A vehicle can turn detection off through allowDetection; a null vehicle leaves
            // detection allowed.
            if (myCharacter.myVehicle != null)
            {
                if (!myCharacter.myVehicle.allowDetection)
                {
                    SetDetectionState(DetectionState.NODETECTING);
                    return;
                }
            }
            if (delayTimer <= 0)
            {
                SetDetectionState(DetectionState.Detecting);
            }
            else
            {
                SetDetectionState(DetectionState.Delayed);
            }
        }

        void ActionButtonDown(bool button)
        {
        }

        /// <summary>
        /// Passes the press to the current target. A non-Character target is then cleared, so
        /// DetectItems must pick it up again; a Character target stays selected.
        /// </summary>
        void InteractButtonDown(bool button, bool held = false)
        {

            if (button)
            {
                if (curDetectedObject != null)
                {
                    curDetectedObject.InteractButtonDown(myCharacter, held);
                    if (!(curDetectedObject is Character))
                    {
                        ClearDetected();
                    }

                }
            }
        }

        /// <summary>
        /// Takes a marker from the pool, tells it which pool to return to, and points it at target
        /// with the given info text.
        /// </summary>
        public ObjectScreenUI SpawnExtraScreenUI(WELVERENObject target, string info, Sprite icon)
        {
            ObjectScreenUI uiObject = screenUiPool.GetPooledObject();
            uiObject.SetPool(screenUiPool);
            uiObject.SetTarget(target, myCharacter, info);
            return uiObject;
        }

        /// <summary>
        /// Says whether a new world UI of the given type should be shown: never outside Detecting,
        /// always for an empty type, and not when the UI already showing that type belongs to the
        /// current target.
        /// </summary>
        public bool SpawnNewWorldUI(string objectWorldUIType)
        {
            if (detectionState != DetectionState.Detecting)
            {
                return false;
            }

            if (objectWorldUIType == string.Empty)
            {
                return true;
            }

            if (objectWorldUIType == curObjectUIInfo)
            {
                if (curObjectWorldUI != null)
                {
                    if (curObjectWorldUI.GetTarget() == curDetectedObject)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Starts hiding the shown UI and forgets both the UI and its type, so SpawnNewWorldUI
        /// allows a new one.
        /// </summary>
        public void HideObjectWorldUI()
        {
            if (curObjectWorldUI)
            {
                curObjectWorldUI.SetState(ObjectScreenUI.State.Hiding);
                curObjectWorldUI = null;
                curObjectUIInfo = string.Empty;
            }
        }


        /// <summary>
        /// Chooses this frame's target from the camera rays first and then from the first
        /// detectable trigger object; when neither gives one, the target and its UI are cleared.
        /// </summary>
        void DetectItems()
        {
            // With more than one party member, each character detects only on frames where
            // frameCount modulo the member count equals its playerId, e.g. with 3 members player 1
            // runs on frames 1, 4, 7 and so on. Without a PartyManager the count is 1 and every
            // frame runs.
            int playerCount = (PartyManager.instance ? PartyManager.instance.PartyMembers.Count : 1);
            if (PartyManager.instance && playerCount > 1)
            {
                if (Time.frameCount % playerCount != myCharacter.playerId)
                {
                    return;
                }
            }
            detectionTimer += Time.deltaTime;
            // Pending objects are promoted before the rays are cast, so one that has just become
            // detectable can be chosen this frame.
            CheckPendingDetectables();
            WELVERENObject raycastDetection = ShootRaycast();

            if (curDetectedObjects.Count > 0)
            {
                // If we didn't hit anything with the raycast, but there is shit inside our collider, lock onto that shit  
                if (raycastDetection == null)
                {
                    raycastDetection = GetTriggerDetectedObject();
                }
                else
                {
                    // The ray target keeps priority over trigger objects.
                    GetTriggerDetectedObject(); // Update pending
                }
            }

            // prevDetectedObject records only a real object, so changing from no target to a
            // target keeps the older previous one.
            if (curDetectedObject != raycastDetection)
            {
                if (curDetectedObject != null)
                {
                    prevDetectedObject = curDetectedObject;
                }
                curDetectedObject = raycastDetection;
                if (raycastDetection != null)
                {
                    // Ids change only for targets with a phoView; other targets leave the last ids
                    // in place.
                    if (raycastDetection.phoView)
                    {
                        curDetectedId = raycastDetection.phoView.ViewID;
                        curDetectedChildId = raycastDetection.myId;
                    }

                }
            }

            if (curDetectedObject == null)
            {
                ClearDetected();
                HideObjectWorldUI();
                detectionTimer = 0;
                interactDownTime = Time.time;
            }
        }

        /// <summary>
        /// Returns the first detectable entry and moves every undetectable entry to pending; i--
        /// makes up for the removal, so the entry shifted into slot i is not skipped.
        /// </summary>
        WELVERENObject GetTriggerDetectedObject()
        {
            WELVERENObject returnValue = null;
            for (int i = 0; i < curDetectedObjects.Count; i++)
            {
                if (curDetectedObjects[i].IsDetectableByCharacter(myCharacter))
                {
                    if (returnValue == null)
                        returnValue = curDetectedObjects[i];
                }
                else
                {
                    AddToPending(curDetectedObjects[i]);
                    i--;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Appends every pending object that has become detectable to curDetectedObjects, which
        /// puts it at the lowest priority; i-- keeps the index on the element shifted into the
        /// removed slot.
        /// </summary>
        void CheckPendingDetectables()
        {
            for (int i = 0; i < pendingDetection.Count; i++)
            {
                if (pendingDetection[i].IsDetectableByCharacter(myCharacter))
                {
                    WELVERENObject found = pendingDetection[i];
                    pendingDetection.Remove(found);
                    curDetectedObjects.Add(found);
                    i--;
                }
            }
        }

        /// <summary>
        /// Transfers only objects currently in curDetectedObjects; any other object is ignored.
        /// </summary>
        void AddToPending(WELVERENObject toPend)
        {
            if (curDetectedObjects.Contains(toPend))
            {
                curDetectedObjects.Remove(toPend);
                pendingDetection.Add(toPend);
            }
        }

        /// <summary>
        /// Game object of the collider last hit by a detection ray in ShootRaycast, or null when
        /// neither ray hit anything.
        /// </summary>
        [SerializeField]
        GameObject hitObject;
        /// <summary>
        /// Set once GetRaycastPos has cast in the current frame; Update clears it at the start of
        /// every frame.
        /// </summary>
        bool cachedRaycast = false;
        Vector3 cachedPoint;
        /// <summary>
        /// Range of the aim raycast, and distance of the fallback point when that raycast hits
        /// nothing.
        /// </summary>
        public float throwPower = 10.0f;
        RaycastHit raycastHit;
        /// <summary>
        /// Updated only when the aim raycast hits something.
        /// </summary>
        float lastDistance;

        RaycastHit hit;
        RaycastHit hit2;
        Vector3 detectDirection;

        /// <summary>
        /// Finds the object under the camera's aim in two passes: a ray on detectionLayer filtered
        /// by tag and character type, then a ray on triggerDetectionLayer if the first pass found
        /// nothing. The character's own detection colliders are disabled during the casts so the
        /// rays cannot hit them, and both return paths enable them again.
        /// </summary>
        public WELVERENObject ShootRaycast()
        {
            triggerCheckPoint = Vector3.zero;
            hitObject = null;
            WELVERENObject welverenFromRay = null;

            if (myCharacter.detectionColliders != null)
            {
                for (int i = 0; i < myCharacter.detectionColliders.Length; i++)
                {
                    myCharacter.detectionColliders[i].enabled = false;
                }
            }
            // Reach is the vehicle zoom distance times 1.75 plus the base distance for the camera
            // mode, e.g. zoom 0 in first person gives 2.5.
            if (Physics.Raycast(myCharacter.cameras.GetCurrentPosition(), myCharacter.cameras.GetForwardVector(), out hit, myCharacter.mLook.GetVehicleZoomDistance() * 1.75f + (myCharacter.cameras.GetMode() == Cameras.Mode.ThirdPerson ? tpsDetectDistance : fpsDetectDistance), detectionLayer))
            {
                hitObject = hit.collider.gameObject;
                if (hit.collider.gameObject.layer != BLOCKEDLAYER)
                {
                    // Object and character tags always qualify; the DaddyObject and BabyObject
                    // tags qualify only for the matching character type.
                    if (hit.collider.CompareTag(StaticStrings.OBJECTTAG) || hit.collider.CompareTag(StaticStrings.CHARACTERTAG) ||
                        (hit.collider.CompareTag(daddyObject) && myCharacter.characterType == CharacterType.Daddy) || (hit.collider.CompareTag(babyObject) && myCharacter.characterType == CharacterType.Baby))
                    {
                        welverenFromRay = GetWELVERENObjectFromRaycast(hit);
                    }
                }

            }
            if (welverenFromRay == null)
            {
                if (Physics.Raycast(myCharacter.cameras.GetCurrentPosition(), myCharacter.cameras.GetForwardVector(), out hit, myCharacter.mLook.GetVehicleZoomDistance() * 1.75f + (myCharacter.cameras.GetMode() == Cameras.Mode.ThirdPerson ? tpsDetectDistance : fpsDetectDistance), triggerDetectionLayer))
                {

                    hitObject = hit.collider.gameObject;

                    if (hit.collider.CompareTag(StaticStrings.OBJECTTAG))
                    {

                        welverenFromRay = GetWELVERENObjectFromRaycast(hit);
                        // A character found by the trigger ray is returned at once, without the
                        // line-of-sight check below.
                        if (welverenFromRay is Character)
                        {
                            if (myCharacter.detectionColliders != null)
                            {
                                for (int i = 0; i < myCharacter.detectionColliders.Length; i++)
                                {
                                    myCharacter.detectionColliders[i].enabled = true;
                                }
                            }
                            return welverenFromRay;
                        }

                        if (welverenFromRay != null)
                        {
                            // Vehicles skip the line-of-sight check.
                            if (!(welverenFromRay is Vehicle))
                            {
                                // The check starts 0.3 units off the hit surface along its normal
                                // and aims at the object's rigidbody centre of mass, or at its
                                // transform position when it has no rigidbody.
                                triggerCheckPoint = hit.point + hit.normal * 0.3f;
                                if (welverenFromRay.GetRigidbody())
                                {
                                    detectDirection = welverenFromRay.GetRigidbody().worldCenterOfMass - triggerCheckPoint;
                                }
                                else
                                {
                                    detectDirection = welverenFromRay.transform.position - triggerCheckPoint;
                                }
                                Debug.DrawRay(triggerCheckPoint, detectDirection);
                                // The object is kept only if the first detectionLayer collider on
                                // that line resolves to the same object; a different object in
                                // between, or no hit at all, drops it.
                                if (Physics.Raycast(triggerCheckPoint, detectDirection, out hit, detectDirection.magnitude, detectionLayer))
                                {
                                    WELVERENObject newTest = GetWELVERENObjectFromRaycast(hit);
                                    if (newTest != welverenFromRay)
                                    {
                                        welverenFromRay = null;
                                    }
                                }
                                else
                                {
                                    welverenFromRay = null;
                                }
                            }
                        }
                    }
                    else if (hit.collider.CompareTag(Character.CHARACTER_TAG))
                    {
                        // Far Away Character 
                        welverenFromRay = GetWELVERENObjectFromRaycast(hit);
                    }
                }
            }
            if (myCharacter.detectionColliders != null)
            {
                for (int i = 0; i < myCharacter.detectionColliders.Length; i++)
                {
                    myCharacter.detectionColliders[i].enabled = true;
                }
            }
            return welverenFromRay;
        }

        /// <summary>
        /// Resolves a hit to the WELVERENObject on the collider or one of its parents and lets
        /// GetDetectedObject substitute the object to detect. It returns that object only if it is
        /// not this character, is detectable, and suits the character type: a Baby needs
        /// BabyUseable, and a Daddy needs ediblebyDaddy on the character or DaddyUseable on the
        /// object. Any other case returns null.
        /// </summary>
        WELVERENObject GetWELVERENObjectFromRaycast(RaycastHit hit)
        {
            if (hit.collider == null)
            {
                return null;
            }
            WELVERENObject welverenFromRay = hit.collider.gameObject.GetComponentInParent<WELVERENObject>();
            if (welverenFromRay)
            {
                welverenFromRay = welverenFromRay.GetDetectedObject(myCharacter);
                if (!welverenFromRay)
                {
                    return null;
                }
                if (welverenFromRay != myCharacter)
                {
                    if (welverenFromRay.IsDetectableByCharacter(myCharacter))
                    {
                        if (myCharacter.characterType == CharacterType.Baby && welverenFromRay.BabyUseable)
                        {
                            return welverenFromRay;
                        }
                        else if (myCharacter.characterType == CharacterType.Daddy && (myCharacter.ediblebyDaddy == true || welverenFromRay.DaddyUseable))
                        {
                            return welverenFromRay;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Has no effect for bots. The ids go to -1 only when a target existed, and the world UI is
        /// hidden.
        /// </summary>
        void ClearDetected()
        {
            if (myCharacter.IsBot())
            {
                return;
            }
            if (curDetectedObject != null)
            {
                curDetectedId = -1;
                curDetectedChildId = -1;
            }
            curDetectedObject = null;
            HideObjectWorldUI();
        }

        /// <summary>
        /// Sets delayTimer, so UpdateDetectionState reports Delayed until Update has counted it
        /// down to zero.
        /// </summary>
        void SetDetectDelay()
        {
            delayTimer = delayTilRetarget;
        }

        void SetDetectDelay(float delay)
        {
            delayTimer = delay;
        }

        /// <summary>
        /// Entry point for trigger hits. An undetectable object goes to pending. A Baby goes to the
        /// front unless a listed baby is in danger, in which case it is handled like other objects:
        /// appended if new, or moved to the end if already listed.
        /// </summary>
        public void AddObject(WELVERENObject detectedByTrigger)
        {
            if (!detectedByTrigger.IsDetectableByCharacter(myCharacter))
            {
                pendingDetection.Add(detectedByTrigger);
            }
            else if (detectedByTrigger is Baby && !DetectingDangerBaby())
            {
                InsertObject(detectedByTrigger);
            }
            else if (!curDetectedObjects.Contains(detectedByTrigger))
            {
                curDetectedObjects.Add(detectedByTrigger);
            }
            else
            {
                curDetectedObjects.Remove(detectedByTrigger);
                curDetectedObjects.Add(detectedByTrigger);
            }
        }

        /// <summary>
        /// True if any listed Baby has inDanger set.
        /// </summary>
        public bool DetectingDangerBaby()
        {
            for (int i = 0; i < curDetectedObjects.Count; i++)
            {
                if (curDetectedObjects[i] is Baby)
                {
                    if ((curDetectedObjects[i] as Baby).inDanger)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Puts the object at index 0, moving it there if it is already listed, so
        /// GetTriggerDetectedObject picks it first while it is detectable.
        /// </summary>
        public void InsertObject(WELVERENObject detectedByTrigger)
        {
            if (!curDetectedObjects.Contains(detectedByTrigger))
            {
                curDetectedObjects.Insert(0, detectedByTrigger);
            }
            else
            {
                curDetectedObjects.Remove(detectedByTrigger);
                curDetectedObjects.Insert(0, detectedByTrigger);
            }
        }

        /// <summary>
        /// Removes the object from both lists; an object in neither list is ignored.
        /// </summary>
        public void RemoveObject(WELVERENObject detectedByTrigger)
        {
            if (curDetectedObjects.Contains(detectedByTrigger))
            {
                curDetectedObjects.Remove(detectedByTrigger);
            }
            if (pendingDetection.Contains(detectedByTrigger))
            {
                pendingDetection.Remove(detectedByTrigger);
            }
        }

        /// <summary>
        /// Returns the hit from this frame's aim raycast and casts first if there is no cached
        /// result yet; after a miss it is the synthetic hit built by GetRaycastPos.
        /// </summary>
        public RaycastHit RaycastHit
        {
            get
            {
                if (!cachedRaycast)
                {
                    GetRaycastPos();
                }
                return raycastHit;
            }
        }

        /// <summary>
        /// Casts from the camera along its forward vector up to throwPower on detectionLayer, at
        /// most once per frame, and caches the resulting point.
        /// </summary>
        public Vector3 GetRaycastPos(float maxRange = -1f)
        {
            if (cachedRaycast)
            {
                return cachedPoint;
            }
            if (Physics.Raycast(myCharacter.cameras.GetCurrentPosition(), myCharacter.cameras.GetForwardVector(), out raycastHit, throwPower, detectionLayer))
            {
                lastDistance = raycastHit.distance;
                cachedPoint = raycastHit.point;
                cachedRaycast = true;
                return cachedPoint;
            }
            // On a miss a synthetic hit with no collider is built, with its point throwPower ahead
            // of the camera and its normal facing back toward it, e.g. throwPower 10 puts the
            // point 10 units out; lastDistance keeps its old value.
            raycastHit = new RaycastHit();
            cachedPoint = myCharacter.cameras.GetCurrentPosition() + myCharacter.cameras.GetForwardVector() * throwPower;
            raycastHit.point = cachedPoint;
            raycastHit.normal = -myCharacter.cameras.forwardVector;
            cachedRaycast = true;
            return cachedPoint;
        }

        /// <summary>
        /// With a real hit the rotation follows the surface normal plus a fixed Euler offset; with
        /// no collider it is the camera rotation pitched by -90 degrees. It reads the stored hit
        /// without casting, so call GetRaycastPos or RaycastHit earlier in the frame to get a
        /// current result.
        /// </summary>
        public Quaternion GetRaycastRot()
        {
            if (raycastHit.collider != null)
            {
                return Quaternion.LookRotation(raycastHit.normal) * Quaternion.Euler(-90, 180, 0);
            }
            else
            {
                return myCharacter.cameras.GetCurrentRotation() * Quaternion.Euler(-90, 0, 0);
            }
        }

        /// <summary>
        /// Re-evaluates the state before returning it, so the result reflects current conditions
        /// and may clear the target as a side effect.
        /// </summary>
        public DetectionState GetDetectionState()
        {
            UpdateDetectionState();
            return detectionState;
        }

        public float GetLastRaycastDistance()
        {
            return lastDistance;
        }

        RaycastHit[] hits;
        [SerializeField]
        GameObject[] gameObjects;
        /// <summary>
        /// Casts through every detectionLayer collider from the camera toward the object, within
        /// detection reach, and stores the hit game objects in gameObjects so they can be
        /// inspected.
        /// </summary>
        public bool ShouldDetectionBeBlockedForObject(WELVERENObject detectedObject)
        {
            hits = Physics.RaycastAll(myCharacter.cameras.GetCurrentPosition(), detectedObject.transform.position - myCharacter.cameras.GetCurrentPosition(),
                myCharacter.mLook.GetVehicleZoomDistance() * 1.75f + (myCharacter.cameras.GetMode() == Cameras.Mode.ThirdPerson ? tpsDetectDistance : fpsDetectDistance), detectionLayer);

            gameObjects = new GameObject[hits.Length];
            for (int i = 0; i < gameObjects.Length; i++)
            {
                gameObjects[i] = hits[i].transform.gameObject;
            }
            Debug.LogError("List should have updated!");
            return true;
        }
    }
}
