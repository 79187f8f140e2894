/*
 * Drives a networked character's locomotion: it reads controls, smooths animator movement floats,
 * turns animation root motion into rigidbody velocity on the ground, adds air control while
 * airborne, detects ground with a downward sphere cast, and runs a timed climb onto a target
 * point. Two state machines are kept, a movement state and a grounded state, and every change goes
 * through SetMovementState or SetGroundedState, which run exit and entry side effects only on a
 * real change. Set must be called with the owning Character before Update, FixedUpdate or
 * LateUpdate, since all of them dereference the character. Jump input is read only for the locally
 * owned view, which spends energy and sends a "Jump" RPC to all clients with a look point and a
 * force vector. The owner also publishes its facing direction in rotationDirectionToSync, while
 * remote copies turn toward the character's network rotation direction.
 */
using System.Linq;
using UnityEngine;
using System;
using Homebrew;
using Photon.Pun;

namespace WELVEREN
{
    [System.Serializable]
    public class Movement
    {
        /// <summary>
        /// Animator float parameter names written by Animate and StopAnimation.
        /// </summary>
        public static string MOVE_X = "MoveX", MOVE_Y = "MoveY", SPEED = "Speed";
        /// <summary>
        /// Base of the jump impulse in SendJump; MultilpyJumpForce multiplies into it, so repeated
        /// calls compound.
        /// </summary>
        [SerializeField] private float jumpForce = 5;
        [SerializeField, Foldout("Debug")]
        private MovementState movementState;
        [Foldout("Debug"), SerializeField] GroundedState groundedState;
        /// <summary>
        /// Starts at 1; ModifySpeedMultiplier multiplies into it and GetSpeedMultiplier never
        /// reports less than 0.1.
        /// </summary>
        private float speedMultiplier = 1;
        [SerializeField] private LayerMask jumpLayer;
        /// <summary>
        /// Ground is accepted when the sphere cast hit distance is at most this value plus 1, so
        /// with 0.35 the limit is 1.35 from the cast origin.
        /// </summary>
        [SerializeField] private float groundCheckDis = 0.35f;
        /// <summary>
        /// Velocity added per second of full stick input while airborne; ragdoll steering scales it
        /// by 4 sideways and 6 forward.
        /// </summary>
        public float airControlSpeed = 2f;
        /// <summary>
        /// Smoothed stick vector sent to the MoveX and MoveY animator floats; when it reaches
        /// exactly zero, Animate switches to Idle.
        /// </summary>
        [SerializeField] private Vector2 moveAnimFloat = Vector2.zero;
        [SerializeField] private float moveLerpSpeed = 4;
        /// <summary>
        /// Greatest airborne hit distance above which UpdateAirHeight starts a ragdoll, provided
        /// the character is also dropping faster than 3 units per second.
        /// </summary>
        [SerializeField] private float ragdollHeight = 3;
        private float horizontalValue, verticalValue;
        /// <summary>
        /// Sound switch group passed to SoundManager.SetSwitch together with the current ground
        /// surface name.
        /// </summary>
        private string colSwitch = "Surfaces";
        private Vector3 ikControllerStartPosition;
        private Rigidbody rb;
        private Character myCharacter;
        private float walkingTime;
        private float strafingTime;
        /// <summary>
        /// Seconds a fall must last before landing reaches the fall damage calculation.
        /// </summary>
        private float RAGDOLL_FALL_TIME = 0.75f;
        private RaycastHit hit;
        [SerializeField] private float speedAdditive;
        /// <summary>
        /// Set to 0.5 by Jump and counted down in CheckIfGrounded; ground is not accepted while it
        /// is above zero, so the first half second of a jump is not read as a landing.
        /// </summary>
        public float jumpTimer;
        private float climbTimer;
        private float climbInterpolateTimer;
        private bool canClimb;
        private bool isDancing;
        public delegate void ExitClimbingState();
        /// <summary>
        /// Invoked once when the Climbing state is left, then cleared by ExitMovementCurrentState.
        /// </summary>
        public ExitClimbingState onExitClimbingState;
        private float fallTimer;
        /// <summary>
        /// Turns true once the approach interpolation finishes; from then on Move drives the local
        /// position from root motion instead.
        /// </summary>
        private bool atClimbingTarget;
        private Vector3 climbingStartPosition;
        private Quaternion climbingStartRotation;
        private Vector3 climbingTargetPosition;
        private Quaternion climbingTargetRotation;
        /// <summary>
        /// Sideways offset along the climb point's right axis; Move pins climbLocalPos.x to it on
        /// every physics step.
        /// </summary>
        private float xPoint;
        private Vector3 climbLocalPos;
        private ClimbTrigger climbTrigger;
        /// <summary>
        /// Time the last climb ended; together with preventClimbingtheSameTime it blocks
        /// re-entering the same trigger for 2 seconds.
        /// </summary>
        private float lastClimbExitTime;
        private float speedValue;
        /// <summary>
        /// Transform that RotateBody turns: the vehicle when it allows movement animation,
        /// otherwise the character itself.
        /// </summary>
        private Transform toRotate;
        private float preventClimbingtheSameTime = 2;
        private float yValue;
        private float stairHeight;
        public bool jumped;
        /// <summary>
        /// Locomotion state; InVehicle cannot be left through SetMovementState while a vehicle is
        /// still assigned.
        /// </summary>
        public enum MovementState
        {
            Idle, Walking, Running, Climbing, InVehicle
        }

