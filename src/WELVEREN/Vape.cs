/*
 * Turns a Drinkable into a vape. Using it plays a pull sound, and ending use before the drink is
 * finished plays a puff of vapour at the user's mouth, with a character-specific animation trigger
 * and sound. The two initializer overrides set the prompt texts and controls for being detected
 * and being held.
 */
using UnityEngine;

namespace WELVEREN
{
    public class Vape : Drinkable
    {
        private string General_Item_Vape_PuffDaddy = "Vape_PuffDaddy";
        private string General_Item_Vape_PuffBaby = "Vape_PuffBaby";

        private string vapepulldaddy = "Daddy_Vape_Pull";
        private string vapepullbaby = "Baby_Vape_Pull";

        [Homebrew.Foldout("Vape Properties", false)]
        public ParticleSystem vapeEffect;

        string vapeString = "Vape";

        protected override void Awake()
        {
            base.Awake();

            // The spout becomes the first child of the hold point if it has one; otherwise the
            // inherited spoutPos stays.
            if (holdPos && holdPos.childCount > 0)
                spoutPos = holdPos.GetChild(0);
        }

        #region State Messages...

        protected override void InitializeDetectedMessages()
        {
            SetDetectedMessages("Pick Up", "Move");
            SetDetectedControls(GameControlSprite.Control.Interact, GameControlSprite.Control.Drop);
        }

        protected override void InitializeControlMessages()
        {
            SetItemControlMessages("Suck", "Throw", "Move");
            SetItemControls(GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop);
        }

        #endregion

        #region State Functions...


        protected override void EnterBeingUsedState()
        {
            base.EnterBeingUsedState();

            // The pull sound needs some liquid left and depends on character type; other types get
            // none.
            if (GetCharacter().characterType == CharacterType.Daddy && liquidVolume.level > 0)
            {
                PlaySound(vapepulldaddy);
            }
            if (GetCharacter().characterType == CharacterType.Baby && liquidVolume.level > 0)
            {
                PlaySound(vapepullbaby);
            }
        }

        protected override void ExitBeingUsedState()
        {
            // The puff plays only while FinishedDrink is false.
            if (!FinishedDrink)
            {
                GetCharacter().animController.SetTrigger(vapeString);
                // The effect is reparented to the mouth point and its local transform reset, so it
                // plays from the mouth and moves with it.
                vapeEffect.transform.parent = GetCharacter().bodyParts.mouthPos;
                vapeEffect.transform.LocalReset();
                vapeEffect.Play();

                // Any character that is not a Daddy gets the Baby puff sound.
                if (GetCharacter().characterType == CharacterType.Daddy)
                {
                    PlaySound(General_Item_Vape_PuffDaddy);
                }
                else
                {
                    PlaySound(General_Item_Vape_PuffBaby);
                }
            }

            base.ExitBeingUsedState();
        }

        #endregion
    }
}
