/*
 * Lighter item toggled on and off across the network. Using it sends a SetLight RPC to all
 * clients, which flips its state, animator flag, sound and control prompts. Each held-state update
 * shows the flame object only when the lighter is on and out of the inventory, and starts its
 * particles once it is visible. The flame helpers swap the object's tag to Fire and back and
 * toggle the fire trigger.
 */
using UnityEngine;
using Photon.Pun;
using FIMSpace.Jiggling;
using WELVEREN;
using System.Linq;


namespace WELVEREN
{
    public class Lighter : Item
    {
        public ParticleSystem flame;
        public SphereCollider fireTrigger;
        bool lighterOn;

        //Animator
        Animator anim;
        string lightOnSoundEvent = "LighterOn";
        string lightOffSoundEvent = "LighterOff";

        protected override void Start()
        {
            base.Start();
            anim = this.GetComponentInChildren<Animator>();
        }

        protected override void UpdateHeldState()
        {
            base.UpdateHeldState();
            if (!InInventory && lighterOn)
            {
                flame.gameObject.SetActive(true);
            }
            else
            {
                flame.gameObject.SetActive(false);
            }
            // Restarts playback when the flame object is active but its particles are not playing,
            // e.g. right after the object is reactivated.
            if (!flame.isPlaying)
            {
                if (flame.gameObject.activeSelf)
                {
                    flame.Play();
                }
            }
        }

        protected override void InitializeControlMessages()
        {
            SetItemControlMessages(new string[] { "Turn on", "Throw", "Move" });
            SetItemControls(new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop });
        }

        protected override void EnterBeingUsedState()
        {
            if (phoView.IsMine)
            {
                // Only the owner sends the toggle. The value is the negation of the owner's local
                // state, so every client ends up matching the owner.
                phoView.RPC("SetLight", RpcTarget.All, !lighterOn);
            }
        }

        [PunRPC]
        public void SetLight(bool state)
        {
            lighterOn = state;
            anim.SetBool("lighterOn", lighterOn);
            if (lighterOn)
            {
                PlaySound(lightOnSoundEvent);
				SetItemControlMessages(new string[] { "Turn Off", "Throw", "Move" });

			}
			else
			{
				DisableFlameEffect();
                PlaySound(lightOffSoundEvent);
                SetItemControlMessages(new string[] { "Turn on", "Throw", "Move" });
			}
        }

        public void EnabledFlameEffect()
        {
            this.gameObject.tag = "Fire";
            flame.Play();
            fireTrigger.enabled = true;
        }

        public void DisableFlameEffect()
        {
            this.gameObject.tag = StaticStrings.OBJECTTAG;
            flame.Stop();
            fireTrigger.enabled = false;
        }
    }
}