        /// <summary>
        /// Vertical state: Jumping turns into Falling once vertical velocity becomes negative, and
        /// Grounded comes from the sphere cast check.
        /// </summary>
        public enum GroundedState
        {
            Grounded, Falling, Jumping
        }
        [Foldout("Point Party")]
        [SerializeField] private string climbMessage = "Climbed";
        [SerializeField, Foldout("Point Party")] private int climbPoints = 1;
        public MovementState CurrentMovementState
        {
            get { return movementState; }
        }
        public LayerMask GetJumpLayer()
        {
            return jumpLayer;
        }
        public bool IsDancing
        {
            get
            {
                return isDancing;
            }
            set
            {
                isDancing = value;
            }
        }
        /// <summary>
        /// Energy spent per jump; JumpButtonDown requires energy strictly above this value.
        /// </summary>
        public const float jumpEnergyCost = 4;
        /// <summary>
        /// Scale applied to the jump force vector before it is handed to the ragdoll.
        /// </summary>
        [SerializeField] private float ragdollJumpMultiplier = 0.06f;
        #region Start
        /// <summary>
        /// Binds this controller to its character and caches the rigidbody that Jump uses; must run
        /// before any update method.
        /// </summary>
        public void Set(Character newCharacter)
        {
            myCharacter = newCharacter;
            ikControllerStartPosition = myCharacter.iKController.transform.localPosition;
            rb = myCharacter.GetRigidbody();
        }
        #endregion

        /// <summary>
        /// Climb permission flag; SetGroundedState sets it true on entering Jumping and false on
        /// landing.
        /// </summary>
        public void SetClimb(bool set)
        {
            canClimb = set;
        }

        public bool CanClimb()
        {
            return canClimb;
        }
        /// <summary>
        /// Runs the exit work of the current movement state; only Climbing has any.
        /// </summary>
        private void ExitMovementCurrentState()
        {

            if (movementState == Movement.MovementState.Climbing)
            {
                lastClimbExitTime = Time.time;
                // Moves the character from under the climb point, where SetClimbing parented it,
                // back to the shared characters root.
                myCharacter.transform.parent = HierarchyManager.Characters;

                if (onExitClimbingState != null)
                {
                    onExitClimbingState();
                    // Cleared after the call so the callback fires only once per climb.
                    onExitClimbingState = null;
                }
                // Turns the colliders back on after the climb disabled them.
                myCharacter.colliders.Activate();
            }
        }
        /// <summary>
        /// The single entry point for movement state changes: it runs the old state's exit work and
        /// then the new state's entry work.
        /// </summary>
        private void SetMovementState(MovementState state)
        {
            // While InVehicle with a vehicle assigned, every request is ignored; Update leaves
            // InVehicle only after myVehicle has become null.
            if (myCharacter.myVehicle != null && movementState == MovementState.InVehicle)
            {
                return;
            }

            // Requests for the current state return early, so exit and entry work runs only on
            // real transitions even though Animate calls this on every physics step.
            if (movementState == state)
            {
                return;
            }

            ExitMovementCurrentState();
            movementState = state;

            switch (state)
            {
                case MovementState.Idle:
                    break;
                case MovementState.Walking:
                    break;
                case MovementState.Running:
                    break;
                // Climb entry leaves any vehicle, stops the ragdoll, switches the animator to root
                // motion, makes the body kinematic, disables colliders and forces Grounded, which
                // is what lets Update read jump input during the climb.
                case MovementState.Climbing:
                    if (myCharacter.myVehicle != null)
                    {
                        myCharacter.myVehicle.ExitVehicle(true);
                    }
                    myCharacter.ragdoll.ActiveStop();
                    myCharacter.animController.SetRootMotionTho();
                    myCharacter.SetKinematic(true);
                    myCharacter.colliders.Deactivate();
                    SetGroundedState(Movement.GroundedState.Grounded);
                    myCharacter.PlaySound(SoundEvents.BabySoundEvents.Baby_Climb.ToString());
                    break;
                case MovementState.InVehicle:
                    SetGroundedState(Movement.GroundedState.Grounded);
                    break;
            }
        }

        /// <summary>
        /// The grounded state is assigned before the fall damage check, so that check runs only on
        /// transitions into Grounded and sees the time accumulated while Falling; fallTimer is then
        /// reset for the next state.
        /// </summary>
        public void SetGroundedState(GroundedState state)
        {

            if (groundedState == state)
            {
                return;
            }
            groundedState = state;

            CheckApplyFallDamage();
            fallTimer = 0;

            switch (state)
            {
                case GroundedState.Grounded:
                    // Landing clears climb permission; entering Jumping grants it.
                    SetClimb(false);
                    if (myCharacter.characterType == CharacterType.Baby)
                    {
                        myCharacter.PlaySound(SoundEvents.BabySoundEvents.Baby_Land.ToString());
                    }
                    else if (myCharacter.characterType == CharacterType.Daddy)
                    {
                        myCharacter.PlaySound(SoundEvents.DaddySoundEvents.Daddy_Land.ToString());
                    }
                    break;
                case GroundedState.Falling:
                    airHeight = 0;
                    // Height where the fall began; the landing check subtracts the current height
                    // from it.
                    fallStartHeight = myCharacter.transform.position.y;
                    break;
                case GroundedState.Jumping:
                    SetClimb(true);
                    airHeight = 0f;
                    if (myCharacter.characterType == CharacterType.Baby)
                    {
                        myCharacter.PlaySound(SoundEvents.BabySoundEvents.Baby_Jump.ToString());
                    }
                    else if (myCharacter.characterType == CharacterType.Daddy)
                    {
                        myCharacter.PlaySound(SoundEvents.DaddySoundEvents.Daddy_Jump.ToString());
                    }
                    break;
            }
        }

        /// <summary>
        /// Evaluates fall damage on landing only: the new state must be Grounded and the fall must
        /// have lasted at least RAGDOLL_FALL_TIME. The drop is mapped linearly onto 0 to 50 over
        /// 3.5 units, so a 1.75 unit drop gives 25; Mathf.Lerp clamps its factor, so drops of 3.5
        /// or more give 50 and a net rise gives 0.
        /// </summary>
        private void CheckApplyFallDamage()
        {
            if (groundedState != GroundedState.Grounded)
            {
                return;
            }

            if (fallTimer < RAGDOLL_FALL_TIME)
            {
                return;
            }

            float minDamageValue = 0;
            float maxDamageValue = 50;
            float maxDistanceForDamage = 3.5f;

            float fallHeight = fallStartHeight - myCharacter.transform.position.y;
            float damage = Mathf.Lerp(minDamageValue, maxDamageValue, (fallHeight / maxDistanceForDamage));

        }

