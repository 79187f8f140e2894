/*
 * A rat edible that wanders while detectable, alternating between running in a random direction
 * and idling. Each phase lasts a random time between minMovementTime and maxMovementTime. Only the
 * owning client picks the heading; the state and target velocity travel over the Photon stream and
 * drive the same state machine on other clients. The state enum doubles as the animator's integer
 * parameter, footstep sounds come from animator events, and eating the rat unlocks an achievement
 * for the owner.
 */
using Homebrew;
using System;
using UnityEngine;
using WELVEREN;
using Photon.Pun;

namespace WELVEREN
{
    public class Rat : Edible
    {
        [SerializeField]
        [Foldout("Rat Animation Setup", false)]
        private string animationState = "State";

        [SerializeField]
        [Foldout("Rat Animation Setup", false)]
        private Animator anim;

        [SerializeField]
        [Foldout("Rat Animation Setup", false)]
        private AnimatorEventHandler animatorEventHandler;

        [Foldout("Rat Animation Setup", false)]
        [SerializeField]
        private int run_id = 1;
        [SerializeField]
        [Foldout("Rat Animation Setup", false)]
        private int idle_id = 0;

        [SerializeField]
        [Foldout("Rat Debug", false)]
        private RatMovementState movementState;

        [SerializeField]
        [Foldout("Rat Properties", false)]
        private float minMovementTime = 1f;
        [SerializeField]
        [Foldout("Rat Properties", false)]
        private float maxMovementTime = 5f;
        [SerializeField]
        [Foldout("Rat Properties", false)]
        private float ratSpeed = 1f;
        private float movementTimer = 0;
        float movement_length = 0;

        Vector3 targetVelocity;
        Vector3 currentVelocity = Vector3.zero;

        private string eatSound = "Rat_Eaten";
        private string squeakSound = "Rat_Squeak";
        private string footStep = "Rat_Footsteps";

        private const string RatAchievement = "Turn a Rat into a Snack";

        public RatMovementState MovementState => movementState;
        protected override void Start()
        {
            base.Start();
            // Footsteps are played from animation events routed through this handler rather than
            // on a timer.
            animatorEventHandler.animatorEventHandler += new AnimatorEventHandler.HandleAnimationEvent(HandleSoundEvents);
        }

        void SetRatMovementState(RatMovementState state)
        {
            // Calls with the current state, which every ReadStream makes, return here without
            // resetting movementTimer or re-rolling the phase.
            if (movementState == state)
                return;

            movementState = state;
            movementTimer = 0f;

            switch (state)
            {
                case RatMovementState.Idle:
                    SetIdle();
                    break;
                case RatMovementState.Moving:
                    SetMoving();
                    break;
            }
        }

        protected override void EnterDetectableState()
        {
            base.EnterDetectableState();
            // Becoming detectable always starts with a run phase. Leaving that state returns to
            // idle and zeroes the velocity.
            SetRatMovementState(RatMovementState.Moving);
        }

        protected override void UpdateDetectableState(bool isMine)
        {
            base.UpdateDetectableState(isMine);
            switch (movementState)
            {
                case RatMovementState.Moving:
                    Move();
                    Rotate();
                    break;
                case RatMovementState.Idle:
                    Idle();
                    break;
            }
        }

        protected override void ExitDetectableState()
        {
            base.ExitDetectableState();
            SetRatMovementState(RatMovementState.Idle);
        }

        protected override void PlayBiteSound()
        {
            base.PlayBiteSound();

            PlaySound(eatSound);
        }

        protected override void EnterHeldState()
        {
            base.EnterHeldState();
            // Held is cast to its enum value (2) and used as the animator state.
            anim.SetInteger(animationState, (int)RatMovementState.Held);

            PlaySound(squeakSound);
        }

        protected override void ExitBeingThrownState()
        {
            base.ExitBeingThrownState();

            PlaySound(squeakSound);
        }

        void HandleSoundEvents(AnimationEvent animationEvent)
        {
            if (animationEvent.stringParameter == footStep)
            {
                SoundManager.PlaySound(footStep, 10f, gameObject);
            }
        }

        [PunRPC]
        public override void Ate(int characterId)
        {
            // The achievement goes only to the owner of the current myCharacter, and it is checked
            // before the base eating runs.
            if (myCharacter && myCharacter.phoView.IsMine)
            {
                WELVERENAchievementManager.UnlockAchievement(myCharacter.LinkedPartyMember, RatAchievement);
            }

            base.Ate(characterId);
        }

        void SetIdle()
        {
            rb.velocity = Vector3.zero;
            anim.SetInteger(animationState, idle_id);

            // Idle length is a fresh random value between minMovementTime and maxMovementTime,
            // which is 1–5 s by default.
            movement_length = UnityEngine.Random.Range(minMovementTime, maxMovementTime);
        }

        void Idle()
        {
            movementTimer += Time.deltaTime;
            anim.SetInteger(animationState, idle_id);

            if (movementTimer >= movement_length)
            {
                SetRatMovementState(RatMovementState.Moving);
            }
        }

        void SetMoving()
        {
            // Roughly half of the run phases start with a squeak.
            if (UnityEngine.Random.Range(0f, 100f) > 50f)
            {
                PlaySound(squeakSound);
            }

            anim.SetInteger(animationState, run_id);
            movement_length = UnityEngine.Random.Range(minMovementTime, maxMovementTime);

            // Only the owner rolls a heading; other clients receive targetVelocity from
            // ReadStream.
            if (phoView.IsMine)
            {
                // A random flat vector is normalized and scaled to ratSpeed: (0.3, 0, -0.4)
                // becomes (0.6, 0, -0.8) at speed 1.
                targetVelocity = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f));

                currentVelocity = Vector3.zero;
                targetVelocity = targetVelocity.normalized * ratSpeed;
            }
        }

        void Move()
        {
            // Copying the rigidbody's own y into the targets keeps gravity and falls acting while
            // the horizontal velocity is overwritten.
            currentVelocity.y = targetVelocity.y = rb.velocity.y;
            currentVelocity = Vector3.Lerp(currentVelocity, targetVelocity, Time.deltaTime);
            rb.velocity = targetVelocity;

            anim.SetInteger(animationState, run_id);

            movementTimer += Time.deltaTime;

            if (movementTimer >= movement_length)
            {
                SetRatMovementState(RatMovementState.Idle);
            }
        }

        void Rotate()
        {
            // Rotation is skipped at zero velocity, which LookRotation cannot face. Otherwise the
            // rat turns a fraction of 4 × deltaTime toward its direction of travel each frame.
            if (rb.velocity != Vector3.zero)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(rb.velocity), Time.deltaTime * 4f);
            }
        }

        protected override void WriteStream(PhotonStream stream)
        {
            base.WriteStream(stream);
            // These are written after the base data, and ReadStream must read the same two values
            // in the same order.
            stream.SendNext(movementState);
            stream.SendNext(targetVelocity);
        }

        protected override void ReadStream(PhotonStream stream)
        {
            base.ReadStream(stream);
            RatMovementState state = (RatMovementState)stream.ReceiveNext();
            // The state is applied before targetVelocity is read. On a non-owner, SetMoving
            // therefore leaves targetVelocity alone, and the streamed value takes effect
            // afterwards.
            SetRatMovementState(state);
            targetVelocity = (Vector3)stream.ReceiveNext();
        }

        public enum RatMovementState
        {
            Idle,
            Moving,
            Held
        }
    }
}
