/*
 * The base class for skins. Start disables the component, finds the parent Character and registers
 * itself on it, then checks the game mode's SkinBuffsAllowed setting against the character type.
 * If skin buffs are allowed, Apply runs one frame later and re-enables the component. Subclasses
 * override Apply and the ability hooks; by default the ability can never be used or cancelled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public abstract class SkinScript : MonoBehaviour
    {
        protected Character myCharacter;

        public enum State
        {
            Disabled,
            Enabled
        }

        void Start()
        {
            // The component stays disabled unless Apply runs, so Update or FixedUpdate in a
            // subclass, such as SantaHat's, never runs for a blocked skin.
            enabled = false;
            myCharacter = GetComponentInParent<Character>();

            // Without a parent Character, the skin is not registered and never applied.
            if (myCharacter == null) return;

            myCharacter.MySkinScript = this;

            var skinBuffAllowed = GameMode.instance.SkinBuffsAllowed;

            // Off blocks every skin, Baby_Only blocks Daddies, and Daddy_Only blocks Babies. Any
            // other setting, or any other character type, goes on to Apply.
            if (skinBuffAllowed == Perk_ArrowSelection.BuffOption.Off) return;

            if (myCharacter.characterType == CharacterType.Daddy)
            {
                if (skinBuffAllowed == Perk_ArrowSelection.BuffOption.Baby_Only) return;
            }
            else if (myCharacter.characterType == CharacterType.Baby)
            {
                if (skinBuffAllowed == Perk_ArrowSelection.BuffOption.Daddy_Only) return;
            }

            StartCoroutine(FrameWait());
        }

        IEnumerator FrameWait()
        {
            yield return null;
            Apply();
        }

        /// <summary>
        /// An override must call base.Apply for the component to be enabled.
        /// </summary>
        protected virtual void Apply()
        {
            this.enabled = true;
        }

        public virtual void UseSkinAbility()
        {

        }

        public virtual void CancelSkinAbility()
        {

        }

        public virtual bool UseAbilityDown()
        {
            // By default the ability is triggered by the character's actionDown control.
            return myCharacter.controls.actionDown;
        }

        public virtual bool CancelAbilityDown()
        {
            return false;
        }

        public virtual bool CanUseSkinAbility()
        {
            return false;
        }

        public virtual bool CanCancelSkinAbility()
        {
            return false;
        }
    }
}