        /// <summary>
        /// Physics step for a living character: Animate runs first because it sets the movement
        /// state that Move branches on, then the crawl collider rotation follows.
        /// </summary>
        public void FixedUpdate()
        {
            if (!myCharacter.dead)
            {
                Animate();
                Move();

                RotateColliders();
            }
        }

        /// <summary>
        /// Turns the body after the frame's animation has run, unless the character is dead.
        /// </summary>
        public void LateUpdate()
        {
            if (!myCharacter.dead)
            {
                RotateBody();
            }
        }
        /// <summary>
        /// Per-frame vertical bookkeeping: a jump becomes a fall once the rigidbody starts moving
        /// down, and while falling, fallTimer grows for the landing damage check.
        /// </summary>
        private void HandleJump()
        {
            if (groundedState == GroundedState.Jumping)
            {
                if (myCharacter.GetRigidbody().velocity.y < 0)
                {
                    SetGroundedState(GroundedState.Falling);
                }
            }
            else if (groundedState == GroundedState.Falling)
            {
                fallTimer += Time.deltaTime;
            }
        }

        /// <summary>
        /// Starts a climb toward a fixed world position and rotation with no trigger. For the local
        /// owner the request is refused while already climbing or grounded, unless the character
        /// sits in a vehicle whose AllowClimbToExit is set; remote copies skip that gate.
        /// </summary>
        public void SetClimbing(Vector3 targetPos, Quaternion targetRot)
        {
            if (movementState == MovementState.Climbing || groundedState == GroundedState.Grounded)
            {
                if (myCharacter.phoView.IsMine)
                {
                    if (myCharacter.myVehicle == null || !myCharacter.myVehicle.AllowClimbToExit)
                    {
                        Debug.Log("here tho exiting");
                        return;
                    }
                }
            }

            if (myCharacter.myVehicle != null)
            {
                myCharacter.myVehicle.ExitVehicle(true);
            }

            atClimbingTarget = false;
            climbTimer = 0;
            climbInterpolateTimer = 0;
            climbingStartPosition = myCharacter.transform.position;
            climbingStartRotation = myCharacter.transform.rotation;
            climbingTargetPosition = targetPos;
            climbingTargetRotation = targetRot;
            // A null trigger makes Update and Move use the stored target position and rotation
            // instead of a climb point.
            climbTrigger = null;
            SetMovementState(MovementState.Climbing);
        }

        public ClimbTrigger ClimbTrigger
        {
            get
            {
                return climbTrigger;
            }
        }

        public float ClimbXPoint
        {
            get { return xPoint; }
        }
        /// <summary>
        /// Starts a climb onto a trigger's climb point at a sideways offset. The same trigger is
        /// refused within 2 seconds of the last climb exit, then the same owner gate as the other
        /// overload applies. On success it awards points and parents the character to the climb
        /// point.
        /// </summary>
        public void SetClimbing(ClimbTrigger newClimbTrigger, float newXPoint)
        {
            // For example, a climb that ended at time 10 blocks this trigger until time 12, while
            // a different trigger is accepted at once.
            if (climbTrigger == newClimbTrigger && Time.time < lastClimbExitTime + preventClimbingtheSameTime)
            {
                return;
            }
            if (movementState == MovementState.Climbing || groundedState == GroundedState.Grounded)
            {
                if (myCharacter.phoView.IsMine)
                {
                    if (myCharacter.myVehicle == null || !myCharacter.myVehicle.AllowClimbToExit)
                    {
                        Debug.Log("here tho exiting");
                        return;
                    }
                }
            }

            if (myCharacter.myVehicle != null)
            {
                myCharacter.myVehicle.ExitVehicle(true);
            }

            GameMode.ScorePointPartyPoints(myCharacter, climbPoints, climbMessage);
            Debug.Log("Climbing now");
            climbTrigger = newClimbTrigger;
            // Parenting makes the later localPosition writes in Move relative to the climb point.
            myCharacter.transform.parent = climbTrigger.climbPoint;
            xPoint = newXPoint;
            // The local climb position starts at the point itself, offset by xPoint on its local x
            // axis.
            climbLocalPos = Vector3.zero;
            climbLocalPos.x = xPoint;
            atClimbingTarget = false;
            climbTimer = 0;
            climbInterpolateTimer = 0;
            climbingStartPosition = myCharacter.transform.position;
            climbingStartRotation = myCharacter.transform.rotation;
            climbingTargetPosition = climbTrigger.climbPoint.position;
            climbingTargetRotation = climbTrigger.climbPoint.rotation;
            SetMovementState(MovementState.Climbing);
        }

