/*
 * A carryable candle with a flame that can be lit and put out. The flame object shows only while
 * the candle is the holder's current inventory item, and is shown again when the candle stops
 * being held. Lighting sets the Fire tag, plays the particles and enables the fire trigger.
 * Putting it out restores the object tag, stops the particles and disables the trigger. That
 * happens through the RPCs or on hitting a collider that has a WaterZone.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class Candle : Item, Exstinguishable
    {
        string candleOffSoundEvent = "CandleOff";
        public ParticleSystem flame;
        public SphereCollider fireTrigger;

        Animator anim;

        protected override void Start()
        {
            base.Start();
            anim = GetComponentInChildren<Animator>();
        }

        protected override void UpdateHeldState()
        {
            base.UpdateHeldState();

            // This only hides or shows the flame object. The tag and the fire trigger are left
            // unchanged.
            if (myCharacter.inventory.curItem == this)
                flame.gameObject.SetActive(true);
            else
                flame.gameObject.SetActive(false);
        }

        protected override void ExitHeldState()
        {
            base.ExitHeldState();
            flame.gameObject.SetActive(true);
        }

        [PunRPC]
        public void SetLight(bool state)
        {
            Debug.Log("off?");
            DisableFlameEffect();
            PlaySound(candleOffSoundEvent, false);
        }

        public void EnabledFlameEffect()
        {
            gameObject.tag = "Fire";
            flame.Play();
            fireTrigger.enabled = true;
        }

        [PunRPC]
        public void DisableFlameEffect()
        {
            gameObject.tag = StaticStrings.OBJECTTAG;
            flame.Stop();
            fireTrigger.enabled = false;
        }

        public override void OnCollisionEnter(Collision collision)
        {
            base.OnCollisionEnter(collision);

            if (collision.collider.GetComponent<WaterZone>() != null)
            {
                DisableFlameEffect();
            }
        }
    }

}
