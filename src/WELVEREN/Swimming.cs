/*
 * Takes over a character while it is in water, using the buoyancy triggers registered through
 * AddABuoy and RemoveABuoy to read the water height, cap upward speed at the surface and decide
 * when swimming ends. Entering the controlling state sizes the colliders and speed from the
 * character type and seeds a short sinking phase from the character's fall speed. Each physics
 * step tilts the collider, sets the rigidbody velocity and turns the body. Each frame sets
 * animator parameters and, on the owning peer, runs an exit grace period that ends in an
 * ExitSwimming RPC to all peers. Jump and crouch input are streamed so remote peers derive the
 * same vertical direction.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using WELVEREN;

namespace WELVEREN
{
    public class Swimming : Vehicle
    {
        /// <summary>
        /// Animator parameter names used in Animate; MOVE_Z takes an integer, the other three take
        /// floats.
        /// </summary>
        public static string MOVE_X = "MoveX";
        public static string MOVE_Y = "MoveY";
        public static string SPEED = "Speed";
        public static string MOVE_Z = "MoveZ";

        [Homebrew.Foldout("Swimming Properties", false)]
        public float turnSpeed = 10.0f;

        [Homebrew.Foldout("Swimming Collider Properties", false)]
        public float babyHeight = 0.4f;
        [Homebrew.Foldout("Swimming Collider Properties", false)]
        public float daddyHeight = 2.0f;
        [Homebrew.Foldout("Swimming Collider Properties", false)]
        public float upForce = 250.0f;

        string Swim_Stroke = "Swim_Stroke";
        SoundEventLoop swimLoop = new SoundEventLoop("Swim_Loop", "Swim_Loop_Stop");
        [Homebrew.Foldout("Swimming Collider Properties", false)]
        public CapsuleCollider mainCollider;
        [Homebrew.Foldout("Swimming Collider Properties", false)]
        public SphereCollider detectionCollider;

        [Homebrew.Foldout("Swimming Collider Properties", false)]
        public Vector3 daddy_MainColliderRotationOffset;
        [Homebrew.Foldout("Swimming Collider Properties", false)]
        public Vector3 daddy_MainColliderPositionOffset;
        [Homebrew.Foldout("Swimming Collider Properties", false)]
        public Vector3 baby_MainColliderRotationOffset;
        [Homebrew.Foldout("Swimming Collider Properties", false)]
        public Vector3 baby_MainColliderPositionOffset;

        [Homebrew.Foldout("Swimming Collider Properties", false)]
        private bool playerhasFloaty;

        /// <summary>
        /// Overwritten in EnterControllingState with daddySpeed or babySpeed, so this value holds
        /// only until the character enters.
        /// </summary>
        float runSpeed = 2f;
        [SerializeField]
        Vector2 moveAnimFloat = Vector2.zero;
        [SerializeField]
        float moveLerpSpeed = 4f;

        [SerializeField]
        float ragdollBuoyancy = 1.0f;
        float daddySpeed = 2.0f;
        float daddyColliderRadius = 0.4f;
        Vector3 daddyColliderCenter = new Vector3(0.0f, 0.4f, 0.4f);
        float babySpeed = 1.0f;
        float babyColliderRadius = .125f;
        Vector3 babyColliderCenter = new Vector3(0, 0.225f, 0);
        [SerializeField]
        [Homebrew.Foldout("Swimming Debug", false)]
        List<BuoyancyTrigger> myBuoys = new List<BuoyancyTrigger>();




        Quaternion lookDir;
        float speedValue;
        [SerializeField]
        float velocityDampen = 0.25f;
        /// <summary>
        /// Rate at which sinkTimer climbs to 1; at 2 per second the entry sink fades out over 0.5
        /// s.
        /// </summary>
        float SINK_SPEED = 2f;
        /// <summary>
        /// Replaced on entry by the character's absolute vertical speed, so a faster fall into the
        /// water sinks deeper at first.
        /// </summary>
        float maxSinkGravity = 3.0f;
        [SerializeField]
        [Homebrew.Foldout("Debug", false)]
        Vector3 velocity;
        string stroke = "Stroke";
        Character swimmer;
        public Character Swimmer
        {
            get { return swimmer; }
        }
        /// <summary>
        /// Seconds spent with no registered buoyancy trigger; RemoveABuoy resets it and
        /// UpdateControllingState counts it up.
        /// </summary>
        float noZonesCheck = 0.0f;
        /// <summary>
        /// Filled by ReadStream from the owner's stream and read by GetMoveZValue, so remote copies
        /// follow the owner's up and down input.
        /// </summary>
        bool networkJump = false;
        bool networkCrouch = false;
        protected override void Start()
        {
            base.Start();

            // Paired by index with vehicleMessages: Jump is shown as swim up, Crouch as swim down.
            vehicleControls = new GameControlSprite.Control[] { GameControlSprite.Control.Jump, GameControlSprite.Control.Crouch };
            vehicleMessages = new string[2] { "Swim up", "Swim down" };
        }

        public float WaterHeight
        {
            get
            {
                // With no trigger registered, the swimmer's own height is returned, so it reads as
                // being at the surface.
                if (myBuoys.Count == 0)
                    return transform.position.y;
                return myBuoys[0].WaterHeight;
            }
        }

        public void AddABuoy(BuoyancyTrigger buoy)
        {
            // Each trigger is kept at most once, so a single RemoveABuoy call is enough to drop
            // it.
            if (!myBuoys.Contains(buoy))
                myBuoys.Add(buoy);
        }
        public void RemoveABuoy(BuoyancyTrigger buoy)
        {
            if (myBuoys.Contains(buoy))
                myBuoys.Remove(buoy);
            // Only the owning peer starts the exit grace period, so a single ExitSwimming RPC
            // reaches all peers instead of one per client.
            if (myBuoys.Count == 0 && myCharacter != null && myCharacter.phoView.IsMine)
            {
                noZonesCheck = 0.0f;
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // If a character is still held when this object is destroyed, it is released rather
            // than left attached.
            if (myCharacter)
            {
                ExitVehicle(true);
            }
        }
        float sinkTimer = 0;
        float moveTimer = 0.0f;
        protected override void EnterControllingState()
        {

            // Base entering-state logic runs first; base controlling-state logic runs near the
            // end, after the colliders and character are set up.
            base.EnterEnteringState();

            if (phoView.IsMine)
            {
                swimLoop.Play(gameObject);
            }
            swimmer = myCharacter;
            // Unsubscribed in ExitControllingState; the two must stay paired or stroke sounds
            // would fire twice after re-entry.
            myCharacter.animController.animatorEventHandler += HandleSwimmingEvents;
            // Any character type other than Daddy gets the baby values. MoveCollider overwrites
            // mainCollider.center on every physics step, so the center set below lasts only until
            // the first step.
            mainCollider.height = myCharacter.characterType == CharacterType.Daddy ? daddyHeight : babyHeight;
            mainCollider.radius = myCharacter.characterType == CharacterType.Daddy ? daddyColliderRadius : babyColliderRadius;
            mainCollider.center = myCharacter.characterType == CharacterType.Daddy ? daddyColliderCenter : babyColliderCenter;
            detectionCollider.center = myCharacter.characterType == CharacterType.Daddy ? daddyColliderCenter : babyColliderCenter;
            // Matches the character's mass so forces act on the swimmer as they would on the
            // character.
            GetRigidbody().mass = myCharacter.GetRigidbody().mass;
            runSpeed = myCharacter.characterType == CharacterType.Daddy ? daddySpeed : babySpeed;
            sinkTimer = 0;
                  
            maxSinkGravity = Mathf.Abs(myCharacter.GetRigidbody().velocity.y);

            myCharacter.transform.position = seat.position;
            if (deactivateCharacterColliders)
                myCharacter.stance.curCollider.enabled = false;
            if (deactivateCharacterTriggers)
            {
                if (myCharacter.stance.curTrigger != null)
                    myCharacter.stance.curTrigger.enabled = false;
                myCharacter.SetDetectionCollidersActive(false);
            }
            // A ragdolled character entering the water has its velocity damped by velocityDampen.
            if (GetCharacter().ragdoll.GetRagdollState() == Ragdoll.RagdollState.Ragdolling)
            {
                GetCharacter().ragdoll.DampenVelocity(velocityDampen);
            }

            base.EnterControllingState();

            OffsetColPos();
        }

        protected override void FixedUpdateControllingState()
        {
            // Only horizontal input is used here, normalized so diagonal input is not faster;
            // vertical motion comes from GetMoveZValue inside Move.
            var moveDir = GetMovementDirection();
            moveDir.y = 0;
            moveDir.Normalize();
            MoveCollider(moveDir);

            if (playerhasFloaty)
            {
                UpdateFloatyForces();
            }
            // While ragdolling, only an upward buoyant force is applied; Move and Rotate are
            // skipped so the rigidbody velocity is not overwritten.
            if (GetCharacter().ragdoll.GetRagdollState() == Ragdoll.RagdollState.Ragdolling)
            {
                GetCharacter().ragdoll.AddForce(Vector3.up * ragdollBuoyancy, false);
            
            }
            else
            {
                Move(moveDir);
                Rotate(moveDir);
            }
        }
        public void UpdateFloatyForces()
        {
            

        }

        /// <summary>
        /// Detection of the swimmer is redirected to the character it carries, as Detected does
        /// below.
        /// </summary>
        public override WELVERENObject GetDetectedObject(Character detector)
        {
            return myCharacter;

        }
        protected override void UpdateControllingState()
        {


            base.UpdateControllingState();

            // Either a FloatyBuff or a held Floatable item counts as a floaty, which makes
            // GetMoveZValue return 1.
            playerhasFloaty = myCharacter.buffManager.ContainsBuff(typeof(FloatyBuff)) || myCharacter.inventory.curItem is Floatable;
        
            if (myCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.NONE)
            {
                // Pins the character to its parent's origin each frame unless it is ragdolling.
                myCharacter.transform.localPosition = Vector3.zero;
                myCharacter.transform.localRotation = Quaternion.identity;
            }

            // Exit waits until no buoyancy trigger has been registered for more than 0.5 s, so a
            // brief gap between overlapping triggers does not end the swim. The timer restarts
            // when the last trigger is removed.
            if (myBuoys.Count == 0&& myCharacter.phoView.IsMine)
            {
                noZonesCheck += Time.deltaTime;
                if (noZonesCheck > 0.5f)
                {
                    phoView.RPC("ExitSwimming", RpcTarget.All);
                    // Returning here skips Animate on the frame the exit is requested.
                    return;
                }
            }
            Animate();
            if (myCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.Ragdolling)
            {
                // A ragdolled body drags the swimmer object along with its ragdoll root.
                transform.position = GetCharacter().bodyParts.ragdollRoot.position;
            }
        }
        protected override bool ExitControllingStateCondition()
        {
            // Leaving the controlling state is allowed only once the character no longer has an
            // UnderwaterBuff.
            return !myCharacter.buffManager.ContainsBuff(typeof(UnderwaterBuff));
        }

        protected override void UpdateRigidbody()
        {
            // With no character attached, the body is made kinematic and the base update is
            // skipped.
            if (myCharacter == null)
            {
                SetKinematic(true);
                return;
            }
            base.UpdateRigidbody();
        }

        protected override void ExitControllingState()
        {
            base.ExitControllingState();
            swimLoop.Stop(gameObject);
            myCharacter.animController.animatorEventHandler -= HandleSwimmingEvents;
            // Clears the underwater state and water camera that belong to swimming.
            myCharacter.buffManager.Remove(typeof(UnderwaterBuff));
            myCharacter.cameras.SetCamInWater(false);
        }

        protected override void UpdateEnteringState()
        {
            base.UpdateEnteringState();
        }
        [PunRPC]
        public void ExitSwimming()
        {
            Debug.Log("EXIT!");
            ExitVehicle(true);
        }
        protected override void EnterNoneState()
        {
            base.EnterNoneState();
            // The object is not destroyed at once; YieldDestroy removes it after two physics
            // steps.
            StartCoroutine(YieldDestroy());
        }
        IEnumerator YieldDestroy()
        {
            // Moved far below the scene first, so for those two steps it stays alive but out of
            // the play area.
            transform.position = new Vector3(0, -1000, 0);
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
            Destroy(gameObject);
        }
        public override void Detected(Character c)
        {
            myCharacter.Detected(c);
        }
        void Move(Vector3 moveDir)
        {
            float runVal = RunValue(moveDir);
            // Horizontal speed is runSpeed times animator speed times runVal, and vertical speed
            // is half that times MoveZ. Example: a Daddy (runSpeed 2) at animator speed 1 holding
            // run (2) and jump, moving along x, gives (4, 2, 0).
            velocity = moveDir * runSpeed * GetCharacter().animController.GetAnimatorSpeed() * runVal + (GetMoveZValue() * 0.5f * runSpeed * GetCharacter().animController.GetAnimatorSpeed() * Vector3.up) * runVal;

            if (sinkTimer < 1)
            {
                sinkTimer += Time.deltaTime * SINK_SPEED;
                // Example: entering at a fall speed of 6 with a 0.02 s step, sinkTimer becomes
                // 0.04 and 5.76 is subtracted; after 0.5 s nothing is subtracted.
                float val = Mathf.Lerp(maxSinkGravity, 0, sinkTimer);
                velocity.y -= val;
            }




            // MouthOutOfWater and ChestOutOfWater read myBuoys[0], so they must only be called
            // when at least one trigger is registered.
            if (myBuoys.Count > 0)
            {
                // When the chest is above the surface, upward speed is removed so the swimmer
                // cannot climb out of the water by swimming up.
                if (ChestOutOfWater())
                {
                    velocity.y = Mathf.Clamp(velocity.y, -10, 0);
                }
            }
            else
            {
                // With no trigger, a fixed slow sink replaces all vertical input.
                velocity.y = -0.5f;
            }



            GetRigidbody().velocity = velocity;
        }
        bool MouthOutOfWater()
        {
            return GetCharacter().bodyParts.mouthPos.position.y >= myBuoys[0].WaterHeight;
        }
        bool ChestOutOfWater()
        {
            return GetCharacter().animController.GetBone(HumanBodyBones.Chest).transform.position.y >= myBuoys[0].WaterHeight;
        }
        void OffsetColPos()
        {
        }

        protected virtual void HandleSwimmingEvents(AnimationEvent animationEvent)
        {
            if (animationEvent.stringParameter == stroke)
            {
                if (phoView.IsMine)
                {
                    PlaySound(Swim_Stroke, false);
                }

            }
        }
        void MoveCollider(Vector3 moveDirection)
        {
            // The center is reset every step from the per-type offset fields, replacing the center
            // set on entry.
            mainCollider.center = myCharacter.characterType == CharacterType.Daddy ? daddy_MainColliderPositionOffset : baby_MainColliderPositionOffset;
            mainCollider.transform.localPosition = Vector3.zero;
            // Swimming up or down tilts the collider back toward upright, horizontal input tilts
            // it toward lying flat, and no input also returns it upright. At 2 per second, a full
            // tilt takes 0.5 s.
            if (GetMoveZValue() == -1 || GetMoveZValue() == 1)
            {
                moveTimer -= Time.deltaTime * 2.0f;
            }
            else if (moveDirection != Vector3.zero)
            {
                moveTimer += Time.deltaTime * 2.0f;
            }
            else
            {
                moveTimer -= Time.deltaTime * 2.0f;
            }

            moveTimer = Mathf.Clamp(moveTimer, 0.0f, 1.0f);
            // moveTimer 0 is upright and 1 is rotated 90 degrees about x.
            mainCollider.transform.localRotation = Quaternion.Lerp(Quaternion.identity, Quaternion.Euler(90, 0, 0), moveTimer);
        }

        void Rotate(Vector3 moveDir)
        {
            // With no input, a small forward vector keeps the current facing and avoids
            // LookRotation of a zero vector.
            if (moveDir == Vector3.zero)
                moveDir = transform.forward * 0.05f;

            var lookDestination = transform.position + moveDir;
            // Flattened so the swimmer only yaws and never pitches toward its movement.
            lookDestination.y = transform.position.y;
            lookDir = Quaternion.LookRotation((lookDestination - transform.position));
            // In third person the body turns toward the movement direction; in other camera modes
            // horizontal look input yaws it directly.
            if (GetCharacter().cameras.GetMode() == Cameras.Mode.ThirdPerson)
                transform.rotation = Quaternion.Lerp(transform.rotation, lookDir, Time.deltaTime * turnSpeed);
            else
            {
                float xValue = GetCharacter().controls.lookHorizontal * Time.fixedDeltaTime * GetCharacter().mLook.GetSensitivity();
                transform.rotation *= Quaternion.Euler(0, xValue, 0);
            }
        }
        void Animate()
        {
            Vector2 target = new Vector2(myCharacter.controls.moveHorizontal, myCharacter.controls.moveVertical);
            moveAnimFloat = Vector2.MoveTowards(moveAnimFloat, target, Time.deltaTime * moveLerpSpeed);
            // The speed target is 0 when idle, 1 when moving, and 2 when moving with run held and
            // Energy above 2.
            speedValue = Mathf.MoveTowards(speedValue, (target.magnitude > 0.05f ? 1 : 0) + (myCharacter.controls.runButton && myCharacter.stats.Energy > 2f && target.magnitude > 0.05f ? 1 : 0), moveLerpSpeed * myCharacter.GetCharacterDeltaTime());
            myCharacter.animController.SetFloat(MOVE_X, moveAnimFloat.x);
            myCharacter.animController.SetFloat(MOVE_Y, moveAnimFloat.y);
            myCharacter.animController.SetFloat(SPEED, speedValue);
            // With a floaty the swimmer would always report MoveZ 1, so the animator gets 1 only
            // while moving and 0 when idle.
            if (!playerhasFloaty || (playerhasFloaty && moveAnimFloat != Vector2.zero))
                myCharacter.animController.SetInteger(MOVE_Z, GetMoveZValue());
            else
                myCharacter.animController.SetInteger(MOVE_Z, 0);

        }
        int GetMoveZValue()
        {
            // Up wins over down; a floaty always returns 1, so the character can only rise while
            // one is active.
            if (myCharacter.controls.jumpButton || networkJump || playerhasFloaty)
                return 1;
            else if ((myCharacter.controls.crouchHeld && !playerhasFloaty) || networkCrouch)
                return -1;
            else
                return 0;
        }
        public Vector3 GetMovementDirection()
        {
            // Outside third person, input is taken along the swimmer's own axes; in third person
            // it follows the camera.
            if (GetCharacter().cameras.GetMode() != Cameras.Mode.ThirdPerson)
                return GetCharacter().controls.moveHorizontal * transform.right + GetCharacter().controls.moveVertical * transform.forward;
            else
                return (GetCharacter().controls.moveHorizontal * GetCharacter().cameras.GetRightVector() + GetCharacter().controls.moveVertical * GetCharacter().cameras.GetForwardVector());
        }

        /// <summary>
        /// Doubles the speed in Move while run is held.
        /// </summary>
        public float RunValue(Vector3 moveDir)
        {
            if (GetCharacter().controls.runButton)
                return 2;
            else
                return 1;
        }
        protected override void WriteStream(PhotonStream stream)
        {
            base.WriteStream(stream);
            // The jump value must be written before crouch, since ReadStream reads them back in
            // that order.
            if (myCharacter != null)
            {
                stream.SendNext(myCharacter.controls.jumpButton);
                stream.SendNext(myCharacter.controls.crouchHeld);
            }
        }
        protected override void ReadStream(PhotonStream stream)
        {
            base.ReadStream(stream);
            if (myCharacter != null)
            {
                networkJump = (bool)stream.ReceiveNext();
                networkCrouch = (bool)stream.ReceiveNext();
            }
        }
    }
}
