/*
 * Turns an air vent into a vehicle that carries a character to its paired exit vent. The Vehicle
 * base drives Enter, Update and Exit hooks for the entering, controlling, exiting and none states.
 * Entering turns the character and shrinks it. Controlling moves it at once to the exit vent's
 * seat and waits a short time. Exiting blows the cover off the exit vent and slides the character
 * out while restoring its scale. The last steps score points and push the ragdoll out along the
 * exit vent's up axis. Several fields are read from the exit vent rather than from this one.
 */
using Homebrew;
using UnityEngine;
namespace WELVEREN
{
    public class AirVent : Vehicle
    {
        #region points
        /// <summary>
        /// Set true by ScorePoints on every finished trip; nothing in this class reads it.
        /// </summary>
        [Foldout("Point Party", false)]
        public bool usedPoints;
        [Foldout("Point Party", false)]
        private string pointMessage = "Air Vent Traveler";
        [Foldout("Point Party", false)]
        private int points = 25;
        #endregion
        [Foldout("Air Vent Properties", false)]
        public AirVent exitAirVent;
        [Foldout("Air Vent Properties", false)]
        public AirVentCover airVentCover;
        [Foldout("Air Vent Properties", false)]
        public float waitToPopOutTime = 0.5f;
        /// <summary>
        /// Read from the exit vent, not this one: EnterControllingState passes exitAirVent's x and
        /// y values to mLook.SetXYRotation when a character arrives.
        /// </summary>
        [Foldout("Air Vent Properties", false)]
        [SerializeField]
        protected float xCamRotationOnExit = 30;
        [Foldout("Air Vent Properties", false)]
        [SerializeField]
        [Tooltip("This is a world space value where when origin is living room, 0 points towards the front of the house, 180 towards the back, 90 towards the garage, -90 towards the stairs")]
        protected float yCamRotationOnExit;
        /// <summary>
        /// Length in seconds of the exiting slide, and also the delay before
        /// ExitExitingStateCondition returns true.
        /// </summary>
        public float exitTransitionTime = 0.15f;
        /// <summary>
        /// Absolute Time.time at which the controlling state may end, set on arrival.
        /// </summary>
        private float exitControllingTime;
        /// <summary>
        /// Captured in Start as the vent's own rotation; the character's yaw lerps toward its y
        /// angle while entering.
        /// </summary>
        public Quaternion targetAngle;
        [Foldout("Air Vent Properties", false)]
        public Vector3 transformScale;
        [Foldout("Air Vent Properties", false)]
        public Transform exitSeat;
        [Foldout("Air Vent Properties", false)]
        public Room room;
        /// <summary>
        /// Reset on entry and advanced each controlling frame; nothing in this class reads it.
        /// </summary>
        private float ventTimer;
        private string ventAmbi = "Vent_Ambience";
        private string ventIn = "Vent_In";
        private string ventOut = "Vent_Out";
        protected float enterExitStateTime;
        private float exitCompleteTime;
        private Vector3 currentAngle;
        /// <summary>
        /// Ambience plays only when a GameMode instance exists. This vent's colliders start off,
        /// and BlowOpenVent turns them on once the cover is removed.
        /// </summary>
        protected override void Start()
        {
            if (GameMode.instance != null)
            {
                PlaySound(ventAmbi, false, null);
            }
            base.Start();
            targetAngle = transform.rotation;
            colliders.Deactivate();
        }
        /// <summary>
        /// Returns false when there is no exit vent, when the exit vent's room is disabled, when
        /// the detector is a Daddy character, or while this vent still has a cover. Otherwise the
        /// base class decides.
        /// </summary>
        public override bool IsDetectableByCharacter(Character detector)
        {
            if (exitAirVent == null) { return false; }
            if (exitAirVent.room && exitAirVent.room.GetRoomState() == Room.RoomState.Disabled)
            {
                return false;
            }
            if (detector.characterType == CharacterType.Daddy)
            {
                return false;
            }
            if (airVentCover)
            {
                return false;
            }
            return base.IsDetectableByCharacter(detector);
        }
        protected override void InitializeDetectedMessages()
        {
            SetDetectedMessages(new string[]
            {
                "Enter"
            });
            SetDetectedControls(new GameControlSprite.Control[]
            {
                GameControlSprite.Control.Interact
            });
        }
        protected override void InitializeVehicleControls()
        {
            // Empty arrays, so no prompts or controls are shown while inside the vent.
            vehicleMessages = new string[0];
            vehicleControls = new GameControlSprite.Control[0];
        }
        protected override void EnterEnteringState()
        {
            base.EnterEnteringState();
            PlaySound(ventIn, false, null);
            ventTimer = 0;
            // Stores the starting yaw so the entering lerp turns from it toward targetAngle.
            currentAngle = myCharacter.transform.eulerAngles;
        }
        protected override void UpdateEnteringState()
        {
            base.UpdateEnteringState();

            // t is the elapsed time over enterTransitionTime, and LerpAngle clamps it to 0..1. For
            // example, with 0.5 s, 0.25 s in gives t = 0.5, halfway to the target yaw and scale.
            // The x and z angles are zeroed.
            myCharacter.transform.eulerAngles = new Vector3(0, Mathf.LerpAngle(currentAngle.y, targetAngle.eulerAngles.y, (Time.time - enterEnteredStateTime) / enterTransitionTime));
            myCharacter.transform.localScale = Vector3.Lerp(Vector3.one, transformScale, (Time.time - enterEnteredStateTime) / enterTransitionTime);
        }
        protected override void EnterControllingState()
        {
            base.EnterControllingState();
            // The character and the ragdoll's puppetMaster are both placed on the exit vent's seat
            // at once.
            myCharacter.mLook.SetXYRotation(exitAirVent.xCamRotationOnExit, exitAirVent.yCamRotationOnExit);
            myCharacter.transform.position = exitAirVent.seat.transform.position;
            myCharacter.ragdoll.puppetMaster.transform.position = exitAirVent.seat.transform.position;
            // The exit sound is played on the exit vent's object, not this one.
            PlaySound(ventOut, false, exitAirVent.gameObject);

            // For example, with waitToPopOutTime 0.5 the character stays in the exit vent for 0.5
            // s before ExitControllingStateCondition lets the exit start.
            exitControllingTime = Time.time + waitToPopOutTime;
        }
        protected override void UpdateControllingState()
        {
            ventTimer += Time.deltaTime;
        }
        protected override void ExitControllingState()
        {
            // Runs on the exit vent before the base exit. It passes the character's ragdoll
            // colliders so the flying cover ignores them.
            exitAirVent.BlowOpenVent(myCharacter.ragdoll.ragdollColliders);
            base.ExitControllingState();
        }
        protected override bool ExitControllingStateCondition()
        {
            return Time.time >= exitControllingTime;
        }
        protected override void EnterExitingState()
        {
            base.EnterExitingState();
            // Both times are absolute. The condition time marks the end of the slide, and the
            // start time drives the lerps in UpdateExitingState.
            exitCompleteTime = Time.time + exitTransitionTime;
            enterExitStateTime = Time.time;
        }
        protected override void UpdateExitingState()
        {
            myCharacter.animController.transform.localPosition = Vector3.zero;
            // Scale and pose lerp from the exit vent's seat to its exitSeat over
            // exitTransitionTime. For example, at 0.075 s of 0.15 s the character is halfway and
            // at the midpoint scale.
            myCharacter.transform.localScale = Vector3.Lerp(transformScale, Vector3.one, (Time.time - enterExitStateTime) / exitTransitionTime);
            myCharacter.transform.position = Vector3.Lerp(exitAirVent.seat.transform.position, exitAirVent.exitSeat.transform.position, (Time.time - enterExitStateTime) / exitTransitionTime);
            myCharacter.transform.rotation = Quaternion.Lerp(exitAirVent.seat.transform.rotation, exitAirVent.exitSeat.transform.rotation, (Time.time - enterExitStateTime) / exitTransitionTime);
        }