        private void ClimbComplete()
        {
            SetMovementState(MovementState.Idle);
        }
        /// <summary>
        /// Frame update: out-of-map check, jump and fall bookkeeping, per-state work, and finally
        /// the animator falling flag.
        /// </summary>
        public void Update()
        {
            CheckFallOutOfMap();
            HandleJump();

            switch (movementState)
            {
                case MovementState.Climbing:

                    myCharacter.SetKinematic(true);
                    myCharacter.colliders.Deactivate();
                    if (!atClimbingTarget)
                    {
                        // The approach runs at 5 per second of animator time and the whole climb
                        // at 1.334, so at animator speed 1 the approach ends after 0.2 s and
                        // ClimbComplete returns to Idle after about 0.75 s.
                        climbInterpolateTimer += Time.deltaTime * myCharacter.animController.GetAnimatorSpeed() * 5;
                        // With a trigger, the target is recomputed every frame from the climb
                        // point plus xPoint along its right axis, so it follows a moving point;
                        // Vector3.Lerp clamps once the timer passes 1.
                        myCharacter.transform.position = Vector3.Lerp(climbingStartPosition, climbTrigger != null ? climbTrigger.climbPoint.position + (climbTrigger.climbPoint.right * xPoint) : climbingTargetPosition, climbInterpolateTimer);
                        if (climbInterpolateTimer >= 1)
                        {
                            atClimbingTarget = true;
                        }
                    }
                    climbTimer += Time.deltaTime * myCharacter.animController.GetAnimatorSpeed() * 1.334f;

                    if (climbTimer >= 1)
                    {
                        ClimbComplete();
                    }
                    // Climbing is entered as Grounded, so the owner can jump off mid-climb; Jump
                    // then returns to Idle and launches the ragdoll.
                    if (groundedState == GroundedState.Grounded && myCharacter.phoView.IsMine)
                    {
                        JumpButtonDown(myCharacter.controls.jumpButtonDown);
                    }
                    break;
                // While the vehicle exists, the body stays kinematic and the method returns before
                // the falling flag is written.
                case MovementState.InVehicle:
                    if (myCharacter.myVehicle == null)
                    {
                        // With the vehicle gone, the InVehicle guard in SetMovementState no longer
                        // applies, so the state can drop to Idle.
                        SetMovementState(MovementState.Idle);
                        break;
                    }

                    myCharacter.SetKinematic(true);
                    return;
                // Idle, Walking and Running: physics is on, the ground check runs, the owner's
                // jump input is read, and then ragdoll and vehicle transitions are applied.
                default:
                    myCharacter.SetKinematic(false);
                    CheckIfGrounded();
                    if (groundedState == GroundedState.Grounded && myCharacter.phoView.IsMine)
                    {
                        JumpButtonDown(myCharacter.controls.jumpButtonDown);
                    }
                    // A ragdoll forces Idle and returns before the falling flag is written.
                    if (myCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.Ragdolling)
                    {
                        SetMovementState(MovementState.Idle);
                        return;
                    }

                    if (myCharacter.myVehicle != null)
                    {
                        SetMovementState(MovementState.InVehicle);
                    }

                    break;
            }

            // The animator falling flag is on while ragdolling or in any state other than
            // Grounded.
            if (myCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.Ragdolling || !IsGrounded())
            {
                myCharacter.animController.SetBool(StaticStrings.FALLING, true);
            }
            else
            {
                myCharacter.animController.SetBool(StaticStrings.FALLING, false);
            }
        }
        /// <summary>
        /// Zeroes all animator movement floats; only the owner view clears isDancing.
        /// </summary>
        private void StopAnimation()
        {
            if (myCharacter.phoView.IsMine)
            {
                isDancing = false;
            }
            moveAnimFloat = Vector2.zero;
            speedValue = 0;
            myCharacter.animController.SetFloat(MOVE_X, moveAnimFloat.x);
            myCharacter.animController.SetFloat(MOVE_Y, moveAnimFloat.y);
            myCharacter.animController.SetFloat(SPEED, speedValue);

        }
        /// <summary>
        /// Runs for owner and remote copies alike: it picks Running or Walking from the run button
        /// and energy, then smooths the animator floats toward stick input. Running as a state
        /// needs energy above 0, while the run bonus in the SPEED float needs energy above 2.
        /// </summary>
        private void Animate()
        {

            // A vehicle or held item that forbids movement freezes the movement animation.
            if (!VehicleAllowsMovement() || !ItemAllowsMovement())
            {
                StopAnimation();
                return;
            }

            if (myCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.Ragdolling
                || movementState == MovementState.InVehicle && myCharacter.myVehicle != null
                && (myCharacter.myVehicle.allowMovementAnimation == false || myCharacter.myVehicle.GetVehicleState() != Vehicle.VehicleState.Controlled))
            {
                StopAnimation();
                return;
            }

            if (movementState != MovementState.Climbing)
            {
                if (myCharacter.stats.Energy > 0)
                {
                    SetMovementState(myCharacter.controls.runButton ? MovementState.Running : MovementState.Walking);
                }
                else
                {
                    SetMovementState(MovementState.Walking);
                }

                Vector2 stickMove = new Vector2(myCharacter.controls.moveHorizontal, myCharacter.controls.moveVertical);

                if (myCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.Ragdolling)
                {
                    moveAnimFloat = Vector2.Lerp(moveAnimFloat, Vector2.zero, Time.deltaTime * 4);
                    speedValue = Mathf.Lerp(speedValue, 0, Time.deltaTime * 4);
                }
                else
                {
                    // With moveLerpSpeed 4, a full axis goes from 0 to 1 in 0.25 s.
                    moveAnimFloat = Vector2.MoveTowards(moveAnimFloat, stickMove, Time.deltaTime * moveLerpSpeed);
                    // SPEED target is 0 with no stick, 1 when moving and 2 when also running with
                    // energy above 2, using a 0.05 dead zone; for example, stick magnitude 0.6
                    // with run held and energy 3 targets 2.
                    speedValue = Mathf.MoveTowards(speedValue, ((stickMove.magnitude > 0.05f ? 1f : 0f) + ((myCharacter.controls.runButton && myCharacter.stats.Energy > 2 && stickMove.magnitude > 0.05f) ? 1 : 0f)), moveLerpSpeed * myCharacter.GetCharacterDeltaTime());
                }

                myCharacter.animController.SetFloat(MOVE_X, moveAnimFloat.x);
                myCharacter.animController.SetFloat(MOVE_Y, moveAnimFloat.y);
                myCharacter.animController.SetFloat(SPEED, speedValue);

                if (myCharacter.phoView.IsMine)
                {
                    if (myCharacter.controls.danceDown)
                    {
                        isDancing = true;
                    }

                    // Any move input above 0.1 cancels dancing after a dance press is applied, so
                    // moving wins when both happen in the same step.
                    if (myCharacter.controls.GetMoveDir().magnitude > 0.1f && myCharacter.phoView.IsMine)
                    {
                        isDancing = false;
                    }

                }

                // MoveTowards lands exactly on zero, so Idle follows once the smoothed stick has
                // fully returned after release.
                if (moveAnimFloat == Vector2.zero)
                {
                    SetMovementState(MovementState.Idle);
                }

            }

        }

