/*
 * A melee hammer whose swing is driven by animation events from whoever holds it. Entering use
 * spends 10 energy and fires the holder's "Slash" trigger with a variant index. The activate and
 * deactivate events then open and close a damage window by toggling the optional collider and
 * canDamageCharacter. While the window is open, the first valid trigger contact with an enemy
 * character scores points and sends hit and damage RPCs. The deactivate event also sets
 * doneSwinging, which ends the in-use state. Separately, physical collisions while swinging or
 * flying break furniture.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN {
    public class Hammer : Item {
        /// <summary>
        /// Random picks a variant per swing; the other values pin the variant to 0, 1 or 2.
        /// </summary>
        public enum SlashVariant { Random, Zero, One, Two }

        [Homebrew.Foldout("Point Party", false)]
        [SerializeField]
        int furniture_points = 5;
        [SerializeField]
        [Homebrew.Foldout("Point Party", false)]
        int beatdown_points = 5;
        [SerializeField]
        [Homebrew.Foldout("Point Party", false)]
        string broke_furniture_message = "Smashed Furniture";
        [Homebrew.Foldout("Point Party", false)]
        [SerializeField]
        string beat_message = "Smash";

        [Homebrew.Foldout("Optional", false)]
        public Collider col;
        [Homebrew.Foldout("Hammer", false)]
        public float hammerDamage = 25f;
        public string hammerSwing = "Hammer_Swing";
        protected string activate = "ActivateTrigger";
        protected string deactivate = "DeactivateTrigger";

        protected bool canDamageCharacter = false;
        [SerializeField]
        SlashVariant slashVariant = 0;

        protected override void Start() {
            // Assigned after base.Start, so 100 replaces any throw damage the base class set
            // there.
            base.Start();
            throwDamage = 100;
        }
        protected override void InitializeControlMessages() {
            SetItemControlMessages(new string[] { "Swing", "Throw", "Move"});
            SetItemControls(new GameControlSprite.Control[]{ GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop});
        }
        public int SetSwingModifier() {
            switch (slashVariant) {
                case SlashVariant.Random:
                    // The integer overload of Random.Range excludes its upper bound, so this
                    // yields 0, 1 or 2.
                    return Random.Range(0, 3);
                case SlashVariant.Zero:
                    return 0;
                case SlashVariant.One:
                    return 1;
                case SlashVariant.Two:
                    return 2;
                default:
                    return 0;
            }
        }

        protected override void SetCharacter(Character myCharacter) {
            // Unsubscribing from the old holder first stops that holder's animation events from
            // still toggling this hammer's collider after a handover.
            if (GetCharacter() != null) {
                GetCharacter().animController.animatorEventHandler -= HandleHammerEvents;
            }
            base.SetCharacter(myCharacter);
            // Null when the hammer is being released, in which case nothing is subscribed.
            if (myCharacter) {
                myCharacter.animController.animatorEventHandler += HandleHammerEvents;
            }
        }


        protected bool doneSwinging = false;

        protected override bool ExitBeingUsedStateCondition() {
            // Climbing and riding a vehicle end use at once, ahead of the swing check.
            if (myCharacter.movement.GetMovementState() == Movement.MovementState.Climbing)
                return true;
            if (myCharacter.myVehicle)
                return true;
            // The flag is consumed here, so one finished swing ends only one use.
            if (doneSwinging) {
                doneSwinging = false;
                return true;
            }
            return base.ExitBeingUsedStateCondition();
        }
        protected override void EnterBeingUsedState() {
            // With less than 10 energy, no energy is spent and no slash animation is started.
            if (myCharacter.stats.Energy < 10f)
                return;
            myCharacter.stats.Energy -= 10f;
            GetCharacter().animController.SetInteger("SlashVarient", SetSwingModifier());
            GetCharacter().animController.SetTrigger("Slash");
        }
        protected virtual void HandleHammerEvents(AnimationEvent animationEvent) {
            // Activate opens the damage window. The sound plays even when no collider is assigned,
            // but then no damage window opens.
            if (animationEvent.stringParameter == activate) {
                Debug.Log("SWING!");
                PlaySound(hammerSwing, false, null);
                if (col != null) {
                    canDamageCharacter = true;
                    col.enabled = true;
                }
            }
            if (animationEvent.stringParameter == deactivate) {
                if (col != null) {
                    col.enabled = false;
                }

                // The flag is set only while in use, so a late deactivate event cannot leave a
                // stale flag that would end the next use immediately.
                if (GetItemState() == ItemState.BeingUsed)
                    doneSwinging = true;
            }
        }
        public override void OnCollisionEnter(Collision col) {
            base.OnCollisionEnter(col);
            // Only the client that owns this hammer's view sends the break, so each furniture hit
            // is reported once.
            if (phoView.IsMine) {
                Furniture breakable = col.gameObject.GetComponentInParent<Furniture>();
                if (breakable) {
                    // This lets us break items by accident, plussing that it ups our chances of breaking things by a lot...which makes smasher very fun.
                    if (GetItemState() == ItemState.BeingUsed || GetItemState() == ItemState.InAir) {
                        breakable.SendBreakItem(myCharacter);
                        PlaySound(collideSound, false);
                    }
                }
            }
        }

        public virtual void OnTriggerEnter(Collider col) {
            if (phoView.IsMine) {
                CharacterCollider characterCollider = col.gameObject.GetComponent<CharacterCollider>();
                if (characterCollider) {
                    // The window is closed again after one hit, so each swing damages at most one
                    // character.
                    if (!canDamageCharacter)
                        return;

                    if (characterCollider.GetCharacter() == myCharacter)
                        return;

                    // A Daddy-type holder can never damage a Baby-type character.
                    if (characterCollider.GetCharacter().characterType == CharacterType.Baby && myCharacter.characterType == CharacterType.Daddy)
                        return;

                    if (GetItemState() != ItemState.BeingUsed)
                        return;

                    if (myCharacter.SameTeam(characterCollider.GetCharacter()))
                        return;
                    

                    GameMode.ScorePointPartyPoints(myCharacter, beatdown_points, beat_message);

                    PlaySound(normalHitSound, false, null);
                    characterCollider.GetCharacter().phoView.RPC("PlayHitEffect", RpcTarget.All, col.transform.position);
                    // Damage goes out negated, with the attacker's view ID, or -1 when there is no
                    // holder.
                    characterCollider.GetCharacter().phoView.RPC("ChangeHealth", RpcTarget.All, -hammerDamage, myCharacter ? myCharacter.phoView.ViewID : -1);
                    canDamageCharacter = false;
                }
            }
        }
    }
}