        protected override void ExitExitingState()
        {
            // Points are awarded on every completed trip, before the base exit runs.
            ScorePoints();
            base.ExitExitingState();
            myCharacter.transform.localScale = Vector3.one;
        }
        private void ScorePoints()
        {
            usedPoints = true;
            GameMode.ScorePointPartyPoints(myCharacter,
            points, pointMessage);
        }
        protected override bool ExitExitingStateCondition()
        {
            if (Time.time >= exitCompleteTime)
            {
                return true;
            }
            return false;
        }
        protected override void EnterNoneState()
        {
            // The scale is reset only if a character is still assigned. The ragdoll push uses
            // lastCharacter, at 0.25 with force 5 along the exit vent's up axis.
            if (myCharacter)
            {
                myCharacter.transform.localScale = Vector3.one;
            }
            base.EnterNoneState();


            lastCharacter.ragdoll.PlayWithForce(0.25f, exitAirVent.transform.up * 5, true, false);
        }
        /// <summary>
        /// Works only once per cover: airVentCover is set to null, so later calls do nothing and
        /// IsDetectableByCharacter no longer rejects this vent for a cover. The cover ignores the
        /// character's colliders and the vent's colliders before its impulse of 5 along its forward
        /// axis. Then this vent's colliders are switched on.
        /// </summary>
        public void BlowOpenVent(Collider[] charColliders)
        {
            if (airVentCover)
            {
                airVentCover.RemoveFixedJoint();
                airVentCover.colliders.colliders.IgnoreColliders(charColliders, true);
                airVentCover.colliders.Activate();
                airVentCover.colliders.colliders.IgnoreColliders(colliders.colliders, true);
                airVentCover.GetRigidbody().AddForce(airVentCover.transform.forward * 5, ForceMode.Impulse);
                airVentCover = null;
                colliders.Activate();
            }
        }
    }
}