        /// <summary>
        /// True with no vehicle, or when the vehicle allows movement animation or is in the
        /// Controlled state.
        /// </summary>
        private bool VehicleAllowsMovement()
        {
            return myCharacter.myVehicle == null || myCharacter.myVehicle.allowMovementAnimation || myCharacter.myVehicle.GetVehicleState() == Vehicle.VehicleState.Controlled;
        }
        /// <summary>
        /// True with no held item, or when the held item allows character movement.
        /// </summary>
        private bool ItemAllowsMovement()
        {
            return myCharacter.inventory.curItem == null || myCharacter.inventory.curItem.AllowCharacterMovement;
        }
        /// <summary>
        /// On the ground, animation root motion becomes rigidbody velocity; in the air, stick input
        /// steers; while climbing, the character moves along the climb point.
        /// </summary>
        private void Move()
        {
            if (!VehicleAllowsMovement() || !ItemAllowsMovement())
            {
                // Only horizontal velocity is zeroed; vertical velocity is kept so gravity still
                // acts.
                myCharacter.Rigidbody.velocity = new Vector3(0, myCharacter.Rigidbody.velocity.y, 0);
                return;
            }

            if (movementState != MovementState.Climbing && groundedState == GroundedState.Grounded)
            {
                // Dividing the last animation delta by the fixed timestep gives velocity: a 0.02 m
                // delta over a 0.02 s step yields 1 m/s. Vertical velocity is kept from physics.
                myCharacter.GetRigidbody().velocity = new Vector3(myCharacter.animController.GetLastAnimDelta().x * (1 / Time.fixedDeltaTime), myCharacter.GetRigidbody().velocity.y, myCharacter.animController.GetLastAnimDelta().z * (1 / Time.fixedDeltaTime));

                if (myCharacter.myVehicle != null && myCharacter.myVehicle.allowMovementAnimation)
                {
                    // A vehicle that allows movement animation receives the same horizontal
                    // velocity, so it travels with the walking character.
                    myCharacter.myVehicle.GetRigidbody().velocity = new Vector3(myCharacter.animController.GetLastAnimDelta().x * (1 / Time.fixedDeltaTime), myCharacter.myVehicle.GetRigidbody().velocity.y, myCharacter.animController.GetLastAnimDelta().z * (1 / Time.fixedDeltaTime));
                }

                if (myCharacter.characterType == CharacterType.Baby)
                {
                    if (myCharacter.stance.GetCurrentStance() == Stance.StanceState.Crawling)
                    {
                        if (myCharacter.controls.runButton && myCharacter.stats.Energy > 2 && isDancing == false)
                        {
                            // A crawling Baby holding run with energy above 2 and not dancing
                            // moves 1.5 times faster horizontally.
                            myCharacter.GetRigidbody().velocity = Vector3.Scale(myCharacter.GetRigidbody().velocity, new Vector3(1.5f, 1, 1.5f));
                        }
                    }
                }
            }
            else if (movementState != MovementState.Climbing)
            {
                if (myCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.NONE)
                {
                    // Air control adds velocity along the camera's right and forward directions,
                    // flattened and normalized, scaled by stick input, airControlSpeed and frame
                    // time; it accumulates on every step.
                    myCharacter.GetRigidbody().velocity += ((myCharacter.controls.moveHorizontal * myCharacter.cameras.GetCurrentTransform().right.RemoveY().normalized)
                    * Time.deltaTime * airControlSpeed + (myCharacter.controls.moveVertical * (myCharacter.cameras.GetCurrentTransform().forward.RemoveY()).normalized) * Time.deltaTime * airControlSpeed);
                }
                else
                {
                    // Ragdoll steering applies only while the ragdoll root moves vertically faster
                    // than 1 unit per second, and it pushes both the root and the head, with
                    // forward input weighted 6 against 4 for sideways input.
                    if (Mathf.Abs(myCharacter.bodyParts.ragdollRoot.velocity.y) > 1)
                    {
                        myCharacter.bodyParts.ragdollRoot.velocity += (myCharacter.controls.moveHorizontal * myCharacter.cameras.GetCurrentTransform().right.RemoveY().normalized)
                            * Time.deltaTime * airControlSpeed * 4 + (myCharacter.controls.moveVertical * (myCharacter.cameras.GetCurrentTransform().forward.RemoveY()).normalized) * Time.deltaTime * airControlSpeed * 6;

                        myCharacter.bodyParts.ragdollHead.velocity += (myCharacter.controls.moveHorizontal * myCharacter.cameras.GetCurrentTransform().right.RemoveY().normalized)
                            * Time.deltaTime * airControlSpeed * 4 + (myCharacter.controls.moveVertical * (myCharacter.cameras.GetCurrentTransform().forward.RemoveY()).normalized) * Time.deltaTime * airControlSpeed * 6;
                    }
                }
            }
            else if (movementState == MovementState.Climbing)
            {

                // After the approach, the root motion delta advances along the climb point; z is
                // made positive so the climb never moves backward, and x stays pinned to xPoint.
                if (atClimbingTarget && climbTrigger != null)
                {
                    Vector3 velocity = myCharacter.animController.GetLastAnimDelta();
                    velocity.z = Mathf.Abs(velocity.z);
                    climbLocalPos += velocity;
                    climbLocalPos.x = xPoint;
                    myCharacter.transform.localPosition = climbLocalPos;
                }
                
                // Rotation snaps to the climb point, or to the stored target, on every physics
                // step.
                myCharacter.transform.rotation = climbTrigger != null ? climbTrigger.climbPoint.rotation : climbingTargetRotation;
            }

        }

