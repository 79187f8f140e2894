/*
 * A WELVERENEvent in which a character drinks from a Douseable. The start condition refuses an
 * empty container, and refuses a Daddy unless consumableByDaddy is set. Starting pops the cap and
 * resets the timer. Each update waits out the drink animation, turns the drink effects on once,
 * then drains the liquid while changing health, sickness and energy. The event completes when the
 * level reaches zero: the effects switch off, a gas effect plays, and the douse buff is applied if
 * it is enabled.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class Douse : WELVERENEvent
    {
        private float eventTimer;
        private float animationTime = 0.65f;
        /// <summary>
        /// consumeRate is 1 / timeToDrink and is set when the drink effects switch on.
        /// </summary>
        private float consumeRate;
        /// <summary>
        /// oneTime makes the effects switch on only once per event; OnEventStart clears it.
        /// </summary>
        private bool oneTime;
        private Douseable myDouse;

        public Douse(Douseable douse)
        {
            myDouse = douse;
        }

        public override void OnEventStart()
        {
            Debug.Log("Event start");
            myDouse.PopOffCap();
            oneTime = false;
            eventTimer = 0.0f;
        }

        public override void OnEventComplete()
        {
            // The level is forced to exactly 0 so that any overshoot below zero from the last
            // drain step is cleared.
            SetDrinkEffectsActive(false);
            myDouse.liquidVolume.level = 0.0f;
            GetCharacter().effector.PlayEffector(Effects.EffectType.Gas, -1.0f);
            if (myDouse.dousedEnabled)
            {
                // The doused buff lasts 30, and only when the container has dousedEnabled.
                GetCharacter().buffManager.Buff(myDouse.dousedBuff, 30);
            }
        }

        public override bool EventCompleteCondition()
        {
            if (myDouse.liquidVolume.level <= 0.0f) return true;
            Debug.Log("This happen????");
            return false;
        }

        public override bool EventStartCondition()
        {
            if (GetCharacter().characterType == CharacterType.Daddy && myDouse.consumableByDaddy == false) { return false; }
            if (myDouse.liquidVolume.level <= 0.0f) { return false; }
            return true;
        }

        public override void OnEventUpdate()
        {
            eventTimer += Time.deltaTime;

            // Drinking starts after 0.65 seconds multiplied by the animator speed; at speed 2 it
            // starts after 1.3 seconds.
            if (eventTimer < animationTime * this.GetCharacter().animController.GetAnimatorSpeed()) return;

            if (!oneTime)
            {
                // The first pass also sets consumeRate, which the drain below needs.
                SetDrinkEffectsActive(true);
                oneTime = true;
            }

            // The liquid drains by character delta time, but the stats change by Time.deltaTime.
            // With timeToDrink 2, the rate is 0.5, so a level of 1 empties after 2 seconds of
            // character time. A healthEffectPower of 10 then adds 5 health per real second.
            myDouse.liquidVolume.level -= consumeRate * GetCharacter().GetCharacterDeltaTime();
            GetCharacter().ChangeHealth(myDouse.healthEffectPower * consumeRate * Time.deltaTime);
            GetCharacter().ChangeSickness(myDouse.sicknessEffectPower * consumeRate * Time.deltaTime);
            GetCharacter().ChangeEnergy(myDouse.energyEffectPower * consumeRate * Time.deltaTime);
        }

        /// <summary>
        /// Turning on shows any hidden liquid and starts the pour effect. If liquid remains, it
        /// also plays the drink animation in the container's colour. Turning off stops the drink
        /// animation and pour, hides the drink mesh, and hides the liquid again if it is normally
        /// hidden.
        /// </summary>
        public virtual void SetDrinkEffectsActive(bool active)
        {
            if (active)
            {
                if (myDouse.hiddenliquid)
                {
                    myDouse.liquidVolume.gameObject.SetActive(true);
                }
                if (myDouse.pourEffect)
                {
                    myDouse.pourEffect.Play();
                }
                if (myDouse.liquidVolume.level > 0.0f)
                {
                    GetCharacter().effector.drinkAnimator.SetTrigger("Play");
                    GetCharacter().effector.drinkMesh.material.SetColor("_Color", myDouse.drinkLiquidColor);
                }
                consumeRate = 1.0f / myDouse.timeToDrink;
            }
            else
            {
                // The Stop trigger is sent only while a drink effect is still assigned; it is
                // cleared right after.
                if (GetCharacter().effector.updateDrinkEffect)
                {
                    GetCharacter().effector.drinkAnimator.SetTrigger("Stop");
                }
                GetCharacter().effector.updateDrinkEffect = null;
                GetCharacter().effector.drinkMesh.enabled = false;
                if (myDouse.pourEffect)
                {
                    myDouse.pourEffect.Stop();
                }
                if (myDouse.hiddenliquid)
                {
                    myDouse.liquidVolume.gameObject.SetActive(false);
                }
            }
        }
    }

}
