/*
 * A thrown ball for the BallBlaster, built on Shard. ActivateBall shows or hides it, toggles its
 * physics and colliders, and on launch opens a two-second damage window. While that window is open
 * the ball cannot be detected for pickup, and a collision with a character collider can hurt it. A
 * Daddy hit is scored and damaged only from the client that owns the shooter, using a ChangeHealth
 * RPC. Any other character is ragdolled by the client that owns it. Interacting while holding a
 * BallBlaster hands the ball to that blaster's reload; otherwise it is picked up normally.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class BlasterBall : Shard
    {
        public BallBlaster myBlaster;

        public ParticleSystem toPlay;

        [SerializeField]
        private int pointsOnHit = 10;

        [SerializeField]
        private int pointsOnHitHead = 50;

        [SerializeField]
        private string pointMessage = "Hit ";

        [SerializeField]
        private string pointHeadshotMessage = "Headshot!";

        private bool canDamage;

        private string reload = "reload";

        private string eat = "eat";

        private Character shooter;

        /// <summary>
        /// Passing true launches the ball: it becomes visible and dynamic, its colliders turn on,
        /// and the damage window opens. Passing false hides it and makes it kinematic. The shooter
        /// is stored in both cases.
        /// </summary>
        public void ActivateBall(bool state, Character shooter)
        {
            this.shooter = shooter;
            gameObject.SetActive(state);
            GetRigidbody().isKinematic = !state;
            if (state)
            {
                colliders.Activate();
                // Continuous detection keeps a fast-moving ball from passing through thin
                // colliders between physics steps.
                GetRigidbody().collisionDetectionMode = CollisionDetectionMode.Continuous;
            }
            else
            {
                colliders.Deactivate();
            }
            if (state)
            {
                StartCoroutine(CanDamage());
            }
        }

        /// <summary>
        /// Calls with true return early, so this override can only make the body non-kinematic.
        /// ActivateBall sets isKinematic on the rigidbody directly.
        /// </summary>
        public override void SetKinematic(bool state)
        {
            if (state) return;

            base.SetKinematic(state);       
        }

        /// <summary>
        /// When the pressing character holds a BallBlaster, the press goes through InteractRPC with
        /// that character's view ID and the base handling is skipped.
        /// </summary>
        public override void InteractButtonDown(Character c, bool held = false)
        {
            if (c.inventory.curItem && c.inventory.curItem is BallBlaster)
            {
                InteractRPC(c.phoView.ViewID);
                return;
            }

            base.InteractButtonDown(c);
        }

        /// <summary>
        /// The prompt reads "eat" for a Baby and "reload" for anyone else. Holding a BallBlaster
        /// overrides this with "reload", because that check runs last.
        /// </summary>
        public override void Detected(Character c)
        {
            if (c.characterType == CharacterType.Baby)
            {
                SetUIInfo(eat, 0);
            }
            else
            {
                SetUIInfo(reload, 0);
            }

            if (c.inventory.curItem && c.inventory.curItem is BallBlaster)
            {
                SetUIInfo(reload, 0);
            }

            base.Detected(c);
        }

        /// <summary>
        /// canDamage stays true for two seconds after each launch; both collision damage and pickup
        /// detection read it.
        /// </summary>
        System.Collections.IEnumerator CanDamage()
        {
            canDamage = true;
            yield return new WaitForSeconds(2);
            canDamage = false;
        }

        public override bool IsDetectableByCharacter(Character detector)
        {
            // The ball cannot be detected while it can still deal damage, so it cannot be grabbed
            // mid-flight.
            return base.IsDetectableByCharacter(detector) && !canDamage;
        }

        /// <summary>
        /// With a BallBlaster in hand, the ball is given to that blaster's BeginReload and the
        /// normal pickup is skipped.
        /// </summary>
        public override void Interact(Character interactor)
        {
            if (interactor.inventory.curItem != null)
            {
                var ballBlaster = interactor.inventory.curItem as BallBlaster;
                if (ballBlaster)
                {
                    ballBlaster.BeginReload(this);
                    return;
                }
            }
            SetKinematic(true);
            base.Interact(interactor);
        }

        public override void OnCollisionEnter(Collision other)
        {
            Debug.Log("BALL HIT!!");
            // Once the damage window has closed, a collision only logs; it makes no sound and has
            // no effect.
            if (!canDamage) return;
            PlayCollisionSound(other);
            CharacterCollider c = other.collider.gameObject.GetComponent<CharacterCollider>();
            if (c)
            {
                // Hits on the blaster's holder or on its lastCharacter return without closing the
                // window, so the same throw can still hit someone else.
                if (c.GetCharacter() == myBlaster.GetCharacter() || c.GetCharacter() == myBlaster.lastCharacter) return;
                // The window is closed before any effect runs, so a single throw damages at most
                // one character.
                canDamage = false;
                // Points the hit particles along the direction from the struck character to the
                // ball.
                toPlay.transform.rotation = Quaternion.LookRotation(transform.position - c.transform.position);
                toPlay.Play();
                Debug.Log("Hit a boi" + c.colliderType);

                if (c.GetCharacter().characterType == CharacterType.Daddy)
                {
                    var daddy = c.GetCharacter() as Daddy;
                    // Only the client whose view owns the shooter scores points and sends the
                    // damage RPC.
                    if (shooter && shooter.phoView.IsMine)
                    {
                        // A head or pelvis hit gives 50 points and -100 health by default; any
                        // other collider gives 10 points and -50 health. Points go to
                        // lastCharacter only when it is a Baby or is not on the Daddy's team.
                        if (c.colliderSubType == CharacterColliderSubType.Head || c.colliderSubType == CharacterColliderSubType.Pelvis)
                        {
                            if (myBlaster.lastCharacter)
                            {
                                if (myBlaster.lastCharacter.characterType == CharacterType.Baby || !myBlaster.lastCharacter.SameTeam(daddy))
                                {
                                    GameMode.ScorePointPartyPoints(myBlaster.lastCharacter, pointsOnHitHead, pointHeadshotMessage);
                                }
                            }
                            // The RPC runs on all clients, and the shooter's view ID is passed
                            // along with the health change.
                            daddy.phoView.RPC("ChangeHealth", RpcTarget.All, -100.0f, shooter.phoView.ViewID);
                        }
                        else
                        {
                            if (myBlaster.lastCharacter)
                            {
                                if (myBlaster.lastCharacter.characterType == CharacterType.Baby || !myBlaster.lastCharacter.SameTeam(daddy))
                                {
                                    GameMode.ScorePointPartyPoints(myBlaster.lastCharacter, pointsOnHit, pointMessage + daddy.characterType);
                                }
                            }
                            daddy.phoView.RPC("ChangeHealth", RpcTarget.All, -50.0f, shooter.phoView.ViewID);
                        }
                    }
                }
                else
                {
                    // A non-Daddy is affected only through its Main collider and only on its
                    // owning client. It is ragdolled for 3 seconds and loses no health.
                    if(c.colliderType == CharacterColliderType.Main && c.GetCharacter().phoView.IsMine)
                    {
                        c.GetCharacter().ragdoll.Play(3.0f, false);
                    }
                }
            }
        }
    }
}