        /// <summary>
        /// Flattened camera-forward direction the owner wants to face, or zero when both stick axes
        /// are inside the 0.25 dead zone; RotateBody writes it.
        /// </summary>
        public Vector3 rotationDirectionToSync { get; private set; }
        /// <summary>
        /// The owner turns toward camera forward while moving, and remote copies turn toward the
        /// network direction. Nothing turns while a vehicle blocks movement animation, while
        /// climbing, or while the ragdoll is getting up or dead.
        /// </summary>
        private void RotateBody()
        {


            if (myCharacter.myVehicle != null)
            {
                if (!myCharacter.myVehicle.allowMovementAnimation || myCharacter.myVehicle.GetVehicleState() != Vehicle.VehicleState.Controlled)
                    return;
            }

            if (movementState == MovementState.Climbing)
            {
                return;
            }

            if (myCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.GetUp || myCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.Dead)
            {
                return;
            }

            if (Mathf.Abs(myCharacter.animController.GetAnimatorSpeed()) < 0.1f)
            {
                IsGrounded();
            }

            toRotate = myCharacter.myVehicle != null && myCharacter.myVehicle.allowMovementAnimation ? myCharacter.myVehicle.transform : myCharacter.transform;

            if (myCharacter.phoView.IsMine)
            {
                Quaternion finaleRotation = Quaternion.Euler(0, 0, 0);
                Vector3 tempRotation = myCharacter.cameras.GetForwardVector();
                tempRotation.Set(tempRotation.x, 0, tempRotation.z);

                Vector3 targetRotationVector = tempRotation;

                // Both axes under 0.25 count as no input, so the body keeps its current heading.
                if ((Mathf.Abs(myCharacter.controls.moveVertical) < 0.25f && Mathf.Abs(myCharacter.controls.moveHorizontal) < 0.25f) || movementState == MovementState.Climbing)
                {
                    targetRotationVector = Vector3.zero;
                }
                rotationDirectionToSync = targetRotationVector;

                if (movementState == MovementState.Climbing)
                {
                    return;
                }

                if (targetRotationVector != Vector3.zero)
                {
                    finaleRotation = Quaternion.LookRotation(targetRotationVector);

                    if (myCharacter.cameras.GetMode() == Cameras.Mode.ThirdPerson)
                    {
                        this.toRotate.rotation = Quaternion.Lerp(myCharacter.transform.rotation, finaleRotation, Time.deltaTime * 8);
                        this.toRotate.rotation = Quaternion.Euler(new Vector3(0, myCharacter.transform.eulerAngles.y, 0));
                    }
                    else
                    {
                        this.toRotate.rotation = Quaternion.Euler(new Vector3(0, myCharacter.transform.eulerAngles.y, 0));
                    }
                }
                else
                {

                    if (myCharacter.myVehicle && myCharacter.myVehicle.allowMovementAnimation)
                    {
                        this.toRotate.rotation = Quaternion.Euler(new Vector3(0, myCharacter.transform.eulerAngles.y, 0));
                    }
                }
            }
            else
            {
                // A zero network direction means keep the current heading; otherwise the body
                // turns toward it at rate 10, keeping yaw only.
                if (myCharacter.targetNetworkRotationDirection != Vector3.zero)
                {
                    Quaternion finaleRotation = Quaternion.LookRotation(myCharacter.targetNetworkRotationDirection);
                    this.toRotate.rotation = Quaternion.Lerp(myCharacter.transform.rotation, finaleRotation, Time.deltaTime * 10);
                    this.toRotate.rotation = Quaternion.Euler(new Vector3(0, myCharacter.transform.eulerAngles.y, 0));
                }
            }
        }

        /// <summary>
        /// While crawling on the ground, the collider holder yaws toward the diagonal of the move
        /// input with smoothing; otherwise it is reset to straight.
        /// </summary>
        private void RotateColliders()
        {
            if (IsGrounded() && myCharacter.stance.GetCurrentStance() == Stance.StanceState.Crawling)
            {
                yValue = Mathf.Lerp(yValue, YValueForColliders(myCharacter.controls.GetMoveDir()), Time.deltaTime * 5);
                myCharacter.colliders.colliderHolder.localEulerAngles = new Vector3(0, yValue, 0);
            }
            else
            {
                myCharacter.colliders.colliderHolder.localEulerAngles = Vector3.zero;
            }
        }

