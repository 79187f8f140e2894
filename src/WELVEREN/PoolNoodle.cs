/*
 * Pool noodle is a floatable hammer whose swing is driven by animation events. The activate event
 * plays the swing sound, spends 10 energy and enables the damage colliders; the deactivate event
 * disables them and marks the swing done. Using it starts the noodle attack animation only when
 * the holder has at least 10 energy. Trigger hits on the owning client play rate-limited impact
 * sounds and, during an active swing, damage any other non-Daddy character over RPC.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class PoolNoodle : Hammer, Floatable
    {
        public string standardHit = "Pool_Noodle_Hit";
        public string standardHitPlayer = "Pool_Noodle_Hit_Player";
        public string poolNoodleSwing = "Pool_Noodle_Swing";

        [Homebrew.Foldout("Optional", false)]
        public Collider[] colArray;
        protected float impactSoundCooldown = 0.1f;
        protected float canPlayImpactSoundTime;
        protected override void HandleHammerEvents(AnimationEvent animationEvent)
        {
            if (animationEvent.stringParameter == activate)
            {
                Debug.Log("SWING!");

                PlaySound(hammerSwing);

                // The energy check happens in EnterBeingUsedState; this branch subtracts 10, e.g.
                // 25 energy becomes 15.
                myCharacter.stats.Energy -= 10;
                canDamageCharacter = true;
                if (col != null)
                {
                    col.enabled = true;
                    // The optional extra colliders are enabled together with the main collider.
                    foreach (Collider c in colArray)
                    {
                        canDamageCharacter = true;
                        c.enabled = true;
                    }
                }
            }
            if (animationEvent.stringParameter == deactivate)
            {
                col.enabled = false;
                canDamageCharacter = false;

                if (col != null)
                {
                    foreach (Collider c in colArray)
                    {
                        c.enabled = false;
                    }
                }
                // doneSwinging is set only when the deactivate event arrives while the item is
                // being used.
                if (GetItemState() == ItemState.BeingUsed)
                {
                    doneSwinging = true;
                }
            }
        }

        protected override void EnterBeingUsedState()
        {
            if (myCharacter.stats.Energy >= 10)
            {

                GetCharacter().animController.SetTrigger("NoodleAttack");
                PlaySound(poolNoodleSwing);

                // Moves the noodle to the Item layer when a swing starts.
                this.gameObject.layer = Layers.Item;
            }
        }

        public override void OnTriggerEnter(Collider col)
        {
            if (phoView.IsMine)
            {
                CharacterCollider characterCollider = col.gameObject.GetComponent<CharacterCollider>();

                //If we didn't hit a character
                if (characterCollider == null)
                {
                    //Check if we are going fast enough and need to play the impact sound
                    if (GetRigidbody().velocity.magnitude > 1 && Time.time > canPlayImpactSoundTime)
                    {
                        PlaySound(standardHit);
                        // Both sounds share one cooldown, so any impact sound blocks the other for
                        // 0.1 seconds.
                        canPlayImpactSoundTime = Time.time + impactSoundCooldown;
                    }
                }
                else
                {
                    //Check if we need to play the hurt sound
                    if (Time.time > canPlayImpactSoundTime)
                    {
                        PlaySound(standardHitPlayer);
                        canPlayImpactSoundTime = Time.time + impactSoundCooldown;
                    }
                }

                // Damage needs an active swing, a different character, a non-Daddy target and the
                // BeingUsed state; a failed check returns after the sound has played.
                if (characterCollider)
                {
                    if (!canDamageCharacter)
                    {
                        return;
                    }
                    if (characterCollider.GetCharacter() == myCharacter)
                    {
                        return;
                    }

                    if (characterCollider.GetCharacter().characterType == CharacterType.Daddy)
                    {
                        return;
                    }
                    if (GetItemState() != ItemState.BeingUsed)
                    {
                        return;
                    }

                    PlaySound(normalHitSound);
                    characterCollider.GetCharacter().phoView.RPC("PlayHitEffect", RpcTarget.All, col.transform.position);
                    // The health change is negative hammerDamage and names the attacker by view
                    // ID, or -1 when no holder is set.
                    characterCollider.GetCharacter().phoView.RPC("ChangeHealth", RpcTarget.All, -hammerDamage, myCharacter ? myCharacter.phoView.ViewID : -1);
                }
            }
        }
    }
}
