/*
 * Drives a character's first- and third-person camera rigs from look input, vehicles, camera
 * zones, crowd control and pause state. Update runs first each frame and picks the MouseLookState
 * plus the override points that steer the third-person pivot. LateUpdate then applies rotation and
 * position: the local, non-bot owner turns its rigs from input, and every other copy eases toward
 * the rotations received in PhotonUpdate. Set must be called before Update or LateUpdate, because
 * both read the cached character. The distance field is shared between the third-person collision
 * raycast and the first-person raycast.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    [System.Serializable]
    public class MouseLook
    {
        /// <summary>
        /// Exposes the yaw pivot so another instance can copy its rotation and position.
        /// </summary>
        public Transform ThirdPersonYRotater
        {
            get
            {
                return thirdPersonYRotater;
            }
        }

        public Transform TOTALOVERRIDEPOINT_GET
        {
            get
            {
                return TOTALOVERRIDEPOINT;
            }
        }

        public Character MVP
        {
            get
            {
                return mvp;
            }
        }

        public enum MouseLookState
        {
            UserControlled,
            Controlled
        }

        [SerializeField]
        MouseLookState mouseLookState;
        /// <summary>
        /// Base look-speed multiplier, applied on top of the saved per-device sensitivity.
        /// </summary>
        [SerializeField]
        float mouseDefaultIncrease = 100;
        [SerializeField]
        Transform firstPersonCamTARGET;
        [SerializeField]
        Transform firstPersonCamParent;
        [SerializeField]
        bool firstPersonBob = true;

        [SerializeField]
        NoBobTransorms noBobTransforms;
        [System.Serializable]
        public class NoBobTransorms
        {
            public Transform noBobStand;
            public Transform noBobProne;
        }

        [SerializeField]
        Transform thirdPersonYRotater;
        [SerializeField]
        Transform thirdPersonXRotater;
        [SerializeField]
        Transform thirdPersonDefaultPoint;
        [SerializeField]
        Transform thirdPersonCamTARGET;

        /// <summary>
        /// When set, the third-person yaw pivot follows this point instead of the stance-based
        /// target.
        /// </summary>
        [SerializeField]
        Transform thirdPersonYOVERRIDEPoint;
        /// <summary>
        /// When set, the third-person camera target is snapped to this transform's position and
        /// rotation, bypassing collision handling.
        /// </summary>
        [SerializeField, Foldout("DEBUG")]
        Transform TOTALOVERRIDEPOINT;
        Character myCharacter;

        /// <summary>
        /// Pitch limits in degrees for ClampRotationAroundXAxis; only the maximum is exposed in the
        /// inspector.
        /// </summary>
        float MinimumX = -90F;
        [SerializeField]
        float MaximumX = 90F;

        /// <summary>
        /// Per-frame look deltas in degrees, not accumulated angles; they are zeroed whenever input
        /// is blocked.
        /// </summary>
        float yRot;
        float xRot;

        [SerializeField]
        Transform cameraPosTarget;
        [SerializeField]
        Transform thirdPersonCamPosTarget;
        [SerializeField]
        Transform fpsCameraPosCenter;
        [SerializeField]
        Transform fpsCameraPosCenter2;

        [SerializeField]
        Transform tpsStandTarget;
        [SerializeField]
        Transform tpsProneTarget;

        /// <summary>
        /// Local position of the default point cached in Set; vehicle zoom is added on top of it
        /// every Update.
        /// </summary>
        Vector3 thirdPersonDefaultPos;
        Vector3 thirdPersonDefaultXRotatorPos;
        Vector3 vehicleZoomDistance;
        bool centerThirdPersonCam = false;

        [SerializeField]
        ThirdPersonRaycastHelper raycastHelper;
        [System.Serializable]
        public class ThirdPersonRaycastHelper
        {
            public Transform raycastStart;
            public Transform raycastEnd;
            public Vector3 rayDir;
            public float rayDist;
        }

        [SerializeField, Foldout("Debug")]
        Character mvp;
        bool wasPaused = false;
        bool allowInput = true;

        /// <summary>
        /// Makes the first focus frame snap to the target instead of easing toward it; re-armed by
        /// SetMVPSoon.
        /// </summary>
        bool firstFocusFrame = true;
        float prevDistance;
        Vector3 targetPos;
        Vector3 startPos;
        Vector3 pos;
        float posLerp;
        float fpsLerp;

        [SerializeField] LayerMask camLayer;
        public LayerMask fpsCamLayer;

        /// <summary>
        /// Written as a 0–1 hit ratio by MoveThirdPersonCamera and as a metre distance by
        /// FirstPersonRaycast, so its meaning depends on which camera mode last wrote it.
        /// </summary>
        float distance;

        float ragdolledYOffsetLerp;

        bool resetRagdollTimer;
        bool resetNormalTimer;
        float tpsYTimer;
        float targetTPS_Y;
        Transform tpsYTarget;

        float stanceTimer;
        float ragdollOffsetTimer;
        [SerializeField]
        float ragdollYoffset = -0.3f;

        /// <summary>
        /// Latest rotations received through PhotonUpdate; non-owned copies lerp toward them in
        /// LateUpdate.
        /// </summary>
        Quaternion receivedNetworkYRot;
        Quaternion receivedNetworkXRot;

        [SerializeField, Foldout("Debug")]
        CameraZone cameraZone;

        /// <summary>
        /// Binds the rig to a character and must run before Update or LateUpdate. The yaw pivot and
        /// the first-person parent are moved under a shared hierarchy node, so they no longer
        /// inherit the character's rotation and are positioned by this class instead. Default local
        /// positions are cached here because Update rewrites the default point every frame.
        /// </summary>
        public void Set(Character newCharacter)
        {
            myCharacter = newCharacter;

            thirdPersonYRotater.transform.parent = HierarchyManager.PlayerObjects;
            firstPersonCamParent.transform.parent = HierarchyManager.PlayerObjects;
            cameraPosTarget = myCharacter.modelSwapper.GetCameraPosTarget();
            fpsCameraPosCenter = myCharacter.modelSwapper.GetFPSCameraPos();
            fpsCameraPosCenter2 = myCharacter.modelSwapper.GetFPSCameraPos2();
            thirdPersonDefaultPos = thirdPersonDefaultPoint.localPosition;
            thirdPersonDefaultXRotatorPos = thirdPersonXRotater.localPosition;
        }

        /// <summary>
        /// Returning to user control resets the third-person camera target's local transform,
        /// dropping any offset left by a total override or a collision pull-in.
        /// </summary>
        void SetMouseLookState(MouseLookState newState)
        {
            if (newState == MouseLookState.UserControlled && mouseLookState != MouseLookState.UserControlled)
            {
                thirdPersonCamTARGET.LocalReset();
            }

            mouseLookState = newState;
        }
        /// <summary>
        /// Priority is focus, then pause, then vehicle, then total override, then user control. A
        /// vehicle may leave control with the user through its targetMouseLookState. Any non-null
        /// total override forces Controlled, which also blocks look input in LateUpdate.
        /// </summary>
        void UpdateMouseLookState()
        {
            if(FocusOnMVP())
            {
                SetMouseLookState(MouseLookState.Controlled);
                return;
            }
            if(myCharacter.IsPaused())
            {
                SetMouseLookState(MouseLookState.Controlled);
                return;
            }
            if(myCharacter.myVehicle != null)
            {
                SetMouseLookState(myCharacter.myVehicle.targetMouseLookState);
                return;
            }
            if(TOTALOVERRIDEPOINT != null)
            {
                SetMouseLookState(MouseLookState.Controlled);
                return;
            }
            SetMouseLookState(MouseLookState.UserControlled);
        }

        bool FocusOnMVP()
        {
            return false;
        }

        /// <summary>
        /// Runs before LateUpdate and chooses the override points for this frame. When the state is
        /// Controlled, the camera-zone branch is skipped because of the else-if chain, so a total
        /// override taken from a zone stays in place until the zone-exit check below clears it.
        /// </summary>
        public void Update()
        {
            if(cameraZone != null)
            {
                // The zone is dropped only when neither the character nor the vehicle it sits in
                // is still inside.
                if (!cameraZone.ContainsCharacter(myCharacter))
                {
                    // if character is exiting our car while they're still in the zone
                    if (myCharacter.myVehicle == null || !cameraZone.ContainsVehicle(myCharacter.myVehicle))
                    {
                        // The total override is cleared only when it was this zone's own override,
                        // so an override from elsewhere survives leaving the zone.
                        if (TOTALOVERRIDEPOINT == cameraZone.TotalOverride) TOTALOVERRIDEPOINT = null;
                        SetCameraZone(null);
                    }
                }
            }

            UpdateMouseLookState();
            // Cleared each frame, so the centring requested by a vehicle, a zone or
            // ForceUseThirdPersonOverridePoint lasts only as long as it keeps being set.
            centerThirdPersonCam = false;

            // Pause recorded wasPaused; on the first unpaused frame the total override is dropped
            // so normal camera handling resumes.
            if (wasPaused && !myCharacter.IsPaused())
            {
                TOTALOVERRIDEPOINT = null;
                wasPaused = false;
            }

            if(mouseLookState == MouseLookState.Controlled)
            {
                if(FocusOnMVP())
                {
                    Debug.Log("FOCUSING");
                    thirdPersonYOVERRIDEPoint = MVP.mLook.thirdPersonYRotater;
                }
                else if(myCharacter.IsPaused())
                {
                    // wasPaused is only recorded when the character is not ragdolling, so leaving
                    // a pause during a ragdoll keeps the total override.
                    if (myCharacter.ragdoll.GetRagdollState () == Ragdoll.RagdollState.NONE)
                    {
                        wasPaused = true;
                    }
                }
                else if(myCharacter.myVehicle != null)
                {
                    centerThirdPersonCam = myCharacter.myVehicle.centerThirdPersonCamera;
                    thirdPersonYOVERRIDEPoint = myCharacter.myVehicle.OVERRIDEthirdPersonYPoint;
                    TOTALOVERRIDEPOINT = myCharacter.myVehicle.OVERRIDEALL;
                }
            }
            else if(cameraZone != null)
            {
                thirdPersonYOVERRIDEPoint = cameraZone.ThirdPersonYOverride;
                // move the override point with the character when moving through the zone
                if (thirdPersonYOVERRIDEPoint != null)
                {
                    // With a path, the override point is projected onto the zone's line nearest to
                    // the character, so the camera slides along the path; without one it stays
                    // where it is.
                    thirdPersonYOVERRIDEPoint.position = cameraZone.HasPath() ? cameraZone.GetClosestPointOnFiniteLine(myCharacter.transform.position) : thirdPersonYOVERRIDEPoint.position;
                }
                TOTALOVERRIDEPOINT = cameraZone.TotalOverride;
                centerThirdPersonCam = cameraZone.CenterThirdPersonCam;
            }
            else if(myCharacter.myVehicle != null)
            {
                centerThirdPersonCam = myCharacter.myVehicle.centerThirdPersonCamera;
                thirdPersonYOVERRIDEPoint = myCharacter.myVehicle.OVERRIDEthirdPersonYPoint;
                TOTALOVERRIDEPOINT = myCharacter.myVehicle.OVERRIDEALL;
            }
            else if(myCharacter.crowdControl.IsCCed())
            {
                thirdPersonYOVERRIDEPoint = myCharacter.crowdControl.GetThirdPersonCamPoint();
                TOTALOVERRIDEPOINT = null;
            }
            else if(myCharacter.myCharacter == null && myCharacter.GetInteractables().Count <= 0 && !myCharacter.dead)
            {
                thirdPersonYOVERRIDEPoint = null;
                TOTALOVERRIDEPOINT = null;
            }

            // Vehicle zoom shifts the default point along local Z. Without a vehicle the offset is
            // zero, so the default point returns to its cached position.
            vehicleZoomDistance.Set(0, 0, myCharacter.myVehicle ? myCharacter.myVehicle.AddedZoomDistance : 0);
            thirdPersonDefaultPoint.localPosition = thirdPersonDefaultPos + vehicleZoomDistance;
        }

        public float GetVehicleZoomDistance()
        {
            // Returned as a magnitude, so an AddedZoomDistance of -2 reports 2.
            return vehicleZoomDistance.magnitude;
        }

        /// <summary>
        /// Copies the view direction between rigs on a mode switch. Entering third person takes yaw
        /// from the character body and pitch from the first-person target; entering first person
        /// goes the other way through RotateForFirstPerson.
        /// </summary>
        public void OnCameraModeChanged(Cameras.Mode mode)
        {
            if(mode == Cameras.Mode.ThirdPerson)
            {
                thirdPersonYRotater.transform.localRotation = Quaternion.Euler(0, myCharacter.transform.localEulerAngles.y, 0);
                thirdPersonXRotater.transform.localRotation = Quaternion.Euler(firstPersonCamTARGET.localEulerAngles.x, 0, 0);
            }
            else if(mode == Cameras.Mode.FirstPerson)
            {
                RotateForFirstPerson();
            }
        }

        /// <summary>
        /// Only the local, non-bot owner reads input. The third-person rig is rotated and
        /// positioned even in first person, so it already matches when the mode switches. Clamping
        /// follows rotation, so a large delta cannot push pitch past the limits for even a frame.
        /// </summary>
        public void LateUpdate()
        {
            if (myCharacter.phoView.IsMine && !myCharacter.IsBot())
            {
                if (mouseLookState == MouseLookState.UserControlled)
                {
                    ReceiveInput();
                }
                else
                {
                    ResetInput();
                }

                if (myCharacter.cameras.GetMode() == Cameras.Mode.FirstPerson)
                {
                    RotateFPSCam();
                    ClampRotationAroundXAxis(firstPersonCamTARGET);
                    UpdateFPSCamPos();
                    // Keeps the third-person target at its parent's origin while first person is
                    // active.
                    thirdPersonCamTARGET.LocalReset();
                }

                RotateThirdPSCam();
                if (!FocusOnMVP())
                {
                    ClampRotationAroundXAxis(thirdPersonXRotater);
                }
                UpdateThirdPSCamPos();

                if (myCharacter.cameras.GetMode() == Cameras.Mode.ThirdPerson && !FocusOnMVP())
                {
                    MoveThirdPersonCamera();
                }
            }
            else
            {
                UpdateThirdPSCamPos();

                // A lerp factor of deltaTime*4 eases remote rigs toward the last network rotation
                // instead of jumping at the send rate; at 60 fps each frame covers about 6.7
                // percent of the remaining gap.
                thirdPersonYRotater.transform.rotation = Quaternion.Lerp(thirdPersonYRotater.transform.rotation, receivedNetworkYRot, Time.deltaTime * 4);
                thirdPersonXRotater.transform.localRotation = Quaternion.Lerp(thirdPersonXRotater.transform.localRotation, receivedNetworkXRot, Time.deltaTime * 4);

                // Remote copies move their third-person camera only while holding another
                // character.
                if (myCharacter.characterImHolding != null)
                {
                    MoveThirdPersonCamera();
                }
            }
        }

        /// <summary>
        /// Turns the body and the first-person target to match the third-person yaw and pitch, then
        /// applies the same rotate, clamp and position steps that LateUpdate uses in first person.
        /// </summary>
        public void RotateForFirstPerson()
        {
            myCharacter.transform.localRotation = Quaternion.Euler(0, thirdPersonYRotater.transform.localEulerAngles.y, 0);
            firstPersonCamTARGET.transform.localRotation = Quaternion.Euler(thirdPersonXRotater.localEulerAngles.x, 0, 0);

            // First person camera moves the player rotater
            RotateFPSCam();
            ClampRotationAroundXAxis(firstPersonCamTARGET);
            UpdateFPSCamPos();
        }

        /// <summary>
        /// Sets absolute local angles on both pivots, overwriting whatever rotation input has built
        /// up.
        /// </summary>
        public void SetXYRotation(float x, float y)
        {
            thirdPersonXRotater.localEulerAngles = new Vector3(x, 0f, 0f);
            thirdPersonYRotater.localEulerAngles = new Vector3(0f, y, 0f);
        }

        public bool AllowInput
        {
            get { return allowInput; }
            set { allowInput = value; }
        }

        /// <summary>
        /// Look input is allowed with an empty hand, or when the held item permits it.
        /// </summary>
        bool ItemAllowsInput()
        {
            return myCharacter.inventory.curItem == null || myCharacter.inventory.curItem.AllowCharacterMouseLook;
        }

        /// <summary>
        /// Looks up the sensitivity for the active control type; any other type keeps a multiplier
        /// of 1. The result is a per-frame delta: lookHorizontal 1 at deltaTime 0.016 with
        /// sensitivity 2 and the default 100 gives 1×0.016×2×100 = 3.2 degrees of yaw.
        /// </summary>
        void ReceiveInput()
        {
            if (!allowInput || !ItemAllowsInput())
            {
                ResetInput();
                return;
            }

            float increase = 1;
            Controls.Type controlType = myCharacter.controls.GetControlType();
            if (controlType == Controls.Type.Keyboard)
            {
                increase = myCharacter.GetLinkedSaveData().keyboardControls.mouseSensitivity;
            }
            else if (controlType == Controls.Type.Joystick)
            {
                increase = myCharacter.GetLinkedSaveData().gamepadControls.mouseSensitivity;
            }
            else if (controlType == Controls.Type.MOBILE)
            {
                increase = myCharacter.GetLinkedSaveData().MobileControls.LookSensitivity;
            }

            yRot = myCharacter.controls.lookHorizontal * Time.deltaTime * increase * mouseDefaultIncrease;

            xRot = myCharacter.controls.lookVertical * Time.deltaTime * increase * mouseDefaultIncrease;

            // Only this frame's pitch delta is clamped here; the accumulated pitch is limited
            // later by ClampRotationAroundXAxis.
            xRot = Mathf.Clamp(xRot, -90, 90);
        }

        void ResetInput()
        {
            yRot = 0;
            xRot = 0;
        }

        public float GetYRot()
        {
            return yRot;
        }

        void RotateThirdPSCam()
        {
            if(!FocusOnMVP())
            {
                // Yaw and pitch are applied in world space on separate pivots. Vertical input is
                // negated, so positive look input tilts the view upward.
                thirdPersonYRotater.rotation *= Quaternion.Euler(0, yRot, 0);
                thirdPersonXRotater.rotation *= Quaternion.Euler(-xRot, 0, 0);
            }
            else
            {
                if (MVP.phoView.IsMine)
                {
                    thirdPersonYRotater.transform.rotation = MVP.mLook.thirdPersonYRotater.transform.rotation;
                    thirdPersonXRotater.transform.rotation = MVP.mLook.thirdPersonXRotater.transform.rotation;
                }
                else
                {
                    thirdPersonYRotater.transform.rotation = MVP.mLook.thirdPersonYRotater.transform.rotation;
                    thirdPersonXRotater.transform.rotation = MVP.mLook.thirdPersonXRotater.transform.rotation;
                }
            }
        }

        /// <summary>
        /// In first person, yaw turns the character body itself. The camera parent copies only the
        /// body's Y angle, so body tilt does not leak into the view. Pitch goes on the target
        /// alone.
        /// </summary>
        void RotateFPSCam()
        {
            // Allow camera to rotate fully in first person
            if (mouseLookState == MouseLookState.UserControlled)
            {
                myCharacter.transform.rotation *= Quaternion.Euler(0, yRot, 0);
                firstPersonCamParent.rotation = myCharacter.transform.rotation;
                firstPersonCamParent.localEulerAngles = new Vector3(0, firstPersonCamParent.localEulerAngles.y, 0);
                firstPersonCamTARGET.localRotation *= Quaternion.Euler(-xRot, 0, 0);
            }
        }

        /// <summary>
        /// A total override wins outright. Otherwise a ray from the chest (or the ragdoll root, or
        /// the yaw pivot when an override point is active or the character is climbing) toward
        /// raycastEnd pulls the camera in front of the first obstacle. When nothing is hit,
        /// targetPos stays at zero, which is the parent's origin.
        /// </summary>
        void MoveThirdPersonCamera()
        {
            if(TOTALOVERRIDEPOINT != null)
            {
                thirdPersonCamTARGET.position = TOTALOVERRIDEPOINT.position;
                thirdPersonCamTARGET.rotation = TOTALOVERRIDEPOINT.rotation;
                return;
            }

            if (myCharacter.cameras.GetMode() == Cameras.Mode.ThirdPerson)
            {
                // In a party, each frame only the player whose playerId equals frameCount modulo
                // party size casts the ray. With 3 players on frame 10, only player 1 casts.
                // Throttled players keep their previous targetPos.
                int partySize = PartyManager.instance ? PartyManager.PartySize : 1;
                int toThrottle = Time.frameCount % partySize;

                bool partyThrottle = PartyManager.instance && partySize > 1;
                if (!partyThrottle || toThrottle == myCharacter.playerId)
                {
                    targetPos = Vector3.zero;

                    if(thirdPersonYOVERRIDEPoint == null && myCharacter.movement.GetMovementState() != Movement.MovementState.Climbing)
                    {
                        raycastHelper.raycastStart.position = myCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.Ragdolling ? myCharacter.bodyParts.ragdollRoot.position : myCharacter.animController.GetBone(HumanBodyBones.Chest).position;
                    }
                    else
                    {
                        raycastHelper.raycastStart.position = thirdPersonYRotater.transform.position;
                    }
                    raycastHelper.rayDir = (raycastHelper.raycastEnd.position - raycastHelper.raycastStart.position).normalized;
                    // The ray extends 0.3 beyond the end point, so geometry just behind the camera
                    // still counts as a hit.
                    raycastHelper.rayDist = Vector3.Distance(raycastHelper.raycastStart.position, raycastHelper.raycastEnd.position) + 0.3f;

                    RaycastHit hit;
                    if (Physics.Raycast(raycastHelper.raycastStart.position, raycastHelper.rayDir, out hit, raycastHelper.rayDist, camLayer))
                    {
                        // The hit is stored as a fraction of the ray, and the camera sits 0.05 of
                        // the ray nearer the start. A hit at 2.15 on a 4.3 ray gives 0.5, placing
                        // the camera at 0.45 of the way.
                        distance = hit.distance / raycastHelper.rayDist;
                        targetPos = thirdPersonCamTARGET.transform.parent.InverseTransformPoint(Vector3.Lerp(raycastHelper.raycastStart.position, raycastHelper.raycastEnd.position, distance - 0.05f));
                    }
                }

                
                if (centerThirdPersonCam)
                {
                    // Cancels the X rotator's sideways offset, so the camera sits directly behind
                    // the pivot.
                    targetPos.Set(-thirdPersonXRotater.localPosition.x, targetPos.y, targetPos.z);
                }

                if (distance < prevDistance && !partyThrottle)
                {
                    thirdPersonCamTARGET.localPosition = targetPos;
                }
                else
                {
                    thirdPersonCamTARGET.localPosition = Vector3.Lerp(thirdPersonCamTARGET.localPosition, targetPos, 1f);
                }

                prevDistance = distance;
            }
        }

        /// <summary>
        /// Repositions the first-person parent only when bobbing is enabled; otherwise it stays
        /// where it was.
        /// </summary>
        public void UpdateFPSCamPos()
        {
            if (firstPersonBob)
            {
                firstPersonCamParent.position = GetFPSCamPos();
            }
        }

        /// <summary>
        /// GetFPS stores the eye position in pos before FirstPersonRaycast reads it, so the two
        /// calls must run in this order.
        /// </summary>
        Vector3 GetFPSCamPos()
        {
            pos = GetFPS();
            firstPersonCamTARGET.localPosition = new Vector3(0, 0, FirstPersonRaycast());

            return pos;
        }

        /// <summary>
        /// fpsLerp blends standing toward crawling points, and posLerp blends the fixed points
        /// toward the model's camera points while the body is kinematic or ragdolled. Both change
        /// by 4 per second, so a full switch takes 0.25 s.
        /// </summary>
        Vector3 GetFPS()
        {
            if (myCharacter.stance.GetCurrentStance() == Stance.StanceState.Crawling)
            {
                fpsLerp = Mathf.Clamp(fpsLerp + Time.deltaTime * 4, 0, 1);
            }
            else
            {
                fpsLerp = Mathf.Clamp(fpsLerp - Time.deltaTime * 4, 0, 1);
            }

            if (myCharacter.GetRigidbody().isKinematic || myCharacter.ragdoll.GetRagdollState() != Ragdoll.RagdollState.NONE)
            {
                posLerp = Mathf.Clamp(posLerp + Time.deltaTime * 4, 0, 1);
            }
            else
            {
                posLerp = Mathf.Clamp(posLerp - Time.deltaTime * 4, 0, 1);
            }

            return Vector3.Lerp(Vector3.Lerp(noBobTransforms.noBobStand.position, noBobTransforms.noBobProne.position, fpsLerp), Vector3.Lerp(fpsCameraPosCenter.position, fpsCameraPosCenter2.position, fpsLerp), posLerp);
        }

        /// <summary>
        /// Returns the forward offset of the first-person target. In a vehicle it is the full
        /// distance to the camera target. In first person the distance eases outward but drops at
        /// once when the ray hits closer, keeping a 0.04 gap from the surface. In other modes it is
        /// zero.
        /// </summary>
        float FirstPersonRaycast()
        {
            if (myCharacter.myVehicle)
            {
                return Vector3.Distance(pos, cameraPosTarget.position);
            }

            if (myCharacter.cameras.GetMode() == Cameras.Mode.FirstPerson)
            {
                distance = Mathf.Lerp(distance, Vector3.Distance(pos, cameraPosTarget.position), Time.deltaTime * 4);
                RaycastHit hit;
                float dist = Vector3.Distance(pos, cameraPosTarget.position) + 0.04f;
                if (Physics.Raycast(pos, myCharacter.cameras.GetForwardVector(), out hit, dist, fpsCamLayer))
                {
                    if ((hit.distance - 0.04f) < distance)
                    {
                        distance = hit.distance - 0.04f;
                    }
                }

                return distance;
            }

            return 0.0f;
        }

        /// <summary>
        /// Does nothing while a total override is active. With a Y override point, the pivot
        /// follows that point, snapping only in a vehicle that disables LerpToOverride. Without
        /// one, the pivot follows the stance-blended target, with its height taken from the
        /// character plus the scaled local offset, and the ragdoll drop added.
        /// </summary>
        void UpdateThirdPSCamPos()
        {
            if (TOTALOVERRIDEPOINT == null)
            {
                if (thirdPersonYOVERRIDEPoint != null)
                {
                    if (myCharacter.myVehicle != null && !myCharacter.myVehicle.LerpToOverride)
                    {
                        thirdPersonYRotater.position = thirdPersonYOVERRIDEPoint.position;
                    }
                    else
                    {
                        thirdPersonYRotater.position = Vector3.Lerp(thirdPersonYRotater.position, thirdPersonYOVERRIDEPoint.position, Time.deltaTime * 4);
                    }

                    if (FocusOnMVP())
                    {
                        Debug.Log("Mouse focusing on the mvp.");
                        float change = Time.deltaTime * 4;
                        // On the first focus frame, change is 1, so the pivot, the rotator and the
                        // default point all jump to the target's values at once; later frames ease
                        // in at deltaTime*4.
                        if (firstFocusFrame)
                        {
                            change = 1;
                            firstFocusFrame = false;
                            thirdPersonYRotater.position = thirdPersonYOVERRIDEPoint.position;
                            
                        }
                        thirdPersonXRotater.transform.localPosition = Vector3.Lerp(thirdPersonXRotater.transform.localPosition, MVP.mLook.thirdPersonXRotater.transform.localPosition, change);
                        thirdPersonDefaultPoint.transform.localPosition = Vector3.Lerp(thirdPersonDefaultPoint.transform.localPosition, MVP.mLook.thirdPersonDefaultPoint.localPosition, change);

                    }
                }
                else
                {
                    thirdPersonCamPosTarget.position = GetTPSTargetPosition();
                    if (resetRagdollTimer)
                    {
                        tpsYTimer = 0;
                        resetRagdollTimer = false;
                    }
                    resetNormalTimer = true;

                    // The local height is multiplied by the character's X scale, so uniformly
                    // scaled characters get a matching camera height.
                    targetTPS_Y = myCharacter.transform.position.y + thirdPersonCamPosTarget.localPosition.y * myCharacter.transform.localScale.x;
                    thirdPersonYRotater.position = thirdPersonCamPosTarget.position.RemoveY(GetTPS_Y()) + GetRagdolledYOffset();
                    ragdollOffsetTimer = Mathf.Clamp(ragdollOffsetTimer, 0, 1);
                }
            }

        }

        /// <summary>
        /// Eases a downward offset of ragdollYoffset in while ragdolling and out otherwise, at 5
        /// per second, so a full transition takes 0.2 s.
        /// </summary>
        Vector3 GetRagdolledYOffset()
        {
            ragdolledYOffsetLerp += Time.deltaTime * (myCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.Ragdolling ? 1 : -1) * 5;
            ragdolledYOffsetLerp = Mathf.Clamp(ragdolledYOffsetLerp, 0, 1);
            return (Vector3.Lerp(Vector3.zero, Vector3.up * ragdollYoffset, ragdolledYOffsetLerp));
        }

        /// <summary>
        /// With the timer fixed at 1, the lerp returns targetTPS_Y exactly.
        /// </summary>
        float GetTPS_Y()
        {
            tpsYTimer = 1;
            return Mathf.Lerp(thirdPersonYRotater.position.y, targetTPS_Y, tpsYTimer);
        }

        public void ResetTPSYTimer()
        {
            tpsYTimer = 0;
        }

        public void SetTPSYTarget(Transform target)
        {
        }

        /// <summary>
        /// stanceTimer moves toward 1 at 2 per second while the target stance is not standing and
        /// the character is grounded, and back toward 0 otherwise, blending the stand and prone
        /// points over 0.5 s.
        /// </summary>
        Vector3 GetTPSTargetPosition()
        {
            if (myCharacter.stance.GetTargetStance() == Stance.StanceState.Standing || !myCharacter.movement.IsGrounded())
            {
                stanceTimer -= Time.deltaTime * 2;
            }
            else
            {
                stanceTimer += Time.deltaTime * 2;
            }

            stanceTimer = Mathf.Clamp(stanceTimer, 0, 1);

            return Vector3.Lerp(tpsStandTarget.position, tpsProneTarget.position, stanceTimer);
        }

        /// <summary>
        /// Reparents the third-person position target, so it follows the character or the ragdoll
        /// root depending on which method was called last.
        /// </summary>
        public void SetThirdPersonCameraToCharacter()
        {
            thirdPersonCamPosTarget.parent = myCharacter.transform;

        }

        public void SetThirdPersonCameraToRagdoll()
        {
            thirdPersonCamPosTarget.parent = myCharacter.bodyParts.ragdollRoot.transform;
        }

        /// <summary>
        /// Dividing by w rescales the quaternion so that, for a pure X rotation, q.x equals
        /// tan(angle/2); atan recovers the angle, which is clamped and converted back. For example,
        /// a 120° pitch gives q.x/w = 0.866/0.5 ≈ 1.732, atan gives 60°, so the angle is 120°,
        /// clamped to 90°, and q.x becomes tan 45° = 1.
        /// </summary>
        void ClampRotationAroundXAxis(Transform toClamp)
        {
            Quaternion q = toClamp.localRotation;

            q.x /= q.w;
            q.y /= q.w;
            q.z /= q.w;
            q.w = 1.0f;

            float angleX = 2.0f * Mathf.Rad2Deg * Mathf.Atan(q.x);

            angleX = Mathf.Clamp(angleX, MinimumX, MaximumX);

            q.x = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleX);

            // head z and y axis 0 rotation when in 3rd person
            if (myCharacter.cameras.GetMode() == Cameras.Mode.ThirdPerson)
            {
                Vector3 eulerRot = q.eulerAngles;
                eulerRot.y = 0;
                eulerRot.z = 0;
                q.eulerAngles = eulerRot;
            }

            toClamp.localRotation = q;
        }

        public Transform GetFPSTarget()
        {
            return firstPersonCamTARGET;
        }

        public Transform GetThirsPersonTarget()
        {
            return thirdPersonCamTARGET;
        }

        public float GetSensitivity()
        {
            return mouseDefaultIncrease;
        }

        public Transform GetThirdPersonDefaultPoint()
        {
            return thirdPersonDefaultPoint;
        }

        public Transform GetFPSCamPosCenter()
        {
            return fpsCameraPosCenter;
        }

        /// <summary>
        /// An id of -1 means there is no character to focus on.
        /// </summary>
        public void OnEndGame(int characterId)
        {
            if(characterId == -1)
            {
                return;
            }

            Character mvp = PhotonView.Find(characterId).GetComponent<Character>();

            myCharacter.StartCoroutine(SetMVPSoon(mvp));
        }

        /// <summary>
        /// Waits two seconds before assigning the focus target and re-arming the snap on the first
        /// focus frame.
        /// </summary>
        IEnumerator SetMVPSoon(Character mvp)
        {
            yield return new WaitForSeconds(2);
            firstFocusFrame = true;
            this.mvp = mvp;
        }

        /// <summary>
        /// The write and read order must match: the yaw pivot's world rotation is sent first, then
        /// the pitch pivot's local rotation.
        /// </summary>
        public void PhotonUpdate(PhotonStream stream)
        {
            if (stream.IsWriting)
            {
                stream.SendNext(thirdPersonYRotater.transform.rotation);
                stream.SendNext(thirdPersonXRotater.transform.localRotation);
            }
            else if (stream.IsReading)
            {
                
                receivedNetworkYRot = (Quaternion)stream.ReceiveNext();
                receivedNetworkXRot = (Quaternion)stream.ReceiveNext();
            }
        }

        /// <summary>
        /// A non-null point switches the state to Controlled on the next Update, which blocks look
        /// input until the point is cleared.
        /// </summary>
        public void ForceOverridePoint(Transform forced)
        {
            TOTALOVERRIDEPOINT = forced;
        }

        /// <summary>
        /// Update may replace this override point, and it resets the centring flag each frame, so
        /// both stay in effect only until the next Update unless they are set again.
        /// </summary>
        public void ForceUseThirdPersonOverridePoint(Transform overridePoint)
        {
            thirdPersonYOVERRIDEPoint = overridePoint;
            centerThirdPersonCam = true;
        }

        public CameraZone CameraZone { get => cameraZone; }

        /// <summary>
        /// Update clears the zone again once neither the character nor its vehicle is inside it.
        /// </summary>
        public void SetCameraZone(CameraZone cameraZone)
        {
            this.cameraZone = cameraZone;
        }
    }
}
