/*
 * Dart fired by the dart gun, driven by a small hit state machine. A dart that can hit sticks
 * where it first touches, except on a character's main collider. When it sticks into a character
 * it is parented to that body part: a head hit ragdolls the victim, and any other part deals 5
 * damage over the network. After 8 seconds stuck in a character it drops back into the room as a
 * physical object. A character holding a dart gun who interacts with a dart starts a reload with
 * it instead of picking it up.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class Dart : Shard
    {
        public enum DartState
        {
            Disabled,
            CanHit,
            Stuck,
            StuckInCharac,
        }

        #region Privates
        private float maxStickyTime = 8f;
        private string reload = "reload";
        private string eat = "eat";
        private string dartGun_Hit = "DartGun_Hit";
        // Parameters
        private DartState hitState;
        #endregion

        #region Public Vars
        public DartGun myGun;
        public ParticleSystem toPlay;

        #endregion

        #region Privates Vars
        private Character shooter;
        private float stickTimer;
        #endregion

        #region Properties
        #endregion

        #region Setters
        /// <summary>
        /// Every state change also restarts the stick timer, so the 8 second count always starts
        /// from the moment of sticking.
        /// </summary>
        private void SetHitState(DartState hitState)
        {
            this.hitState = hitState;
            stickTimer = 0;
        }

        /// <summary>
        /// The hit state becomes CanHit even when the dart is being deactivated. The physics switch
        /// is also inverted: an active dart is non-kinematic.
        /// </summary>
        public void ActivateDart(bool state, Character shooter)
        {
            this.shooter = shooter;
            gameObject.SetActive(state);
            GetRigidbody().isKinematic = !state;
            if (state)
            {
                colliders.Activate();
            }
            else
            {
                colliders.Deactivate();
            }
            SetHitState(DartState.CanHit);
        }
        #endregion

        #region Unity Methods
        #endregion

        #region Udon Events
        #endregion

        #region Private Methods
        #endregion

        #region Public Methods
        #endregion

        #region Base Methods
        protected override void ItemUpdate()
        {
            // Only darts stuck in a character time out; darts stuck in the world stay until they
            // are picked up.
            if (hitState == DartState.StuckInCharac)
            {
                stickTimer += Time.deltaTime;
                if (stickTimer >= maxStickyTime)
                {
                    // Becoming Disabled stops further hits. Reparenting to the room, turning
                    // physics on and re-enabling colliders lets the dart fall free of the
                    // character.
                    SetHitState(DartState.Disabled);
                    this.SetRoomAsParent();
                    SetKinematic(false);
                    colliders.Activate();
                }
            }
        }

        public override void InteractButtonDown(Character c, bool held = false)
        {
            // While a DartGun is held, interaction goes through an RPC carrying the interactor's
            // view id instead of the base handling.
            if (c.inventory.curItem && c.inventory.curItem is DartGun)
            {
                InteractRPC(c.phoView.ViewID);
                return;
            }
            base.InteractButtonDown(c, held);
        }

        public override void Detected(Character c)
        {
            // "eat" is set first and replaced with "reload" when the detecting character holds a
            // DartGun.
            SetUIInfo(eat);
            if (c.inventory.curItem != null && c.inventory.curItem is DartGun)
            {
                SetUIInfo(reload);
            }
            base.Detected(c);
        }

        public override void Interact(Character interactor)
        {
            if (interactor.inventory.curItem != null && interactor.inventory.curItem is DartGun)
            {
                DartGun curGun = interactor.inventory.curItem as DartGun;
                if (curGun)
                {
                    // The dart is handed to the gun's reload; the gun's own update then takes it
                    // once the left hand reaches it.
                    curGun.BeginReload(this);
                    return;
                }
            }
            SetKinematic(true);
            base.Interact(interactor);
        }

        public override void SetKinematic(bool state)
        {
            if (hitState == DartState.Stuck)
            {
                base.SetKinematic(true);
            }
            base.SetKinematic(state);
        }

        public override void OnCollisionEnter(Collision col)
        {
            // Only a dart in CanHit reacts, so a dart that is stuck, stuck in a character, or
            // disabled ignores further collisions.
            if (hitState != DartState.CanHit) return;

            CharacterCollider cc = col.gameObject.GetComponent<CharacterCollider>();

            // A character's main collider does not stop the dart; it keeps flying until it meets
            // another collider.
            if (cc && cc.colliderType == CharacterColliderType.Main)
            {
                return;
            }
            // The dart snaps to the first contact point and turns to face into the surface, along
            // the reversed normal.
            transform.position = col.GetContact(0).point;
            transform.rotation = Quaternion.LookRotation(-col.GetContact(0).normal);

            SetHitState(DartState.Stuck);
            SetStateDetectable();
            SetKinematic(true);
            PlaySound(dartGun_Hit);
            Debug.Log("STUCK!");
            if (cc)
            {
                // Moving to StuckInCharac restarts the timer that later frees the dart, and
                // parenting keeps it on the moving body part.
                SetHitState(DartState.StuckInCharac);
                colliders.Deactivate();
                transform.parent = cc.transform;
                if (cc.colliderType == CharacterColliderType.Head)
                {
                    // Only the client that owns the hit character plays the ragdoll.
                    if (cc.GetCharacter().phoView.IsMine)
                    {
                        cc.GetCharacter().ragdoll.PlayWithForce(3, transform.forward * 5f);
                    }
                }
                else
                {
                    // Body hits send damage only from the shooter's own client, so the -5 is sent
                    // once and not by every client.
                    if (shooter && shooter.phoView.IsMine)
                    {
                        if(cc.GetCharacter().characterType == CharacterType.Daddy)
                        {
                            (cc.GetCharacter() as Daddy).phoView.RPC("ChangeHealth", RpcTarget.All, -5f, shooter.phoView.ViewID);
                        }
                        else if(cc.GetCharacter().characterType == CharacterType.Baby)
                        {
                            (cc.GetCharacter() as Baby).phoView.RPC("ChangeHealth", RpcTarget.All, -5f, shooter.phoView.ViewID);
                        }
                    }
                }
            }


        }
        #endregion
    }
}