        /// <summary>
        /// Maps move input to a collider yaw of up to 45 degrees either way, only when forward or
        /// back input is at least 0.45, with the sign flipped for backward input. For example,
        /// (0.5, 0, 0.8) gives 22.5, (0.5, 0, -0.8) gives -22.5, and pure sideways input gives 0.
        /// </summary>
        private float YValueForColliders(Vector3 dir)
        {
            if (dir.z >= 0.45f)
            {
                if (dir.x > 0)
                {
                    return Mathf.Lerp(0, 45, dir.x);
                }
                else if (dir.x < 0)
                {
                    return Mathf.Lerp(0, -45, Mathf.Abs(dir.x));
                }
            }
            else if (dir.z <= -0.45f)
            {
                if (dir.x > 0)
                {
                    return Mathf.Lerp(0, -45, dir.x);
                }
                else if (dir.x < 0)
                {
                    return Mathf.Lerp(0, 45, Mathf.Abs(dir.x));
                }
            }

            return 0;
        }
        public bool IsRunning()
        {
            return movementState == MovementState.Running;
        }
        #region MoveButtons
        /// <summary>
        /// Turns an axis into -1, 0 or 1 with a 0.25 dead zone.
        /// </summary>
        private int WalkingValue(float input)
        {
            if (input > 0.25f)
            {
                return 1;
            }
            else if (input < -0.25f)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Like WalkingValue, but gives a nonzero value only while vertical input is inside the
        /// 0.25 dead zone.
        /// </summary>
        private int StrafeValue(float input)
        {
            if (input > 0.25f && Mathf.Abs(myCharacter.controls.moveVertical) < 0.25f)
            {
                return 1;
            }
            else if (input < -0.25f && Mathf.Abs(myCharacter.controls.moveVertical) < 0.25f)
            {
                return -1;
            }
            return 0;
        }
        #endregion

        #region Jumping
        public float JumpEnergyCost
        {
            get
            {
                return jumpEnergyCost;
            }
        }
        /// <summary>
        /// Owner jump gate: a press, an item that allows movement, grounded or climbing, alive,
        /// room to stand unless climbing, no vehicle, and energy strictly above jumpEnergyCost.
        /// </summary>
        private void JumpButtonDown(bool button)
        {

            if (!button)
                return;

            if (!ItemAllowsMovement())
            {
                return;
            }

            if (groundedState != GroundedState.Grounded && GetMovementState() != MovementState.Climbing)
                return;

            if (myCharacter.dead == true)
                return;

            if (myCharacter.stance.CanStand() == false && GetMovementState() != MovementState.Climbing)
                return;

            if (myCharacter.myVehicle != null)
                return;

            if (button && myCharacter.stats.Energy > jumpEnergyCost)
            {
                SendJump();
            }
        }

        /// <summary>
        /// Spends energy and sends the jump to all clients. Direction comes from the stick relative
        /// to the camera in third person, or to the body otherwise, then is flattened and
        /// normalized. Force is (up times 3 plus direction) times jumpForce times animator speed
        /// halved and clamped to 1 to 5; with jumpForce 5, speed 1 and full forward stick it is
        /// (0,15,5) in the facing direction. With no stick the zero direction stays zero, so the
        /// jump goes straight up.
        /// </summary>
        private void SendJump()
        {
            myCharacter.ChangeEnergy(-jumpEnergyCost);
            Vector3 direction;
            if (myCharacter.cameras.GetMode() == Cameras.Mode.ThirdPerson)
                direction = myCharacter.controls.moveHorizontal * myCharacter.cameras.GetRightVector() + myCharacter.controls.moveVertical * myCharacter.cameras.GetForwardVector();
            else
                direction = myCharacter.controls.moveHorizontal * myCharacter.transform.right + myCharacter.controls.moveVertical * myCharacter.transform.forward;

            // A world point one stick-length ahead at the character's own height, built from
            // camera-relative input.
            Vector3 lookDir = myCharacter.controls.moveHorizontal * myCharacter.cameras.GetRightVector() + myCharacter.controls.moveVertical * myCharacter.cameras.GetForwardVector() + myCharacter.transform.position;
            lookDir.y = myCharacter.transform.position.y;

            direction.y = 0;
            direction.Normalize();

            myCharacter.phoView.RPC("Jump", RpcTarget.All, lookDir, (Vector3.up * 3 + direction) * jumpForce * Mathf.Clamp(myCharacter.animController.GetAnimatorSpeed() * 0.5f, 1, 5));
        }

        /// <summary>
        /// Enters Jumping, gives a 0.5 s grace period before ground can be detected, clears
        /// horizontal velocity so only the impulse sets it, resets the walking and strafe animator
        /// ints, then adds the impulse.
        /// </summary>
        public void Jump(Vector3 lookDir, Vector3 jumpForce)
        {
            SetGroundedState(GroundedState.Jumping);
            jumpTimer = 0.5f;
            rb.velocity = new Vector3(0, rb.velocity.y, 0);
            myCharacter.animController.SetInteger(StaticStrings.WALKING, 0);
            myCharacter.animController.SetInteger(StaticStrings.STRAFE, 0);
            myCharacter.animController.SetInteger(StaticStrings.STRAFE, 0);


            // Jumping off a climb returns to Idle, turns physics back on and launches the ragdoll
            // with the scaled force; its colliders become triggers except the first collider of
            // the first muscle.
            if (GetMovementState() == MovementState.Climbing)
            {
                SetMovementState(MovementState.Idle);
                myCharacter.SetKinematic(false);
                myCharacter.ragdoll.PlayWithForce(.5f, jumpForce * ragdollJumpMultiplier, false, true);
                myCharacter.ragdoll.SetRagdollCollidersAsTrigger(true);
                myCharacter.ragdoll.puppetMaster.muscles[0].colliders[0].isTrigger = false;
            }

            if (myCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.Ragdolling)
            {
                myCharacter.ragdoll.PlayWithForce(.5f, jumpForce * ragdollJumpMultiplier, false, true);
            }

            myCharacter.GetRigidbody().AddForce(jumpForce, ForceMode.Impulse);
        }


        #endregion
        #region Misc
        /// <summary>
        /// Counts down jumpTimer, casts for ground and tracks air height, then decides the grounded
        /// state. Ground is accepted once jumpTimer has expired and the hit is within
        /// groundCheckDis plus 1, and a change of surface also updates the sound switch.
        /// </summary>
        private void CheckIfGrounded()
        {
            jumpTimer -= Time.deltaTime;
            GroundCast();
            UpdateAirHeight();

            if (jumpTimer <= 0 && hit.distance <= groundCheckDis + 1f)
            {
                // Called for its side effect of refreshing lastGroundColliderString, which the
                // next line reads.
                GroundedColliderString();
                if (targetSwitch != lastGroundColliderString)
                {
                    targetSwitch = lastGroundColliderString;
                    SoundManager.SetSwitch(colSwitch, targetSwitch, myCharacter.gameObject);
                }
                SetGroundedState(GroundedState.Grounded);

            }
            else
            {
                // While any ragdoll state is active off the ground, the grounded state is left
                // unchanged.
                if (myCharacter.ragdoll.GetRagdollState() != Ragdoll.RagdollState.NONE)
                {
                    return;
                }
                else if (myCharacter.GetRigidbody().velocity.y < -1 && groundedState != GroundedState.Falling || hit.distance >= groundCheckDis + 3f && myCharacter.GetRigidbody().velocity.y < -3)
                {
                    SetGroundedState(GroundedState.Falling);
                }
            }
        }

        string targetSwitch = "";
        /// <summary>
        /// Sphere cast straight down with radius 0.1 for Baby and 0.15 otherwise, starting 1.15 or
        /// 1.45 up and 0.1 lower while ragdolling, with unlimited range on jumpLayer; the result in
        /// hit feeds the ground check, air height and surface lookup.
        /// </summary>
        private void GroundCast()
        {
            Physics.SphereCast((myCharacter.transform.position + myCharacter.GetRigidbody().centerOfMass).RemoveY(myCharacter.transform.position.y) + Vector3.up * ((myCharacter.characterType == CharacterType.Baby ? 1.15f : 1.45f) - (myCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.Ragdolling ? .1f : 0)), myCharacter.characterType == CharacterType.Baby ? 0.1f : 0.15f, -Vector3.up, out hit, Mathf.Infinity, (int)jumpLayer);
        }
        /// <summary>
        /// Gizmo marking the lowest point at which ground is still accepted, measured down from the
        /// cast height.
        /// </summary>
        public void DrawSpheres()
        {
            if (myCharacter == null)
            {
                return;
            }

            Gizmos.DrawSphere(myCharacter.transform.position + Vector3.up * (myCharacter.characterType == CharacterType.Baby ? 1.15f : 1.45f) - Vector3.up * (groundCheckDis + 1f), 0.05f);
        }

        /// <summary>
        /// Keeps the greatest hit distance seen while airborne. Exceeding ragdollHeight while
        /// dropping faster than 3 with no vehicle and no active ragdoll starts a ragdoll, except
        /// for a Baby in DaddysNightmare.
        /// </summary>
        private void UpdateAirHeight()
        {
            if (groundedState == GroundedState.Grounded)
                return;


            if (hit.distance > airHeight)
            {
                airHeight = hit.distance;
            }

            if (myCharacter.myVehicle == null && airHeight > ragdollHeight && myCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.NONE && myCharacter.GetRigidbody().velocity.y < -3)
            {
                if (myCharacter.characterType == CharacterType.Baby && GameMode.instance is DaddysNightmare)
                {
                    return;
                }

                myCharacter.ragdoll.Play(1f);
            }
        }

        public float GetAirHeight()
        {
            return airHeight;
        }


        /// <summary>
        /// airHeight is reset on entering Falling or Jumping; fallStartHeight is set on entering
        /// Falling.
        /// </summary>
        private float fallStartHeight = 0, airHeight = 0, lastAirHeight;
        private PhysicMaterial lastGroundMaterial;
        private string lastGroundColliderString;

        /// <summary>
        /// Surface name for the current ground hit, cached by physics material so the lookup runs
        /// only when the material changes; with no collider it returns the first name in the table.
        /// </summary>
        public string GroundedColliderString()
        {
            if (hit.collider == null)
            {
                return ExtensionMethods.SurfaceMaterialNames[0];
            }

            if (lastGroundMaterial != null && lastGroundMaterial == hit.collider.material)
            {
                return lastGroundColliderString;
            }
            lastGroundMaterial = hit.collider.material;
            lastGroundColliderString = ExtensionMethods.GetCharacterSurfaceType(lastGroundMaterial);
            return lastGroundColliderString;
        }
        public void AddToSpeed(float amount)
        {
            speedAdditive += amount;
        }

        /// <summary>
        /// Skipped in a vehicle. Once the IK controller drops below y -5, the character gets 50
        /// points, loses its velocity, is moved to a random spawn and has its ragdoll stopped.
        /// </summary>
        public void CheckFallOutOfMap()
        {
            if (myCharacter.myVehicle != null)
            {
                return;
            }

            if (myCharacter.iKController.transform.position.y < -5)
            {
                GameMode.ScorePointPartyPoints(myCharacter, 50, "Returned from the void");
                myCharacter.GetRigidbody().velocity = Vector3.zero;
                myCharacter.transform.position = Map.instance.GetRandomDaddySpawn().position;
                myCharacter.ragdoll.Stop();
            }
        }
        #endregion
        #region Get Stuff

        public float GetSpeedAdditives()
        {
            return speedAdditive;
        }

        public bool IsGrounded()
        {
            return groundedState == GroundedState.Grounded;
        }

        public GroundedState GetGroundedState()
        {
            return groundedState;
        }

        /// <summary>
        /// Floors the reported value at 0.1, so a stored 0.05 is reported as 0.1.
        /// </summary>
        public float GetSpeedMultiplier()
        {

            if (speedMultiplier < .1f)
            {
                return .1f;
            }
            return speedMultiplier;
        }
        /// <summary>
        /// Multiplies rather than sets, so modifiers stack: applying 0.5 twice gives 0.25.
        /// </summary>
        public void ModifySpeedMultiplier(float multiplier)
        {
            speedMultiplier = speedMultiplier * multiplier;
        }

        public MovementState GetMovementState()
        {
            return movementState;
        }
        /// <summary>
        /// Compounds into jumpForce the same way ModifySpeedMultiplier does.
        /// </summary>
        public void MultilpyJumpForce(float multiplier)
        {
            jumpForce *= multiplier;
        }

        public float GetJumpForce()
        {
            return jumpForce;
        }
        #endregion
    }
}
