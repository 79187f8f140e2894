/*
 * A rideable bulldog vehicle. It eats small items, scores party points, and empties its stomach in
 * a timed effect. The owning client filters objects that enter its trigger and broadcasts AddFood.
 * Every client then queues the item, pulls it toward the mouth, and on arrival scores, plays
 * sounds and adds to stomach fill. Once the fill reaches 100 the bulldog starts blasting away,
 * which scores on a short cooldown until the fill drains to 5. While ridden, the owner drives
 * movement in FixedUpdate. Sprinting and jumping spend a 0–1 energy value that recharges at
 * walking pace. The movement blend and the Move animator integer are synced through the Photon
 * stream.
 */
using Homebrew;
using Photon.Pun;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class Bulldog : Vehicle
    {
        [Foldout("Bulldog Properties", false)]
        public float runSpeed = 100.0f;
        [Foldout("Bulldog Properties", false)]
        public float jumpForce = 5.0f;
        [Foldout("Bulldog Properties", false)]
        public float turnSpeed = 10.0f;
        [SerializeField, Foldout("Bulldog Properties", false)]
        private float jumpCost = 0.1f;
        [Foldout("Bulldog Properties", false)]
        public float energyDecayRate = 0.1f;
        [Foldout("Bulldog Properties", false)]
        public float energyRechargeRate = 5.0f;
        [Foldout("Bulldog Properties", false), SerializeField]
        private float stomachFillPerObject = 5;
        [SerializeField, Foldout("Bulldog Properties", false)]
        private float stomachEmptySpeed = 15;

        private BulldogGroundState groundedState;
        /// <summary>
        /// Minimum seconds between poopScore awards, which allows at most 10 awards per second.
        /// </summary>
        private float scoreCooldown = .1f;

        [SerializeField]
        private string barkString = "Bark";
        [SerializeField]
        private string feedString = "Feeding Fudge";
        [SerializeField]
        private string poopString = "Doggy Diarrhea";

        private int barkPoints = 1;
        private int EatPoints = 10;
        private int PoopPoints = 100;

        [Foldout("Bulldog Debug", false), SerializeField]
        private float energy = 1.0f;

        /// <summary>
        /// Animator integer used as 1 for moving, 0 for idle and -1 for jumping. It is synced in
        /// the stream.
        /// </summary>
        private string MOVE_ANIM = "Move";

        [Foldout("Bulldog Properties", false)]
        public LayerMask jumpLayer;
        [Foldout("Bulldog Properties", false)]
        public Transform firstPersonCamTarget;
        [Foldout("Bulldog Properties", false)]
        public ParticleSystemArray poopEffect;

        [Foldout("Bulldog Debug", false), SerializeField]
        private List<EatingObject> eatingObjects = new List<EatingObject>();

        //Caching
        [Foldout("Bulldog Properties", false), SerializeField]
        private CapsuleCollider capsuleCollider;

        [Foldout("Bulldog Properties", false), SerializeField]
        private Transform mouthPos;
        [Foldout("Bulldog Properties", false), SerializeField]
        private Transform tongue;
        [Foldout("Bulldog Debug", false), SerializeField]
        private float runValue = 1.0f;

        [Foldout("Bulldog Properties", false), SerializeField]
        private AnimatorEventHandler animatorEventHandler;

        private string bulldogFootstep = "Dog_Footstep";
        private string bulldogEat = "Dog_Eat";
        private string bulldogJump = "Dog_Jump";
        private string bulldogLand = "Dog_Land";
        private string bulldogPoop = "Dog_Poop";
        private string bulldogPoopStop = "Dog_Poop_Stop";
        private string bulldogRun = "Dog_Run";
        private string bulldogRunStop = "Dog_Run_Stop";
        private string bulldogBark = "Dog_Bark";
        private float boolDogBarkCooldown = .25f;
        private string colSwitch = "Surfaces";
        public string onSwitch = "Doggy Doo Doo";

        /// <summary>
        /// Returned as the detected object for Baby characters while the bulldog has a rider.
        /// </summary>
        [Foldout("Bulldog Properties", false), SerializeField]
        private Vehicle passengerSeat;

        private int switchPoints = 1;

        [Header("Stats")]
        [Foldout("Bulldog Properties", false), SerializeField]
        private BulldogUI bulldogUI;
        [Foldout("Bulldog Properties", false)]
        public Image energyBar;
        [Foldout("Bulldog Properties", false), SerializeField]
        private float stomachFill;
        [Foldout("Bulldog Properties", false), SerializeField]
        private bool blastingAway;
        private float canScoreNextTime;

        [Header("Other Components")]
        [Foldout("Bulldog Properties", false), SerializeField]
        private FIMSpace.Jiggling.FJiggling_Active jiggler;
        [Foldout("Bulldog Debug", false), SerializeField]
        private BulldogUI activeBulldogUI;

        [HideInInspector]
        public Animator anim;

        private Quaternion lookDir;
        private float jumpTimer;
        [Foldout("Bulldog Debug", false), SerializeField]
        private bool grounded;
        private float nextBarkTime;

        [SerializeField]
        private Vector3 velocity;

        [Foldout("Bulldog Debug", false), SerializeField]
        private float movementBlend;

        [Serializable]
        private class EatingObject
        {
            private WELVERENObject myObject;
            private float progress;
            private Vector3 startPos;
            private float speed = 4;

            public EatingObject(WELVERENObject obj)
            {
                myObject = obj;
                startPos = obj.transform.position;
            }

            public bool Lerp(Vector3 targetPos, float speedMultiplier = 1)
            {
                // Progress grows before the null check, so a destroyed item still finishes. With a
                // speed of 4 and a multiplier of 1, an item arrives in 0.25 seconds.
                progress += Time.deltaTime * speed * speedMultiplier;
                if (myObject == null) return true; //Destroyed
                // Interpolates from the position captured in the constructor, so any motion of the
                // item after queuing is ignored.
                myObject.transform.position = Vector3.Lerp(startPos, targetPos, progress);
                if (progress >= 1)
                {
                    // On arrival the item shrinks itself, and true tells the caller to drop it
                    // from the queue.
                    myObject.StartCoroutine(myObject.Shrink(4));
                    return true;
                }
                return false;
            }

            public Vector3 GetPosition()
            {
                return myObject.transform.position;
            }

            public WELVERENObject GetWELVERENObject()
            {
                return myObject;
            }
        }

        private bool EatingObjectsContains(WELVERENObject obj)
        {
            for (int i = 0; i < eatingObjects.Count; i++)
            {
                if (eatingObjects[i].GetWELVERENObject() == obj) return true;
            }
            return false;
        }

        protected override void Start()
        {
            base.Start();
            anim = GetComponentInChildren<Animator>();
            velocity = new Vector3();
        }

        public override void TriggerEntered(Collider other, GameObject trigger)
        {
            if (!phoView.IsMine) return;

            base.TriggerEntered(other, trigger);

            // Only items attached to a rigidbody that carries a WELVERENObject are considered.
            WELVERENObject welverenObject = other.attachedRigidbody?.GetComponent<WELVERENObject>();
            if (welverenObject)
            {
                if (welverenObject == this) return; //Dont eat self
                if (welverenObject is Character) return; //Dont eat characters
                if (!(welverenObject is Item) || !(welverenObject as Item).CanBeDestroyed) return; //Only items can be destroyed
                if ((welverenObject as Item).GetCharacter()) return; //Dont eat things being held
                if (!LineOfSight(welverenObject.transform.position)) return; //Respect LOS
                // Compares the diagonals of the compound collider bounds. For example, a bulldog
                // diagonal of 2 allows items up to 1.5.
                if (welverenObject.GetRigidbody().GetCompoundColliderBounds().size.magnitude > GetRigidbody().GetCompoundColliderBounds().size.magnitude * .75f) return; //Only objects smaller than Bulldog
                if (EatingObjectsContains(welverenObject)) return; //Already eating that object

                // The item is broadcast by view ID, so every client queues the same item.
                phoView.RPC("AddFood", RpcTarget.All, welverenObject.phoView.ViewID);
            }
        }

        public override WELVERENObject GetDetectedObject(Character detector)
        {
            // While the bulldog has a rider, Babies see the passenger seat and everyone else sees
            // the rider.
            if (GetCharacter())
            {
                if(detector.characterType == CharacterType.Baby)
                {
                    return passengerSeat;
                }
                else
                {
                    return GetCharacter();
                }
            }
            else
            {
                return base.GetDetectedObject(detector);
            }
        }

        protected override void InitializeDetectedMessages()
        {
            base.InitializeDetectedMessages();
            SetDetectedMessages(new string[] { "Mount"});
            SetDetectedControls(new GameControlSprite.Control[1] { GameControlSprite.Control.ObjectAction});
        }

        protected override void InitializeVehicleControls()
        {
            // Messages and controls pair by index: Bark with ObjectAction, Jump with Jump, and
            // Exit with Drop.
            vehicleMessages = new string[] { "Bark", "Jump", "Exit" };
            vehicleControls = new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Jump, GameControlSprite.Control.Drop };
        }

        protected override void VehicleUpdate(bool isMine)
        {
            base.VehicleUpdate(isMine);
            for (int i = 0; i < eatingObjects.Count; i++)
            {
                // Only the head of the queue moves each frame. Its speed is multiplied by the
                // queue length, so with 3 queued an item arrives in about 0.083 seconds.
                if(i == 0)
                {
                    if (eatingObjects[i].Lerp(mouthPos.position, eatingObjects.Count))
                    {
                        anim.SetTrigger("Bark");
                        eatingObjects.Remove(eatingObjects[i]);
                        PlaySound(bulldogEat, false);
                        GameMode.ScorePointPartyPoints(myCharacter, EatPoints, feedString);
                        stomachFill += stomachFillPerObject;
                        // blastingAway is checked so the 100-point award and the sound happen once
                        // per fill.
                        if (stomachFill >= 100f && blastingAway == false)
                        {
                            GameMode.ScorePointPartyPoints(myCharacter, PoopPoints, poopString);
                            blastingAway = true;
                            PlaySound(bulldogPoop, false);
                        }
                    }
                    else
                    {
                        // The tongue follows the item until it arrives.
                        tongue.transform.position = eatingObjects[i].GetPosition();
                    }
                }
            }
        }

        protected override void EnterControllingState()
        {
            base.EnterControllingState();
            anim.SetBool("Sleeping", false);

            if (myCharacter.phoView.IsMine)
            {
                // The UI is instantiated on the first ride and reused after that, then placed
                // under the rider's HUD.
                if (activeBulldogUI == null)
                {
                    activeBulldogUI = Instantiate(bulldogUI);
                    activeBulldogUI.SetBulldog(this);
                }

                myCharacter.PlayerHUD.ChildVehicleUI(activeBulldogUI.transform);
                activeBulldogUI?.gameObject.SetActive(true);
            }

            // Subscribed here and removed in ExitControllingState, so footstep handling only runs
            // while the bulldog is controlled.
            animatorEventHandler.animatorEventHandler += HandleSoundEvents;
        }

        public void poopScore()
        {
            // Awards are limited to one per scoreCooldown.
            if(Time.time < canScoreNextTime)
            {
                return;
            }
            GameMode.ScorePointPartyPoints(myCharacter, switchPoints, onSwitch);
            canScoreNextTime = Time.time + scoreCooldown;
        }
        protected override void UpdateControllingState()
        {
            base.UpdateControllingState();
            // Runs before Jump so the jump sees a fresh grounded flag.
            CheckIfGrounded();
            energyBar.fillAmount = energy;

            if (blastingAway)
            {
                poopScore();
                poopEffect.Play();
                stomachFill -= Time.deltaTime * stomachEmptySpeed;
                // Drains the fill, clamped to 0–100. Below 5 the effect stops until the stomach
                // refills to 100.
                stomachFill = Mathf.Clamp(stomachFill, 0, 100);
                if (stomachFill <= 5f)
                {
                    blastingAway = false;
                }
                jiggler.enabled = true;
            }
            else
            {
                poopEffect.Stop();
                PlaySound(bulldogPoopStop, false);
                jiggler.enabled = false;
                transform.localScale = Vector3.one;
            }
            // Keeps the rider pinned at the bulldog's origin. In third person, the rider's local
            // rotation is also reset.
            GetCharacter().transform.localPosition = Vector3.zero;

            if (GetCharacter().cameras.GetMode() == Cameras.Mode.ThirdPerson)
            {
                GetCharacter().transform.localRotation = Quaternion.identity;
            }

            if (groundedState == BulldogGroundState.Grounded)
            {
                Jump();
            }

            Update_MovementBlend();

            Update_Bark();
        }

        protected override void ExitControllingState()
        {
            base.ExitControllingState();
            activeBulldogUI?.gameObject.SetActive(false);
            activeBulldogUI?.transform.SetParent(null);
            animatorEventHandler.animatorEventHandler -= HandleSoundEvents;
            anim.SetBool("Sleeping", true);
        }

        protected override bool ExitControllingStateCondition()
        {
            if (GetCharacter().controls.dropDown)
                return true;

            return false;
        }

        protected override void FixedUpdateControllingState()
        {
            if (phoView.IsMine)
            {
                Vector3 moveDir = GetMovementDirection();

                // Flattening and normalizing keeps diagonal or camera-tilted input from changing
                // the speed.
                moveDir.y = 0;
                moveDir.Normalize();
                Move(moveDir);
                Rotate(moveDir);

                if (groundedState == BulldogGroundState.Grounded)
                {
                    // The Move integer is only written while grounded, so a jump's -1 is kept in
                    // the air.
                    anim.SetInteger(MOVE_ANIM, moveDir != Vector3.zero ? 1 : 0);
                }
            }
        }

        protected override void EnterExitingState()
        {
            anim.SetInteger(MOVE_ANIM, 0);
        }

        protected override void ReadStream(PhotonStream stream)
        {
            // Reads must keep the same order as WriteStream: the base data, then the blend float,
            // then the Move integer.
            base.ReadStream(stream);
            movementBlend = (float)stream.ReceiveNext();
            anim.SetFloat("MovementBlend", movementBlend);
            anim.SetInteger(MOVE_ANIM, (int)stream.ReceiveNext());
        }

        protected override void WriteStream(PhotonStream stream)
        {
            base.WriteStream(stream);
            stream.SendNext(movementBlend);
            stream.SendNext(anim.GetInteger(MOVE_ANIM));
        }

        [PunRPC]
        public void JumpRPC()
        {
            // Keeps the horizontal velocity and replaces the vertical speed with jumpForce. It
            // runs on every client.
            GetRigidbody().velocity = GetRigidbody().velocity.RemoveY() + Vector3.up * jumpForce;
            PlaySound(bulldogJump, false);
        }

        [PunRPC]
        public void AddFood(int photonID)
        {
            // An unknown view ID is ignored.
            PhotonView pV = PhotonView.Find(photonID);
            if (pV == null) return;
            WELVERENObject welverenObject = pV.GetComponent<WELVERENObject>();

            if (welverenObject)
            {
                eatingObjects.Add(new EatingObject(welverenObject));
            }
        }

        private bool LineOfSight(Vector3 startPos)
        {
            RaycastHit hit;
            // Casts from the item toward the bulldog's center of mass for up to 3 units. The item
            // counts as visible if the first hit is the bulldog itself, or if nothing is hit
            // within that range.
            if(Physics.Raycast(startPos, GetRigidbody().GetCenterOfMassPosition() - startPos, out hit, 3f, jumpLayer))
            {
                if (hit.collider.attachedRigidbody == GetRigidbody())
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        private void Jump()
        {
            if (!phoView.IsMine) return;

            if (energy < 0.2f) return;

            if (GetCharacter().controls.jumpButtonDown && grounded)
            {
                // For 0.3 seconds CheckIfGrounded reports airborne without casting. The 0.1 upward
                // nudge lifts the body off the ground as the jump starts.
                jumpTimer = .3f;
                groundedState = BulldogGroundState.Jumping;
                anim.SetBool("Grounded", false);
                anim.SetTrigger("Jump");
                anim.SetInteger("Move", -1);
                GetRigidbody().position += Vector3.up * .1f;
                energy -= jumpCost;
                // Energy stays within 0–1. From full energy, jumps can repeat until energy falls
                // below 0.2.
                energy = Mathf.Clamp(energy, 0, 1);
                phoView.RPC("JumpRPC", RpcTarget.All);
            }
        }

        protected override void EnterEnteringState()
        {
            base.EnterEnteringState();
            capsuleCollider.radius = .3f;
        }

        private void Update_Bark()
        {
            if (!phoView.IsMine) return;

            // Barking requires an empty hand, so the action button is left for held items.
            if (myCharacter.inventory.curItem == null && myCharacter.controls.actionDown)
            {
                phoView.RPC("PlayBarkRPC", RpcTarget.All);
            }
        }

        private void Move(Vector3 moveDir)
        {
            Update_RunValue(moveDir);

            // Recharge happens only at walking speed with the run button released. Holding run
            // while standing still does not refill energy.
            if (runValue == 1 && !myCharacter.controls.runButton)
            {
                energy += Time.deltaTime * energyRechargeRate;
                energy = Mathf.Clamp(energy, 0, 1);
            }

            float curYVelocity = GetRigidbody().velocity.y;

            // The target speed is runSpeed × vehicle speed × runValue. For example, 100 × 1 × 3
            // gives 300 while sprinting. Vertical velocity is preserved so gravity and jumps are
            // not overwritten.
            velocity = moveDir * runSpeed * GetCharacter().GetVehicleSpeed() * runValue;
            velocity.y = curYVelocity;

            // Eases toward the target. At a 0.02-second step, the factor is 0.1 per step.
            GetRigidbody().velocity = Vector3.Lerp(GetRigidbody().velocity, velocity, Time.deltaTime * 5);
        }

        private void Rotate(Vector3 moveDir)
        {
            if (moveDir == Vector3.zero)
            {
                // A zero direction is replaced by a small forward vector, so LookRotation gets a
                // valid vector and the current heading is held.
                moveDir = transform.forward * .05f;
            }

            Vector3 targetPos = transform.position + moveDir;
            targetPos.y = transform.position.y;
            lookDir = Quaternion.LookRotation(targetPos - transform.position);

            if (GetCharacter().cameras.GetMode() == Cameras.Mode.ThirdPerson)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, lookDir, Time.deltaTime * turnSpeed);
            }
            else
            {
                // In first person, the yaw comes from horizontal look input scaled by sensitivity
                // rather than from the move direction.
                var time = Time.fixedDeltaTime;
                var sensitivity = GetCharacter().mLook.GetSensitivity();
                var mouseMove = GetCharacter().controls.lookHorizontal * time * sensitivity;

                transform.rotation *= Quaternion.Euler(0, mouseMove, 0);
            }
        }

        private void Update_MovementBlend()
        {
            if (!phoView.IsMine) return;

            // Rises 2 per second while sprinting (runValue 3) and falls 2 per second otherwise, so
            // a full change takes 0.5 seconds.
            movementBlend = Mathf.Clamp(movementBlend + Time.deltaTime * (runValue > 1f ? 2 : -2), 0, 1);
            anim.SetFloat("MovementBlend", movementBlend);
        }

        private void HandleSoundEvents(AnimationEvent animationEvent)
        {
            if (animationEvent.stringParameter == "Footstep" && grounded)
            {
                PlaySound(bulldogFootstep, false);
            }
        }

        public float GetStomachFill()
        {
            return stomachFill;
        }

        public float GetEnergy()
        {
            return energy;
        }

        public Vector3 GetMovementDirection()
        {
            // First person moves relative to the bulldog's own axes. Third person uses the
            // camera's right and forward vectors passed through RemoveY.
            return GetCharacter().cameras.GetMode() != Cameras.Mode.ThirdPerson ?
                GetCharacter().controls.moveHorizontal * transform.right + GetCharacter().controls.moveVertical * transform.forward :
                GetCharacter().controls.moveHorizontal * GetCharacter().cameras.GetRightVector().RemoveY(transform.position.y) + GetCharacter().controls.moveVertical * GetCharacter().cameras.GetForwardVector().RemoveY(transform.position.y);
        }

        public void Update_RunValue(Vector3 moveDir)
        {
            // Sprinting needs run held, ground contact, energy left and some input.
            if (GetCharacter().controls.runButton && groundedState == BulldogGroundState.Grounded && energy > 0 && moveDir != Vector3.zero)
            {
                energy -= Time.deltaTime * energyDecayRate;
                // The run sound plays only on the change from walking to sprinting, and the stop
                // sound only on the change back.
                if (runValue == 1)
                {
                    PlaySound(bulldogRun, false);
                }
                runValue = 3;
            }
            else
            {
                if (runValue == 3)
                {
                    PlaySound(bulldogRunStop, false);
                }
                runValue = 1;
            }
        }

        public override Vector3 GetExitForce()
        {
            Vector3 exitForce = GetRigidbody().velocity.RemoveY() + Vector3.up * 3;
            // Side effect: clears the rider's vertical velocity. The returned force is the
            // bulldog's horizontal velocity plus 3 upward.
            GetCharacter().GetRigidbody().velocity = GetCharacter().GetRigidbody().velocity.RemoveY();

            return exitForce;
        }

        public bool CheckIfGrounded()
        {
            if (jumpTimer > 0)
            {
                jumpTimer -= Time.deltaTime;
                grounded = false;
                return false;
            }

            RaycastHit hit;
            // Sphere of radius 0.2, cast from 0.25 above the bulldog's origin and 0.5 downward.
            Physics.SphereCast(transform.position + Vector3.up * .25f, .2f, -Vector3.up, out hit, .5f, jumpLayer);

            if (hit.collider != null)
            {
                string surfaceType = hit.collider.material.GetSurfaceType();

                // The surface switch is updated on every hit so footsteps match the current
                // ground.
                SoundManager.SetSwitch(colSwitch, surfaceType, gameObject);

                // Landing effects fire only on the change from airborne to grounded. Leaving the
                // ground without a jump triggers the jump animation.
                if (!grounded)
                {
                    groundedState = BulldogGroundState.Grounded;
                    PlaySound(bulldogLand, false);
                    grounded = true;
                    anim.SetBool("Grounded", true);
                }
            }
            else
            {
                if (grounded)
                {
                    anim.SetBool("Grounded", false);
                    anim.SetTrigger("Jump");
                    grounded = false;
                }
            }
            return grounded;
        }

        public bool GetBlastingAway()
        {
            return blastingAway;
        }

        public enum BulldogGroundState
        {
            Grounded,
            Jumping
        }

        [PunRPC]
        public void PlayBarkRPC()
        {
            // Each client applies the 0.25-second cooldown on its own before playing the bark,
            // scoring and animating.
            if (Time.time > nextBarkTime)
            {
                nextBarkTime = Time.time + boolDogBarkCooldown;
                PlaySound(bulldogBark, false);
                GameMode.ScorePointPartyPoints(myCharacter, barkPoints, barkString);
                anim.SetTrigger("Bark");
            }
        }
    }
}
